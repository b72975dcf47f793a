/*
 * Stores users, previous tours and new tours through one shared data context, committing each
 * record as soon as it is added.
 */
using System.Web;
using System.Web.Mvc;
namespace FenleTix.Models
{
    public class FenleTixClassDBH : IfenleTix
    {
        /// <summary>
        /// Shared by all three add methods for this instance's whole lifetime.
        /// </summary>
        private FenleTixEntities2 context = new FenleTixEntities2();
        public void addUser(User obj)
        {
            context.Users.Add(obj);
            context.SaveChanges();
        }
        public void addPreviousTOur(PreviousTour obj)
        {
            context.PreviousTours.Add(obj);
            context.SaveChanges();
        }
        public void addNewTOur(newTour obj)
        {
            context.newTours.Add(obj);
            context.SaveChanges();
        }
    }
}
