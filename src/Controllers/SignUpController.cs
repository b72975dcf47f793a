/*
 * Handles registration: it stores the bound User, saves uploaded profile pictures under dps, and
 * reports whether an email is already registered.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using FenleTix.Models;

namespace FenleTix.Controllers
{
    public class SignUpController : Controller
    {
        FenleTixEntities2 context = new FenleTixEntities2();
        public ActionResult SignUp()
        {
            
            return View();
        }

        public ActionResult SignUped(User obj)
        {
            // Reads only the first uploaded file and stores it under a fresh GUID name, so that
            // name has no link to the user.
            HttpPostedFileBase file = Request.Files[0];
            String path = Server.MapPath("~/dps/" + Guid.NewGuid());
            file.SaveAs(path);
            context.Users.Add(obj);
            context.SaveChanges();
            return View();
        }

        [HttpPost]
        public ActionResult helo(User obj)
        {
            if (ModelState.IsValid)
            {
                // Name and password are taken again from the raw form fields, replacing what model
                // binding set.
                obj.name = Request["name"];
                obj.password = Request["password"];
                // The expected userId is the current maximum plus one, e.g. 12 gives 13, producing
                // files img_13_0, img_13_1 with zero-based suffixes.
                int uid = (context.Users.Max(it => (int?)it.userId) ?? 0) + 1;
                for (int i = 0; i < Request.Files.Count; i++)
                {
                    HttpPostedFileBase file = Request.Files[i];
                    file.SaveAs(Server.MapPath("~/dps/img_" + uid + "_" + i));
                }
                context.Users.Add(obj);
                context.SaveChanges();
                return RedirectToAction("Index", "Home");
            }
            // When validation fails, the SignUp view is shown again.
            return View("SignUp");
        }
        [HttpPost]
        public ActionResult helloDP()
        {
            for (int i = 0; i < Request.Files.Count; i++)
            {
                HttpPostedFileBase file = Request.Files[i];
                file.SaveAs(Server.MapPath("~/dps/" + Guid.NewGuid()));
            }
            return RedirectToAction("SignUp");
        }
        public JsonResult CheckUserName()
        {
            String userName = Request["UserName"];
            var data = context.Users.Where(x => x.email == userName);
            int count = data.Count();
            if(count == 0)
            {
                // Returns false when no user has the given email and true when at least one does.
                // AllowGet permits the JSON over GET.
                return Json(false, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            
        }
    }
}
