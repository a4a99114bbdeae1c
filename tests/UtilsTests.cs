/*
 * Exercises the web, serial number, language and XML-cache helpers against a LocalServer that
 * answers each request through a handler lambda and records the requested path and query in
 * Requests. Each network test points the static WebSyncHelper base URL at its own server before
 * calling a helper, then checks both the parsed result and the exact request the helper sent. The
 * update tests chain several calls: the helper fetches JSON, downloads every image URL it names,
 * and writes an XML cache. The test reads that cache back through ConvertorHelper and reads the
 * image files from disk.
 */
using System;
using System.IO;
using System.Text;
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using Xunit;

namespace AlwaysOnline.Tests
{
    /// <summary>
    /// Each test gets its own scratch directory, created in the constructor and removed in Dispose,
    /// because xUnit builds a fresh instance for every test.
    /// </summary>
    public class UtilsTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format gives a unique name, so runs never share or collide on cache files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ao-" + Guid.NewGuid().ToString("N"));

        public UtilsTests() { Directory.CreateDirectory(dir); }

        /// <summary>
        /// Deletion errors are swallowed so that a locked or already-removed directory cannot turn
        /// a passing test into a failure.
        /// </summary>
        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        [Fact]
        public void GetServiceStatusInfo_sends_signed_query_and_parses_reply()
        {
            // The reply carries only the fields the assertions read; isActive is a JSON boolean
            // while the other values are strings.
            using (var server = new LocalServer((req, resp) => Encoding.UTF8.GetBytes(
                "{\"iccid\":\"8986\",\"retcode\":\"0\",\"isActive\":true,\"dataRemaining\":\"1024\",\"cardType\":\"1\"}")))
            {
                WebSyncHelper.BaseURL_NEW = server.BaseUrl;
                ServiceStatusInfo info = WebSyncHelper.GetServiceStatusInfo("8986", "dev1", "st1");

                Assert.NotNull(info);
                Assert.True(info.isActive);
                Assert.Equal("0", info.retcode);
                Assert.Equal("1024", info.dataRemaining);
                // The expected signature hashes the concatenation of iccid, deviceid and st twice:
                // "8986"+"dev1"+"st1" gives "8986dev1st1", whose SHA256 is hashed again.
                string s = WebSyncHelper.SHA256(WebSyncHelper.SHA256("8986dev1st1"));
                Assert.Equal("/serviceStatus/queryStatus?iccid=8986&deviceid=dev1&st=st1&s=" + s, server.Requests[0]);
            }
        }

        [Fact]
        public void Server_error_or_no_server_gives_null()
        {
            // A 500 status with a non-JSON body must give null rather than an exception.
            using (var server = new LocalServer((req, resp) => { resp.StatusCode = 500; return Encoding.UTF8.GetBytes("oops"); }))
            {
                WebSyncHelper.BaseURL_NEW = server.BaseUrl;
                Assert.Null(WebSyncHelper.GetInetAccessServicePlan("1", "2", "3"));
            }
            // Port 1 on loopback is expected to have no listener, so the connection itself fails.
            WebSyncHelper.BaseURL_NEW = "http://127.0.0.1:1/";
            Assert.Null(WebSyncHelper.AliveCheck("1", "2"));
            var status = System.Net.HttpStatusCode.OK;
            // On a failed connection SendPost returns an empty string and overwrites the status
            // passed by ref, which started as OK.
            Assert.Equal("", WebSyncHelper.SendPost("http://127.0.0.1:1/", "", ref status));
            Assert.NotEqual(System.Net.HttpStatusCode.OK, status);
        }

        [Fact]
        public void GetSerialNo_writes_a_serial_exactly_when_it_reports_one()
        {
            // Windows reads the BIOS serial; Mono has no WMI, so there it must report false and write nothing.
            var serial = new StringBuilder();
            Assert.Equal(SNHelper.GetSerialNo(serial), serial.Length > 0);
        }

        [Fact]
        public void LanguageHelper_reads_texts_and_returns_key_when_missing()
        {
            // The language directory is passed with a trailing separator, and the helper looks for
            // en.xml inside it.
            string lanDir = Path.Combine(dir, "Language") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(lanDir);
            File.WriteAllText(lanDir + "en.xml",
                "<MultiLanguage><TextList><Text Key=\"Application Name\" Value=\"AlwaysOnline\" /></TextList></MultiLanguage>");

            var helper = new LanguageHelper(lanDir);

            // The XML Key "Application Name" must be what LanguageKeys.Application_Name resolves
            // to for this to pass.
            Assert.Equal("AlwaysOnline", helper.GetMutiLanguageText(LanguageKeys.Application_Name));
            // Guide_Info has no entry in the file, so the helper hands back the key itself.
            Assert.Equal(LanguageKeys.Guide_Info, helper.GetMutiLanguageText(LanguageKeys.Guide_Info));
        }

