/*
 * Checks that ToUInt counts bits from the high end: bits 4 to 11 of 45 B8 give 5B.
 */
using melsadex.personal.TCPIP;
using Xunit;

namespace melsadex.personal.Tests
{
    public class HeaderParserTests
    {
        [Fact]
        public void ReadsBitFieldsWithinAndAcrossBytes()
        {
            byte[] datagram = { 0x45, 0xB8 };

            Assert.Equal(5u, HeaderParser.ToUInt(datagram, 4, 4));
            Assert.Equal(0x5Bu, HeaderParser.ToUInt(datagram, 4, 8));
        }
    }
}
