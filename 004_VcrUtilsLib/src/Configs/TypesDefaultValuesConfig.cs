/*
 * Maps a type to the value IdComparer passes alongside two ids of that type; only the six types
 * added here have entries.
 */
using System;
using System.Collections.Generic;

namespace VcrUtilsLib.Configs
{
    public class TypesDefaultValuesConfig
    {
        public static Dictionary<Type, object> Defaults;

        static TypesDefaultValuesConfig()
        {
            Defaults = new Dictionary<Type, object>();
            Defaults.Add(typeof(string), String.Empty);
            Defaults.Add(typeof(Int64), 0L);
            Defaults.Add(typeof(DateTime), DateTime.MinValue);
            Defaults.Add(typeof(Boolean), false);
            Defaults.Add(typeof(DBNull), DBNull.Value);
            // int and Int64 are separate keys, holding a boxed 0 and a boxed 0L.
            Defaults.Add(typeof(int), 0);

        }
    }
}
