/*
 * Serves the admin area for managing upcoming tours, previous tours and user accounts. Every
 * action except adminLogin and Delete first checks that Session["ActiveUser"] holds the fixed
 * admin email and otherwise redirects to adminLogin. That session value is set by the login
 * actions in ContectUsController and HomeController. Reads and writes go straight through the
 * controller's own Entity Framework context, except that AddNewTour saves its tour through the
 * injected IfenleTix service. Uploaded images are written to site folders under names built from
 * the next expected tour id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using FenleTix.Models;
using System.Data;
using System.Data.Entity;
using System.IO;

namespace FenleTix.Controllers
{
    public class AdminController : Controller
    {
        /// <summary>
        /// One context per controller instance; MVC builds a new controller for each request, so
        /// tracked entities are not shared between requests.
        /// </summary>
        FenleTixEntities2 context = new FenleTixEntities2();
        /// <summary>
        /// Supplied through the constructor and used only by AddNewTour.
        /// </summary>
        IfenleTix iobj;
        /// <summary>
        /// Holds the admin's User row; each guarded action looks it up again and overwrites it.
        /// </summary>
        User userL;

        /// <summary>
        /// The container supplies the implementation; NinjectWebCommon binds IfenleTix to
        /// FenleTixClassDBH.
        /// </summary>
        public AdminController(IfenleTix ia)
        {
            iobj = ia;
        }
        public ActionResult adminLogin()
        {
            return View();
        }

        // GET: Admin
        public ActionResult Index()
        {
            // Compares the session value with a literal instead of loading the admin row. An empty
            // session casts to null, does not match, and is redirected.
            if ((String)Session["ActiveUser"] != "admin@tours.example")
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            return View();
        }
        public ActionResult NewTour()
        {
            // Loads the admin row and compares its email with the session value, so any other
            // signed-in user or an empty session is sent to adminLogin.
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            return View(context.newTours.ToList());
        }

        public ActionResult PreviousTours()
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            return View(context.PreviousTours.ToList());
        }
        public ActionResult Add()
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            return View();
        }
        public ActionResult Update()
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            return View();
        }
        public ActionResult UpdateByAdmin()
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            return View();
        }
        public ActionResult Delete()
        {
            return View();
        }
        [HttpPost]
        public ActionResult AddNewTour(newTour obj)
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            // Redirects when no one is signed in. It also redirects when the admin row exists and
            // its email differs from the session value.
            if (Session["ActiveUser"] == null || (userL != null && (String)Session["ActiveUser"] != userL.email))
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            // Predicts the new tour's id as the largest existing Id plus one. Casting to int?
            // makes Max return null on an empty table, which gives 0 and then 1. For example, ids
            // 3 and 7 give uid 8.
            int uid = context.newTours.Max(it => (int?)it.Id) ?? 0;
            uid++;
            for (int i = 0; i < Request.Files.Count; i++)
            {
                HttpPostedFileBase file = Request.Files[i];
                // Names are one-based per upload, e.g. a second file "beach.jpg" for uid 8 becomes
                // img_8_2.jpg. Files are saved before the field check below, so they are written
                // even when no tour is added.
                string imgName = "img_" + uid + "_" + (i + 1) + Path.GetExtension(file.FileName);
                String path = Server.MapPath("~/newTourPics/" + imgName);
                file.SaveAs(path);
            }
            // The tour is stored only when all four fields were bound. Otherwise the action still
            // redirects to Index without saving anything.
            if (obj.imageName != null && obj.noOfDays != null && obj.place != null && obj.date != null)
            {
                iobj.addNewTOur(obj);
            }
            return RedirectToAction("Index","Admin");
        }

        public ActionResult EditNewTour(int id)
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            // First throws when no tour has this id.
            newTour obj = context.newTours.First(it => it.Id == id);
            return View(obj);
        }
        public ActionResult EditNewTour1(newTour obj)
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            // Marking the posted object Modified makes SaveChanges update every column of the row
            // with its key, without loading the row first.
            context.Entry(obj).State = EntityState.Modified;
            context.SaveChanges();
            // Renders the NewTour view directly with the refreshed list instead of redirecting, so
            // the URL stays on EditNewTour1.
            return View("NewTour", context.newTours.ToList());
        }
        public ActionResult EditPreviousTour(int id)
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            PreviousTour obj = context.PreviousTours.First(it => it.Id == id);
            return View(obj);
        }
        public ActionResult EditPreviousTour1(PreviousTour obj)
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            // Same attach-and-update approach as EditNewTour1, for the PreviousTours table.
            context.Entry(obj).State = EntityState.Modified;
            context.SaveChanges();
            return View("PreviousTours", context.PreviousTours.ToList());
        }

        public ActionResult AddPreviousTour(PreviousTour obj)
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            // Same id prediction and file naming as AddNewTour, but files go to previousTourPics.
            int uid = context.PreviousTours.Max(it => (int?)it.Id) ?? 0;
            uid++;
            for (int i = 0; i < Request.Files.Count; i++)
            {
                HttpPostedFileBase file = Request.Files[i];
                string imgName = "img_" + uid + "_" + (i + 1) + Path.GetExtension(file.FileName);
                String path = Server.MapPath("~/previousTourPics/" + imgName);
                file.SaveAs(path);
            }
            // Adds the tour straight to the context rather than through iobj. The days field here
            // is spelled noOfdays.
            if (obj.imageName != null && obj.noOfdays != null && obj.place != null && obj.date != null)
            {
                context.PreviousTours.Add(obj);
                context.SaveChanges();
            }
            // Returns the AddPreviousTour view itself rather than redirecting.
            return View();
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult DeleteTour(int id)
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            // First throws when the id is missing. Otherwise the row is removed and the browser is
            // redirected back to the list.
            newTour obj = context.newTours.First(it => it.Id == id);
            context.newTours.Remove(obj);
            context.SaveChanges();
            return RedirectToAction("NewTour");
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult DeletePreviousTour(int id)
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            // Same remove-and-redirect flow as DeleteTour, against PreviousTours.
            PreviousTour obj = context.PreviousTours.First(it => it.Id == id);
            context.PreviousTours.Remove(obj);
            context.SaveChanges();
            return RedirectToAction("PreviousTours");
        }
        public ActionResult Users()
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            return View(context.Users.ToList());
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult DeleteUser(int id)
        {
            userL = context.Users.FirstOrDefault(x => x.email.Equals("admin@tours.example"));
            if ((String)Session["ActiveUser"] != userL.email)
            {
                return RedirectToAction("adminLogin", "Admin");
            }
            // Users are keyed by userId rather than Id.
            User obj = context.Users.First(it => it.userId == id);
            context.Users.Remove(obj);
            context.SaveChanges();
            return RedirectToAction("Users");
        }
    }
}
