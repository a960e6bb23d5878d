using System;
using System.Text;
using System.Net;

namespace melsadex.personal
{
    public class Packet
    {
        private byte[] m_Raw;           // the raw packet data
        private DateTime m_Time;        // time when the packet was captured
        private int m_Version;          // IP version, this should always be 4
        private int m_HeaderLength;     // number of bytes of the header; normally 20, but at most 60
        private Precedence m_Precedence;// priority of the packet
        private Delay m_Delay;          // delay flag
        private Throughput m_Throughput;// throughput flag
        private Reliability m_Reliability;// reliability flag
        private int m_TotalLength;      // length of the packet including the header
        private int m_Identification;   // identification (for grouping fragments)
        private int m_TimeToLive;       // number of hops before being discarded
        private Protocol m_Protocol;    // the transport/network layer protocol used
        private byte[] m_Checksum;      // checksum of the header only (datagram is not included)
        private IPAddress m_SourceAddress;   // IP address of the sender
        private IPAddress m_DestinationAddress; // IP address of the receiver

        private int m_SourcePort;       // port number of the sender (-1 if not applicable)
        private int m_DestinationPort;  // port number of the receiver (-1 if not applicable)

        //--properties--
        // public properties read data from the (private) member variables
        // there is no particular reason for the use of properties rather than
        // public or protected variables; in fact they slow down the evaluation
        // of raw packet data. However, use of properties is a cleaner way of
        // giving access to the data.

        /// <summary>Raw data of the datagram.</summary>
        public byte[] Raw { get { return m_Raw; } }
        /// <summary>Timestamp of when the datagram was captured.</summary>
        public DateTime Time { get { return m_Time; } }
        /// <summary>IP version as read from the header, normally 4.</summary>
        public int Version { get { return m_Version; } }
        /// <summary>Number of bytes of the IP header (between 20 and 60).</summary>
        public int HeaderLength { get { return m_HeaderLength; } }
        /// <summary>The precedence of the datagram.</summary>
        public Precedence Precedence { get { return m_Precedence; } }
        /// <summary>True if delay has been requested, false otherwise. The exact meaning is a bit vage (check RFC 791).</summary>
        public Delay Delay { get { return m_Delay; } }
        /// <summary>True if high throughput has been requested, false otherwise. The exact meaning is a bit vage (check RFC 791).</summary>
        public Throughput Throughput { get { return m_Throughput; } }
        /// <summary>True if reliable transmission has been requested, false otherwise. The exact meaning is a bit vage (check RFC 791).</summary>
        public Reliability Reliability { get { return m_Reliability; } }
        /// <summary>The total length of the datagram, including header and payload.</summary>
        public int TotalLength { get { return m_TotalLength; } }
        /// <summary>A 16 bit integer to identify fragmented datagrams.</summary>
        public int Identification { get { return m_Identification; } }
        /// <summary>Maximum number of hops (including the first).</summary>
        public int TimeToLive { get { return m_TimeToLive; } }
        /// <summary>The transport layer protocol used for the payload.</summary>
        public Protocol Protocol { get { return m_Protocol; } }
        /// <summary>Checksum of the IP header (bytes in reversed order).</summary>
        public byte[] Checksum { get { return m_Checksum; } }
        /// <summary>IP address of the computer that sent this datagram.</summary>
        public IPAddress SourceAddress { get { return m_SourceAddress; } }
        /// <summary>IP address of the computer that is to receive this datagram.</summary>
        public IPAddress DestinationAddress { get { return m_DestinationAddress; } }
        /// <summary>Port of the communication endpoint at the sender (-1 if non-existant).</summary>
        public int SourcePort { get { return m_SourcePort; } }
        /// <summary>Port of the communication endpoint at the receiving computer (-1 if non-existant).</summary>
        public int DestinationPort { get { return m_DestinationPort; } }
        /// <summary>The upper-most sender of the datagram, i.e. the sender formatted as SourceAddress:SourcePort.</summary>
        public string Source
        {
            get
            {
                if (m_SourcePort != -1)
                    return SourceAddress.ToString()+":"+m_SourcePort.ToString();
                else
                    return SourceAddress.ToString();
            }
        }
        /// <summary>The appointed receiver of the datagram, i.e. the receiver formatted as DestinationAddress:DestinationPort.</summary>
        public string Destination
        {
            get
            {
                if (m_DestinationPort != -1)
                    return DestinationAddress.ToString()+":"+ m_DestinationPort.ToString();
                else
                    return DestinationAddress.ToString();
            }
        }
        /// <summary>Get the data-payload of the packet, the payload excludes the IP header.</summary>
        public byte[] GetData
        {
            get
            {
                // Example: a total length of 60 with a 20-byte header gives the 40 bytes from
                // offset 20. A new array is built on every access, and it is empty when the header
                // fills the packet.
                int dataLength = TotalLength - HeaderLength;
                byte[] data = new byte[dataLength];

                Array.Copy(Raw, HeaderLength, data, 0, dataLength);
                return data;
            }
        }

