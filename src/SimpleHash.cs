/*
 * Hashes a byte array to a 32-bit value: it starts from the length, mixes in four bytes per round
 * as two 16-bit halves, folds in one to three leftover bytes, then stirs all bits with a final
 * series of shifts.
 */
namespace KALauncher
{
    public static class SimpleHash
    {
        public static uint Function(byte[] data)
        {
            // An empty array also returns 0, since with num at 0 every step below keeps it at 0.
            if (data == null)
                return 0;

            var dataLen = data.Length;
            int num = dataLen;
            int remain = dataLen & 3;
            int loopCount = dataLen >> 2;
            int pos = 0;

            while (loopCount-- > 0)
            {
                // Halves are read low byte first; num is a signed int, so sums wrap and >> copies
                // the sign bit, and results depend on both.
                num += data[pos++] + (data[pos++] << 8);
                int num1 = ((data[pos++] + (data[pos++] << 8)) << 11) ^ num;
                num = (num << 16) ^ num1;
                num += num >> 11;
            }

            switch (remain)
            {
                case 3:
                    {
                        num += data[pos++] + (data[pos++] << 8);
                        num ^= num << 16;
                        num ^= (data[pos++] << 18);
                        num += num >> 11;
                        break;
                    }

                case 2:
                    {
                        num += data[pos++] + (data[pos++] << 8);
                        num ^= num << 11;
                        num += num >> 17;
                        break;
                    }

                case 1:
                    {
                        num += data[pos++];
                        num ^= num << 10;
                        num += num >> 1;
                        break;
                    }
            }

            num ^= num << 3;
            num += num >> 5;
            num ^= num << 4;
            num += num >> 17;
            num ^= num << 25;
            num += num >> 6;
            return (uint)num;
        }
    }
}
