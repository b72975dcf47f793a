/*
 * Declares the add operations for users, previous tours and new tours.
 */
using System.Web;

namespace FenleTix.Models
{
    public interface IfenleTix
    {
        void addUser(User obj);
        void addPreviousTOur(PreviousTour obj);
        void addNewTOur(newTour obj);
    }
}
