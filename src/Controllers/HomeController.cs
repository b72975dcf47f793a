/*
 * Serves the public pages, a gallery, an upload demo and a login keyed on name and password.
 * Logout clears Session["ActiveUser"].
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using FenleTix.Models;

namespace FenleTix.Controllers
{
    public class HomeController : Controller
    {
        FenleTixEntities2 context = new FenleTixEntities2();
        
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult AboutUs()
        {
            return View();
        }
        public ActionResult signedUpSuccessfully()
        {
            return View("signedUpSuccessfully");
        }
        public ActionResult LoginForAdmin()
        {
            
            return View();
        }

        public ActionResult login(User obj)
        {
            // Matches on name rather than email but stores the matched row's email, so the session
            // holds an email here as well.
            User obj1 = context.Users.FirstOrDefault(x => x.name.Equals(obj.name) && x.password.Equals(obj.password));
            if (obj1 != null)
            {
                Session["ActiveUser"] = obj1.email;
            }
            else
            {
                Session["ActiveUser"] = null;
            }
            return RedirectToAction("Index", "Home");
        }

        public ActionResult logout()
        {
            Session["ActiveUser"] = null;
            return RedirectToAction("Index", "Home");
        }

        [HttpPost]
        public ActionResult DemoView()
        {
            for (int i = 0; i < Request.Files.Count; i++)
            {
                HttpPostedFileBase file = Request.Files[i];
                // Files are named only by their one-based position with no extension, so each post
                // overwrites dps/1, dps/2 and so on.
                file.SaveAs(Server.MapPath("~/dps/" + (i + 1)));
            }
            return View();
        }
        public ActionResult demoSlider()
        {
            return View();
        }

        public ActionResult fancy()
        {
            return View();
        }
        public ActionResult gallery()
        {
            // The gallery gets upcoming tours as its model and previous tours through
            // ViewBag.PreviousT.
            ViewBag.PreviousT = context.PreviousTours.ToList();
            return View(context.newTours.ToList());
        }

        public ActionResult boardOfDirectors()
        {
            return View();
        }
    }
}
