/*
 * Parses a JSON array into a list of Etag objects with ServiceStack.Text; Deserialize is static,
 * so callers need no instance.
 */
using System.Collections.Generic;
using ServiceStack.Text;
using PRIDALOR.PRIDALOR.Objects.Inventory;

namespace VcrApp.Serializers
{
    public class EtagSerializer
    {
        public static List<Etag> Deserialize(string json)
        {
            var deserializeFromString = JsonSerializer.DeserializeFromString<List<Etag>>(json);
            return deserializeFromString;
        }
    }
}
