/*
 * Checks, as an anonymous visitor, that the home page links to sign-up and the gallery and that
 * the listed Home pages render a heading. It also checks that an action failing on a bad id gives
 * a 500 answer with the Error view.
 */
using System.Net;
using Xunit;

namespace FenleTix.Tests
{
    [Collection("site")]
    public class StartTests(Site site)
    {
        readonly HttpClient client = site.Client();

        [Fact]
        public async Task HomeIndexLinksThePages()
        {
            var page = await client.GetStringAsync("/");
            Assert.Contains("href=\"/SignUp/SignUp\"", page);
            Assert.Contains("href=\"/Home/gallery\"", page);
        }

        [Fact]
        public async Task SitePagesRender()
        {
            foreach (var page in new[] { "AboutUs", "boardOfDirectors", "fancy", "demoSlider", "signedUpSuccessfully" })
            {
                Assert.Contains("<h1>", await client.GetStringAsync("/Home/" + page));
            }
        }

        [Fact]
        public async Task AnActionThatThrowsShowsTheErrorView()
        {
            // Passing x as the id is expected to make Details throw.
            var answer = await client.GetAsync("/Tour/Details/x");
            Assert.Equal(HttpStatusCode.InternalServerError, answer.StatusCode);
            Assert.Contains("<h1>Error</h1>", await answer.Content.ReadAsStringAsync());
        }
    }
}
