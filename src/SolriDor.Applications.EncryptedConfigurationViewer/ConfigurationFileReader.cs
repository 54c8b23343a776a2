using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
namespace SolriDor.Applications.EncryptedConfigurationViewer
{
    /// <summary>
    /// Loads a configuration file, decrypts each section whose provider it knows, wraps it in begin
    /// and end comments and renders the result as indented XML.
    /// </summary>
    public sealed class ConfigurationFileReader
    {
        private const string PROTECTION_PROVIDER_ATTRIBUTE = "configProtectionProvider";
        private static readonly Regex _cleanupRegex = new Regex("[\\n\\r\\t]+", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        private const string DATA_PROTECTION_CONFIGURATION_PROVIDER = "DataProtectionConfigurationProvider";
        private const string RSA_PROTECTION_CONFIGURATION_PROVIDER = "RsaProtectedConfigurationProvider";

        private readonly Stream _configFileStream;
        private XmlDocument _doc;
        private IDictionary<string, ProtectedConfigurationProvider> _protectedConfigProvider;

        public ConfigurationFileReader(Stream configFileStream)
        {
            if (configFileStream == null) throw new ArgumentNullException("configFileStream");

            _configFileStream = configFileStream;
            _protectedConfigProvider = new Dictionary<string, ProtectedConfigurationProvider>
                                           {
                                                { DATA_PROTECTION_CONFIGURATION_PROVIDER, new DpapiProtectedConfigurationProvider() },
                                                { RSA_PROTECTION_CONFIGURATION_PROVIDER, GetRsaProtectedConfigurationProvider()}
                                           };
        }

        public void ReadFile()
        {
            _doc = new XmlDocument();
            _doc.Load(_configFileStream);
            NavigateThroughXmlNodeList(_doc.SelectNodes("/*"), _doc);
        }

        public string ProduceXml()
        {
            using(var textWriter = new StringWriter())
            {
                var writer = new XmlTextWriter(textWriter) { Formatting = Formatting.Indented, Indentation = 2, IndentChar = ' ' };
                // Rewriting InnerXml reparses the whole document, so any whitespace the pattern
                // removes is gone from the document for later calls too.
                _doc.InnerXml = _cleanupRegex.Replace(_doc.InnerXml, "");
                _doc.WriteTo(writer);
                return textWriter.ToString();
            }
        }

        private static RsaProtectedConfigurationProvider GetRsaProtectedConfigurationProvider()
        {
            var rsaProtectedConfigurationProvider = new RsaProtectedConfigurationProvider();
            // useMachineContainer makes the provider look up keys in the machine key store rather
            // than the current user's. The container is named as .NET Framework's default, since
            // Mono's provider otherwise makes a new random container for every instance.
            rsaProtectedConfigurationProvider.Initialize("RsaProvider", new System.Collections.Specialized.NameValueCollection() { { "useMachineContainer", "true" }, { "keyContainerName", "NetFrameworkConfigurationKey" } });
            return rsaProtectedConfigurationProvider;
        }

        private void NavigateThroughXmlNodeList(XmlNodeList nodeList, XmlDocument doc)
        {
            foreach (XmlNode node in nodeList)
            {
                var xmlElement = node as XmlElement;
                if (xmlElement != null)
                {
                    var protectionProviderAttribute = xmlElement.Attributes[PROTECTION_PROVIDER_ATTRIBUTE];
                    ProtectedConfigurationProvider provider;
                    if (protectionProviderAttribute != null && _protectedConfigProvider.TryGetValue(protectionProviderAttribute.Value, out provider))
                    {
                        var beginComment = doc.CreateComment(" < Begin of encrypted part > ");
                        var endComment = doc.CreateComment(" < End of encrypted part > ");
                        // The attribute is removed before decryption so the shown section no
                        // longer claims to be protected.
                        xmlElement.RemoveAttribute(PROTECTION_PROVIDER_ATTRIBUTE);
                        // The first child of a protected section is its encrypted payload; Decrypt
                        // returns a node whose attributes and content are the section's plain
                        // form.
                        var decryptedChildren = provider.Decrypt(xmlElement.FirstChild);
                        // Begin and end comments go outside the element, so the marked range
                        // covers the whole section including its own tag.
                        xmlElement.ParentNode.InsertBefore(beginComment, xmlElement);
                        xmlElement.InnerXml = decryptedChildren.InnerXml;
                        xmlElement.ParentNode.InsertAfter(endComment, xmlElement);

                        // Attributes of the decrypted section are copied onto the existing element
                        // so they appear in the output alongside the decrypted content.
                        if (decryptedChildren.Attributes != null)
                            foreach (XmlAttribute attrib in decryptedChildren.Attributes)
                                xmlElement.SetAttribute(attrib.Name, attrib.Value);
                    }

                    // Recursion runs after decryption, so protected sections nested inside
                    // decrypted content are also found and decrypted.
                    NavigateThroughXmlNodeList(xmlElement.SelectNodes("*"), doc);
                }
            }
        }
    }
}
