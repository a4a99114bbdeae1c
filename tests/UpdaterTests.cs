/*
 * Tests the updater's update check, file download and unzip code against LocalServer and a
 * temporary folder. Each test instance makes its own folder and points SystemDrive,
 * GlobalVar.RemarkFolder and the registry key path at unique places; Dispose removes the folder
 * and the key. Downloads go through the shared FileDownLoad.Instance. RunDownloads subscribes to
 * its completion and error events for one run only and counts the outcomes until every download
 * has reported. PackageServer serves one fixed package and answers open-ended Range requests, so
 * that resuming can be checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using AlwaysOnline.Utils;
using AlwaysOnlineUpdate.Manage;
using AlwaysOnlineUpdate.Models;
using Microsoft.Win32;
using Xunit;

namespace AlwaysOnline.Tests
{
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test, ending with a separator because the tests join file names onto
        /// it by plain concatenation.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ao-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        /// <summary>
        /// 300 KiB in a repeating pattern: byte i is i*7 cut to 8 bits, so index 40 gives 280,
        /// which is stored as 24.
        /// </summary>
        private readonly byte[] package = Enumerable.Range(0, 300 * 1024).Select(i => (byte)(i * 7)).ToArray();
        /// <summary>
        /// The Range header of each request the package server saw, with null where there was none.
        /// </summary>
        private readonly List<string> ranges = new List<string>();

        public UpdaterTests()
        {
            Directory.CreateDirectory(dir);
            // GlobalVar builds its folders from SystemDrive, as on Windows.
            Environment.SetEnvironmentVariable("SystemDrive", dir.TrimEnd(Path.DirectorySeparatorChar));
            GlobalVar.RemarkFolder = dir;
            // A unique key, so the Version values written by one test cannot affect another.
            RegistryHelper.KeyPath = "Software\\AlwaysOnlineTests\\" + Guid.NewGuid().ToString("N");
        }

        public void Dispose()
        {
            // Cleanup errors are ignored, so a key or folder that a test never created does not
            // make Dispose fail.
            try { Registry.CurrentUser.DeleteSubKeyTree(RegistryHelper.KeyPath); } catch { }
            try { Directory.Delete(dir, true); } catch { }
        }

        private static string Sha256(byte[] data)
        {
            // Gives the hash as lowercase hex without dashes, the form these tests put in
            // Download.SHA256.
            return BitConverter.ToString(SHA256.Create().ComputeHash(data)).Replace("-", "").ToLower();
        }

        private LocalServer PackageServer()
        {
            return new LocalServer((req, resp) =>
            {
                string range = req.Headers["Range"];
                lock (ranges) ranges.Add(range);
                // With no Range header the whole package is sent with the default status 200.
                if (range == null) return package;
                // Parses only the form "bytes=N-". For "bytes=102400-", from is 102400, the
                // Content-Range is "bytes 102400-307199/307200", and the remaining 204800 bytes
                // are sent with status 206.
                int from = int.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
                resp.StatusCode = 206;
                resp.AddHeader("Content-Range", "bytes " + from + "-" + (package.Length - 1) + "/" + package.Length);
                return package.Skip(from).ToArray();
            });
        }

        private bool RunDownload(Download download, string folder = null)
        {
            // True only if the one download completed; an error event gives 0.
            return RunDownloads(folder ?? GlobalVar.RemarkFolder, download) == 1;
        }

        /// <summary>Starts the downloads together and returns how many completed.</summary>
        private int RunDownloads(string folder, params Download[] downloads)
        {
            var done = new ManualResetEvent(false);
            int completed = 0, ended = 0;
            // completed counts successes and ended counts both outcomes; the event is set when
            // ended reaches the number of downloads. Interlocked is used because callbacks may
            // arrive on different threads.
            FileDownLoad.DelDownLoadCompleted onCompleted = d => { Interlocked.Increment(ref completed); if (Interlocked.Increment(ref ended) == downloads.Length) done.Set(); };
            FileDownLoad.DelError onError = d => { if (Interlocked.Increment(ref ended) == downloads.Length) done.Set(); };
            FileDownLoad.Instance.DownLoadCompleted += onCompleted;
            FileDownLoad.Instance.DownLoadError += onError;
            try
            {
                foreach (Download download in downloads)
                    FileDownLoad.Instance.Download(folder, download);
                // If 20 seconds pass first the assertion fails, and finally still unsubscribes the
                // handlers.
                Assert.True(done.WaitOne(20000));
                return completed;
            }
            finally
            {
                // Removing the handlers keeps this run's counters off the shared singleton in
                // later tests.
                FileDownLoad.Instance.DownLoadCompleted -= onCompleted;
                FileDownLoad.Instance.DownLoadError -= onError;
            }
        }

        [Fact]
        public void Update_check_finds_a_newer_version_and_fills_the_download_and_none_when_versions_match()
        {
            string description = "<UpdateData><Version>1.2.0.0</Version><FileName>Setup_1.2.zip</FileName>"
                + "<DownLoadUrl>http://127.0.0.1/Setup_1.2.zip</DownLoadUrl><SHA256>abc</SHA256><InstallCMD>/S</InstallCMD>"
                + "<UpdateContent>Fixes</UpdateContent><IsLaunch>false</IsLaunch><IsAskUpdate>true</IsAskUpdate></UpdateData>";
            using (var server = new LocalServer((req, resp) => Encoding.UTF8.GetBytes(description)))
            {
                // WebsiteInfo points the update URL at the local server, which answers any path
                // with the description above.
                WebDataProvider.WebsitePath = dir + "WebsiteInfo.xml";
                File.WriteAllText(WebDataProvider.WebsitePath,
                    "<WebsiteInfo><Switch>true</Switch><UpdateUrl>" + server.BaseUrl + "update.xml</UpdateUrl></WebsiteInfo>");
                Registry.CurrentUser.CreateSubKey(RegistryHelper.KeyPath).SetValue("Version", "1.1.9.0");

                Assert.True(WebDataProvider.GetIsUpdate());
                // The path shows that the URL was taken from WebsiteInfo.xml.
                Assert.Equal("/update.xml", server.Requests[0]);
                Assert.Equal("1.2.0.0", GlobalVar.UpdateVersion);
                Assert.Equal("Setup_1.2.zip", GlobalVar.download.FileName);
                Assert.Equal("abc", GlobalVar.download.SHA256);
                Assert.Equal("/S", GlobalVar.download.InstallCMD);
                Assert.Equal("Fixes", GlobalVar.UpdateContent);
                Assert.False(GlobalVar.IsLaunch);
                Assert.True(WebDataProvider.IsAskUpdate);

                // With equal versions no update is reported.
                Registry.CurrentUser.CreateSubKey(RegistryHelper.KeyPath).SetValue("Version", "1.2.0.0");
                Assert.False(WebDataProvider.GetIsUpdate());
            }
        }

        [Fact]
        public void FileDownLoad_completes_when_the_sha256_matches_and_fails_when_not()
        {
            using (var server = PackageServer())
            {
                var good = new Download { FileName = "good.zip", DownLoadUrl = server.BaseUrl + "good.zip", SHA256 = Sha256(package) };
                Assert.True(RunDownload(good));
                Assert.True(good.IsCompleted);
                Assert.Equal(100d, good.DownloadPercentage);
                Assert.Equal(package, File.ReadAllBytes(dir + "good.zip"));

                string other = dir + "other" + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(other);
                File.WriteAllBytes(other + "kept.zip", package);
                // kept.zip has no URL but already lies in the given folder with a matching hash;
                // the download is expected to complete from that file, and this shows the folder
                // argument is used.
                Assert.True(RunDownload(new Download { FileName = "kept.zip", SHA256 = Sha256(package) }, other));

                // The hash of one zero byte cannot match the package, so the download must fail
                // and leave no file behind.
                var bad = new Download { FileName = "bad.zip", DownLoadUrl = server.BaseUrl + "bad.zip", SHA256 = Sha256(new byte[1]) };
                Assert.False(RunDownload(bad));
                Assert.False(bad.IsCompleted);
                Assert.False(File.Exists(dir + "bad.zip"));
            }
        }

        [Fact]
        public void FileDownLoad_resumes_a_partly_downloaded_file()
        {
            // The first 100 KiB are already on disk before the download starts.
            File.WriteAllBytes(dir + "part.zip", package.Take(100 * 1024).ToArray());
            using (var server = PackageServer())
            {
                var download = new Download { FileName = "part.zip", DownLoadUrl = server.BaseUrl + "part.zip", SHA256 = Sha256(package) };

                Assert.True(RunDownload(download));
                // Exactly one request was made, and it started at byte 102400, where the partial
                // file ended.
                Assert.Equal(new[] { "bytes=" + 100 * 1024 + "-" }, ranges);
                Assert.Equal(package, File.ReadAllBytes(dir + "part.zip"));
                // TotalBytes is the full 307200 bytes, not just the 204800 that were fetched.
                Assert.Equal(package.Length, download.TotalBytes);
            }
        }

        [Fact]
        public void FileDownLoad_completes_a_reply_sent_without_a_length()
        {
            using (var server = new LocalServer((req, resp) =>
            {
                // A chunked reply carries no Content-Length; the handler writes the body itself
                // and returns null so LocalServer does not write it again.
                resp.SendChunked = true;
                resp.OutputStream.Write(package, 0, package.Length);
                return null;
            }))
            {
                var download = new Download { FileName = "chunked.zip", DownLoadUrl = server.BaseUrl + "chunked.zip", SHA256 = Sha256(package) };

                Assert.True(RunDownload(download));
                Assert.Equal(package, File.ReadAllBytes(dir + "chunked.zip"));
            }
        }

        [Fact]
        public void FileDownLoad_runs_two_downloads_at_once_each_into_its_own_file()
        {
            using (var server = PackageServer())
            {
                var first = new Download { FileName = "first.zip", DownLoadUrl = server.BaseUrl + "first.zip", SHA256 = Sha256(package) };
                var second = new Download { FileName = "second.zip", DownLoadUrl = server.BaseUrl + "second.zip", SHA256 = Sha256(package) };

                // Both downloads share one folder and one server yet must end as two full,
                // separate files.
                Assert.Equal(2, RunDownloads(GlobalVar.RemarkFolder, first, second));
                Assert.Equal(package, File.ReadAllBytes(dir + "first.zip"));
                Assert.Equal(package, File.ReadAllBytes(dir + "second.zip"));
            }
        }

        [Fact]
        public void UnZipFile_extracts_a_package_over_an_earlier_extraction()
        {
            string zip = dir + "pkg.zip", target = Path.Combine(dir, "TempClientUpDate");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(archive.CreateEntry("Setup.exe").Open())) writer.Write("new setup");
                using (var writer = new StreamWriter(archive.CreateEntry("data/readme.txt").Open())) writer.Write("notes");
            }
            Directory.CreateDirectory(target);
            // An older Setup.exe is placed first, so the test checks that extraction overwrites
            // it.
            File.WriteAllText(Path.Combine(target, "Setup.exe"), "old setup from an earlier extraction");

            string error;
            Assert.True(CompressHelper.UnZipFile(zip, target, out error));

            // On success the error text is expected to be empty, not null.
            Assert.Equal("", error);
            Assert.Equal("new setup", File.ReadAllText(Path.Combine(target, "Setup.exe")));
            // The entry "data/readme.txt" must come out inside a created data subfolder.
            Assert.Equal("notes", File.ReadAllText(Path.Combine(target, "data", "readme.txt")));
        }
    }
}
