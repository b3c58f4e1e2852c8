using System;
using System.Net;
using System.Net.Sockets;

namespace DravoVio.Comm
{
    /// <summary>
    /// Modbus TCP master: one TCP link to a device and synchronous requests (read/write holding
    /// registers, read/write file records), one at a time. A failed request gives a null result;
    /// an exception reply, a timeout or a lost link is also reported through OnException.
    /// </summary>
    public class LCommModbusTCP : LCommIF
    {
        // Codes raised through OnException besides the device's own exception codes
        public const byte EXC_TIMEOUT = 255;            // no reply within TIMEOUT
        public const byte EXC_CONNECTION_LOST = 254;    // the link broke during a request
        public const byte EXC_NOT_CONNECTED = 253;      // request without an open link

        private const int TIMEOUT = 5000;               // connect, send and receive timeout (ms)
        private const byte UNIT = 1;                    // unit identifier
        private const byte FC_READ_REGISTERS = 3;
        private const byte FC_WRITE_REGISTERS = 16;
        private const byte FC_READ_FILE_RECORD = 20;
        private const byte FC_WRITE_FILE_RECORD = 21;
        private const byte REF_TYPE = 6;                // file record reference type

        public delegate void ExceptionData(ushort id, byte unit, byte function, byte exception);
        public event ExceptionData OnException;

        public class SocketInfo
        {
            public String RemoteHost;
            public ushort RemotePort;
            public ConnState State;
            public SocketInfo()
            {
            }
        }

        private Socket _socket;
        private ushort _transactionId;
        private readonly object _lock = new object();

        public SocketInfo Info { get; set; }
        public int SendLen { get; set; }
        public int RecvLen { get; set; }
        public byte[] SendBuf { get; set; }
        public byte[] RecvBuf { get; set; }

        public LCommModbusTCP()
        {
            this.Info = new SocketInfo();
            this.Info.RemotePort = 502;
            this.Info.State = ConnState.NotConnect;
        }

        /*********************************************************************/
        /**						    Basic Fonctions							**/
        /*********************************************************************/

        // Opens the TCP link to RemoteHost:RemotePort, closing an earlier one first.
        public bool OpenConnect()
        {
            CloseConnect();
            IPAddress addr = LCommSocket.HostNameToIp(this.Info.RemoteHost);
            if (addr == null)
            {
                return false;
            }

            Socket sck = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            sck.SendTimeout = TIMEOUT;
            sck.ReceiveTimeout = TIMEOUT;
            sck.NoDelay = true;
            try
            {
                IAsyncResult result = sck.BeginConnect(new IPEndPoint(addr, this.Info.RemotePort), null, null);
                if (!result.AsyncWaitHandle.WaitOne(TIMEOUT, true) || !sck.Connected)
                {
                    sck.Close();
                    return false;
                }
                sck.EndConnect(result);
            }
            catch (Exception)
            {
                sck.Close();
                return false;
            }

            lock (_lock)
            {
                _socket = sck;
            }
            this.Info.State = ConnState.Connected;
            return true;
        }

        public void CloseConnect()
        {
            lock (_lock)
            {
                if (_socket != null)
                {
                    _socket.Close();
                    _socket = null;
                }
            }
            this.Info.State = ConnState.NotConnect;
        }

