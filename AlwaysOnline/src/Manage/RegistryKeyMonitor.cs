/*
 * Polls one registry key every 200 ms on a background thread and raises UpReg when its values
 * change. Each snapshot is sorted "name=value" text compared with the last one. Stop clears a
 * volatile flag, so the loop ends within one poll.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Threading;

namespace AlwaysOnline.Manage
{
    /// <summary>
    /// 注册表监控：定时读取键下的值，有变化时在后台线程触发 UpReg
    /// </summary>
    public class RegistryKeyMonitor
    {
        public delegate void UpdataReg();
        public event UpdataReg UpReg;

        private readonly RegistryKey key;
        private volatile bool isRunning = false;

        public RegistryKeyMonitor(RegistryKey key)
        {
            this.key = key;
        }

        public void Start()
        {
            // A second Start while already running is ignored, so only one thread polls.
            if (isRunning) return;
            isRunning = true;
            string values = ReadValues();
            Thread thread = new Thread(() =>
            {
                while (isRunning)
                {
                    Thread.Sleep(200);
                    string current = ReadValues();
                    // Checking isRunning again after the sleep keeps a change from being reported
                    // after Stop.
                    if (isRunning && current != values)
                    {
                        values = current;
                        UpdataReg handler = UpReg;
                        if (handler != null)
                            handler();
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 停止监控，可在 UpReg 的处理中调用
        /// </summary>
        public void Stop()
        {
            isRunning = false;
        }

        private string ReadValues()
        {
            return string.Join("\n", key.GetValueNames().OrderBy(name => name).Select(name => name + "=" + Convert.ToString(key.GetValue(name))));
        }
    }
}
