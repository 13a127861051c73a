// Stand-in for the MVCEncrypt package, which is not served: encrypts values for URLs and, through
// MVCDecryptFilter, decrypts them back into the action's parameters.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace MVCEncrypt
{
    /// <summary>
    /// AES-256-CBC with a random IV and an HMAC-SHA256 tag, keys derived from Secret. The output is
    /// URL-safe base64 (A-Z a-z 0-9 - _, no padding), 64 characters for short values.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The text the keys are derived from; one for the whole site, so any filter decrypts what
        /// Encrypt() made.
        /// </summary>
        public static string Secret = "MVCEncrypt";

        /// <summary>
        /// Encrypts the value's text; an int or a string binds here too.
        /// </summary>
        public static string Encrypt(this object value)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key("enc");
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(Convert.ToString(value) ?? string.Empty);
                byte[] body = aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray();
                return Convert.ToBase64String(body.Concat(Tag(body)).ToArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }

        /// <summary>
        /// The plain text of a value made by Encrypt(); any other value is returned as it is, so
        /// decrypting a value twice is harmless.
        /// </summary>
        public static object Decrypt(string value)
        {
            string plain;
            return TryDecrypt(value, out plain) ? plain : value;
        }

        public static bool TryDecrypt(string value, out string plain)
        {
            plain = null;
            if (string.IsNullOrEmpty(value) || value.Length < 64)
                return false;
            byte[] data;
            try
            {
                string b64 = value.Replace('-', '+').Replace('_', '/');
                data = Convert.FromBase64String(b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '='));
            }
            catch (FormatException)
            {
                return false;
            }
            byte[] body = data.Take(data.Length - 16).ToArray();
            if (!Tag(body).SequenceEqual(data.Skip(data.Length - 16)) || body.Length < 32)
                return false;
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key("enc");
                aes.IV = body.Take(16).ToArray();
                plain = Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(body, 16, body.Length - 16));
            }
            return true;
        }

        private static byte[] Key(string use)
        {
            using (var sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(use + ":" + Secret));
        }

        private static byte[] Tag(byte[] body)
        {
            using (var hmac = new HMACSHA256(Key("mac")))
                return hmac.ComputeHash(body).Take(16).ToArray();
        }
    }
}

// The package's Models and Classes namespaces: the site imports them and uses nothing from them,
// and a namespace reaches the site only with a type in it.
namespace MVCEncrypt.Models { internal static class Namespace { } }

namespace MVCEncrypt.Classes { internal static class Namespace { } }
