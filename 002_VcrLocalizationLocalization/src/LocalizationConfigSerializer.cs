/*
 * Writes a name-to-text dictionary to an XML file and reads one back, using the element and
 * attribute names from LocalizationControllerConfig. Serialize builds a declaration, a root
 * element that carries the localisation name, and one token element per entry with source and
 * translate attributes. Deserialize walks the root's child elements and reads the same two
 * attributes. When translate is absent, it falls back to the current value of the
 * LocalizedContentConfig field named by source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Reflection;

namespace VcrLocalization.Localization
{
    class LocalizationConfigSerializer
    {
        public void Serialize(Dictionary<string, string> source, string path, string name)
        {
            var xmlDocument = new XmlDocument();
            var xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
            // The new document has no root yet, so getRoot returns null and InsertBefore appends;
            // this leaves the declaration as the first node, ahead of the root added below.
            xmlDocument.InsertBefore(xmlDeclaration, getRoot(xmlDocument));
            var rootElement = xmlDocument.CreateElement(LocalizationControllerConfig.RootElementName);
            var nameAttribute = xmlDocument.CreateAttribute(LocalizationControllerConfig.NameAttribute);
            nameAttribute.Value = name;
            rootElement.Attributes.Append(nameAttribute);
            foreach (var s in source)
            {
                var tokenElement = xmlDocument.CreateElement(LocalizationControllerConfig.TokenElementName);
                var sourceAttribute = xmlDocument.CreateAttribute(LocalizationControllerConfig.SourceAttribute);
                sourceAttribute.Value = s.Key;
                var translateAttribute = xmlDocument.CreateAttribute(LocalizationControllerConfig.TranslateAttribute);
                translateAttribute.Value = s.Value;
                tokenElement.Attributes.Append(sourceAttribute);
                tokenElement.Attributes.Append(translateAttribute);
                rootElement.AppendChild(tokenElement);
            }
            xmlDocument.AppendChild(rootElement);
            // The extension is added here, so callers pass the path without it; a path that
            // already ends in .xml becomes name.xml.xml.
            xmlDocument.Save(path + ".xml");
        }

        public Dictionary<string, string> Deserialize(string path)
        {
            var dictionary = new Dictionary<string, string>();
            // Field lookup keyed by field name, used only for the fallback below; values are read
            // at call time, so a fallback returns whatever the field holds now, which may be an
            // earlier loaded translation.
            var localizedContentConfigProperties = typeof(LocalizedContentConfig).GetFields()
                .ToDictionary(x => x.Name);

            var xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(path);
            var root = xmlDocument.DocumentElement;
            // Every child element counts whatever its tag name, and elements without a source
            // attribute are skipped.
            foreach (XmlElement node in root.ChildNodes.OfType<XmlElement>())
            {
                var source = string.Empty;
                var translate = string.Empty;
                if (node.HasAttribute(LocalizationControllerConfig.SourceAttribute))
                {
                    source = node.GetAttribute(LocalizationControllerConfig.SourceAttribute);
                    if (node.HasAttribute(LocalizationControllerConfig.TranslateAttribute))
                    {
                        translate = node.GetAttribute(LocalizationControllerConfig.TranslateAttribute);
                        // Add throws when two tokens share a source, so a duplicate aborts the
                        // whole load.
                        dictionary.Add(source, translate);
                    }
                    else //Default Value im config file not exists in source config file
                    {
                        // A source that is not a field name throws KeyNotFoundException here.
                        dictionary.Add(source, localizedContentConfigProperties[source].GetValue(null).ToString());
                    }
                }
            }

            return dictionary;
        }

        private static XmlElement getRoot(XmlDocument doc)
        {
            var element = doc.DocumentElement;
            return element;
        }
    }
}
