/*
 * Serialization and array-index helpers on any object: JSON with selectable formatting, XML by the
 * static type T, and a bounds check that does not throw.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Plugin.App.Extensions
{
    public static class ObjectExtensions
    {
        public static string ToJson(this object source, Formatting formatting = Formatting.Indented)
        {
            if (source != null)
            {
                return JsonConvert.SerializeObject(source, formatting);
            }

            // A null source gives an empty string rather than the JSON text null.
            return string.Empty;
        }

        public static string ToXML<T>(this T source) where T : class
        {
            // The serializer is built for typeof(T), the compile-time type, not the runtime type
            // of source.
            var xmlser = new XmlSerializer(typeof(T));

            using (var stringWr = new StringWriter())
            {
                xmlser.Serialize(stringWr, source);

                return stringWr.ToString();
            }
        }

        /// <summary>
        /// True only when the object is an array and index lies within it. Any exception
        /// is logged and gives false.
        /// </summary>
        public static bool TryIsIndexValid(this object source, int index)
        {
            try
            {
                if (source == null)
                    return false;

                // Holds for single- and multi-dimensional arrays alike, since their direct base
                // type is Array; any other object gives false.
                if (source.GetType().BaseType != typeof(Array))
                    return false;

                var arr = (Array)source;
                // For a three-element array, indexes 0 to 2 pass, while 3 and -1 give false.
                if (index < 0 || arr.Length <= index)
                    return false;
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Information(ex, "При проверке доступности елемента в масиве по переданому индексу произошел сбой: {ExMessage}", ex.Message);

                return false;
            }

            return true;
        }
    }
}
