/*
 * Drives the UDP and TCP transports against StandIn and checks what each hands back. A test loads
 * `Device.Files`, then sends a file request built by `FileRequest` and compares the reply with
 * that content. `LCommSocket` returns its single reply at once. `LCommEthernet` completes on its
 * own thread, so its tests poll `GetConnState` through `WaitFor` before reading `RecvLen` and
 * `RecvBuf`. Two tests check the link itself: a close seen from the far side, and a refused
 * connection.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DravoVio.Comm;
using Xunit;

namespace DravoVio.Tests.Comm
{
    /// <summary>
    /// Request/reply frames over UDP and TCP: LCommSocket (one reply datagram) and LCommEthernet
    /// (file frames: 8-byte header, 1008-byte frames, a shorter one ends the file).
    /// </summary>
    public class FrameTests : StandInTest
    {
        // Header [seq, 0, type 15 (file), 0...] then the file name.
        private static byte[] FileRequest(string name)
        {
            // The device echoes these 8 header bytes at the front of its reply, which is why the
            // first test compares the reply's head with this request's first 8 bytes.
            return new byte[] { 7, 0, 15, 0, 0, 0, 0, 0 }.Concat(Encoding.ASCII.GetBytes(name)).ToArray();
        }

        [Fact]
        public void LCommSocket_UdpRequestGetsOneDatagram()
        {
            Device.Files["SN"] = Encoding.ASCII.GetBytes("A51Z2-0042");
            // The port is whatever free port StandIn bound for UDP. The 5000 ms timeout only
            // bounds the wait for a reply that should arrive at once.
            LCommSocket socket = new LCommSocket { Host = Host, Port = StandIn.ServeUdp(), Timeout = 5000 };
            Assert.Equal(LCommSocket.CommError.OK, socket.Connect());

            byte[] reply;
            Assert.Equal(LCommSocket.CommError.SUCCESS, socket.SendRecv(FileRequest("SN"), out reply));

            // Expected reply: the 8 request header bytes followed by the stored content, for
            // example 8 + 10 = 18 bytes for "A51Z2-0042".
            Assert.Equal(FileRequest("SN").Take(8).Concat(Device.Files["SN"]), reply);
        }

        [Fact]
        public void LCommSocket_NoReplyGivesNotRecvAfterTimeout()
        {
            // A short 300 ms timeout keeps this test fast, since no file named "missing" exists
            // and no datagram comes back.
            LCommSocket socket = new LCommSocket { Host = Host, Port = StandIn.ServeUdp(), Timeout = 300 };
            Assert.Equal(LCommSocket.CommError.OK, socket.Connect());

            byte[] reply;
            Assert.Equal(LCommSocket.CommError.NOT_RECV, socket.SendRecv(FileRequest("missing"), out reply));
            // On `NOT_RECV` the out buffer is left null rather than empty.
            Assert.Null(reply);
        }

        // UDP: 2500 bytes come in three frames. TCP: one short frame, since a stream keeps no
        // frame boundaries for several.
        [Theory]
        [InlineData(1, 2500)]
        [InlineData(2, 300)]
        public void LCommEthernet_FileFramesJoinIntoRecvBuf(short networdType, int size)
        {
            // Multiplying by 7 and truncating to a byte gives a pattern that frame offsets do not
            // repeat (i = 37 gives 259, stored as 3), so frames joined in the wrong order fail the
            // compare. For 2500 bytes over UDP: 1008 + 1008 + 484, where the short third frame
            // ends the file.
            byte[] data = Enumerable.Range(0, size).Select(i => (byte)(i * 7)).ToArray();
            Device.Files["log.txt"] = data;
            LCommEthernet ether = new LCommEthernet { NetwordType = networdType };
            ether.Info.RemoteName = Host;
            // The port follows the transport: `NetwordType` 1 uses the UDP server and 2 the TCP
            // server.
            ether.Info.RemotePort = networdType == 1 ? StandIn.ServeUdp() : StandIn.ServeTcp();
            Assert.True(ether.OpenConnect());

            ether.SendBuf = FileRequest("log.txt");
            ether.SendLen = ether.SendBuf.Length;
            ether.SendMsg();
            // `RecvMsg` starts reception and returns before it ends, so the result is read only
            // after the state reaches `Received`.
            ether.RecvMsg();

            Assert.True(WaitFor(() => ether.GetConnState() == LCommEthernet.ConnState.Received));
            Assert.Equal(size, ether.RecvLen);
            Assert.Equal(data, ether.RecvBuf);
        }

        [Fact]
        public void LCommEthernet_CloseConnectClosesTcpLink()
        {
            // A bare listener on port 0 is used instead of StandIn, so the test holds the accepted
            // far end and can watch it close.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            LCommEthernet ether = new LCommEthernet { NetwordType = 2 };
            ether.Info.RemoteName = Host;
            ether.Info.RemotePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            Assert.True(ether.OpenConnect());
            // `OpenConnect` has already returned, so the connection waits in the listener's queue
            // and `AcceptTcpClient` does not block.
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                peer.ReceiveTimeout = 5000;

                ether.CloseConnect();

                // `Read` returns 0 only once the far side has closed the stream. `ReceiveTimeout`
                // makes the test fail with an exception, not hang, if `CloseConnect` leaves the
                // link open.
                Assert.Equal(0, peer.GetStream().Read(new byte[1], 0, 1));
            }
            listener.Stop();
        }

        [Fact]
        public void LCommEthernet_TcpRefusedLeavesNotConnect()
        {
            int port = StandIn.ServeTcp();
            // Disposing StandIn after taking the port leaves nothing listening there, so the TCP
            // connect is refused.
            StandIn.Dispose();
            LCommEthernet ether = new LCommEthernet { NetwordType = 2 };
            ether.Info.RemoteName = Host;
            ether.Info.RemotePort = port;

            Assert.False(ether.OpenConnect());
            Assert.Equal(LCommEthernet.ConnState.NotConnect, ether.GetConnState());
        }
    }
}
