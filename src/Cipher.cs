/*
 * Encrypts and decrypts a byte buffer in place, and derives a new 32-bit key from an old one.
 * Encrypt and Decrypt unpack the int key into four state bytes, transform each data byte with the
 * first state byte, then feed the plaintext byte to MorphKey, so each output depends on all
 * earlier data. InnoHash runs MorphKey over a fixed starting state.
 */
using System;

namespace KALauncher
{
    class Cipher
    {
        /// <summary>
        /// Substitution table with 256 entries, so any key or data byte is a valid index.
        /// </summary>
        private static readonly byte[] SHUFFLE = new byte[256]
        {
        236, 63, 119, 164, 69, 208, 113, 191, 183, 152, 32, 252, 75, 233, 179, 225,
        92, 34, 247, 12, 68, 27, 129, 189, 99, 141, 212, 195, 242, 16, 25, 224,
        251, 161, 110, 102, 234, 174, 214, 206, 6, 24, 78, 235, 120, 149, 219, 186,
        182, 66, 122, 42, 131, 11, 84, 103, 109, 232, 101, 231, 47, 7, 243, 170,
        39, 123, 133, 176, 38, 253, 139, 169, 250, 190, 168, 215, 203, 204, 146, 218,
        249, 147, 96, 45, 221, 210, 162, 155, 57, 95, 130, 33, 76, 105, 248, 49,
        135, 238, 142, 173, 140, 106, 188, 181, 107, 89, 19, 241, 4, 0, 246, 90,
        53, 121, 72, 143, 21, 205, 151, 87, 18, 62, 55, 255, 157, 79, 81, 245,
        163, 112, 187, 20, 117, 194, 184, 114, 192, 237, 125, 104, 201, 46, 13, 98,
        70, 23, 17, 77, 108, 196, 126, 83, 193, 37, 199, 154, 28, 136, 88, 44,
        137, 220, 2, 100, 64, 1, 93, 56, 165, 226, 175, 85, 213, 239, 26, 124,
        167, 91, 166, 111, 134, 159, 115, 230, 10, 222, 43, 153, 74, 71, 156, 223,
        9, 118, 158, 48, 14, 228, 178, 148, 160, 59, 52, 29, 40, 15, 54, 227,
        35, 180, 3, 216, 144, 200, 60, 254, 94, 50, 36, 80, 31, 58, 67, 138,
        150, 65, 116, 172, 82, 51, 240, 217, 41, 128, 177, 22, 211, 171, 145, 185,
        132, 127, 97, 30, 207, 197, 209, 86, 61, 202, 244, 5, 198, 229, 8, 73
        };

        public static void Encrypt(int key, byte[] buf)
        {
            // The key's four bytes, in machine byte order, are the running state that MorphKey
            // changes after each byte.
            var keyBytes = BitConverter.GetBytes(key);
            for (var i = 0; i < buf.Length; i++)
            {
                var val = buf[i];

                uint entryVal = val;
                // Swaps the two nibbles, e.g. 0x3C gives 0x3C3, and the mask leaves 0xC3.
                entryVal = (entryVal << 4) | (entryVal >> 4);
                entryVal &= 0xFF;
                // Swaps adjacent bit pairs, then XORs with the table entry picked by the current
                // first state byte.
                entryVal = ((entryVal >> 1) & 0x55) | ((entryVal & 0xD5) << 1);
                entryVal ^= SHUFFLE[keyBytes[0]];

                // The state is morphed with the plaintext byte, so Decrypt must morph with the
                // byte it recovers to stay in step.
                MorphKey(keyBytes, val);

                buf[i] = (byte)entryVal;
            }
        }

        public static void Decrypt(int key, byte[] buf)
        {
            var keyBytes = BitConverter.GetBytes(key);
            for (var i = 0; i < buf.Length; i++)
            {
                var val = buf[i];

                uint entryVal = val;
                // Undoes Encrypt's steps in reverse order with the same table entry.
                entryVal ^= SHUFFLE[keyBytes[0]];
                entryVal = ((entryVal >> 1) & 0x55) | ((entryVal & 0xD5) << 1);
                entryVal &= 0xFF;
                entryVal = (entryVal << 4) | (entryVal >> 4);

                val = (byte)entryVal;

                MorphKey(keyBytes, val);

                buf[i] = val;
            }
        }

        /// <summary>
        /// Feeds the old key's four bytes into MorphKey from a fixed start, so equal keys give
        /// equal results.
        /// </summary>
        public static int InnoHash(int key)
        {
            var keyBytes = BitConverter.GetBytes(key);
            var morphKeyBytes = BitConverter.GetBytes(0xC65053F2);
            for (int i = 0; i < keyBytes.Length; i++)
                MorphKey(morphKeyBytes, keyBytes[i]);
            return BitConverter.ToInt32(morphKeyBytes, 0);
        }

        private static void MorphKey(byte[] key, byte val)
        {
            // keyFirst keeps the old key[0] for the last update; each byte wraps modulo 256, then
            // the four bytes are rotated left by 3 bits as one 32-bit value.
            var keyFirst = key[0];
            key[0] += (byte)(SHUFFLE[key[1]] - val);
            key[1] -= (byte)((key[2] & 0xFF) ^ SHUFFLE[val]);
            key[2] ^= (byte)(val + SHUFFLE[key[3]]);
            key[3] += (byte)(SHUFFLE[val] - keyFirst);
            uint result = BitConverter.ToUInt32(key, 0);
            byte[] data = BitConverter.GetBytes((result << 0x03) | (result >> 0x1D));
            Array.Copy(data, key, data.Length);
        }
    }
}
