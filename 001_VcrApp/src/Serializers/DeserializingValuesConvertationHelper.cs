/*
 * Reads typed values from a row dictionary keyed by column name, returning a fallback when the key
 * is missing or its value is null. The fallbacks are "[DEFAULT]" for strings, an empty string for
 * getStringNoDefault, zero for numbers, the default DateTime for dates, false for bools, and "NOT
 * SPECIFIED" for report text.
 */
using System;
using System.Collections.Generic;
using VcrUtilsLib.Helpers;

namespace VcrApp.Serializers
{
    internal static class DeserializingValuesConvertationHelper
    {
        public static bool getBool(string name, Dictionary<string, object> dictionary)
        {
            // Short-circuit order stops ToString from running on null. Only a value that converts
            // to 1 gives true: 1 or "1" gives true, while 0 or 2 gives false. Text such as "true"
            // makes Convert.ToInt32 throw a FormatException, which this method does not catch.
            return dictionary.ContainsKey(name) && (dictionary[name] != null && dictionary[name].ToString() != "" && Convert.ToInt32(dictionary[name]) == 1);
        }

        public static DateTime getDateTime(string name, Dictionary<string, object> dictionary)
        {
            if (!dictionary.ContainsKey(name) || dictionary[name] == null)
            {
                // A missing or null value yields DateTime.MinValue rather than an exception.
                return new DateTime();
            }
            return DateTimeHelper.ParseDateTime(dictionary[name].ToString(), "[DEFAULT]");
        }

        public static string getString(string name, Dictionary<string, object> dictionary)
        {
            try
            {
                if (dictionary.ContainsKey(name))
                {
                    object obj = dictionary[name];

                    if (obj != null && obj.ToString() == "NOT SPECIFIED")
                    {
                        obj = "NOT SPECIFIED";

                    }
                    // Both null and the literal text "null" map to "[DEFAULT]"; any exception
                    // raised while reading also returns "[DEFAULT]".
                    return (obj == null || obj.ToString() == "null") ? "[DEFAULT]" : obj.ToString();
                }
                else
                {
                    return "[DEFAULT]";
                }
            }
            catch (Exception)
            {
                return "[DEFAULT]";
            }
        }

        /// <summary>
        /// A missing key and a null value both give an empty string.
        /// </summary>
        public static string getStringNoDefault(string name, Dictionary<string, object> dictionary)
        {
            string result = "";

            if (dictionary.ContainsKey(name))
            {
                object obj = dictionary[name];

                if (obj != null)
                {
                    result = obj.ToString();
                }
            }
            return result;
        }

        public static long getLong(string name, Dictionary<string, object> dictionary)
        {
            if (dictionary.ContainsKey(name))
            {
                if (dictionary[name] == null)
                {
                    return 0;
                }
                else
                {
                    // Convert.ToInt64 throws on non-numeric text or on out-of-range values, and
                    // nothing here catches that.
                    return Convert.ToInt64(dictionary[name]);
                }
            }
            else
            {
                return 0;

            }
        }

        /// <summary>
        /// The parameter order is the reverse of the other getters, dictionary first and key
        /// second. A missing key, a null value or an empty string all give "NOT SPECIFIED".
        /// </summary>
        public static string getReportString(Dictionary<string, object> dictionary, string key)
        {
            string missing = "NOT SPECIFIED";
            string detail = missing;

            if (dictionary.ContainsKey(key))
            {
                if (dictionary[key] != null)
                {
                    string str = dictionary[key].ToString();

                    if (!String.IsNullOrEmpty(str))
                    {
                        detail = str;
                    }
                }
            }
            return detail;
        }
    }
}
