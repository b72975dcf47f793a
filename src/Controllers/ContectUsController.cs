/*
 * Saves feedback and provides an email-and-password login. The login stores the signed-in email in
 * Session["ActiveUser"], which the admin and tour pages check.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using FenleTix.Models;

namespace FenleTix.Controllers
{
    public class ContectUsController : Controller
    {
        FenleTixEntities2 context = new FenleTixEntities2();
        
        public ActionResult ContectUs()
        {
            if (Session["ActiveUser"] == null)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            return View();
        }
        /// <summary>
        /// Stores the bound feedback without any session check, then shows the form view again.
        /// </summary>
        public ActionResult ContectUsed(Feedback obj)
        {
            context.Feedbacks.Add(obj);
            context.SaveChanges();
            return View("ContectUs");
        }

        public ActionResult login(User obj)
        {
            // A user matches only when both email and password equal the submitted values.
            User obj1 = context.Users.FirstOrDefault(x => x.email.Equals(obj.email) && x.password.Equals(obj.password));
            if (obj1 != null)
            {
                Session["ActiveUser"] = obj.email;
            }
            else
            {
                Session["ActiveUser"] = null;
            }
            // The admin email goes to the admin dashboard, other signed-in users go to Home, and
            // failed logins go to the login page.
            if((String)Session["ActiveUser"] == "admin@tours.example")
            {
                return RedirectToAction("Index", "Admin");
            }
            if (Session["ActiveUser"] != null)
            {
                return RedirectToAction("Index", "Home");
            }
            else
            {
                return RedirectToAction("adminLogin", "Admin");
            }
        }

        public ActionResult logout()
        {
            Session["ActiveUser"] = null;
            return RedirectToAction("Index", "Home");
        }
    }
}
