/*
 * Deserializes strings into objects of T from XML or JSON; the JSON path uses Json.NET's default
 * settings, not the cache's configured ones.
 */
using Newtonsoft.Json;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Plugin.App.Extensions
{
    public static class StringExtensions
    {
        public static T GetObjectFromXML<T>(this string source) where T : class
        {
            var xmlser = new XmlSerializer(typeof(T));

            using (var stringReader = new StringReader(source))
            {
                // DTDs are skipped and no resolver is set, so document type declarations and
                // external entity references are not loaded.
                var xmlReaderSettings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Ignore,
                    XmlResolver = null
                };

                using (var xmlReader = XmlReader.Create(stringReader, xmlReaderSettings))
                {
                    return (T)xmlser.Deserialize(xmlReader);
                };
            }
        }

        public static T GetObjectFromJson<T>(this string source) where T : class
        {
            return JsonConvert.DeserializeObject<T>(source);
        }
    }
}
