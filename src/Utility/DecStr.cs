using System;

namespace VelvoLio.Utility
{
    public class DecStr
    {
        static string KEY = "YOUR_ENCRYPTION_KEY";
        /// <summary>
        /// XORs the buffer in place with the key bytes, cycling the key; the same array is
        /// returned.
        /// </summary>
        public static byte[] encrypt(byte[] buffer)
        {
            int pos = 0;
            int size;
            byte[] key = null;
            try
            {
                key = KEY.ToByteArrayByUTF8Format();
            }
            catch (Exception)
            {
            }

            size = key.Length;

            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] ^= key[pos];
                pos += 1;

                if (pos == size)
                    pos = 0;
            }
            return buffer;
        }

        /// <summary>
        /// XOR is its own inverse, so running encrypt again restores the input.
        /// </summary>
        public static byte[] decrypt(byte[] buffer)
        {
            return encrypt(buffer);
        }
    }
}
