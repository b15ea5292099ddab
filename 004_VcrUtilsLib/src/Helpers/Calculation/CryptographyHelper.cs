/*
 * Hashing and RSA helpers that return text. MD5 results hash the BinaryFormatter serialization of
 * an object, SHA-1 results hash UTF-8 text or a file's bytes, and RSA results are Base64 strings
 * made with the key XML from Constants. The MD5 hasher and the formatter are static instances
 * shared by every call.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace VcrUtilsLib.Helpers.Calculation
{
    public static class CryptographyHelper
    {
        private static MD5CryptoServiceProvider Md5Hasher = new MD5CryptoServiceProvider();

        private static BinaryFormatter bf = new BinaryFormatter();

        /// <summary>
        /// The hash covers the serialized object graph, not the raw characters, so it differs from
        /// an MD5 of the same string's bytes. obj must be serializable, or Serialize throws. The 16
        /// hash bytes become 32 lowercase hex digits.
        /// </summary>
        public static string CalculateMD5(object obj)
        {
            string outStr = "";
            var ms = new MemoryStream();
            bf.Serialize(ms, obj);
            var hash = ms.ToArray();
            hash = Md5Hasher.ComputeHash(hash);

            for (byte i = 0; i < hash.Length; i++)
                outStr += hash[i].ToString("X2");

            return outStr.ToLower();
        }

        public static string Encrypt(string pass)
        {
            // Double MD5 with a fixed suffix appended between the rounds; the output is a one-way
            // value of 32 lowercase hex characters.
            string tmpStr = CalculateMD5(pass);
            tmpStr += "SALT_PLACEHOLDER";
            tmpStr = CalculateMD5(tmpStr);

            return tmpStr;
        }

        public static string CalculateSha1ToString(string str)
        {
            string passwordHash = "";
            string hash = "";
            byte[] bHash;

            byte[] bytesToHash = System.Text.Encoding.UTF8.GetBytes(str);

            var Sha = new SHA1CryptoServiceProvider();

            bHash = Sha.ComputeHash(bytesToHash);

            // BitConverter writes "AB-CD-..."; removing the dashes leaves 40 uppercase hex
            // characters for SHA-1's 20 bytes.
            hash = BitConverter.ToString(bHash);
            hash = hash.Replace("-", "");

            passwordHash = hash;

            return passwordHash;
        }

        public static string CalculateSha1ToFile(string path)
        {
            string passwordHash = "";
            string hash = "";
            byte[] bHash;
            FileStream fs = null;

            try
            {
                fs = getFileStream(path);

                var Sha = new SHA1CryptoServiceProvider();
                bHash = Sha.ComputeHash(fs);
                fs.Close();

                hash = BitConverter.ToString(bHash);
                hash = hash.Replace("-", "");

                passwordHash = hash;
            }
            catch (Exception)
            {
                // Any failure, such as a missing file, comes out as InvalidOperationException
                // naming the path, and the original exception is not kept.
                throw new InvalidOperationException("Cant get SHA-1 hash of this file: " + path);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

            return passwordHash;
        }

        private static FileStream getFileStream(string pathName)
        {
            // FileShare.ReadWrite lets the file be hashed while another process has it open for
            // writing.
            return new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public static string DecryptRsa(string value)
        {

            try
            {
                var er = new RSACryptoServiceProvider(2048);
                var sr = new StringReader(Constants.GetPrivKeyXML());
                var xs = new XmlSerializer(typeof(RSAParameters));
                er.ImportParameters((RSAParameters)xs.Deserialize(sr));

                var DecrptedValue = Convert.FromBase64String(value);          
                // false selects PKCS#1 v1.5 padding, which matches EncryptRsa; the plaintext bytes
                // are read back as UTF-16.
                var Decrypted = er.Decrypt(DecrptedValue, false);

                return Encoding.Unicode.GetString(Decrypted);

            }
            catch (Exception)
            {
                // Bad Base64, a wrong key or bad padding all yield an empty string instead of an
                // exception.
                return String.Empty;
            }
        }

        public static string EncryptRsa(string value)
        {
            // Empty input returns at once. A null value fails in GetBytes and also ends as an
            // empty string below.
            if (value == String.Empty)
            {
                return string.Empty;
            }

            try
            {
                var er = new RSACryptoServiceProvider(2048);
                var sr = new StringReader(Constants.GetPrivKeyXML());
                var xs = new XmlSerializer(typeof(RSAParameters));
                er.ImportParameters((RSAParameters) xs.Deserialize(sr));

                var input = Encoding.Unicode.GetBytes(value);
                // PKCS#1 v1.5 limits the input to the modulus size minus 11 bytes. With a 2048-bit
                // modulus that is 245 bytes, or 122 UTF-16 characters; longer text throws, and the
                // method returns empty.
                var encrypted = er.Encrypt(input, false);

                return Convert.ToBase64String(encrypted);

            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

    }
}
