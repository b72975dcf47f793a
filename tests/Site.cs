/*
 * Tests drive the running site through HttpClient instances from Client or LoggedIn, post
 * multipart forms with Post, and read the database directly with the sqlite3 command-line tool.
 * One instance serves every class in the "site" collection; Dispose kills the server and deletes
 * the copy.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace FenleTix.Tests
{
    // Starts the built site with README's start command, on its own copy with a fresh database and a free port.
    public class Site : IDisposable
    {
        public readonly string Dir = Directory.CreateTempSubdirectory("fenletix").FullName;
        readonly Process process;
        readonly Uri address;

        public Site()
        {
            // Four levels up from the test binaries' folder (bin, then configuration, then
            // framework, under tests) is the repository root.
            var root = Path.GetFullPath(AppContext.BaseDirectory + "../../../..");
            // The trailing /. copies the contents of src, hidden files included, into Dir itself
            // rather than into a src subfolder.
            Process.Start("cp", ["-r", root + "/src/.", Dir]).WaitForExit();
            // Removing the copied database keeps rows from the database under src out of the
            // tests.
            File.Delete(Dir + "/App_Data/FenleTix.db");
            // Port 0 lets the system pick a free port; the listener is stopped again so the site
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            address = new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            listener.Stop();
            // The port and the site folder reach the start script through the PORT and SITE
            // environment variables.
            var start = new ProcessStartInfo("bash", [root + "/start"]);
            start.Environment["PORT"] = address.Port.ToString();
            start.Environment["SITE"] = Dir;
            process = Process.Start(start);
            // Polls / once a second, up to 120 tries. Refused connections surface from .Result as
            // AggregateException and are retried, as are non-success answers; about two minutes
            // without a success ends in a TimeoutException.
            for (var i = 0; i < 120; i++, Thread.Sleep(1000))
            {
                try
                {
                    if (Client().GetAsync("/").Result.IsSuccessStatusCode)
                    {
                        return;
                    }
                }
                catch (AggregateException)
                {
                }
            }
            throw new TimeoutException("the site did not answer");
        }

        // A browser of its own: own cookies, redirects not followed.
        public HttpClient Client()
        {
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = address };
        }

        public HttpClient LoggedIn(string email, string password)
        {
            var client = Client();
            // The login's result is not checked; any cookie the answer sets stays in the client's
            // container.
            Post(client, "/ContectUs/login", "email", email, "password", password);
            return client;
        }

        // A multipart form of name, value pairs; a name that starts with "file" sends a file of that value's name.
        public static HttpResponseMessage Post(HttpClient client, string url, params string[] fields)
        {
            var form = new MultipartFormDataContent();
            // Chunk(2) pairs each name with its value; an odd count leaves a one-item last chunk,
            // where f[1] throws. For example, ("email", "a", "file", "x.png") gives a field
            // email=a and a part named file, with the file name x.png, holding the bytes 1, 2, 3.
            foreach (var f in fields.Chunk(2))
            {
                if (f[0].StartsWith("file"))
                {
                    form.Add(new ByteArrayContent([1, 2, 3]), f[0], f[1]);
                }
                else
                {
                    form.Add(new StringContent(f[1]), f[0]);
                }
            }
            return client.PostAsync(url, form).Result;
        }

        public static string Location(HttpResponseMessage answer)
        {
            // Null when the answer has no Location header; OriginalString keeps a relative target
            // such as "/Admin" as it was sent.
            return answer.Headers.Location?.OriginalString;
        }

        public string Sql(string query)
        {
            // The sqlite3 shell joins each row's columns with | and puts each row on its own line.
            // So "SELECT place, noOfDays" gives "Naran|4", and no rows gives an empty string after
            // Trim. Several statements separated by ; run in one call.
            var sqlite = Process.Start(new ProcessStartInfo("sqlite3", [Dir + "/App_Data/FenleTix.db", query]) { RedirectStandardOutput = true });
            return sqlite.StandardOutput.ReadToEnd().Trim();
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree, the bash script and the server it started,
            // before the folder is deleted.
            process.Kill(true);
            process.WaitForExit();
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>
    /// xUnit builds one Site for the whole collection and runs its test classes one after another,
    /// so all tests share one server and one database.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }
}
