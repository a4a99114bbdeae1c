/*
 * Checks RegistryKeyMonitor on a fresh, uniquely named key under HKEY_CURRENT_USER. The test
 * expects no UpReg before any write, one UpReg after ST is written, and none after Stop has been
 * called from inside the handler. The key tree is deleted afterwards whether the test passes or
 * fails.
 */
using System;
using System.Threading;
using AlwaysOnline.Manage;
using Microsoft.Win32;
using Xunit;

namespace AlwaysOnline.Tests
{
    public class MainProgramTests
    {
        [Fact]
        public void RegistryKeyMonitor_raises_UpReg_when_ST_is_written_and_nothing_after_Stop()
        {
            string keyPath = "Software\\AlwaysOnlineTests\\" + Guid.NewGuid().ToString("N");
            try
            {
                RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath);
                var monitor = new RegistryKeyMonitor(key);
                var raised = new AutoResetEvent(false);
                string seen = null;
                monitor.UpReg += delegate
                {
                    seen = Convert.ToString(Registry.CurrentUser.OpenSubKey(keyPath).GetValue("ST"));
                    monitor.Stop();
                    raised.Set();
                };
                monitor.Start();
                // Nothing has been written yet, so a 600 ms wait with no event shows that Start
                // alone raises nothing.
                Assert.False(raised.WaitOne(600));

                Registry.CurrentUser.OpenSubKey(keyPath, true).SetValue("ST", "ticket-1");

                Assert.True(raised.WaitOne(5000));
                Assert.Equal("ticket-1", seen);

                // Written after the handler called Stop; the 1-second wait must time out.
                Registry.CurrentUser.OpenSubKey(keyPath, true).SetValue("ST", "ticket-2");
                Assert.False(raised.WaitOne(1000));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(keyPath);
            }
        }
    }
}
