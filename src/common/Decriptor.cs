/*
 * Decodes text written in a base64-style scheme whose 65-character alphabet is reordered by a
 * password. The constructor builds that alphabet once from the MD5 hex digest of the password.
 * Decript then drops a five-character prefix and maps each group of four characters to up to three
 * bytes through the alphabet. A hand-written UTF-8 decoder turns the bytes into the returned
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace com.pritaro.common
{
    public class Decriptor
    {
        /// <summary>
        /// This is the base64 alphabet with '=' last. setPass appends whatever the hash did not
        /// use, so the key is always a permutation of these 65 characters.
        /// </summary>
        private static string normalKey = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/=";
        private string _keyStr;

        public Decriptor(string pass)
        {
            setPass(pass);
        }

        private void setPass(string password)
        {
            int i = 0, len = 0;
          
            string tempKey = string.Empty;
           
            using (MD5 md5Hash = MD5.Create())
            {
                password = GetMd5Hash(md5Hash, password);
            }

            // Hex digits all occur in normalKey, so the hash only moves them to the front in
            // first-seen order. '=' is never a hex digit and so stays at index 64.
            for (i = 0, len = password.Length; i < len; i++)
            {
                if (tempKey.IndexOf(password[i]) < 0)
                    tempKey += password[i];
            }

            for (i = 0, len = normalKey.Length; i < len; i++)
            {
                if (tempKey.IndexOf(normalKey[i]) < 0)
                    tempKey += normalKey[i];
            }

            _keyStr = tempKey;
        }


       public String Decript(string input)
        {
            // Inputs shorter than five characters make Substring throw.
            input = input.Substring(5);
            int chr1, chr2, chr3;
            int enc1, enc2, enc3, enc4;
            int i = 0;

            Regex regex = new Regex("[^A-Za-z0-9\\+\\/\\=]");
            input = regex.Replace(input, string.Empty);

            var res = new List<byte>();

            // Each pass consumes four characters, so the filtered text is read as whole groups of
            // four.
            while (i < input.Length)
            {
                enc1 = _keyStr.IndexOf(input[i++]);
                enc2 = _keyStr.IndexOf(input[i++]);
                enc3 = _keyStr.IndexOf(input[i++]);
                enc4 = _keyStr.IndexOf(input[i++]);

                // Example: indexes 1, 2, 3 and 4 give bytes 4, 32 and 196.
                chr1 = (enc1 << 2) | (enc2 >> 4);
                chr2 = ((enc2 & 15) << 4) | (enc3 >> 2);
                chr3 = ((enc3 & 3) << 6) | enc4;

                res.Add((byte)chr1);

                // Index 64 is '=', the padding mark, so a padded group yields only one or two
                // bytes.
                if (enc3 != 64)
                {
                    res.Add((byte)chr2);
                }
                if (enc4 != 64)
                {
                    res.Add((byte)chr3);
                }
            }

            return utf8_decode(res.ToArray());
        }

        private string utf8_decode(byte[] utftext)
        {
            string res = "";
            int i = 0, c1 = 0, c2 = 0, c3 = 0;
            
            while (i < utftext.Length)
            {
                c1 = utftext[i];
                if (c1 < 128)
                {
                    res += (char)c1;
                    i++;
                }
                else if ((c1 > 191) && (c1 < 224))
                {
                    // Example: bytes 0xC3 0xA9 give (3<<6)|41 = 233, which is 'é'.
                    c2 = utftext[i + 1];
                    res += (char)(((c1 & 31) << 6) | (c2 & 63));
                    i += 2;
                }
                else
                {
                    // Lead bytes of 224 and above, and bytes 128 to 191, are all read as
                    // three-byte sequences.
                    c2 = utftext[i + 1];
                    c3 = utftext[i + 2];
                    res += (char)(((c1 & 15) << 12) | ((c2 & 63) << 6) | (c3 & 63));
                    i += 3;
                }
            }

            return res;
        }

        private static string GetMd5Hash(MD5 md5Hash, string input)
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            StringBuilder sBuilder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes each of the 16 hash bytes as two lowercase hex digits, giving 32
                // characters.
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }
    }
}
