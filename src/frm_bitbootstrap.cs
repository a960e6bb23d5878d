using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;

namespace melsadex.personal
{
    /// <summary>
    /// The capture window: lists every TCP and UDP datagram that two raw sockets receive, and shows
    /// the hex dump of the one selected.
    /// </summary>
    public partial class frm_bitbootstrap : Form
    {
        private BitLogger _logger;
        private Socket _tcpSocket;
        private Socket _udpSocket;
        /// <summary>
        /// Datagrams received and not yet listed. The timer lists them on the UI thread: Mono wakes
        /// that thread for BeginInvoke over a loopback TCP connection, whose own datagrams the raw
        /// socket would receive and list again, without end.
        /// </summary>
        private readonly Queue<Packet> _received = new Queue<Packet>();

        public frm_bitbootstrap()
        {
            InitializeComponent();
        }

        private void frm_bitbootstrap_Load(object sender, EventArgs e)
        {
            _logger = new BitLogger();
            try
            {
                // Raw sockets need root or administrator rights.
                _tcpSocket = OpenSocket(ProtocolType.Tcp);
                _udpSocket = OpenSocket(ProtocolType.Udp);
            }
            catch (Exception ex)
            {
                _logger.LogMessage(BitLogger.LogLevels.LOG_ERROR, "Error opening raw socket", ex, "frm_bitbootstrap", "frm_bitbootstrap_Load");
                MessageBox.Show(ex.Message, Text);
            }
        }

        private Socket OpenSocket(ProtocolType protocol)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, protocol);
            Receive(socket, new byte[65535]);
            return socket;
        }

        private void Receive(Socket socket, byte[] buffer)
        {
            socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, delegate(IAsyncResult ar)
            {
                try
                {
                    int received = socket.EndReceive(ar);
                    byte[] bytes = new byte[received];
                    Array.Copy(buffer, bytes, received);
                    try
                    {
                        Packet packet = new Packet(bytes);
                        lock (_received)
                            _received.Enqueue(packet);
                    }
                    catch (ArgumentException ex)
                    {
                        _logger.LogMessage(BitLogger.LogLevels.LOG_WARNING, "Datagram skipped", ex, "frm_bitbootstrap", "Receive");
                    }
                    Receive(socket, buffer);
                }
                catch (ObjectDisposedException)
                {
                    // the socket was closed with the window
                }
                catch (SocketException)
                {
                    // the receive was ended by closing the socket
                }
            }, null);
        }

        private void tmr_packets_Tick(object sender, EventArgs e)
        {
            // Taken out under the lock, listed after it, so the receives never wait on the list.
            Packet[] packets;
            lock (_received)
            {
                packets = _received.ToArray();
                _received.Clear();
            }
            // Each listing lays out the whole list again, so a tick lists its rows in one
            // update, and none when there is nothing new.
            if (packets.Length == 0)
                return;
            lvw_packets.BeginUpdate();
            foreach (Packet packet in packets)
                AddPacket(packet);
            lvw_packets.EndUpdate();
        }

        private void AddPacket(Packet packet)
        {
            ListViewItem item = new ListViewItem(packet.Time.ToString("HH:mm:ss.fff"));
            item.SubItems.Add(packet.Protocol.ToString());
            item.SubItems.Add(packet.Source);
            item.SubItems.Add(packet.Destination);
            item.SubItems.Add(packet.TotalLength.ToString());
            item.Tag = packet;
            lvw_packets.Items.Add(item);
        }

        private void lvw_packets_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvw_packets.SelectedItems.Count > 0)
                txt_packet.Text = lvw_packets.SelectedItems[0].Tag.ToString();
        }

        private void frm_bitbootstrap_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_tcpSocket != null)
                _tcpSocket.Close();
            if (_udpSocket != null)
                _udpSocket.Close();
        }
    }
}
