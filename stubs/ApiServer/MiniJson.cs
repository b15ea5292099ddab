// Stand-in part: the JSON reader/writer of stubs/ApiServer, the stand-in for the company's REST server.
// Objects read as Dictionary<string, object>, arrays as List<object>, numbers as long or double.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ApiServer
{
    public static class MiniJson
    {
        public static object Parse(string json)
        {
            var i = 0;
            // Anything after the first value is ignored, whereas standard JSON rejects trailing
            // text.
            return read(json, ref i);
        }

        private static void skip(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        private static object read(string s, ref int i)
        {
            skip(s, ref i);
            var c = s[i];
            if (c == '{')
            {
                var obj = new Dictionary<string, object>();
                i++;
                skip(s, ref i);
                while (s[i] != '}')
                {
                    var key = (string)read(s, ref i);
                    skip(s, ref i);
                    // The character after a key is skipped as the colon without being checked,
                    // unlike standard JSON, which requires ':'.
                    i++; // ':'
                    obj[key] = read(s, ref i);
                    skip(s, ref i);
                    // A trailing comma before the closing brace and a missing comma between
                    // members are both accepted, though standard JSON rejects both; the array loop
                    // below behaves the same way.
                    if (s[i] == ',') { i++; skip(s, ref i); }
                }
                i++;
                return obj;
            }
            if (c == '[')
            {
                var list = new List<object>();
                i++;
                skip(s, ref i);
                while (s[i] != ']')
                {
                    list.Add(read(s, ref i));
                    skip(s, ref i);
                    if (s[i] == ',') { i++; skip(s, ref i); }
                }
                i++;
                return list;
            }
            if (c == '"')
            {
                var sb = new StringBuilder();
                i++;
                while (s[i] != '"')
                {
                    if (s[i] == '\\')
                    {
                        i++;
                        var e = s[i];
                        if (e == 'u') { sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16)); i += 4; }
                        else sb.Append(e == 'n' ? '\n' : e == 'r' ? '\r' : e == 't' ? '\t' : e == 'b' ? '\b' : e == 'f' ? '\f' : e);
                    }
                    else sb.Append(s[i]);
                    i++;
                }
                i++;
                return sb.ToString();
            }
            var start = i;
            while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
            var word = s.Substring(start, i - start);
            if (word == "true") return true;
            if (word == "false") return false;
            if (word == "null") return null;
            long l;
            if (long.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
            return double.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Double NaN and infinities are written as the bare words NaN and Infinity, which standard
        /// JSON does not allow.
        /// </summary>
        public static string Write(object value)
        {
            var sb = new StringBuilder();
            write(sb, value);
            return sb.ToString();
        }

        private static void write(StringBuilder sb, object v)
        {
            if (v == null) sb.Append("null");
            else if (v is string) writeString(sb, (string)v);
            else if (v is bool) sb.Append((bool)v ? "true" : "false");
            else if (v is IDictionary)
            {
                sb.Append('{');
                var first = true;
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    writeString(sb, e.Key.ToString());
                    sb.Append(':');
                    write(sb, e.Value);
                }
                sb.Append('}');
            }
            else if (v is IEnumerable)
            {
                sb.Append('[');
                var first = true;
                foreach (var e in (IEnumerable)v)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    write(sb, e);
                }
                sb.Append(']');
            }
            else sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
        }

        private static void writeString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\n");
                else if (c == '\r') sb.Append("\\r");
                else if (c == '\t') sb.Append("\\t");
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            sb.Append('"');
        }
    }
}
