/*
 * Keeps a client link to one remote host over UDP, TCP or HTTP, chosen by NetwordType (1, 2 or 3).
 * A caller fills Info (RemoteName, RemotePort) or Http.HttpRequest, calls OpenConnect, then
 * SendMsg or FastSendMsg and RecvMsg. It then polls GetConnState or Http.State until Received, and
 * reads RecvBuf and RecvLen or Http.HttpRespond. Socket receives are asynchronous: WaitForData
 * posts a receive, and ReceiveCallback joins multi-datagram file transfers in _lst, posting new
 * receives until a short frame ends the file. HTTP receives run on the caller's thread and track
 * RecvProgress, while SetTransactionAbort can stop them from another thread through the shared
 * Http state.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.Cache;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace DravoVio.Comm
{
    public class LCommEthernet : LCommIF
    {
        /// <summary>
        /// Received file frames, each a whole datagram with its 8-byte header, kept in arrival
        /// order until the end frame arrives. OpenConnect and each completed file reset it.
        /// </summary>
        private List<byte[]> _lst;

        private Socket _clnSocket;
        private IAsyncResult _rs;
        /// <summary>
        /// Created on the first WaitForData call and reused for every later receive.
        /// </summary>
        private AsyncCallback _pfnCB;

        /// <summary>
        /// Percentage (0 to 100) of the current HTTP body read so far. It is updated only when the
        /// server sends a positive Content-Length, reset to 0 by CloseConnect in HTTP mode, and
        /// exposed through GetVariable.
        /// </summary>
        private byte RecvProgress;

        private HttpUploadFile _httpUploadFile;
        /// <summary>
        /// Set true as soon as the host name resolves to an address in OpenConnect, before any
        /// connect is tried.
        /// </summary>
        public bool EtherConnectState { get; private set; }

        /// <summary>
        /// Info.State tracks the socket link and Http.State tracks the HTTP exchange.
        /// ReceiveCallback drops data whenever Info.State is NotConnect.
        /// </summary>
        public enum ConnState
        {
            NotConnect,
            Connected,
            Transmitting,
            Transmitted,
            Receiving,
            Received,
            Free
        }

        /// <summary>
        /// Compared with header bytes of a received datagram: byte 1 against ID_GEN, byte 2 against
        /// TYPE_FIL or TYPE_TXT, and byte 3 against the NAME_ values. UDP_FILE_FRM is compared with
        /// the datagram length only.
        /// </summary>
        private static short ID_GEN = 0;
        private static short UDP_FILE_FRM = 1008;
        private static short TYPE_TXT = 12;
        private static short TYPE_FIL = 15;
        private static short NAME_ALARM = 90;
        private static short NAME_FAULT = 91;
        private static short NAME_LOG = 92;
        private static short NAME_FILE_CONFIG = 80;

        public class SocketInfo
        {
            public ConnState State;
            public String RemoteAddr;
            public int RemotePort;
            public String RemoteName;
            public SocketInfo()
            {
            }
        }

        /// <summary>
        /// A new packet is made for each BeginReceive, so each callback owns its buffer and may
        /// resize it and keep it in _lst.
        /// </summary>
        private class SocketPacket
        {
            public System.Net.Sockets.Socket sck;
            public byte[] buf = new byte[1024];
            public SocketPacket()
            {
            }
        }

        /// <summary>
        /// RqHttp is made by OpenConnect from HttpRequest. HttpPathFile names a file to upload,
        /// DataToPost holds text to post, HttpRespond receives the result, and TransactionAbort
        /// lets another thread stop a running read.
        /// </summary>
        public class HttpState
        {
            public HttpWebRequest RqHttp;
            public HttpWebResponse RsHttp;
            public String HttpRequest;
            public String HttpRespond;
            public String HttpPathFile;
            public String DataToPost;
            public ConnState State;
            public bool TransactionAbort;

            public HttpState()
            {
            }
        }

        public SocketInfo Info { get; set; }
        public int SendLen { get; set; }
        public int RecvLen { get; set; }
        public byte[] SendBuf { get; set; }
        public byte[] RecvBuf { get; set; }
        /// <summary>
        /// 1 is UDP, 2 is TCP and 3 is HTTP. With any other value OpenConnect returns false, the
        /// send and receive methods do nothing, and CloseConnect only sets Info.State.
        /// </summary>
        public Int16 NetwordType { get; set; }
        public HttpState Http { get; set; }
        /*********************************************************************/
        /**																	**/
        /**							Public Class							**/
        /**																	**/
        /*********************************************************************/

        /*********************************************************************/
        /**						    Constructor Fonctions					**/
        /*********************************************************************/


        public LCommEthernet()
        {
            this.Info = new SocketInfo();
            this.Http = new HttpState();

            _httpUploadFile = new HttpUploadFile();
            this.Info.State = ConnState.NotConnect;
            NetwordType = 1;			// Default UDP protocol
            EtherConnectState = false;
        }


        /*********************************************************************/
        /**						    Basic Fonctions							**/
        /*********************************************************************/

        public bool OpenConnect()
        {
            // Socket modes resolve RemoteName, build the endpoint, create the socket and call
            // Connect; HTTP mode only creates the request. The result is true only when Connect,
            // or the request creation, did not throw. For UDP, Connect just fixes the default peer
            // without a handshake, so it succeeds even when nothing is listening.
            bool bRes = false;

            // A fresh list keeps frames from an earlier connection from being joined to new ones.
            _lst = new List<byte[]>();
            if ((NetwordType == 1) || (NetwordType == 2))
            {
                // RemoteAddr is overwritten with the resolved address, or with null when
                // resolution fails.
                String strIpTemp = GetIpFromHostName(this.Info.RemoteName);
                this.Info.RemoteAddr = strIpTemp;
                if (strIpTemp == null)
                {
                    EtherConnectState = false;
                    this.Info.State = ConnState.NotConnect;
                    return bRes;
                }
                EtherConnectState = true;
                IPEndPoint _endPoint = null;
                try
                {
                    // IPEndPoint throws ArgumentOutOfRangeException when RemotePort is outside 0
                    // to 65535.
                    _endPoint = new IPEndPoint(IPAddress.Parse(strIpTemp), this.Info.RemotePort);
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    this.Info.State = ConnState.NotConnect;
                    return bRes;
                }

                // ***** Create Socket *****
                if (this.Info != null && this.Info.RemoteName != null)
                {
                    if (NetwordType == 1)   // UDP
                    {
                        _clnSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    }
                    else if (NetwordType == 2)  // TCP
                    {
                        _clnSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    }
                    if (_clnSocket != null)
                    {
                        // ***** Connect to Host *****
                        try
                        {
                            _clnSocket.Connect(_endPoint);
                            bRes = true;
                        }
                        catch (System.Net.Sockets.SocketException)
                        {
                            // On a failed connect, Info.State keeps whatever value it had before
                            // this call.
                            return bRes;
                        }
                    }

                    if (_clnSocket != null && _clnSocket.Connected)
                    {
                        this.Info.State = ConnState.Connected;
                    }
                    else
                    {
                        this.Info.State = ConnState.NotConnect;
                    }
                }
            }
            else if (NetwordType == 3)   // HTTP
            {
                try
                {
                    Http.RqHttp = (HttpWebRequest)WebRequest.Create(Http.HttpRequest);
                    // NoCacheNoStore makes each request go to the server instead of being served
                    // from a local cache.
                    Http.RqHttp.CachePolicy = (RequestCachePolicy)new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                    Http.State = ConnState.Connected;
                    bRes = true;
                }
                catch (System.UriFormatException)
                {
                }
            }
            return bRes;
        }

        // Close Client Connection
        public void CloseConnect()
        {
            // HTTP mode aborts the request and closes the response; after this, OpenConnect must
            // run again because RqHttp is null. In every mode Info.State ends as NotConnect.
            if (NetwordType == 3)   // HTTP
            {
                Http.State = ConnState.NotConnect;
                if (Http.RqHttp != null)
                {
                    Http.RqHttp.Abort();
                    Http.RqHttp = null;
                }
                if (Http.RsHttp != null)
                {
                    Http.RsHttp.Close();
                    Http.RsHttp = null;
                }
                RecvProgress = 0;
            }
            else if (NetwordType == 1 || NetwordType == 2)
            {
                // The socket is closed whenever one exists; in every case the state
                // becomes NotConnect, so pending callbacks ignore their data.
                if (_clnSocket != null)
                {
                    _clnSocket.Close();
                }
            }
            this.Info.State = ConnState.NotConnect;
        }

        // Send Data
        public void SendMsg()
        {
            // HTTP mode needs an open Http state and a non-empty HttpPathFile. It uploads that one
            // file with no extra form fields through the request made by OpenConnect, reads the
            // whole response body into HttpRespond, and marks Info.State (not Http.State)
            // Received. Only ObjectDisposedException is caught; any other exception reaches the
            // caller.
            if (NetwordType == 3)   // HTTP
            {
                if ((Http == null) || (Http.State == ConnState.NotConnect) || (Http.HttpPathFile == null) || (Http.HttpPathFile == ""))
                {
                    return;
                }

                UploadFile[] fls = new UploadFile[] { new UploadFile(Http.HttpPathFile) };
                NameValueCollection coll = new NameValueCollection();
                if (Http.RqHttp != null)
                {
                    try
                    {
                        Http.RsHttp = _httpUploadFile.Upload(Http.RqHttp, fls, coll);
                        if (Http.RsHttp != null)
                        {
                            using (Stream dataStream = Http.RsHttp.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(dataStream))
                                {
                                    Http.HttpRespond = reader.ReadToEnd();
                                    Info.State = ConnState.Received;
                                }
                            }
                        }
                    }
                    catch (ObjectDisposedException ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
            else if (NetwordType == 1 || NetwordType == 2)
            {
                // Socket mode sends the first SendLen bytes of SendBuf in one blocking call, so
                // SendLen must be between 0 and SendBuf.Length.
                int _byteSent = 0;

                if (Info.State != ConnState.NotConnect && _clnSocket != null && _clnSocket.Connected && SendBuf != null)
                {
                    try
                    {
                        _byteSent = _clnSocket.Send(SendBuf, 0, SendLen, SocketFlags.None);
                    }
                    catch (ObjectDisposedException ex)
                    {
                        Console.WriteLine(ex.Message);

                    }
                    // Transmitted is set only when at least one byte went out, so a send with
                    // SendLen 0 leaves the state as it was.
                    if (_byteSent > 0)
                        Info.State = ConnState.Transmitted;
                }
            }
        }

        // Send Data
        public void FastSendMsg()
        {
            // With DataToPost set and no file path, the text is posted through UploadDataPost and
            // the status description, not the body, is stored in HttpRespond. Otherwise the file
            // at HttpPathFile goes through FastUpload and the body is read as in SendMsg.
            if (NetwordType == 3)   // HTTP
            {
                if ((Http == null) || (Http.State == ConnState.NotConnect))
                {
                    return;
                }
                if ((Http.DataToPost != null) && (Http.HttpPathFile == null))
                {
                    // A post whose text contains "filenumber" gets a 5-second request timeout.
                    if (Http.DataToPost.Contains("filenumber"))
                        Http.RqHttp.Timeout = 5000;

                    if (Http.RqHttp != null)
                    {
                        try
                        {
                            Http.RsHttp = _httpUploadFile.UploadDataPost(Http.RqHttp, Http.DataToPost);
                            if (Http.RsHttp != null)
                                Http.HttpRespond = Http.RsHttp.StatusDescription;
                        }
                        catch (ObjectDisposedException)
                        {
                        }

                    }
                    // Cleared whether or not the post succeeded, so each posted text is tried only
                    // once.
                    Http.DataToPost = null;
                    return;
                }

                UploadFile[] fls = new UploadFile[] { new UploadFile(Http.HttpPathFile) };
                NameValueCollection coll = new NameValueCollection();
                if (Http.RqHttp != null)
                {
                    try
                    {
                        Http.RsHttp = _httpUploadFile.FastUpload(Http.RqHttp, fls, coll);

                        if (Http.RsHttp != null)
                        {
                            using (Stream dataStream = Http.RsHttp.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(dataStream))
                                {
                                    Http.HttpRespond = reader.ReadToEnd();
                                    Info.State = ConnState.Received;
                                }
                            }
                        }
                    }
                    catch (ObjectDisposedException ex)
                    {
                        Trace.WriteLine("FastSendMsg: catch (ObjectDisposedException):" + ex.Message);
                    }

                }
            }
        }
        // Receive Data
        // The function waiting data returning from server
        public void RecvMsg()
        {
            // In HTTP mode this blocks until the body is read. In socket mode it returns right
            // after posting a receive, and the caller polls GetConnState.
            if (NetwordType == 3)   // HTTP
            {
                if (Http.State != ConnState.NotConnect)
                {
                    HttpReceiveCb();
                }
            }
            else if (NetwordType == 1 || NetwordType == 2)
            {
                if (Info.State != ConnState.NotConnect)
                {
                    WaitForData();
                }
            }
        }
        // Call back function for HTTP receive
        private void HttpReceiveCb()
        {
            // Runs on the caller's thread. Http.State must be Connected, so once a receive has
            // ended (Received or NotConnect) later calls do nothing until OpenConnect runs again.
            if ((Http == null) || (Http.State != ConnState.Connected))
            {
                return;
            }

            Http.State = ConnState.Receiving;
            Http.TransactionAbort = false;
            long contentSize = 0;

            if (Http.RqHttp == null)
            {
                Http.State = ConnState.NotConnect;
                return;
            }
            // 20-second limits apply both to getting the response and to each read.
            Http.RqHttp.Method = "GET";
            // Set timeout
            Http.RqHttp.Timeout = 20000;
            Http.RqHttp.ReadWriteTimeout = 20000;

            Http.HttpRespond = null;

            try
            {
                // Any failure, including the WebException raised for an error status, marks the
                // exchange aborted and not connected.
                Http.RsHttp = (HttpWebResponse)Http.RqHttp.GetResponse();
                contentSize = Http.RsHttp.ContentLength;
            }
            catch (Exception exc)
            {
                Http.State = ConnState.NotConnect;
                Http.TransactionAbort = true;
                Trace.WriteLine("HttpReceiveCb (GetResponse): catch Exception: " + exc.Message);
                return;
            }

            if (Http.RsHttp == null)
            {
                Http.State = ConnState.NotConnect;
                Http.TransactionAbort = true;
                return;
            }
            Stream resStream = null;
            try
            {
                resStream = Http.RsHttp.GetResponseStream();
            }
            catch (Exception exc2)
            {
                Http.State = ConnState.NotConnect;
                Http.TransactionAbort = true;
                Trace.WriteLine("HttpReceiveCb (GetResponseStream): catch Exception: " + exc2.Message);
                return;
            }

            int readSize = 0;
            int n = 0;
            Decoder decoder = Encoding.UTF8.GetDecoder();
            // Reads 1024-byte chunks until Read returns 0. Example: with Content-Length 2048,
            // RecvProgress is 50 after the first chunk and 100 after the second.
            do
            {
                // If the stream is null or unreadable on the first pass, n is still 0, so the loop
                // ends.
                if ((resStream != null) && (resStream.CanRead))
                {
                    byte[] buff = new byte[1024];
                    try
                    {
                        n = resStream.Read(buff, 0, buff.Length);
                    }
                    catch (System.Exception excRead)
                    {
                        Http.State = ConnState.NotConnect;
                        Http.TransactionAbort = true;
                        Http.HttpRespond = null;
                        Trace.WriteLine("HttpReceiveCb (Read): catch Exception: " + excRead.Message);
                        return;
                    }

                    readSize += n;
                    if (contentSize > 0)
                    {
                        this.RecvProgress = (byte)((readSize * 100) / contentSize);
                    }
                    // One decoder reads all chunks, so a multi-byte UTF-8 character split across
                    // two chunks is decoded as one character.
                    char[] chars = new char[decoder.GetCharCount(buff, 0, n)];
                    decoder.GetChars(buff, 0, n, chars, 0);
                    Http.HttpRespond += new string(chars);
                }
                // SetTransactionAbort can set this flag from another thread; it is checked after
                // each chunk, and any partial text is thrown away.
                if (Http.TransactionAbort)
                {
                    Http.HttpRespond = null;
                    break;
                }
            } while (n > 0);

            // The text is kept only when RecvProgress is 100, which means bytes read matched the
            // declared length. Example: 2000 of 2048 bytes gives 97, so HttpRespond becomes null.
            if (this.RecvProgress != 100)
            {
                Trace.WriteLine("Attention on est sortie de la boucle avec une partie de la config !!!");
                Http.HttpRespond = null;
            }

            // Reached even after an abort or a discarded body, so callers must check HttpRespond
            // for null rather than rely on the state alone.
            Http.State = ConnState.Received;
        }
        // The function waiting data returning from server
        private void WaitForData()
        {
            // Posts one asynchronous receive into a fresh packet, and ReceiveCallback runs on
            // completion. Errors while posting are swallowed, which leaves the state unchanged
            // with no callback to come.
            if (_clnSocket != null && _clnSocket.Connected)
            {
                if (_pfnCB == null)
                {
                    _pfnCB = new AsyncCallback(ReceiveCallback);
                }
                SocketPacket pckInRegist = new SocketPacket();
                pckInRegist.sck = _clnSocket;

                try
                {
                    try
                    {
                        _rs = _clnSocket.BeginReceive(pckInRegist.buf, 0, pckInRegist.buf.Length, SocketFlags.None, _pfnCB, pckInRegist);
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
                catch (SocketException)
                {
                }
            }
        }
        /// <summary>
        /// Completions are ignored once Info.State is NotConnect, for example after CloseConnect. A
        /// SocketException in EndReceive closes the connection.
        /// </summary>
        private void ReceiveCallback(IAsyncResult asyn)
        {
            if ((asyn != null) && (asyn.AsyncState != null) && (Info != null) && (Info.State != ConnState.NotConnect))
            {
                SocketPacket theSockId = new SocketPacket();

                try
                {
                    theSockId = (SocketPacket)asyn.AsyncState;
                    RecvLen = theSockId.sck.EndReceive(asyn);
                }
                catch (SocketException)
                {
                    this.CloseConnect();
                    return;
                }

                if (RecvLen > 0)
                {
                    // Trims the buffer to the received size, so each stored frame's Length is its
                    // datagram size.
                    System.Array.Resize(ref theSockId.buf, RecvLen);
                    // Datagrams whose byte 1 does not match ID_GEN are dropped without changing
                    // the state or posting another receive.
                    if ((RecvLen > 1) && (ID_GEN == theSockId.buf[1]))
                    {
                        // File frames are TYPE_FIL messages, or TYPE_TXT messages whose byte 3 is
                        // one of the four NAME_ values.
                        if (((RecvLen > 2) && (TYPE_FIL == theSockId.buf[2])) || ((RecvLen > 3) && (TYPE_TXT == theSockId.buf[2]) && ((NAME_FILE_CONFIG == theSockId.buf[3]) || (NAME_ALARM == theSockId.buf[3]) || (NAME_FAULT == theSockId.buf[3]) || (NAME_LOG == theSockId.buf[3]))))
                        {
                            // A full-size frame means more frames follow; a shorter one ends the
                            // file.
                            if (RecvLen < UDP_FILE_FRM)  //end of file
                            {
                                int i = 0;
                                _lst.Add(theSockId.buf);
                                // Every frame carries an 8-byte header. Example: two full frames
                                // of 1008 bytes and a last one of 508 give (2 × 1000) + 508 − 8 =
                                // 2500 payload bytes. The total is negative only for a lone end
                                // frame under 8 bytes, which is then left in _lst.
                                RecvLen = ((_lst.Count - 1) * (UDP_FILE_FRM - 8)) + _lst[_lst.Count - 1].Length - 8;
                                if (RecvLen < 0)
                                {
                                    return;
                                }
                                RecvBuf = new byte[RecvLen];

                                // Copies each frame from offset 8 in arrival order, which strips
                                // the headers.
                                for (int t = 0; t < _lst.Count; t++)
                                {
                                    for (int j = 8; j < _lst[t].Length && i < RecvLen; j++)
                                    {
                                        RecvBuf[i] = _lst[t][j];
                                        i++;
                                    }
                                }
                                _lst = new List<byte[]>();
                                Info.State = ConnState.Received;  //end of UDP
                            }
                            else
                            {
                                // Intermediate frames keep the state at Receiving and post the
                                // next receive at once.
                                Info.State = ConnState.Receiving;
                                _lst.Add(theSockId.buf);
                                WaitForData();
                            }
                        }
                        else
                        {
                            // Non-file messages are copied whole, header bytes included.
                            RecvBuf = new byte[RecvLen];
                            Array.Copy(theSockId.buf, 0, RecvBuf, 0, RecvLen);
                            Info.State = ConnState.Received;
                        }
                    }
                }
                else
                {
                    // A zero-length read, such as a TCP peer closing, clears the buffer and length
                    // but leaves the state unchanged.
                    RecvBuf = null;
                    RecvLen = 0;
                }
            }
        }
        /// <summary>
        /// Reflects the socket link; in HTTP mode only SendMsg and FastSendMsg move Info.State, to
        /// Received.
        /// </summary>
        public ConnState GetConnState()
        {
            if (Info != null)
            {
                return Info.State;
            }
            else
            {
                return ConnState.NotConnect;
            }
        }

        /// <summary>
        /// A dotted IPv4 string is returned as given, and anything else goes to DNS. The result is
        /// null for a null or empty name, on a DNS SocketException, or when no IPv4 address is
        /// returned.
        /// </summary>
        public String GetIpFromHostName(String name)
        {
            String IpAdd = null;
            IPHostEntry HstEntry = null;

            if (!IsIpAddress(name))  // Request to name server if name has been passed
            {
                try
                {
                    if (name != null)
                        HstEntry = Dns.GetHostEntry(name);
                }
                catch (SocketException)
                {
                    return null;
                }

                if (HstEntry != null)
                {
                    // When a name resolves to several addresses, the last IPv4 one is kept, since
                    // the sockets are InterNetwork only.
                    foreach (IPAddress IpTemp in HstEntry.AddressList)
                    {

                        if (IpTemp.AddressFamily == AddressFamily.InterNetwork)
                            IpAdd = IpTemp.ToString();
                    }
                }
            }
            else  // IP address has been passed => no request to name server
            {
                IpAdd = name;
            }
            return IpAdd;
        }

        // Verify if a name contains a IP address
        public static bool IsIpAddress(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            // pattern IP v4
            Regex patternIP = new Regex(@"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            return patternIP.IsMatch(value);
        }


        public uint GetNumberIpFromHostName(String name)
        {
            IPHostEntry HstEntry = null;
            uint ip = 0;

            if (!IsIpAddress(name))  // Request to name server if name has been passed
            {
                try
                {
                    HstEntry = Dns.GetHostEntry(name);
                }
                catch (SocketException)
                {
                    return 0;
                }

                if (HstEntry != null)
                {
                    foreach (IPAddress IpTemp in HstEntry.AddressList)
                    {
                        Byte[] TabOctIp;

                        TabOctIp = IpTemp.GetAddressBytes();
                        if (TabOctIp != null)
                            ip = BitConverter.ToUInt32(TabOctIp, 0);
                    }
                }
            }
            else  // IP address has been passed => no request to name server
            {
                IPAddress IpTemp = IPAddress.Parse(name);
                Byte[] TabOctIp;

                TabOctIp = IpTemp.GetAddressBytes();
                if (TabOctIp != null)
                    ip = BitConverter.ToUInt32(TabOctIp, 0);
            }
            return ip;
        }
        /// <summary>
        /// Sets the abort flag on both the uploader and the Http state. When the flag is true, the
        /// call blocks, checking every 100 ms, until Http.State is NotConnect, which the error
        /// paths of HttpReceiveCb or CloseConnect set. HttpRespond is cleared in either case.
        /// </summary>
        public void SetTransactionAbort(bool b)
        {
            _httpUploadFile.TransactionAbort = b;
            Http.TransactionAbort = b;
            if (b)
            {
                while (Http.State != ConnState.NotConnect)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            Http.HttpRespond = null;
        }
        /// <summary>
        /// RecvProgress is returned as a boxed byte. "SendProgress" and "UpdateProgress" both
        /// return the uploader's SendProgress, and any other name gives null.
        /// </summary>
        public Object GetVariable(string name)
        {
            switch (name)
            {
                case "RecvProgress":
                    {
                        return RecvProgress;
                    }
                case "SendProgress":
                    {
                        return _httpUploadFile.SendProgress;
                    }
                case "UpdateProgress":
                    {
                        return _httpUploadFile.SendProgress;
                    }
                default:
                    return null;
            }
        }
    }
}
