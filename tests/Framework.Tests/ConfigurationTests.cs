/*
 * Round-trips user settings through the XML file in the Configs folder beside the test binaries.
 * Also checks that system settings are read from a SystemConfig.xml that the test itself writes
 * there.
 */
using System.Xml.Serialization;
using PrinoTo.Configuration;
using Xunit;

namespace Framework.Tests
{
    // UserConfig.Instance is made on first use; classes that use it run one after the other.
    [Collection("UserConfig")]
    public class ConfigurationTests
    {
        [Fact]
        public void UserConfig_Save_WritesTheChosenSettings()
        {
            UserConfig.Instance.Theme = ThemeType.Light;
            UserConfig.Instance.BaseUnitId = 7;
            UserConfig.Instance.Save();

            // The saved file is read back with a plain XmlSerializer, so the stored form must
            // deserialize on its own.
            string path = Path.Combine(AppContext.BaseDirectory, "Configs", "UserConfig.xml");
            using (FileStream stream = File.OpenRead(path))
            {
                var saved = (UserConfig)new XmlSerializer(typeof(UserConfig)).Deserialize(stream);
                Assert.Equal(ThemeType.Light, saved.Theme);
                Assert.Equal(7, saved.BaseUnitId);
            }
        }

        [Fact]
        public void SystemConfig_IsReadFromTheSystemConfigFile()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Configs");
            Directory.CreateDirectory(dir);
            // The file is written before SystemConfig is read in this test and holds one culture
            // entry, so Cultures must contain only de-DE.
            File.WriteAllText(Path.Combine(dir, "SystemConfig.xml"),
                "<?xml version=\"1.0\"?><SystemConfig><TargetHost>ARM</TargetHost><DefaultCulture>zh-CN</DefaultCulture>" +
                "<Cultures><ExCultureInfo><SystemCode>de-DE</SystemCode></ExCultureInfo></Cultures></SystemConfig>");

            Assert.Equal(TargetHost.ARM, SystemConfig.TargetHost);
            Assert.Equal("zh-CN", SystemConfig.Instance.DefaultCulture);
            Assert.Equal("de-DE", Assert.Single(SystemConfig.Instance.Cultures).SystemCode);
        }
    }
}
