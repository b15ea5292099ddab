/*
 * Supplies RSA key material as XML text in the layout XmlSerializer uses for RSAParameters, which
 * CryptographyHelper deserializes. GetKeyXML pairs the Base64 modulus in Key with the exponent,
 * and GetPrivKeyXML adds the private fields as well.
 */
using System.Text;

namespace VcrUtilsLib
{
    internal class Constants
    {
        /// <summary>
        /// A Base64 modulus inserted as-is into the Modulus element of GetKeyXML.
        /// </summary>
        public static string Key =
            "9AvZNOTJ/cwsY+uH2HXVe0XxwV1Zdnnb5yujgfYdueo6IvU/wRMZL/Hf+xiikJzTiuU/NOxQtmuT59e5U3n6UQIBoJMiSB5x4Y3EtGSX4xUUjklnZBr0cKr7GGQqpOAelyHql3Q+nBalRX1oQSfNIIPWgBOKJXYOHzrT+bviU4Al/wbtHjr66K9x+P920YSP3qhNX0LqVdeYQ/eZFwGsj/OsKa9Z442CDR4WzEHevs7w86HMyXMZvZeo30MgzfRDTM02CJ3yQUgLy11kOpvWOPZXEG9HQLypRuIOJx0cZYqbcQMV+QUJrNFEh+2T69GQD32U7W/iR4fkicW9qQo29w==";

        public static string GetKeyXML()
        {
            StringBuilder sb = new StringBuilder(512);
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-16\"?>");
            sb.Append("<RSAParameters xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
            sb.Append("<Exponent>AQAB</Exponent>");
            sb.Append("<Modulus>"+Key+"</Modulus>");
            sb.Append("</RSAParameters>");

            return sb.ToString();
        }

        /// <summary>
        /// Includes P, Q, DP, DQ, InverseQ and D besides Modulus and Exponent, so the imported key
        /// can decrypt as well as encrypt. CryptographyHelper uses this XML for both directions.
        /// </summary>
        public static string GetPrivKeyXML()
        {
            StringBuilder sb = new StringBuilder(1024);
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-16\"?>");
            sb.Append("<RSAParameters xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
            sb.Append("<Exponent>AQAB</Exponent>");
            sb.Append("<Modulus>RSA_MODULUS_PLACEHOLDER</Modulus>\r\n  <P>RSA_P_PLACEHOLDER</P>\r\n  <Q>RSA_Q_PLACEHOLDER</Q>\r\n  <DP>RSA_DP_PLACEHOLDER</DP>\r\n  <DQ>RSA_DQ_PLACEHOLDER</DQ>\r\n  <InverseQ>RSA_INVERSEQ_PLACEHOLDER</InverseQ>\r\n  <D>RSA_D_PLACEHOLDER</D>");
            sb.Append("</RSAParameters>");

            return sb.ToString();
        }
    }
}
