/*
 * Encrypts text to Base64 with DES using the provider's default CBC mode and PKCS7 padding, and
 * reverses it. Both directions take the key and IV from the same eight characters of sKey, so
 * Decrypt only recovers text made with the same sKey.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

internal class DesUtil
{
    private static String sKey = "CHANGEME";

    public static String Encrypt(String pToEncrypt)
    {
        using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
        {
            byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(pToEncrypt);
            // Key and IV are both the ASCII bytes of sKey's first eight characters. Substring
            // throws if sKey is shorter than eight characters.
            des.Key = ASCIIEncoding.ASCII.GetBytes(sKey.Substring(0, 8));
            des.IV = ASCIIEncoding.ASCII.GetBytes(sKey.Substring(0, 8));

            MemoryStream ms = new MemoryStream();
            using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(),
                    CryptoStreamMode.Write))
            {
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the last padded block. Without it, the final partial
                // block would be missing from ms.
                cs.FlushFinalBlock();
                cs.Close();
            }
            // Reading ms after the CryptoStream is closed works because MemoryStream.ToArray still
            // returns its contents.
            String str = Convert.ToBase64String(ms.ToArray());
            ms.Close();
            return str;
        }
    }

    public static String Decrypt(String pToDecrypt)
    {
        // Input that is not valid Base64 throws here, before any decryption. A wrong key or
        // corrupted ciphertext fails later, at FlushFinalBlock, with a padding error.
        byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);
        using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
        {
            des.Key = ASCIIEncoding.ASCII.GetBytes(sKey.Substring(0, 8));
            des.IV = ASCIIEncoding.ASCII.GetBytes(sKey.Substring(0, 8));
            MemoryStream ms = new MemoryStream();
            using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(),
                    CryptoStreamMode.Write))
            {
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                cs.Close();
            }
            // The bytes are decoded as UTF-8, matching the encoding used by Encrypt.
            String str = Encoding.UTF8.GetString(ms.ToArray());
            ms.Close();
            return str;
        }
    }
}
