/*
 * Pretty-prints a JSON text for the saved requests and responses: one member or element a line,
 * indented by depth. Text inside strings, escapes included, is copied as it is.
 */
using System;
using System.Text;

namespace VcrUtilsLib.Helpers
{
    public static class JsonFormattingHelper
    {
        private const string Indent = "    ";

        /// <summary>
        /// Makes one pass over the characters, keeping a depth counter and an in-string flag; the
        /// input is never parsed or validated. For example, {"a":[1,2]} comes out as the lines {,
        /// "a": [, then 1, and 2 indented twice, then ] and }.
        /// </summary>
        public static string FormatJson(string json)
        {
            if (String.IsNullOrEmpty(json))
            {
                return json;
            }

            var result = new StringBuilder();
            var depth = 0;
            var inString = false;

            for (var i = 0; i < json.Length; i++)
            {
                var ch = json[i];

                if (inString)
                {
                    result.Append(ch);
                    // A backslash is copied together with the character after it, so an escaped
                    // quote does not end the string; a backslash that is the last character is
                    // copied alone.
                    if (ch == '\\' && i + 1 < json.Length)
                    {
                        result.Append(json[++i]);
                    }
                    else if (ch == '"')
                    {
                        inString = false;
                    }
                    continue;
                }

                switch (ch)
                {
                    case '"':
                        inString = true;
                        result.Append(ch);
                        break;
                    case '{':
                    case '[':
                        result.Append(ch);
                        NewLine(result, ++depth);
                        break;
                    case '}':
                    case ']':
                        // Depth drops before the line break, so a closer lines up with the line of
                        // its opener. An empty {} becomes {, an indented blank line and }. Extra
                        // closers make depth negative, which NewLine indents by nothing.
                        NewLine(result, --depth);
                        result.Append(ch);
                        break;
                    case ',':
                        result.Append(ch);
                        NewLine(result, depth);
                        break;
                    case ':':
                        result.Append(": ");
                        break;
                    default:
                        // Whitespace outside strings is dropped, so any earlier formatting is
                        // replaced, while numbers and literals pass through unchanged.
                        if (!Char.IsWhiteSpace(ch))
                        {
                            result.Append(ch);
                        }
                        break;
                }
            }

            return result.ToString();
        }

        private static void NewLine(StringBuilder result, int depth)
        {
            result.AppendLine();
            for (var i = 0; i < depth; i++)
            {
                result.Append(Indent);
            }
        }
    }
}
