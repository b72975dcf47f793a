/*
 * Exercises the admin area over HTTP against the shared running site: it checks access for
 * non-admins, adding tours with uploaded pictures, and listing, editing and deleting tours and
 * users. Results are checked directly in the SQLite database through site.Sql and in the picture
 * folders of the site's copy. Both tour kinds run through the same two helpers, which take their
 * URLs, table and day-count column as arguments.
 */
using Xunit;

namespace FenleTix.Tests
{
    [Collection("site")]
    public class AdminTests(Site site)
    {
        /// <summary>
        /// Logs in as admin each time xUnit builds a test instance, so every test gets a client
        /// with a fresh admin session cookie.
        /// </summary>
        readonly HttpClient admin = site.LoggedIn("admin@tours.example", "tours2026");

        [Fact]
        public async Task GuardSendsAnyoneButTheAdminToLogin()
        {
            // Omar is an ordinary member, so the loop covers both an anonymous client and a
            // logged-in non-admin.
            site.Sql("INSERT INTO Users (name, email, password) VALUES ('Omar', 'omar@example.com', 'pw')");
            foreach (var client in new[] { site.Client(), site.LoggedIn("omar@example.com", "pw") })
            {
                foreach (var action in new[] { "Index", "NewTour", "Add", "Update", "Users", "EditPreviousTour/1", "AddPreviousTour" })
                {
                    Assert.Equal("/Admin/adminLogin", Site.Location(await client.GetAsync("/Admin/" + action)));
                }
                // For both clients, /Admin/Delete is expected to render rather than redirect.
                Assert.Contains("<h1>Delete</h1>", await client.GetStringAsync("/Admin/Delete"));
            }
        }

        void AddsTheFirstTourAndRefusesAnIncompleteOne(string url, string table, string days, string folder)
        {
            // Emptying the table first makes the added row the only one, so the single-row select
            // and the count of 1 below hold.
            site.Sql("DELETE FROM " + table);
            Site.Post(admin, url, "place", "Naran", days, "4", "date", "2027-01-10", "imageName", "n", "file", "a.jpg", "file", "b.png");
            Assert.Equal("Naran|4", site.Sql("SELECT place, " + days + " FROM " + table));
            // The expected name ends in .png, the extension of the second upload, b.png.
            Assert.True(File.Exists(site.Dir + folder + "img_1_2.png"));
            // This form has an empty place and no files; the count staying at 1 shows it was
            // refused.
            Site.Post(admin, url, "place", "", days, "4", "date", "2027-01-10", "imageName", "n");
            Assert.Equal("1", site.Sql("SELECT count(*) FROM " + table));
        }

        [Fact]
        public void AddNewTour() => AddsTheFirstTourAndRefusesAnIncompleteOne("/Admin/AddNewTour", "newTours", "noOfDays", "/newTourPics/");

        [Fact]
        public void AddPreviousTour() => AddsTheFirstTourAndRefusesAnIncompleteOne("/Admin/AddPreviousTour", "PreviousTours", "noOfdays", "/previousTourPics/");

        void ListsEditsAndDeletes(string list, string edit, string delete, string table, string days)
        {
            site.Sql("INSERT INTO " + table + " (place) VALUES ('Kalam')");
            // The row just inserted has the largest Id, because tests in the collection run one at
            // a time.
            var id = site.Sql("SELECT max(Id) FROM " + table);
            var page = admin.GetStringAsync("/Admin/" + list).Result;
            Assert.Contains("/Admin/" + delete + "/" + id, page);
            Assert.Contains("value=\"Kalam\"", admin.GetStringAsync("/Admin/" + edit + "/" + id).Result);
            // Edits are posted to the edit action name with 1 appended, e.g. /Admin/EditNewTour1,
            // carrying the row's Id.
            Site.Post(admin, "/Admin/" + edit + "1", "Id", id, "place", "Kalam Valley", days, "2");
            // A plain GET to the delete URL must leave the row in place; the next assert still
            // finds the edited values.
            admin.GetAsync("/Admin/" + delete + "/" + id).Wait();
            Assert.Equal("Kalam Valley|2", site.Sql("SELECT place, " + days + " FROM " + table + " WHERE Id = " + id));
            // The antiforgery token is taken as the eighth piece of the list page split on double
            // quotes, so the test depends on that page's markup order.
            Site.Post(admin, "/Admin/" + delete + "/" + id, "__RequestVerificationToken", page.Split('"')[7]);
            Assert.Equal("", site.Sql("SELECT * FROM " + table + " WHERE Id = " + id));
        }

        [Fact]
        public void NewTours() => ListsEditsAndDeletes("NewTour", "EditNewTour", "DeleteTour", "newTours", "noOfDays");

        [Fact]
        public void PreviousTours() => ListsEditsAndDeletes("PreviousTours", "EditPreviousTour", "DeletePreviousTour", "PreviousTours", "noOfdays");

        [Fact]
        public async Task UsersListAndDelete()
        {
            site.Sql("INSERT INTO Users (name, email) VALUES ('Zara', 'zara@example.com')");
            var id = site.Sql("SELECT userId FROM Users WHERE name = 'Zara'");
            var page = await admin.GetStringAsync("/Admin/Users");
            Assert.Contains("/Admin/DeleteUser/" + id, page);
            Site.Post(admin, "/Admin/DeleteUser/" + id, "__RequestVerificationToken", page.Split('"')[7]);
            // Once the row is deleted, sqlite3 prints nothing, so the result is an empty string.
            Assert.Equal("", site.Sql("SELECT * FROM Users WHERE name = 'Zara'"));
        }

        [Fact]
        public async Task AdminPagesRender()
        {
            foreach (var page in new[] { "Update", "UpdateByAdmin" })
            {
                Assert.Contains("<h1>", await admin.GetStringAsync("/Admin/" + page));
            }
        }
    }
}
