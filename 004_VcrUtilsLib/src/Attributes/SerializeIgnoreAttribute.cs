/*
 * Declares an attribute with no members or data, usable only as a marker.
 */
using System;
using System.Xml.Serialization;

namespace VcrUtilsLib.Attributes
{
    public class SerializeIgnoreAttribute:Attribute
    {
    }
}
