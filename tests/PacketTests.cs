/*
 * Builds IPv4 datagrams by hand and checks how Packet decodes each header field. It also checks
 * ports for protocols other than TCP and UDP, rejection of malformed input, and both text forms of
 * ToString.
 */
using System;
using System.Linq;
using System.Net;
using Xunit;

namespace melsadex.personal.Tests
{
    public class PacketTests
    {
        // IPv4 header: version 4, IHL 5, service type 0xB8, total length 44, id 0x1234, TTL 64,
        // protocol 6 (TCP), checksum 0xABCD, 127.0.0.1 -> 127.0.0.2; then a TCP header with ports
        // 8080 -> 80, and the payload "data".
        static byte[] TcpDatagram()
        {
            // 44 bytes: a 20-byte IP header and a 20-byte TCP header of which only the ports are
            // set, then "data" at offset 40.
            byte[] raw = new byte[44];
            new byte[] { 0x45, 0xB8, 0x00, 0x2C, 0x12, 0x34, 0x00, 0x00, 0x40, 0x06, 0xAB, 0xCD,
                         127, 0, 0, 1, 127, 0, 0, 2, 0x1F, 0x90, 0x00, 0x50 }.CopyTo(raw, 0);
            new byte[] { (byte)'d', (byte)'a', (byte)'t', (byte)'a' }.CopyTo(raw, 40);
            return raw;
        }

        [Fact]
        public void ParsesTcpDatagramFieldByField()
        {
            byte[] raw = TcpDatagram();
            Packet p = new Packet(raw);

            Assert.Equal(4, p.Version);
            // IHL 5 counts 32-bit words: 5 × 4 = 20 bytes.
            Assert.Equal(20, p.HeaderLength);
            // 0xB8 is 1011 1000: precedence 101 = 5, delay 1, throughput 1, reliability 0.
            Assert.Equal(Precedence.CriticECP, p.Precedence);
            Assert.Equal(Delay.LowDelay, p.Delay);
            Assert.Equal(Throughput.HighThroughput, p.Throughput);
            Assert.Equal(Reliability.NormalReliability, p.Reliability);
            Assert.Equal(44, p.TotalLength);
            Assert.Equal(0x1234, p.Identification);
            Assert.Equal(64, p.TimeToLive);
            Assert.Equal(Protocol.Tcp, p.Protocol);
            // Expects the checksum bytes AB CD in the reverse of their wire order.
            Assert.Equal(new byte[] { 0xCD, 0xAB }, p.Checksum);
            Assert.Equal(IPAddress.Parse("127.0.0.1"), p.SourceAddress);
            Assert.Equal(IPAddress.Parse("127.0.0.2"), p.DestinationAddress);
            // 0x1F90 is 8080 and 0x0050 is 80.
            Assert.Equal(8080, p.SourcePort);
            Assert.Equal(80, p.DestinationPort);
            Assert.Equal("127.0.0.1:8080", p.Source);
            Assert.Equal("127.0.0.2:80", p.Destination);
            // GetData is everything after the IP header, so the TCP header is included.
            Assert.Equal(raw.Skip(20).ToArray(), p.GetData);
        }

        [Fact]
        public void OtherProtocolHasNoPorts()
        {
            byte[] raw = TcpDatagram();
            raw[9] = 1; // ICMP
            Packet p = new Packet(raw);

            Assert.Equal(Protocol.Other, p.Protocol);
            // Without a TCP or UDP header, both ports are -1 and Source is the bare address.
            Assert.Equal(-1, p.SourcePort);
            Assert.Equal(-1, p.DestinationPort);
            Assert.Equal("127.0.0.1", p.Source);
        }

        [Fact]
        public void RejectsMalformedDatagrams()
        {
            Assert.Throws<ArgumentNullException>(() => new Packet(null));
            // 19 bytes cannot hold the minimum 20-byte header.
            Assert.Throws<ArgumentException>(() => new Packet(new byte[19]));

            byte[] raw = TcpDatagram();
            // IHL 4 means a 16-byte header, below the minimum of 20.
            raw[0] = 0x44; // IHL 4
            Assert.Throws<ArgumentException>(() => new Packet(raw));

            // 40 bytes while the total length field claims 44.
            Assert.Throws<ArgumentException>(() => new Packet(TcpDatagram().Take(40).ToArray()));

            raw = TcpDatagram().Take(20).ToArray();
            // IHL 6 asks for 24 header bytes, more than the total length of 20 allows.
            raw[0] = 0x46; // a 24-byte header
            raw[3] = 20;   // in a 20-byte datagram
            Assert.Throws<ArgumentException>(() => new Packet(raw));
        }

        [Fact]
        public void ShowsHexDumpAndText()
        {
            // 20 bytes, protocol 1, from "ABCD" (65.66.67.68) to "WXYZ".
            byte[] raw = { 0x45, 0x00, 0x00, 0x14, 0x00, 0x00, 0x00, 0x00, 0x40, 0x01, 0x00, 0x00,
                           0x41, 0x42, 0x43, 0x44, 0x57, 0x58, 0x59, 0x5A };
            Packet p = new Packet(raw);

            // Bytes outside printable text become dots; 0x45 is E and 0x40 is @.
            Assert.Equal("E.......@...ABCDWXYZ", p.ToString(true));
            // Sixteen bytes per row, each as two hex digits and a space, then one more space and
            // the text, ending in CRLF. The 4-byte last row uses 12 characters and is padded with
            // 36 spaces to 48, which keeps its text in the same column.
            Assert.Equal("45 00 00 14 00 00 00 00 40 01 00 00 41 42 43 44  E.......@...ABCD\r\n"
                       + "57 58 59 5A " + new string(' ', 36) + " WXYZ\r\n", p.ToString());
        }
    }
}
