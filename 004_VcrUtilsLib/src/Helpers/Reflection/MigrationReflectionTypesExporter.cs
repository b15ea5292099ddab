/*
 * Turns values into export form through overloads chosen by argument type. A DateTime becomes a
 * string from DateTimeHelper.ToVcrTimeString, while strings, numbers, booleans and DBNull are
 * returned boxed as they are. One shared instance serves all callers.
 */
using System;
using VcrUtilsLib.Configs;
using VcrUtilsLib.Helpers;

namespace VcrUtilsLib.Helpers.Reflection
{
    public class MigrationReflectionTypesExporter
    {
        private MigrationReflectionTypesExporter()
        {
        }

        /// <summary>
        /// The private constructor leaves this field as the only instance.
        /// </summary>
        public static MigrationReflectionTypesExporter Instance = new MigrationReflectionTypesExporter();

        public object GetValue(string str)
        {
            return str;
        }

        public object GetValue(long lng)
        {
            return lng;
        }

        public object GetValue(DateTime dt)
        {
            var val = DateTimeHelper.ToVcrTimeString(dt);

            return val;
        }

        public object GetValue(bool b)
        {
            return b;
        }

        public object GetValue(DBNull dbnull)
        {
            return dbnull;
        }

        public object GetValue(int i)
        {
            return i;
        }
    }
}
