/*
 * Lists upcoming tours for signed-in users and shows previous tours and their details to anyone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using FenleTix.Models;
using System.Data;

namespace FenleTix.Controllers
{
    public class TourController : Controller
    {
        FenleTixEntities2 context = new FenleTixEntities2();
        
        // GET: Tour

        public ActionResult Tour()
        {
            // Any signed-in user passes; an empty session is sent to the login page.
            if (Session["ActiveUser"] == null)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            return View(context.newTours.ToList());
        }
        public ActionResult PreviousTour()
        {
            return View(context.PreviousTours.ToList());
        }
        public ActionResult Details(string id)
        {
            // int.Parse throws on a non-numeric id, and ElementAt(0) throws when no tour has that
            // id.
            int rid = int.Parse(id);
            List<PreviousTour> obj1 = context.PreviousTours.Where(m => m.Id == rid).ToList();
            return View(obj1.ElementAt(0));
        }
    }
}
