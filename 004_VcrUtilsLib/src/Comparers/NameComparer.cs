/*
 * Compares objects by the text of their Name property, which is looked up by reflection on every
 * call. Equality is ordinal and case-sensitive, and the hash comes from the same text, so equal
 * items hash alike.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VcrUtilsLib.Comparers
{
    public class NameComparer<T> :IEqualityComparer<T>
    {
        public static NameComparer<T> Default = new NameComparer<T>();
        
        public bool Equals(T x, T y)
        {
            PropertyInfo idProp = typeof(T).GetProperties().FirstOrDefault(p => p.Name == "Name");
            string idValueX = idProp.GetValue(x, null).ToString();
            string idValueY = idProp.GetValue(y, null).ToString();
            return idValueX == idValueY;
        }


        public int GetHashCode(T obj)
        {
            PropertyInfo idProp = typeof(T).GetProperties().FirstOrDefault(p => p.Name == "Name");
            return idProp.GetValue(obj, null).ToString().GetHashCode();
        }
        
    }
}
