// Stand-in for HP.CDX.Utils.MgrTran.TranslationManager, the maker's translation library: string tables read with ResourceManager.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace HP.CDX.Utils.MgrTran
{
    public static class TranslationManager
    {
        /// <summary>
        /// Culture name of the active language's table.
        /// </summary>
        public static string ActiveLanguage { get; set; } = CultureInfo.CurrentUICulture.Name;

        /// <summary>
        /// Base name of the embedded string tables.
        /// </summary>
        public static string LocalizedResource { get; set; }

        /// <summary>
        /// The text of a key in the active language, else in the default table; a key in neither comes back as it is.
        /// </summary>
        public static string GetDisplayMessage(string key)
        {
            return Tables()?.GetString(key, CultureInfo.GetCultureInfo(ActiveLanguage)) ?? key;
        }

        public static IDictionary<string, string> GetMessagesThatContainPrefix(string prefix)
        {
            return MessagesThatContainPrefix(CultureInfo.GetCultureInfo(ActiveLanguage), prefix);
        }

        public static IDictionary<string, string> GetDefaultMessagesThatContainPrefix(string prefix)
        {
            return MessagesThatContainPrefix(CultureInfo.InvariantCulture, prefix);
        }

        private static ResourceManager Tables()
        {
            return LocalizedResource == null ? null : new ResourceManager(LocalizedResource, typeof(TranslationManager).Assembly);
        }

        private static IDictionary<string, string> MessagesThatContainPrefix(CultureInfo culture, string prefix)
        {
            var hold = new Dictionary<string, string>();
            ResourceSet table = Tables()?.GetResourceSet(culture, true, false);
            if (table != null)
            {
                foreach (DictionaryEntry entry in table)
                {
                    if (((string)entry.Key).StartsWith(prefix))
                    {
                        hold[(string)entry.Key] = (string)entry.Value;
                    }
                }
            }
            return hold;
        }
    }
}
