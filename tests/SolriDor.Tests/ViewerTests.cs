using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using SolriDor.Applications.EncryptedConfigurationViewer;
using SolriDor.Libraries.ParamGate;
using Xunit;

namespace SolriDor.Tests
{
    public class ViewerTests
    {
        private const string BEGIN = "<!-- < Begin of encrypted part > -->";
        private const string END = "<!-- < End of encrypted part > -->";

        /// <summary>
        /// Replaces the section's content with its protected form, as the framework writes it into a file.
        /// </summary>
        private static void Protect(XmlElement section, string providerName = "RsaProtectedConfigurationProvider")
        {
            var provider = new RsaProtectedConfigurationProvider();
            provider.Initialize("RsaProvider", new NameValueCollection { { "useMachineContainer", "true" }, { "keyContainerName", "NetFrameworkConfigurationKey" } });
            // The encrypted node may belong to another document; imported so that it can be
            // appended to this one.
            XmlNode encrypted = section.OwnerDocument.ImportNode(provider.Encrypt(section), true);
            section.RemoveAll();
            // The provider name is written separately from the provider used, so a test can mark a
            // section with a provider the reader does not know.
            section.SetAttribute("configProtectionProvider", providerName);
            section.AppendChild(encrypted);
        }

        private static string Read(XmlDocument doc)
        {
            var reader = new ConfigurationFileReader(new MemoryStream(Encoding.UTF8.GetBytes(doc.OuterXml)));
            reader.ReadFile();
            return reader.ProduceXml();
        }

        private static string Flatten(string xml)
        {
            // Removes line breaks and indentation (Trim also drops a '\r'), so comparisons ignore
            // how the output is laid out.
            return string.Join("", xml.Split('\n').Select(line => line.Trim()));
        }

        [Fact]
        public void MainFormShowsTheProtectedSectionsDecrypted()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<configuration><appSettings><add key=\"ApiKey\" value=\"secret-123\" /></appSettings>" +
                        "<connectionStrings><add name=\"Main\" connectionString=\"Password=hunter2\" /></connectionStrings>" +
                        "<system.diagnostics><trace autoflush=\"true\" /></system.diagnostics></configuration>");
            Protect((XmlElement)doc.SelectSingleNode("/configuration/appSettings"));
            Protect((XmlElement)doc.SelectSingleNode("/configuration/connectionStrings"));
            string path = Path.GetTempFileName();
            doc.Save(path);

            var parameters = new ParameterData();
            // The path is given without a key, as the default parameter.
            ParamGateHandler.ProcessArguments(new[] { path }, parameters);
            string shown;
            using (var form = new MainForm(parameters))
            {
                // The constructor has already read and decrypted the file.
                shown = form.Controls.OfType<TextBox>().Single().Text;
                Assert.Contains(path, form.Text);
            }
            File.Delete(path);

            // Each decrypted section sits between the begin and end markers; the unprotected
            // system.diagnostics section is shown without them.
            Assert.Equal("<configuration>" +
                         BEGIN + "<appSettings><add key=\"ApiKey\" value=\"secret-123\" /></appSettings>" + END +
                         BEGIN + "<connectionStrings><add name=\"Main\" connectionString=\"Password=hunter2\" /></connectionStrings>" + END +
                         "<system.diagnostics><trace autoflush=\"true\" /></system.diagnostics></configuration>",
                         Flatten(shown));
        }

        [Fact]
        public void DecryptsProtectedSectionsNestedInsideDecryptedOnes()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<configuration><outer><inner><add key=\"k\" value=\"v\" /></inner></outer></configuration>");
            Protect((XmlElement)doc.SelectSingleNode("/configuration/outer/inner"));
            // Inner is protected first, so the outer ciphertext holds the inner one; both must be
            // decrypted, outer first.
            Protect((XmlElement)doc.SelectSingleNode("/configuration/outer"));

            Assert.Equal("<configuration>" + BEGIN + "<outer>" + BEGIN + "<inner><add key=\"k\" value=\"v\" /></inner>" + END +
                         "</outer>" + END + "</configuration>",
                         Flatten(Read(doc)));
        }

        [Fact]
        public void LeavesSectionsOfUnknownProvidersAsTheyAre()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<configuration><appSettings><add key=\"k\" value=\"v\" /></appSettings></configuration>");
            Protect((XmlElement)doc.SelectSingleNode("/configuration/appSettings"), "OtherProvider");
            // Taken from the document before reading, so an unknown provider's section must come
            // back unchanged, ciphertext included.
            string expected = Flatten(doc.OuterXml);

            string shown = Flatten(Read(doc));

            Assert.Equal(expected, shown);
        }
    }
}
