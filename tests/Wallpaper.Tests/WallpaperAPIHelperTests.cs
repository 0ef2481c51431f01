/*
 * Tests the web API helper and the functional services against a BackendServer on a free localhost
 * port, over a JSON store written before the server starts. The Lazy creates the store, the server
 * and the ApiUrl and PayUrl settings once. Each test's constructor only forces that, so every test
 * talks to the same server and sees what earlier tests wrote to the store. The last test checks
 * the signed credential request without the server, including in another time zone.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using TorlaVex.Account;
using TorlaVex.Common.Enums;
using Wallpaper.Config;
using Wallpaper.DataSource.Helper;
using Wallpaper.DataSource.Model;
using Wallpaper.Services;
using WallpaperBackend;
using Xunit;

namespace Wallpaper.Tests
{
    /// <summary>
    /// WallpaperAPIHelper and FunctionalServices against the backend replacement on localhost, on a store
    /// the test writes. The helper binds its client to the ApiUrl setting once, so one server serves the whole run.
    /// </summary>
    public class WallpaperAPIHelperTests
    {
        /// <summary>
        /// A temporary file unique to this process.
        /// </summary>
        static readonly string s_r_Store = Path.Combine(Path.GetTempPath(), "wallpaper-backend-" + Guid.NewGuid().ToString("N") + ".json");

        static readonly Lazy<BackendServer> s_r_Server = new Lazy<BackendServer>(() =>
        {
            // Binding to port 0 lets the system choose a free port; the listener is stopped again
            // so BackendServer can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var store = s_r_Store;
            // Four wallpapers with distinct hot values, with d deleted but highest, so ordering
            // and the deleted filter both show in search results.
            File.WriteAllText(store, JsonConvert.SerializeObject(new
            {
                categories = new[] { new { id = 1, name = "Nature", type = 1 }, new { id = 2, name = "City", type = 1 } },
                wallpapers = new object[]
                {
                    new { id = 1, name = "a", type = 1, category_id = 1, hot = 5, is_deleted = 0, guid = "g1" },
                    new { id = 2, name = "b", type = 1, category_id = 2, hot = 9, is_deleted = 0, guid = "g2" },
                    new { id = 3, name = "c", type = 1, category_id = 1, hot = 7, is_deleted = 0, guid = "g3" },
                    new { id = 4, name = "d", type = 1, category_id = 1, hot = 99, is_deleted = 1, guid = "g4" }
                },
                authors = new[] { new { id = 1, user_id = "u1", nick_name = "Ann" } },
                admins = new[] { new { id = 1, user_name = "admin", password = "secret" } }
            }));
            var server = new BackendServer(port, store);
            server.Start();
            // Both settings point at the same server.
            AppConfigManager.ApiUrl = AppConfigManager.PayUrl = $"http://localhost:{port}/";
            return server;
        });

        public WallpaperAPIHelperTests()
        {
            // Forces the server to start before any helper call.
            _ = s_r_Server.Value;
        }

        [Fact]
        public void CategoriesAreFetchedOnceAndCached()
        {
            var categories = WallpaperAPIHelper.GetCategories();
            Assert.Equal(new[] { "Nature", "City" }, categories.Select(c => c.Name));
            Assert.Equal(new[] { 1, 2 }, categories.Select(c => c.Id));
            // The second call gives back the same list object, so nothing is fetched again.
            Assert.Same(categories, WallpaperAPIHelper.GetCategories());
        }

        [Fact]
        public void SearchPagesOrdersAndFilters()
        {
            // Deleted d is left out; by hot descending, b (9) comes before c (7), and a page of
            // two ends there.
            Assert.Equal(new[] { "b", "c" }, WallpaperAPIHelper.SearchWallpaper(0, 2, "-hot", false, 1).Select(w => w.Name));
            // In ascending order the three live rows are a, c, b; the first argument skips one of
            // them, leaving c and b.
            Assert.Equal(new[] { "c", "b" }, WallpaperAPIHelper.SearchWallpaper(1, 3, "hot", false, 1).Select(w => w.Name));
            // With deleted rows let in and category 1 required, d (99), c (7) and a (5) come back.
            Assert.Equal(new[] { "d", "c", "a" }, WallpaperAPIHelper.SearchWallpaper(0, 10, "-hot", true, null, categoryId: 1).Select(w => w.Name));
            Assert.Equal("g2", WallpaperAPIHelper.GetWallpaper("g2").Guid);
        }

        [Fact]
        public void AnAuthorUploadIsListedForTheAdminAndReviewed()
        {
            // A new GUID for each run keeps uploads apart in the shared store.
            var guid = Guid.NewGuid().ToString();
            // Author 1 is in the store; 42 is not.
            Assert.True(WallpaperAPIHelper.CheckUploadWallpaperEnable(1));
            Assert.False(WallpaperAPIHelper.CheckUploadWallpaperEnable(42));
            Assert.True(WallpaperAPIHelper.UploadWallpaper(1, guid, "md5-" + guid, "mine", ".png", 1, 2, new[] { "t" }, "please", "1.0"));
            // Once this MD5 is uploaded, checking it gives false.
            Assert.False(WallpaperAPIHelper.CheckWallpaperMD5("md5-" + guid));

            var upload = WallpaperAPIHelper.GetUploadWallpaperByAdmin().Single(u => u.Guid == guid);
            // A new upload has status 0 until it is reviewed.
            Assert.Equal(0, upload.Status);
            var admin = WallpaperAPIHelper.Login("admin", "secret").Single();

            // Approving sets status 1 and publishes the wallpaper under the uploading author, id
            // 1.
            Assert.True(WallpaperAPIHelper.ReviewUploadWallpaper(admin.Id, true, null, upload.Id));
            Assert.Equal(1, WallpaperAPIHelper.GetUploadWallpaperByAdmin().Single(u => u.Guid == guid).Status);
            Assert.Equal(1, WallpaperAPIHelper.GetWallpaper(guid).AuthorId);
            // An upload that was already reviewed can't be reviewed again.
            Assert.False(WallpaperAPIHelper.ReviewUploadWallpaper(admin.Id, false, "late", upload.Id));
        }

        [Fact]
        public void AStudentIsMarkedOnceTheMailedCodeBindsTheirAddress()
        {
            const string email = "student@example.edu";
            // The services need a logged-in account; Logout in finally keeps that account out of
            // other tests.
            AccountManager.Instance.LoginByManual(AccountCategory.WeChat).Wait();
            try
            {
                // The address is not bound yet, so this gives true; after binding it gives false.
                Assert.True(FunctionalServices.IsBindingEmailAsync(email).Result);
                Assert.True(FunctionalServices.SendMailAsync(email).Result);
                // The server writes each sent code to a tab-separated mail log found through
                // MailPath. The third field is the code, and the last line for this address is the
                // newest.
                var code = File.ReadLines(BackendServer.MailPath(s_r_Store)).Last(l => l.Contains(email)).Split('\t')[2];

                // A wrong code is refused before the right one binds the address.
                Assert.False(FunctionalServices.BindingEmailAsync(email, "000000").Result);
                Assert.True(FunctionalServices.BindingEmailAsync(email, code).Result);
                Assert.True(FunctionalServices.CheckCodeAsync(email, code).Result);
                Assert.False(FunctionalServices.IsBindingEmailAsync(email).Result);
                // Student information is only reported after SaveStudentInformationAsync.
                Assert.False(FunctionalServices.QueryStudentURLAsync().Result);
                Assert.True(FunctionalServices.SaveStudentInformationAsync().Result);
                Assert.True(FunctionalServices.QueryStudentURLAsync().Result);
            }
            finally
            {
                AccountManager.Instance.Logout();
            }
        }

        [Fact]
        public void FailuresAnswerNullOrFalse()
        {
            Assert.Null(WallpaperAPIHelper.Login("admin", "wrong"));
            // An unknown endpoint gives null for the typed call and false for the plain one.
            Assert.Null(WallpaperAPIHelper.BasicWebAPI<CategoryJsonModel>("no_such_endpoint", null));
            Assert.False(WallpaperAPIHelper.BasicWebAPI("no_such_endpoint", null));
            // A JSON object can't become an array, and ConvertJson gives null instead of throwing.
            Assert.Null(WallpaperAPIHelper.ConvertJson<CategoryJsonModel[]>("{\"id\":1,\"name\":\"Nature\"}"));
        }

        [Fact]
        public void TheCredentialRequestIsSignedOverNoncestrTimestampAndSalt()
        {
            // The third argument is the salt.
            var model = GetAccessSecretKeyJsonModel.GetStandardModel("key/file.png", "Wallpaper", "pepper");
            Assert.Matches("^[0-9a-f]{32}$", model.noncestr);
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes($"noncestr={model.noncestr}&timestamp={model.timestamp}&key=pepper"));
                // The sign is the uppercase hex MD5 of noncestr, timestamp and key, in that order.
                Assert.Equal(string.Concat(hash.Select(b => b.ToString("X2"))), model.sign);
            }
            // The salt goes only into the hash and is not serialised.
            Assert.DoesNotContain("pepper", JsonConvert.SerializeObject(model));

            // The timestamp is Unix time wherever the machine is: a fresh domain reads its zone anew.
            var zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
            // The new domain reuses this domain's setup, so it can load the same assemblies.
            var shanghai = AppDomain.CreateDomain("shanghai", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // DoCallBack runs SignInThisDomain inside the new domain; that method is static,
                // so no object has to cross domains.
                shanghai.DoCallBack(SignInThisDomain);
                var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                // The value must be within a minute of UTC now; a timestamp taken from local time
                // would be off by the zone's offset.
                Assert.InRange(long.Parse((string)shanghai.GetData("timestamp")), now - 60, now + 60);
            }
            finally
            {
                AppDomain.Unload(shanghai);
                // TZ is restored after unloading, so the rest of the run stays in the original
                // zone.
                Environment.SetEnvironmentVariable("TZ", zone);
            }
        }

        static void SignInThisDomain()
        {
            // SetData carries the value back to the calling domain, where GetData reads it.
            AppDomain.CurrentDomain.SetData("timestamp", GetAccessSecretKeyJsonModel.GetStandardModel("key/file.png", "Wallpaper", "pepper").timestamp);
        }
    }
}
