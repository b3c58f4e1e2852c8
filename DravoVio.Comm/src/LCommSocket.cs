using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DravoVio.Comm
{
    /// <summary>
    /// Lớp xử lí giao tiếp socket (TCP và UDP với IPv4)
    /// </summary>
    public class LCommSocket
    {
        public enum CommError
        {
            OK,                 // OK, không có lỗi
            INVALID_HOSTNAME,   // sai hostname (ăS.ăS.ăS.ăS)
            NO_SOCKET,          // không tạo được socket
            NOT_CONNECT,        // không giao tiếp được với máy chủ
            NOT_SEND,           // không gửi được dữ liệu
            NOT_RECV,           // không nhận được dữ liệu
            SUCCESS = OK,       // name the LORROTEC device uses for OK
        }

        public enum CommType
        {
            UDP,                // UDP
            TCP,                // TCP
        }

        public enum CommStatus
        {
            DISCONNECTED,       // chưa được kết nối
            CONNECTED,          // đã kết nối
        }

        protected CommType _type;               // loại giao tiếp (0: UDP, 1: TCP)
        protected string _host;                 // host name
        protected int _port;                    // port
        protected int _timeout;                 // thời gian chờ (ms)
        protected CommStatus _status;           // trạng thái (0: chưa kết nối, 1: đã kết nối)

        protected Socket _socket;               // socket
        protected Mutex _socketLock;            // dùng cho các tuến thao tác đồng thời, chống xung đột

        public CommType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public CommStatus Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Hàm khởi tạo
        /// </summary>
        public LCommSocket()
        {
            _type = CommType.UDP;               // loại giao tiếp (0: UDP, 1: TCP)
            _host = "127.0.0.1";                // host name
            _port = 4000;                       // port
            _timeout = 10000;                   // thời gian chờ (ms)
            _status = CommStatus.DISCONNECTED;  // trạng thái (0: chưa kết nối, 1: đã kết nối)
            _socketLock = new Mutex();          // khóa xử lí tiến trình 
        }

        /// <summary>
        /// connect to server
        /// </summary>
        /// <returns></returns>
        public CommError Connect()
        {
            // khóa
            _socketLock.WaitOne();

            if (_host == null || _host.Length == 0 || _port <= 0)
            {
                _socketLock.ReleaseMutex();  // mở khóa
                return CommError.INVALID_HOSTNAME;
            }

            IPAddress addr = HostNameToIp(_host);
            if (addr == null)
            {
                _socketLock.ReleaseMutex();  // mở khóa
                return CommError.INVALID_HOSTNAME; // không có tên miền này trên mạng
            }

            IPEndPoint ep;
            try
            {
                ep = new IPEndPoint(addr, _port);
            }
            catch (ArgumentOutOfRangeException)
            {
                _socketLock.ReleaseMutex();  // mở khóa
                return CommError.INVALID_HOSTNAME; // số port quá giới hạn
            }

            try
            {
                // tạo socket với thông số tương ứng
                if (_type == CommType.TCP)
                {
                    _socket = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);           // IPv4, TCP type
                }
                else
                {
                    _socket = new Socket(AddressFamily.InterNetwork,
                    SocketType.Dgram, ProtocolType.Udp);            // IPv4, UDP type
                }
            }
            catch (SocketException)
            {
                _socketLock.ReleaseMutex();  // mở khóa
                return CommError.NO_SOCKET;                         // không tạo được socket
            }

            _socket.SendTimeout = _timeout;
            _socket.ReceiveTimeout = _timeout;

            // kết nối với server
            try
            {
                // A timeout of zero or less means a blocking connect with the system's own
                // timeout.
                if (_timeout <= 0)
                {
                    _socket.Connect(ep);
                }
                else
                {
                    IAsyncResult result = _socket.BeginConnect(ep, null, null);
                    // The wait result is ignored; success is judged only by Connected afterwards.
                    result.AsyncWaitHandle.WaitOne(_timeout, true);

                    // For UDP, Connect only fixes the remote address, so this succeeds without any
                    // reply from the device.
                    if (!_socket.Connected)
                    {
                        _socket.Close();
                        _socketLock.ReleaseMutex();  // mở khóa
                        return CommError.NOT_CONNECT;
                    }
                }
            }
            catch (Exception)
            {
                _socket.Close();
                _socketLock.ReleaseMutex();  // mở khóa
                return CommError.NOT_CONNECT;
            }

            _status = CommStatus.CONNECTED;

            // mở khóa
            _socketLock.ReleaseMutex();
            return CommError.OK;
        }

        /// <summary>
        /// đóng kết nối
        /// </summary>
        public void Close()
        {
            if (_socket != null)
            {
                // khóa
                _socketLock.WaitOne();

                // Status is not set back to DISCONNECTED here; IsConnected reads the socket
                // instead.
                _socket.Close();

                // mở khóa
                _socketLock.ReleaseMutex();
            }
        }

        /// <summary>
        /// kiểm tra kết nối
        /// </summary>
        /// <returns></returns>
        public bool IsConnected()
        {
            if (_socket == null)
                return false;

            return _socket.Connected;
        }

        /// <summary>
        /// gửi và nhận dữ liệu
        /// </summary>
        /// <param name="dataIn"></param>
        /// <param name="dataOut"></param>
        /// <returns></returns>
        public CommError SendRecv(byte[] dataIn, out byte[] dataOut)
        {
            // khóa
            _socketLock.WaitOne();

            if (_socket == null || _socket.Connected != true)
            {
                dataOut = null;
                _socketLock.ReleaseMutex();  // mở khóa
                return CommError.NOT_CONNECT;  // không kết nối được với server
            }

            // gửi dữ liệu
            try
            {
                // Send may block up to SendTimeout.
                _socket.Send(dataIn);
            }
            catch (Exception)
            {
                dataOut = null;
                _socketLock.ReleaseMutex();  // mở khóa
                return CommError.NOT_SEND;  // không gửi được dữ liệu
            }

            // nhận dữ liệu
            byte[] buf = new byte[2048];
            int bytesRx;
            try
            {
                // Receive throws when ReceiveTimeout passes, which gives NOT_RECV.
                bytesRx = _socket.Receive(buf);
            }
            catch (Exception)
            {
                dataOut = null;
                _socketLock.ReleaseMutex();  // mở khóa
                return CommError.NOT_RECV;  // không nhận được dữ liệu
            }
            // A TCP read of zero bytes means the peer closed, and comes back as OK with an empty
            // array.
            dataOut = new byte[bytesRx];
            Array.Copy(buf, dataOut, bytesRx);

            // mở khóa
            _socketLock.ReleaseMutex();
            return CommError.OK;
        }

        /// <summary>
        /// đổi từ tên miền hoặc địa chỉ IP thành đối tượng IPAddress
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IPAddress HostNameToIp(string name)
        {
            IPHostEntry entry = null;

            if (!LCommEthernet.IsIpAddress(name))
            {
                try
                {
                    entry = Dns.GetHostEntry(name);
                }
                catch (Exception)
                {
                    return null;
                }

                if (entry != null && entry.AddressList.Length > 0)
                {
                    // The first IPv4 address is used, since the socket is InterNetwork only.
                    foreach (IPAddress a in entry.AddressList)
                    {
                        if (a.AddressFamily == AddressFamily.InterNetwork)
                            return a;
                    }
                    return entry.AddressList[0];
                }
            }
            else
            {
                return IPAddress.Parse(name);
            }

            return null;
        }
    }
}
