/*
 * Builds a new dictionary holding only entries whose key and value are both non-null and not
 * whitespace; the input is not modified.
 */
using System.Collections.Generic;
using System.Linq;

namespace Plugin.App.Extensions
{
    public static class DictionaryExtensions
    {
        public static IDictionary<string, string> GetWithoutNull(this IDictionary<string, string> value)
        {
            return value.Where(item => !string.IsNullOrWhiteSpace(item.Key))
                .Where(item => !string.IsNullOrWhiteSpace(item.Value))
                .ToDictionary(item => item.Key, i => i.Value);
        }
    }
}
