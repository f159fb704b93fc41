/*
 * Reversibly scrambles ASCII text with a repeating key by adding each key byte to a data byte
 * modulo 256 and returning Base64; Decrypt decodes the Base64 and subtracts the same bytes.
 */
using System;
using System.Text;
using PRINOTRA;

namespace PRINOTRA {

    public class CryptoManager {

        public static string GlobalKey = "YOUR_GLOBAL_KEY";
        public static string GlobalSig1 = "YOUR_GLOBAL_SIG1";
        public static string GlobalSig2 = "YOUR_GLOBAL_SIG2"; 

        private static byte []ftbcrypt(byte[] input, byte[] key, bool enc)
        {
            int d;
            byte e,g,c; byte[] di;
            di = new byte[input.Length];

            for (int i=0;i<input.Length;i++)
            {
                c=input[i];

                // The key index is shifted back by one: with a 3-byte key, data bytes 0, 1, 2, 3
                // use key[2], key[0], key[1], key[2]. An empty key throws DivideByZeroException
                // here.
                d=(i%key.Length)-1;
                if (d<0)
                {
                    d=key.Length+d;
                }

                e=key[d];

                if (enc)
                {
                    // The byte cast wraps: 250 + 10 gives 4, and decrypting 4 - 10 wraps back to
                    // 250.
                    g=(byte)(c+e);
                }
                else
                {
                    g=(byte)(c-e);
                }
                di[i]=g;
            }
            return di;
        }

        public static string Encrypt(string data, string key)
        {
            byte[] dataBytes = Encoding.ASCII.GetBytes(data); 
            byte[] keyBytes = Encoding.ASCII.GetBytes(key);
            byte[] encoded;

            encoded = ftbcrypt(dataBytes,keyBytes, true);
            return System.Convert.ToBase64String(encoded);
        }

        public static string Decrypt(string data, string key)
        {
            byte[] dataBytes = Convert.FromBase64String(data);
            byte[] keyBytes = Encoding.ASCII.GetBytes(key);
            byte[] cleartxt;

            cleartxt = ftbcrypt(dataBytes, keyBytes, false);
            return Encoding.ASCII.GetString(cleartxt);
        }
    }
}
