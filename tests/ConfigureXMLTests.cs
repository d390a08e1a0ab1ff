/*
 * xUnit tests for Config and LangRenXML that write XML to temporary files and then check the
 * return value, Message and resulting file contents. Each test gets a fresh instance, so each has
 * its own temporary folder, which Dispose deletes. Write creates a uniquely named file, and Read
 * reloads a file and returns the inner text at an XPath.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace LR.ConfigureXML.Tests
{
    public sealed class ConfigureXMLTests : IDisposable
    {
        /// <summary>
        /// Key B appears under appSettings and again under other, so a test can tell whether only
        /// the first match in document order is written.
        /// </summary>
        private const string ConfigText = "<configuration><appSettings><add key=\"A\" value=\"1\" /><add key=\"B\" value=\"2\" /></appSettings><other><add key=\"B\" value=\"3\" /></other></configuration>";
        /// <summary>
        /// The comment node before Title backs the comment-skipping test, and Night is a sibling
        /// whose change must leave Title alone.
        /// </summary>
        private const string LangRenText = "<LangRen><!-- Title --><Title>你好</Title><Night>7</Night></LangRen>";
        /// <summary>
        /// Taken from a fresh exception at run time, so the expected Message matches the runtime's
        /// own text in the current culture.
        /// </summary>
        private static readonly string NullReferenceText = new NullReferenceException().Message;

        private readonly string _sFolder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(_sFolder, true);
        }

        private string Write(string text)
        {
            string path = Path.Combine(_sFolder, Guid.NewGuid() + ".xml");
            File.WriteAllText(path, text);
            return path;
        }

        private static string Read(string path, string xpath)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            // SelectSingleNode returns null when the XPath misses, so a missing node fails the
            // test with an exception rather than comparing an empty value.
            return document.SelectSingleNode(xpath).InnerText;
        }

        private static Config NewConfig(string path, string key)
        {
            return new Config { FilePath = path, NodeName = "add", Key = key, Value = "new" };
        }

        private static LangRenXML NewLangRen(string path, string name)
        {
            // "8" differs from Night's existing 7, so a successful write is visible in the file.
            return new LangRenXML { FilePath = path, Name = name, InnerText = "8" };
        }

        // Config.SetConfigValue

        [Fact]
        public void SetConfigValueSetsOnlyTheFirstNodeWithTheKey()
        {
            string path = Write(ConfigText);
            Assert.True(NewConfig(path, "B").SetConfigValue());
            // A and the B under other keep 1 and 3, so only the first node with key B is changed.
            Assert.Equal("1", Read(path, "//appSettings/add[@key='A']/@value"));
            Assert.Equal("new", Read(path, "//appSettings/add[@key='B']/@value"));
            Assert.Equal("3", Read(path, "//other/add/@value"));
        }

        [Fact]
        public void SetConfigValueFailsOnAMissingFile()
        {
            string path = Path.Combine(_sFolder, "missing.config");
            Config config = NewConfig(path, "A");
            Assert.False(config.SetConfigValue());
            Assert.Equal("XML格式文件(" + path + ")不存在", config.Message);
        }

        [Fact]
        public void SetConfigValueFailsWithoutSavingWhenNoNodeMatches()
        {
            string path = Write(ConfigText);
            Config config = NewConfig(path, "Z");
            Assert.False(config.SetConfigValue());
            Assert.Equal("节点不存在", config.Message);
            // Comparing the whole file text with the original shows that a failed lookup saves
            // nothing.
            Assert.Equal(ConfigText, File.ReadAllText(path));
        }

        [Fact]
        public void SetConfigValueReusedAfterAFailureFailsWithoutSavingWhenNoNodeMatches()
        {
            string path = Write(ConfigText);
            Config config = NewConfig(Path.Combine(_sFolder, "missing.config"), "Z");
            // This first call fails on the missing file, and the same object is then pointed at a
            // real file to check that the earlier failure does not change the second outcome.
            config.SetConfigValue();
            config.FilePath = path;
            Assert.False(config.SetConfigValue());
            Assert.Equal("节点不存在", config.Message);
            Assert.Equal(ConfigText, File.ReadAllText(path));
        }

        [Fact]
        public void SetConfigValueSkipsANodeWithoutKeyAndGivesTheExceptionTextForANodeWithoutValue()
        {
            // The connectionStrings add has no key attribute and comes first, so it must be
            // skipped rather than ending the search.
            string path = Write("<configuration><connectionStrings><add name=\"C\" connectionString=\"x\" /></connectionStrings><appSettings><add key=\"A\" value=\"1\" /></appSettings></configuration>");
            Assert.True(NewConfig(path, "A").SetConfigValue());
            Assert.Equal("new", Read(path, "//appSettings/add/@value"));
            // This add node has a key but no value attribute, and the call reports the
            // null-reference text as its Message.
            Config config = NewConfig(Write("<configuration><add key=\"A\" /></configuration>"), "A");
            Assert.False(config.SetConfigValue());
            Assert.Equal(NullReferenceText, config.Message);
        }

        // Config.GetConfigValue reads App.config, copied to testhost.dll.config

        [Fact]
        public void GetConfigValueReadsAnAppSettingsKey()
        {
            // Greeting is read from the test project's App.config, not from any file written by
            // these tests.
            Assert.Equal("Hello", Config.GetConfigValue("Greeting"));
        }

        [Fact]
        public void GetConfigValueGivesTheFixedTextForAMissingKey()
        {
            Assert.Equal("对不起，应用程序配置文件节点出现异常，请修复！", Config.GetConfigValue("Missing"));
        }

        // LangRenXML

        [Fact]
        public void SetLangRenInnerTextSetsTheNamedElement()
        {
            string path = Write(LangRenText);
            Assert.True(NewLangRen(path, "Night").SetLangRenInnerText());
            Assert.Equal("8", Read(path, "/LangRen/Night"));
            Assert.Equal("你好", Read(path, "/LangRen/Title"));
        }

        [Fact]
        public void GetLangRenInnerTextReadsTheNamedElement()
        {
            LangRenXML langRen = NewLangRen(Write(LangRenText), "Title");
            Assert.True(langRen.GetLangRenInnerText());
            Assert.Equal("你好", langRen.InnerText);
        }

        [Fact]
        public void LangRenFailsWhenTheRootIsNotLangRen()
        {
            LangRenXML langRen = NewLangRen(Write("<Other><Title>你好</Title></Other>"), "Title");
            Assert.False(langRen.SetLangRenInnerText());
            Assert.Equal(NullReferenceText, langRen.Message);
            // Message is cleared so the next assertion shows that GetLangRenInnerText sets it
            // itself.
            langRen.Message = null;
            Assert.False(langRen.GetLangRenInnerText());
            Assert.Equal(NullReferenceText, langRen.Message);
        }

        [Fact]
        public void LangRenSkipsComments()
        {
            string path = Write(LangRenText);
            // "#comment" is the node name of an XmlComment, so failing with the file unchanged
            // shows that comments are never matched by name.
            LangRenXML langRen = NewLangRen(path, "#comment");
            Assert.False(langRen.SetLangRenInnerText());
            Assert.Equal(LangRenText, File.ReadAllText(path));
            Assert.False(langRen.GetLangRenInnerText());
        }

        [Fact]
        public void GetLangRenInnerTextReusedFailsForAMissingName()
        {
            LangRenXML langRen = NewLangRen(Write(LangRenText), "Title");
            Assert.True(langRen.GetLangRenInnerText());
            langRen.Name = "Nope";
            // After a success, the same object must still fail for an absent name instead of
            // keeping the earlier match.
            Assert.False(langRen.GetLangRenInnerText());
        }
    }
}