        // Sends SendBuf[0..SendLen) as it stands: a whole Modbus TCP frame.
        public void SendMsg()
        {
            lock (_lock)
            {
                try
                {
                    if (_socket != null && SendBuf != null)
                    {
                        _socket.Send(SendBuf, 0, SendLen, SocketFlags.None);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        // Receives one whole Modbus TCP frame (header and PDU) into RecvBuf; null if none came.
        public void RecvMsg()
        {
            lock (_lock)
            {
                byte[] header = null;
                byte[] pdu = null;
                try
                {
                    header = ReadFrame(out pdu);
                }
                catch (Exception)
                {
                }
                RecvBuf = null;
                RecvLen = 0;
                if (header != null)
                {
                    RecvBuf = new byte[header.Length + pdu.Length];
                    Array.Copy(header, RecvBuf, header.Length);
                    Array.Copy(pdu, 0, RecvBuf, header.Length, pdu.Length);
                    RecvLen = RecvBuf.Length;
                }
            }
        }

        /*********************************************************************/
        /**						    Modbus Fonctions						**/
        /*********************************************************************/

        // FC03: data = the register bytes, high byte first, 2 per register.
        public void ReadSync(ushort startAdr, ushort count, ref byte[] data)
        {
            byte[] reply = Request(new byte[] { FC_READ_REGISTERS, Hi(startAdr), Lo(startAdr), Hi(count), Lo(count) });
            data = (reply == null || reply.Length < 2) ? null : Part(reply, 2, reply[1]);
        }

        // FC16 with values.Length / 2 registers: result = the quantity the device echoes, hi, lo.
        public void WriteSync(ushort startAdr, byte[] values, ref byte[] result)
        {
            ushort count = (ushort)(values.Length / 2);
            byte[] pdu = new byte[6 + 2 * count];
            pdu[0] = FC_WRITE_REGISTERS;
            pdu[1] = Hi(startAdr);
            pdu[2] = Lo(startAdr);
            pdu[3] = Hi(count);
            pdu[4] = Lo(count);
            pdu[5] = (byte)(2 * count);
            Array.Copy(values, 0, pdu, 6, 2 * count);

            byte[] reply = Request(pdu);
            result = reply == null ? null : Part(reply, 3, 2);
        }

        // FC20, one sub-request of reference type 6: data = the sub-response, i.e. its length
        // byte, the reference type, then the record bytes.
        public void ReadFileRecordSync(ushort file, ushort record, ushort length, ref byte[] data)
        {
            byte[] reply = Request(new byte[] { FC_READ_FILE_RECORD, 7, REF_TYPE, Hi(file), Lo(file), Hi(record), Lo(record), Hi(length), Lo(length) });
            data = (reply == null || reply.Length < 2) ? null : Part(reply, 2, reply[1]);
        }

        // FC21, one sub-request of reference type 6: length registers taken from bytes, padded with
        // zeros; result = the device's echo after the function code.
        public void WriteFileRecordSync(ushort file, ushort record, ushort length, byte[] bytes, ref byte[] result)
        {
            byte[] pdu = new byte[9 + 2 * length];
            pdu[0] = FC_WRITE_FILE_RECORD;
            pdu[1] = (byte)(7 + 2 * length);
            pdu[2] = REF_TYPE;
            pdu[3] = Hi(file);
            pdu[4] = Lo(file);
            pdu[5] = Hi(record);
            pdu[6] = Lo(record);
            pdu[7] = Hi(length);
            pdu[8] = Lo(length);
            Array.Copy(bytes, 0, pdu, 9, Math.Min(bytes.Length, 2 * length));

            byte[] reply = Request(pdu);
            result = reply == null ? null : Part(reply, 1, reply.Length - 1);
        }

        /*********************************************************************/
        /**						    Private Fonctions						**/
        /*********************************************************************/

        // Sends one request and returns the reply PDU (function code first). On an exception
        // reply, a timeout or a broken link it raises OnException and returns null.
        private byte[] Request(byte[] pdu)
        {
            byte function = pdu[0];
            byte error = 0;
            byte[] reply = null;
            byte[] header = null;
            ushort id;

            lock (_lock)
            {
                id = ++_transactionId;
                if (_socket == null)
                {
                    error = EXC_NOT_CONNECTED;
                }
                else
                {
                    byte[] adu = new byte[7 + pdu.Length];
                    adu[0] = Hi(id);
                    adu[1] = Lo(id);
                    adu[4] = Hi((ushort)(pdu.Length + 1));
                    adu[5] = Lo((ushort)(pdu.Length + 1));
                    adu[6] = UNIT;
                    Array.Copy(pdu, 0, adu, 7, pdu.Length);
                    try
                    {
                        _socket.Send(adu);
                        // A reply left over from an earlier request that timed out is skipped.
                        do
                        {
                            header = ReadFrame(out reply);
                        }
                        while (header != null && (header[0] != adu[0] || header[1] != adu[1]));

                        if (header == null || reply.Length == 0)
                        {
                            error = EXC_CONNECTION_LOST;
                        }
                        else if (reply[0] == (function | 0x80))
                        {
                            error = reply.Length > 1 ? reply[1] : (byte)0;
                        }
                    }
                    catch (SocketException ex)
                    {
                        error = (ex.SocketErrorCode == SocketError.TimedOut) ? EXC_TIMEOUT : EXC_CONNECTION_LOST;
                    }
                    catch (ObjectDisposedException)
                    {
                        error = EXC_CONNECTION_LOST;
                    }
                    if (error != 0 || header == null)
                    {
                        reply = null;
                    }
                }
            }

            // Raised outside the lock: a handler may close and reopen the link.
            if (reply == null)
            {
                if (OnException != null)
                {
                    OnException(id, UNIT, function, error);
                }
                return null;
            }
            return reply;
        }

        // Reads one frame: returns its 7-byte header and gives its PDU; null when the link closed.
        private byte[] ReadFrame(out byte[] pdu)
        {
            pdu = null;
            byte[] header = ReadExactly(7);
            if (header == null)
            {
                return null;
            }
            pdu = ReadExactly(Math.Max(header[4] * 256 + header[5] - 1, 0));
            return pdu == null ? null : header;
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buf = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = _socket.Receive(buf, read, count - read, SocketFlags.None);
                if (n == 0)
                {
                    return null;
                }
                read += n;
            }
            return buf;
        }

        // Copies count bytes from offset, fewer if the reply is shorter.
        private static byte[] Part(byte[] src, int offset, int count)
        {
            byte[] dst = new byte[Math.Max(Math.Min(count, src.Length - offset), 0)];
            Array.Copy(src, offset, dst, 0, dst.Length);
            return dst;
        }

        private static byte Hi(ushort value)
        {
            return (byte)(value >> 8);
        }

        private static byte Lo(ushort value)
        {
            return (byte)(value & 0xFF);
        }
    }
}
