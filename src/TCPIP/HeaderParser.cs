/*
 * Reads unsigned bit fields out of a byte array, numbering bits from the most significant bit of
 * byte 0, so offset and length count bits, not bytes. ToUInt does the work, and the other methods
 * cast its result to narrower types.
 */
using System;

namespace melsadex.personal.TCPIP
{
    public class HeaderParser
    {
        /// <summary>
        /// Unsigned conversion.
        /// </summary>
        /// <param name="datagram">
        /// A <see cref="System.Byte[]"/>
        /// </param>
        /// <param name="offset">
        /// A <see cref="System.Int32"/>
        /// </param>
        /// <param name="length">
        /// A <see cref="System.Int32"/>
        /// </param>
        /// <returns>
        /// A <see cref="System.UInt32"/>
        /// </returns>
        public static UInt32 ToUInt(Byte[] datagram, Int32 offset, Int32 length)
        {
            UInt32 number = 0;
            Int32 byteOffset;
            Int32 bitOffset;
            Byte currByte;
            Int32 bit;

            // Each set bit adds 2^(length-n-1), so the first bit is most significant. For
            // datagram[0] = 0x45, offset 4 and length 4 read bits 0101, giving 4 + 1 = 5.
            for (Int32 n = 0; n < length; n++)
            {
                bitOffset = (offset + n) % 8;
                // The floor of the absolute bit position divided by 8; a field running past the
                // array end throws.
                byteOffset = (offset + n - bitOffset) / 8;

                currByte = datagram[byteOffset];
                bit = (currByte >> (7 - bitOffset));

                bit &= 1;

                if (bit > 0)
                {
                    number += (UInt32)Math.Pow(2, (length - n - 1));
                }
            }

            return number;
        }

        public static Int32 ToInt(Byte[] datagram, Int32 offset, Int32 length)
        {
            return (Int32)ToUInt(datagram, offset, length);
        }

        public static UInt16 ToUShort(Byte[] datagram, Int32 offset, Int32 length)
        {
            return (UInt16)ToUInt(datagram, offset, length);
        }

        public static Byte ToByte(Byte[] datagram, Int32 offset, Int32 length)
        {
            return (Byte)ToUInt(datagram, offset, length);
        }

    }
}
