/*
 * Drives the public side as a visitor and checks the returned pages, the Users, Feedbacks and tour
 * tables, and the dps picture folder of the site's copy. All tests share one database, so each
 * inserts rows with distinct names and looks them up by those names. Picture checks compare the
 * folder with a snapshot taken before the post.
 */
using System.Net;
using Xunit;

namespace FenleTix.Tests
{
    [Collection("site")]
    public class VisitorTests(Site site)
    {
        readonly HttpClient client = site.Client();

        [Fact]
        public async Task GalleryListsNewAndPreviousTours()
        {
            site.Sql("INSERT INTO newTours (place) VALUES ('Naran'); INSERT INTO PreviousTours (place) VALUES ('Hunza')");
            var page = await client.GetStringAsync("/Home/gallery");
            Assert.Contains("Naran", page);
            Assert.Contains("Hunza", page);
        }

        [Fact]
        public async Task LoginByNameOpensContactAndLogoutClosesIt()
        {
            // The member's name equals the admin's email, so the admin-index check below shows
            // that logging in by name does not open the admin area.
            site.Sql("INSERT INTO Users (name, email, password) VALUES ('admin@tours.example', 'm@x', 'pw')");
            Assert.Equal("/", Site.Location(Site.Post(client, "/Home/login", "name", "admin@tours.example", "password", "pw")));
            Assert.Contains("<h1>Contact us</h1>", await client.GetStringAsync("/ContectUs/ContectUs"));
            Assert.Equal("/Admin/adminLogin", Site.Location(await client.GetAsync("/Admin/Index")));
            await client.GetAsync("/Home/logout");
            // After logout, the contact page redirects to the login again.
            Assert.Equal("/Admin/adminLogin", Site.Location(await client.GetAsync("/ContectUs/ContectUs")));
            // A wrong password leaves the client without access to the contact page.
            Site.Post(client, "/Home/login", "name", "Admin", "password", "wrong");
            Assert.Equal("/Admin/adminLogin", Site.Location(await client.GetAsync("/ContectUs/ContectUs")));
        }

        [Fact]
        public void SignUpStoresTheUserAndPicture()
        {
            var before = Directory.GetFiles(site.Dir + "/dps");
            // The only upload is named ali.aspx; the assert below needs exactly one new file in
            // dps whose name does not end in .aspx.
            Site.Post(client, "/SignUp/SignUped", "name", "Ali", "email", "ali@example.com", "phone", "0301", "address", "Karachi", "password", "pw", "file", "ali.aspx");
            // Each column comes back as it was posted, the password included.
            Assert.Equal("Ali|0301|Karachi|pw", site.Sql("SELECT name, phone, address, password FROM Users WHERE email = 'ali@example.com'"));
            Assert.Single(Directory.GetFiles(site.Dir + "/dps").Except(before), f => !f.EndsWith(".aspx"));
        }

        [Fact]
        public void ValidatedSignUpRefusesAnEmptyFieldAndStoresAValidUser()
        {
            var answer = Site.Post(client, "/SignUp/helo", "name", "Bina", "email", "", "phone", "0302", "address", "Quetta", "password", "pw");
            Assert.Contains("Your E-mail Addres required here", answer.Content.ReadAsStringAsync().Result);
            // Read before the valid post: if the highest userId is 7, next is "8" and the picture
            // should be dps/img_8_0, with no extension.
            var next = site.Sql("SELECT max(userId) + 1 FROM Users");
            answer = Site.Post(client, "/SignUp/helo", "name", "Bina", "email", "bina@example.com", "phone", "0302", "address", "Quetta", "password", "pw", "file", "b.png");
            Assert.Equal("/", Site.Location(answer));
            Assert.Equal("Bina|0302", site.Sql("SELECT name, phone FROM Users WHERE email = 'bina@example.com'"));
            Assert.True(File.Exists(site.Dir + "/dps/img_" + next + "_0"));
        }

        [Fact]
        public void PicturesUpload()
        {
            var before = Directory.GetFiles(site.Dir + "/dps");
            // The two uploads must leave two new files in dps that do not end in .aspx.
            Assert.Equal("/SignUp/SignUp", Site.Location(Site.Post(client, "/SignUp/helloDP", "file", "dp1.aspx", "file", "dp2.png")));
            Assert.Equal(2, Directory.GetFiles(site.Dir + "/dps").Except(before).Count(f => !f.EndsWith(".aspx")));
            // DemoView answers 200 and writes a file named 1 in dps.
            Assert.Equal(HttpStatusCode.OK, Site.Post(client, "/Home/DemoView", "file", "x.png").StatusCode);
            Assert.True(File.Exists(site.Dir + "/dps/1"));
        }

        [Fact]
        public async Task CheckUserNameTellsWhetherAnEmailIsRegistered()
        {
            // The body is the bare word true or false.
            Assert.Equal("true", await client.GetStringAsync("/SignUp/CheckUserName?UserName=admin@tours.example"));
            Assert.Equal("false", await client.GetStringAsync("/SignUp/CheckUserName?UserName=nobody@example.com"));
        }

        [Fact]
        public async Task ContactNeedsALoginAndStoresTheFeedback()
        {
            Assert.Equal("/Admin/adminLogin", Site.Location(await client.GetAsync("/ContectUs/ContectUs")));
            // Posted by a logged-in admin client, because the contact pages need a session.
            Site.Post(site.LoggedIn("admin@tours.example", "tours2026"), "/ContectUs/ContectUsed", "name", "Sara", "email", "s@example.com", "message", "Lovely tour");
            Assert.Equal("Sara|s@example.com", site.Sql("SELECT name, email FROM Feedbacks WHERE message = 'Lovely tour'"));
        }

        [Fact]
        public async Task ToursListForMembersAndPreviousToursShowDetails()
        {
            site.Sql("INSERT INTO newTours (place) VALUES ('Skardu'); INSERT INTO PreviousTours (place, noOfdays) VALUES ('Swat', '3')");
            // Tour/Tour needs a login, while PreviousTour and Details open for the anonymous
            // client.
            Assert.Equal("/Admin/adminLogin", Site.Location(await client.GetAsync("/Tour/Tour")));
            Assert.Contains("Skardu", await site.LoggedIn("admin@tours.example", "tours2026").GetStringAsync("/Tour/Tour"));
            Assert.Contains("Swat", await client.GetStringAsync("/Tour/PreviousTour"));
            var id = site.Sql("SELECT Id FROM PreviousTours WHERE place = 'Swat'");
            // A noOfdays of 3 shows on the details page as "3 days".
            Assert.Contains("3 days", await client.GetStringAsync("/Tour/Details/" + id));
        }
    }
}