        //--constructors--

        /// <summary>Create a new Packet from the raw datagram including the IP header.</summary>
        public Packet(byte[] raw)
            : this(raw, DateTime.Now)
        {
        }


        /// <summary>Create a new Packet from the raw datagram, supplied with an additional timestamp.</summary>
        public Packet(byte[] raw, DateTime time)
        {
            if (raw == null)
                throw new ArgumentNullException();

            // Twenty bytes is the smallest IP header. The array is kept, not copied, so later
            // changes to it show in Raw, GetData and ToString but not in the fields parsed here.
            if (raw.Length < 20)
                throw new ArgumentException();

            //save an instance of the raw packet
            m_Raw = raw;
            m_Time = time;

            //Internet Header Format
            //A packet starts with the following data.
            /*
            0                   Version(4) - IP Version (4)
            0                   IHL(4) - Internet Header Length in 32-bit words; the header is 
                                at least 20 bytes long (IHL of 5) and at most 60 bytes.
            1                   Service Type(8) - This is an 8-bit field. It is now called the Differentiated services field
                                |PRECEDENCE       |    D |     T|   R  | 0 |
                                Three-bit precedence<sup>1</sup>&nbsp; field (obsolete, see RFC 791):
                                    * 111 - Network Control
                                    * 110 - Internetwork Control
                                    * 101 - CRITIC/ECP (Critical)
                                    * 100 - Flash Override (Override)
                                    * 011 - Flash
                                    * 010 - Immediate precedence
                                    * 001 - Priority
                                    * 000 - Routine

                                Four Type of Service<sup>2</sup> bits:
                                    * Class: 1000 minimize delay
                                    * Class: 0100 maximize throughput
                                    * Class: 0010 maximize reliability
                                    * Class: 0001 minimize monetary cost
                                    * Class: 0000 Normal Service

                                Minimize Delay Example: ssh and telnet

                                One reserved bit&nbsp;<sup>3</sup> that must be 0
            2-3                 Total Length(16) - Entire packet size in bytes, including header and data. Max size is 65,535 bytes

            4-5                 Identification(16)
                                    * This field is an identifying value assigned by the sender to aid in assembling the fragments of a datagram.

                                Flags – A three-bit field follows and is used to control or identify fragments. They are (in order, from high order to low order):
                                * Bit 0: reserved, must be zero
                                    Bit 1: (DF) 0 = May Fragment, 1 = Don't Fragment.
                                    Bit 2: (MF) 0 = Last Fragment, 1 = More Fragments.
                                Fragment Offset – This 13-bit field indicates the position of the fragment's data relative to the beginning of the data in the original datagram, which allows the destination host to reassemble datagram fragments. 
                                    * The fragment offset is measured in units of eight bytes (64 bits). 
                                    * The first fragment has offset zero.
            
            8                   Time to live (8)- An 8-bit value specifying the remaining "life" for the datagram, 
                                in units of Hops. A hop is a trip from a router to either the next router or to the destination. 
                                The maximum allowed value is 255 hops. Helps solve the count to infinity problem.

            9                   Protocol(8) - An 8-bit value specifying the protocol used in the data portion of the packet i.e. Telnet, UDP etc.

            10-11               Header checksum(16) A 16-bit total checksum. The checksum field is the 16 bit one's complement of the one's complement sum of all 16 bit words in the header.
                                An all zero sum means that no sum has been computed.
                                An all one sum is transmitted as all zeros in two's complement representation. Routers must recompute this value each time a packet passes through as the TTL changes value.
            
            12-15               Source address(32)- The IP address of the original sender of the packet.*
 
            16-19               Destination address(32) - The IP address of the final destination of the packet.*
            */
           
            m_Version = (raw[0] & 0xF0) >> 4;
            
            // IHL counts 32-bit words: 0x45 gives version 4 and 5 * 4 = 20 header bytes. The
            // largest IHL, 15, gives 60.
            m_HeaderLength = (raw[0] & 0x0F) * 4;
            if ((raw[0] & 0x0F) < 5)
                throw new ArgumentException();

            // Example: 0xB8 (1011 1000) gives precedence 5, delay 1, throughput 1, reliability 0.
            m_Precedence = (Precedence)((raw[1] & 0xE0) >> 5);
            m_Delay = (Delay)((raw[1] & 0x10) >> 4);
            m_Throughput = (Throughput)((raw[1] & 0x08) >> 3);
            m_Reliability = (Reliability)((raw[1] & 0x04) >> 2);

            m_TotalLength = raw[2] * 256 + raw[3];
            // Total length is big-endian, e.g. 0x00 0x3C is 60. The buffer must hold exactly that
            // many bytes, so truncated or padded captures are rejected.
            if (m_TotalLength != raw.Length)
                throw new ArgumentException();
            // Keeps the header inside the buffer and keeps the payload length in GetData from
            // going negative.
            if (m_HeaderLength > m_TotalLength)
                throw new ArgumentException();

            m_Identification = raw[4] * 256 + raw[5];

            m_TimeToLive = raw[8];

            // Protocol numbers not listed in the enum are reported as Other.
            if (Enum.IsDefined(typeof(Protocol), (int)raw[9]))
            {
                m_Protocol = (Protocol)raw[9];
            }
            else
            {
                m_Protocol = Protocol.Other;

            }

            // Stored low byte first, the reverse of the wire order in bytes 10-11.
            m_Checksum = new byte[2];
            m_Checksum[0] = raw[11];
            m_Checksum[1] = raw[10];

            // BitConverter reads in host byte order and IPAddress takes the value in network order
            // as held in memory, so on a little-endian host the four bytes keep their wire order.
            m_SourceAddress = new IPAddress(BitConverter.ToUInt32(raw, 12));
            m_DestinationAddress = new IPAddress(BitConverter.ToUInt32(raw, 16));

            // The first four bytes after the IP header are the source and destination ports for
            // both TCP and UDP, each big-endian. The length test skips payloads too short to hold
            // them.
            if( ((m_Protocol == Protocol.Tcp) || (m_Protocol==Protocol.Udp)) && raw.Length >= m_HeaderLength + 4){
                m_SourcePort = raw[m_HeaderLength] * 256 + raw[m_HeaderLength + 1];
                m_DestinationPort = raw[m_HeaderLength + 2] * 256 + raw[m_HeaderLength + 3];
            }
            else{
                // -1 marks "no port"; Source and Destination then omit the ":port" suffix.
                m_SourcePort = -1;
                m_DestinationPort = -1;
            }
        }