        [Fact]
        public void ConvertorHelper_round_trips_user_info_and_gives_null_for_missing_file()
        {
            string path = Path.Combine(dir, "User.xml");
            ConvertorHelper.WriteToXml(new UserInfo { Url = "http://127.0.0.1/", IsShowFlowBall = true, FlowLimit = 300 }, path);

            var back = ConvertorHelper.ReadFromXml<UserInfo>(path) as UserInfo;

            Assert.Equal("http://127.0.0.1/", back.Url);
            Assert.True(back.IsShowFlowBall);
            Assert.Equal(300, back.FlowLimit);
            // A path that does not exist yields null instead of throwing.
            Assert.Null(ConvertorHelper.ReadFromXml<UserInfo>(Path.Combine(dir, "none.xml")));
        }

        [Fact]
        public void PreferentialHelper_saves_offers_and_their_images_only_for_a_newer_version()
        {
            LocalServer server = null;
            // The server variable is declared first so the lambda can read server.BaseUrl. The
            // handler only runs on a request, after the assignment has completed.
            server = new LocalServer((req, resp) =>
            {
                if (req.Url.AbsolutePath.EndsWith(".png")) return new byte[] { 1, 2, 3 };
                return Encoding.UTF8.GetBytes("{\"retcode\":\"0\",\"version\":\"2\",\"data\":[{\"category\":{\"category_icon\":\""
                    + server.BaseUrl + "cat.png\",\"cid\":\"1\"},\"items\":[{\"title\":\"Offer\",\"picture\":\""
                    + server.BaseUrl + "pic.png\",\"small_icon\":\"" + server.BaseUrl + "icon.png\"}]}]}");
            });
            using (server)
            {
                WebSyncHelper.BaseURL = server.BaseUrl;
                string config = dir + Path.DirectorySeparatorChar, images = Path.Combine(dir, "img");

                // The last argument is the locally held version. "2" equals the server's version
                // "2", so nothing is returned and no cache file is written.
                Assert.Null(PreferentialHelper.UpdatePreferentialInfo(config, images, "1", "2", "3", "2"));
                Assert.False(File.Exists(config + "Preferential.xml"));

                // With local version "1", older than the server's "2", the offers are returned and
                // saved.
                PreferentialInfo info = PreferentialHelper.UpdatePreferentialInfo(config, images, "1", "2", "3", "1");

                Assert.Equal("Offer", info.data[0].items[0].title);
                // Each image is stored under the last segment of its URL, so .../pic.png becomes
                // img/pic.png.
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(images, "pic.png")));
                Assert.True(File.Exists(Path.Combine(images, "cat.png")));
                Assert.True(File.Exists(Path.Combine(images, "icon.png")));
                var saved = ConvertorHelper.ReadFromXml<PreferentialInfo>(config + "Preferential.xml") as PreferentialInfo;
                Assert.Equal("2", saved.version);
                // This helper uses BaseURL, not BaseURL_NEW, and signs activitycard.xhtml with the
                // same iccid, deviceid and st order.
                Assert.Contains(server.Requests, r => r.StartsWith("/activitycard.xhtml?iccid=1&deviceid=2&st=3&s="));
            }
        }

        [Fact]
        public void Product_ads_cache_written_by_the_helper_reads_back_as_the_main_program_reads_it()
        {
            LocalServer server = null;
            server = new LocalServer((req, resp) =>
            {
                // This check must precede the general ".jpg" branch, since "chunked.jpg" also ends
                // in ".jpg".
                if (req.Url.AbsolutePath.EndsWith("chunked.jpg")) return Chunked(resp, new byte[] { 6, 5 });
                if (req.Url.AbsolutePath.EndsWith(".jpg")) return new byte[] { 9, 8, 7 };
                return Encoding.UTF8.GetBytes("{\"retCode\":\"1\",\"productAds\":[{\"displayTag\":\"12\",\"pictureUrl\":\""
                    + server.BaseUrl + "img/banner.jpg\",\"pictureLinkUrl\":\"http://127.0.0.1/offer\"},{\"displayTag\":\"21\",\"pictureUrl\":\""
                    + server.BaseUrl + "img/chunked.jpg\"}]}");
            });
            using (server)
            {
                WebSyncHelper.BaseURL_NEW = server.BaseUrl;
                string config = dir + Path.DirectorySeparatorChar, images = Path.Combine(dir, "Icon");

                // No value is returned, so the test can only see the result through the cached
                // ProductADs.xml and the downloaded files.
                FindProductADsHelper.UpdateProductADsInfo(config, images, "1", "2", "3", "");

                var cached = ConvertorHelper.ReadFromXml<ProductADsInfo>(config + "ProductADs.xml") as ProductADsInfo;
                Assert.Equal("12", cached.productAds[0].displayTag);
                Assert.Equal("http://127.0.0.1/offer", cached.productAds[0].pictureLinkUrl);
                Assert.Equal(new byte[] { 9, 8, 7 }, File.ReadAllBytes(Path.Combine(images, "banner.jpg")));
                // The chunked reply has no length, yet the full two-byte body must still be saved.
                Assert.Equal(new byte[] { 6, 5 }, File.ReadAllBytes(Path.Combine(images, "chunked.jpg")));
                Assert.Contains("/findProductADs/queryList", server.Requests);
            }
        }

        /// <summary>Sends the body without a length, as a chunked reply does.</summary>
        private static byte[] Chunked(System.Net.HttpListenerResponse resp, byte[] body)
        {
            // Chunked mode is set before any write so that no content length is sent with the
            // body.
            resp.SendChunked = true;
            resp.OutputStream.Write(body, 0, body.Length);
            // The body has already been written to the stream, so the handler returns null.
            return null;
        }

        [Fact]
        public void Find_ads_are_cached_with_their_images_as_FindAdViewModel_reads_them()
        {
            LocalServer server = null;
            server = new LocalServer((req, resp) =>
            {
                // Images come back chunked here, checking the download path that has no length.
                if (req.Url.AbsolutePath.EndsWith(".png")) return Chunked(resp, new byte[] { 3, 1, 4 });
                return Encoding.UTF8.GetBytes("{\"retCode\":\"0\",\"info\":[{\"imgUrl\":\"" + server.BaseUrl + "ad/a1.png\",\"adName\":\"Music\"}]}");
            });
            using (server)
            {
                WebSyncHelper.BaseURL_NEW = server.BaseUrl;
                string config = dir + Path.DirectorySeparatorChar, images = Path.Combine(dir, "Icon");

                FindAdHelper.UpdateFindAdInfo(config, images, "1", "2", "3", "");

                var cached = ConvertorHelper.ReadFromXml<FindAdInfo>(config + "FindAd.xml") as FindAdInfo;
                Assert.Equal("Music", cached.info[0].adName);
                Assert.Equal(new byte[] { 3, 1, 4 }, File.ReadAllBytes(Path.Combine(images, "a1.png")));
                // Only the path and leading parameter name are fixed, because the language tag
                // value is chosen by the helper.
                Assert.StartsWith("/find/findserver?languageTag=", server.Requests[0]);
            }
        }

        [Fact]
        public void Recharge_goods_are_cached_with_their_images_as_RechargeManage_reads_them()
        {
            LocalServer server = null;
            server = new LocalServer((req, resp) =>
            {
                if (req.Url.AbsolutePath.EndsWith(".png")) return new byte[] { 4, 5, 6 };
                return Encoding.UTF8.GetBytes("{\"retCode\":\"0\",\"info\":[{\"goodId\":\"g1\",\"goodUrlImg\":\""
                    + server.BaseUrl + "goods/g1.png\",\"goodsName\":\"1GB\",\"goodPrice\":\"10\"}]}");
            });
            using (server)
            {
                WebSyncHelper.BaseURL_NEW = server.BaseUrl;
                string config = dir + Path.DirectorySeparatorChar, images = Path.Combine(dir, "Icon");

                // The goods cache goes to GoodsQuery.xml, and each image is named after its URL's
                // last segment, as g1.png.
                RechargeHelper.UpdateGoodsQueryInfo(config, images, "1", "2", "3", "");

                var cached = ConvertorHelper.ReadFromXml<GoodsQueryInfo>(config + "GoodsQuery.xml") as GoodsQueryInfo;
                Assert.Equal("g1", cached.info[0].goodId);
                Assert.Equal("10", cached.info[0].goodPrice);
                Assert.Equal(new byte[] { 4, 5, 6 }, File.ReadAllBytes(Path.Combine(images, "g1.png")));
                // Exact membership shows the query string holds only iccid=1, with no further
                // parameters.
                Assert.Contains("/querygoods/querygoods?iccid=1", server.Requests);
            }
        }
    }
}
