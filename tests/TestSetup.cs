using System;
using System.Reflection;

// The code under test keeps static state (server URLs, the simulated modem), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AlwaysOnline.Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// The code builds paths as BaseDirectory + "Resources\\...", as on Windows, where the base
        /// directory ends with a separator; the test host under Mono gives it without one.
        /// </summary>
        internal static void AppBaseEndsWithSeparator()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            if (domain.BaseDirectory.EndsWith("/") || domain.BaseDirectory.EndsWith("\\")) return;
            var setup = (AppDomainSetup)typeof(AppDomain)
                .GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(domain);
            setup.ApplicationBase = domain.BaseDirectory + "/";
        }
    }
}
