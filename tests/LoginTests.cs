/*
 * Checks the admin session cycle. Logging in by email at /ContectUs/login redirects to /Admin and
 * opens the admin index; logout redirects home and closes it again. A wrong password redirects to
 * the admin login and opens nothing.
 */
using Xunit;

namespace FenleTix.Tests
{
    [Collection("site")]
    public class LoginTests(Site site)
    {
        [Fact]
        public async Task AdminLogsInByEmailAndOut()
        {
            var client = site.Client();
            Assert.Equal("/Admin", Site.Location(Site.Post(client, "/ContectUs/login", "email", "admin@tours.example", "password", "tours2026")));
            Assert.Contains("<h1>Admin</h1>", await client.GetStringAsync("/Admin/Index"));
            Assert.Equal("/", Site.Location(await client.GetAsync("/ContectUs/logout")));
            Assert.Equal("/Admin/adminLogin", Site.Location(await client.GetAsync("/Admin/Index")));
        }

        [Fact]
        public async Task WrongPasswordLeavesNoSession()
        {
            var client = site.Client();
            Assert.Equal("/Admin/adminLogin", Site.Location(Site.Post(client, "/ContectUs/login", "email", "admin@tours.example", "password", "wrong")));
            Assert.Equal("/Admin/adminLogin", Site.Location(await client.GetAsync("/Admin/Index")));
        }
    }
}
