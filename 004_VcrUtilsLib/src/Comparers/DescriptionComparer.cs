/*
 * Equality comparer for ConditionTemplate objects: two items are equal when their Description and
 * Severity values match under AreEqualInLowCase. The property list is read by reflection once per
 * closed type and searched by name on each call, and values are turned into text, with null read
 * as empty. GetSameItem and GetHashCode rely on the same two values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrUtilsLib.Comparers
{
    public class DescriptionComparer<T> : IVCRItemComparer<T> where T:class
    {
        public static IVCRItemComparer<T> Default = new DescriptionComparer<T>();
        static Type type = typeof(T);
        static PropertyInfo[] properties = type.GetProperties();

        public bool Equals(T x, T y)
        {
            // Only Equals checks the type name; GetHashCode runs for any T.
            if (type.Name != "ConditionTemplate")
            {
                throw new ArgumentException("DescriptionComparer's generic parameter must be 'conditiontemplate' type");
            }

            return getDescription(x).AreEqualInLowCase(getDescription(y)) &&
                   getSeverity(x).AreEqualInLowCase(getSeverity(y));
        }

        private string getDescription(T x)
        {
            var descriptionProp = properties.FirstOrDefault(p => p.Name == "Description");
            var description = getValue(descriptionProp, x);
            return description;
        }

        private string getSeverity(T x)
        {
            var descriptionProp = properties.FirstOrDefault(p => p.Name == "Severity");
            var description = getValue(descriptionProp, x);
            return description;
        }

        /// <summary>
        /// A null property value and an empty one both yield an empty string here.
        /// </summary>
        private static string getValue(PropertyInfo property, T obj)
        {
            var description = String.Empty;
            var descriptionObj = property.GetValue(obj, null);
            if (descriptionObj != null)
            {
                description = descriptionObj.ToString();
            }

            return description;
        }

        public T GetSameItem(ICollection<T> originalCollection, T item)
        {
            // Walks the collection in order and returns the first element equal to item, or null
            // when none matches.
            return originalCollection.FirstOrDefault(x => Equals(x, item));
        }

        public int GetHashCode(T obj)
        {
            // The text is lowercased with the invariant culture before hashing, so values that
            // differ only in letter case hash alike.
            int hashCode = (getSeverity(obj) + getDescription(obj)).ToLowerInvariant().GetHashCode();
            return hashCode;
        }
    }
}
