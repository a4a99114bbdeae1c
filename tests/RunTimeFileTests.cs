using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AlwaysOnline.Utils;
using Xunit;

namespace AlwaysOnline.Tests
{
    /// <summary>
    /// The run-time files shipped with the main program, read as the programs read them.
    /// </summary>
    public class RunTimeFileTests
    {
        private static readonly string install = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;

        [Fact]
        public void Language_file_has_a_text_for_every_key_and_keeps_the_placeholders()
        {
            string languageDir = install + "Language" + Path.DirectorySeparatorChar;
            var file = ConvertorHelper.ReadFromXml<MultiLanguage>(languageDir + "en.xml") as MultiLanguage;
            var texts = file.PortalNames.ToDictionary(t => t.Key, t => t.Value);
            var keys = typeof(LanguageKeys).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (string)f.GetValue(null));

            Assert.All(keys, key => Assert.False(string.IsNullOrEmpty(texts.ContainsKey(key) ? texts[key] : null), key));
            var language = new LanguageHelper(languageDir);
            // PopupWindow shows this title; it must differ from the hidden main window's "AlwaysOnline",
            // which App finds by title to send it "Show" and the close message.
            Assert.Equal("Always Online", language.GetMutiLanguageText(LanguageKeys.Application_Name));
            Assert.Contains("%s", language.GetMutiLanguageText(LanguageKeys.RemainingTraffic));
            Assert.Contains("%m", language.GetMutiLanguageText("Traffic information mobile info"));
        }
    }
}
