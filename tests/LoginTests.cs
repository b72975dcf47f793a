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
            Assert.Equal("/Admin", Site.Post(client, "/ContectUs/login", "email", "admin@tours.example", "password", "tours2026").Headers.Location.OriginalString);
            Assert.Contains("<h1>Admin</h1>", await client.GetStringAsync("/Admin/Index"));
            Assert.Equal("/", (await client.GetAsync("/ContectUs/logout")).Headers.Location.OriginalString);
            Assert.Equal("/Admin/adminLogin", (await client.GetAsync("/Admin/Index")).Headers.Location.OriginalString);
        }

        [Fact]
        public async Task WrongPasswordLeavesNoSession()
        {
            var client = site.Client();
            Assert.Equal("/Admin/adminLogin", Site.Post(client, "/ContectUs/login", "email", "admin@tours.example", "password", "wrong").Headers.Location.OriginalString);
            Assert.Equal("/Admin/adminLogin", (await client.GetAsync("/Admin/Index")).Headers.Location.OriginalString);
        }
    }
}
