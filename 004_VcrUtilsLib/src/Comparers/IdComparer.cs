/*
 * Compares objects by their property named id in any letter case, found once per closed type by
 * reflection. Equals passes both id values to the ReflectionComparingHelper.Compare overload whose
 * third parameter matches the id's runtime type, together with that type's entry from
 * TypesDefaultValuesConfig.Defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VcrUtilsLib.Configs;
using VcrUtilsLib.Helpers.Reflection;

namespace VcrUtilsLib.Comparers
{
    public class IdComparer<T> : IEqualityComparer<T> where T : class 
    {
        private static PropertyInfo idProp = typeof(T).GetProperties().FirstOrDefault(p => p.Name.ToLower() == "id");
        private static PropertyInfo[] propsXceptId = typeof(T).GetProperties().Except(new[] { idProp }).ToArray();

        public static IdComparer<T> Default = new IdComparer<T>();

        public bool Equals(T x, T y)
        {
            bool result = compareIds(idProp.GetValue(x, null), idProp.GetValue(y, null));
            return result;
        }

        public int GetHashCode(T obj)
        {
            var id = idProp.GetValue(obj, null);
            return id == null ? 0 : id.GetHashCode();
        }

        public static string GetId(T obj)
        {
            var result = idProp.GetValue(obj, null).ToString();
            return result;
        }

        private bool compareIds(object x, object y)
        {
            Type xType = x.GetType(), yType = y.GetType();
            // Ids of different runtime types, such as int and long, are rejected rather than
            // converted.
            if (xType != yType)
                throw new ArgumentException("Compared values must have same type");

            var crhType = typeof(ReflectionComparingHelper);
            MethodInfo table = crhType.GetMethod("Compare", new[] {typeof (object), typeof (object), xType});

            object result = table.Invoke(ReflectionComparingHelper.Instance,
                new[] { x, y, TypesDefaultValuesConfig.Defaults[xType]});

            return Convert.ToBoolean(result);
        }
    }
}
