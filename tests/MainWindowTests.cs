/*
 * Runs the real window end to end. It opens a loopback TCP connection and sends one UDP datagram,
 * pumps the message loop until both show up as rows, checks that the list then stops growing, and
 * selects the UDP row to compare the dump box.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace melsadex.personal.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void ListsLoopbackDatagramsAndShowsTheSelectedOne()
        {
            using (frm_bitbootstrap form = new frm_bitbootstrap())
            {
                form.Show();
                ListView list = (ListView)form.Controls.Find("lvw_packets", true).Single();
                TextBox dump = (TextBox)form.Controls.Find("txt_packet", true).Single();

                // Port 0 lets the system pick a free port, read back from LocalEndpoint.
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int tcpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
                using (TcpClient client = new TcpClient())
                using (UdpClient udp = new UdpClient())
                {
                    client.Connect(IPAddress.Loopback, tcpPort);
                    // Nothing listens on 40123; the datagram only needs to cross loopback to be
                    // captured.
                    udp.Send(Encoding.ASCII.GetBytes("bitstrap"), 8, new IPEndPoint(IPAddress.Loopback, 40123));

                    // Matches a port on either side, so the client's packets and the listener's
                    // replies both count.
                    Func<Protocol, int, ListViewItem> row = (protocol, port) => list.Items.Cast<ListViewItem>()
                        .FirstOrDefault(i => ((Packet)i.Tag).Protocol == protocol
                            && (((Packet)i.Tag).SourcePort == port || ((Packet)i.Tag).DestinationPort == port));
                    Stopwatch watch = Stopwatch.StartNew();
                    // DoEvents lets the timer ticks run that move captured packets into the list.
                    // After 5 seconds the loop gives up and the asserts report the failure.
                    while ((row(Protocol.Tcp, tcpPort) == null || row(Protocol.Udp, 40123) == null) && watch.ElapsedMilliseconds < 5000)
                        Application.DoEvents();

                    Assert.NotNull(row(Protocol.Tcp, tcpPort));
                    // Listing a datagram must not send more of its own to be listed.
                    int listed = list.Items.Count;
                    watch.Restart();
                    // A further second of pumping; up to 20 new rows are tolerated for other
                    // traffic on the machine.
                    while (watch.ElapsedMilliseconds < 1000)
                        Application.DoEvents();
                    Assert.InRange(list.Items.Count - listed, 0, 20);
                    ListViewItem udpRow = row(Protocol.Udp, 40123);
                    // SubItems[1] is the Protocol column and SubItems[3] the Destination, shown as
                    // address:port.
                    Assert.Equal("Udp", udpRow.SubItems[1].Text);
                    Assert.EndsWith(":40123", udpRow.SubItems[3].Text);

                    // Selection raises SelectedIndexChanged only once DoEvents runs.
                    udpRow.Selected = true;
                    Application.DoEvents();
                    Assert.Equal(udpRow.Tag.ToString(), dump.Text);
                }
                listener.Stop();
                form.Close();
            }
        }
    }
}