        //--methods--

        /// <summary>Returns a representative string of this instance.</summary>
        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>Returns a representative string of this instance.</summary>
        public string ToString(bool raw)
        {
            StringBuilder builder = new StringBuilder(Raw.Length);
            if (raw)
            {
                // Bytes above 31 are appended as the char with that code and control bytes as '.',
                // so the text is as long as Raw and index n matches byte n.
                for (int n = 0; n < Raw.Length; ++n)
                    if (Raw[n] > 31)
                        builder.Append((char)Raw[n]);
                    else
                        builder.Append(".");
            }
            else
            {
                string str = ToString(true);
                // Hex dump of 16 bytes per row, three characters per byte, followed by the text of
                // the same bytes.
                for (int n = 0; n < Raw.Length; n += 16)
                {
                    for (int i = n; i < Raw.Length && i < n + 16; ++i)
                        builder.Append(Raw[i].ToString("X2") + " ");
                    // True only on a last row shorter than 16 bytes.
                    if (str.Length < n + 16)
                    {
                        // Pads the missing hex cells so the text column lines up: a 20-byte packet
                        // ends with 4 bytes and gets (16 - 4) * 3 = 36 spaces.
                        builder.Append(' ', ((16 - str.Length % 16) % 16) * 3);
                        builder.Append(" " + str.Substring(n) + "\r\n");
                    }
                    else
                        builder.Append(" " + str.Substring(n, 16) + "\r\n");
                }
            }
            return builder.ToString();
        }
    }
}
