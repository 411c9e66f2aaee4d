using System;
using System.Text;
using System.Security.Cryptography;

namespace ValriRen.Utilities.Math
{
    public class RandomNumberGenerator
    {
        public static int GetRandomNumber(int min_value, int max_value)
        {
            RNGCryptoServiceProvider Gen = new RNGCryptoServiceProvider();
            Byte[] Data = new Byte[4];
            Gen.GetBytes(Data);
            Gen.Dispose();
            // The sign bit is dropped, so every four bytes give a value from 0 to int.MaxValue. For
            // the range 1..6, the result is Value % 6 + 1.
            int Value = BitConverter.ToInt32(Data, 0) & int.MaxValue;
            return (Value % (max_value - min_value + 1) + min_value);
        }

        public static string GenerateGUID(int length)
        {
            Guid new_guid = Guid.NewGuid();
            
            String guid_string = new_guid.ToString();
            // The default GUID string is 36 characters long. A larger length returns it whole, and
            // a negative length makes Substring throw.
            if (length < guid_string.Length)
            {
                guid_string = guid_string.Substring(0, length);
            }
            return guid_string;
        }

    }
}
