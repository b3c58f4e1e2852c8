using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using DravoVio.Comm;
using DravoVio.Util;
using DravoVio.Device.Gensys2.Define;

namespace DravoVio.Device.Gensys2
{
    /// <summary>
    /// Talks to the controller over two links. The 7024 link (UDP by default) carries frames: an
    /// 8-byte header (LCmd, LId, LType, LName one byte each, then LNum as a little-endian Int32)
    /// and cells of LCellLen bytes. The HTTP link carries pages and whole files.
    ///
    /// GET/PARAM and GET/TYPEDEF list variable numbers (2 bytes each) and are answered with
    /// number + 2-byte cell pairs (value, or unit code with the accuracy in the top two bits).
    /// SET/PARAM sends number + value pairs (REG1_BLOCK0 values, REG2_BLOCK0 equation rights),
    /// SET/TEXT number + 14-byte text cells. SET/TEXT/PASSWORD sends the password and is answered
    /// with the level in LNum (-1 refused). GET/TEXT/VERSION answers version, serial number and
    /// host name cells; STATE/TYPEDEF the block bases; GET/TEXT/ALARM, FAULT and LOG the text
    /// lines, in 1008-byte frames. A refused request is answered with LNum -1.
    /// </summary>
    public class LProtocolGensys2 : LPropertyChanged, LProtocolIF
    {
        public const int HEADER_LEN = 8;
        private const int MAX_VARS = 100;
        private const int MAX_TEXTS = 50;

        public LCommEthernet _ether;
        public LCommEthernet _http;

        private bool _connectedStatus;

        /// <summary>
        /// Reply wait of one frame, in ms
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// HTTP link (the progress window follows its state)
        /// </summary>
        public LCommIF Comm { get; set; }

        public bool ConnectedStatus
        {
            get { return _connectedStatus; }
            set
            {
                _connectedStatus = value;
                OnPropertyChanged("ConnectedStatus");
            }
        }

        public LProtocolGensys2()
        {
            _ether = new LCommEthernet();
            _http = new LCommEthernet();
            _http.NetwordType = 3;
            Comm = _http;
            Timeout = 2000;
        }

        #region Connection

        public bool OpenConnectToDevice(string host, ushort port, ushort httpPort)
        {
            _ether.Info.RemoteName = host;
            _ether.Info.RemotePort = port;
            _http.Info.RemoteName = host;
            _http.Info.RemotePort = httpPort;
            ConnectedStatus = _ether.OpenConnect();
            return ConnectedStatus;
        }

        public void CloseConnectToDevice()
        {
            ConnectedStatus = false;
            _ether.CloseConnect();
            _http.CloseConnect();
        }

        #endregion

        #region Frames

        public static byte[] FormatHeader(LProtocolHeader h, int payloadLen)
        {
            byte[] buf = new byte[HEADER_LEN + payloadLen];
            buf[0] = (byte)h.LCmd;
            buf[1] = (byte)h.LId;
            buf[2] = (byte)h.LType;
            buf[3] = (byte)h.LName;
            Array.Copy(BitConverter.GetBytes(h.LNum), 0, buf, 4, 4);
            return buf;
        }

        public static LProtocolHeader DeformatHeader(byte[] buf)
        {
            if (buf == null || buf.Length < HEADER_LEN)
                return null;
            LProtocolHeader h = new LProtocolHeader();
            h.LCmd = (LCommand)buf[0];
            h.LId = (LIdentify)buf[1];
            h.LType = (LType)buf[2];
            h.LName = (LName)buf[3];
            h.LNum = BitConverter.ToInt32(buf, 4);
            return h;
        }

        /// <summary>
        /// Sends one request and waits for its reply. Returns the reply (header included; for the
        /// text files only the joined payload), or null without a reply in time.
        /// </summary>
        public byte[] Transaction(byte[] request)
        {
            lock (_ether)
            {
                if (_ether.GetConnState() == LCommEthernet.ConnState.NotConnect)
                    return null;

                _ether.RecvBuf = null;
                _ether.SendBuf = request;
                _ether.SendLen = request.Length;
                _ether.Info.State = LCommEthernet.ConnState.Transmitting;
                _ether.SendMsg();
                if (_ether.GetConnState() != LCommEthernet.ConnState.Transmitted)
                    return null;
                _ether.RecvMsg();

                int waited = 0;
                while (_ether.GetConnState() != LCommEthernet.ConnState.Received)
                {
                    if (waited >= Timeout || _ether.GetConnState() == LCommEthernet.ConnState.NotConnect)
                        return null;
                    Thread.Sleep(5);
                    waited += 5;
                }
                _ether.Info.State = LCommEthernet.ConnState.Connected;
                return _ether.RecvBuf;
            }
        }

        private static LProtocolHeader Header(LCommand cmd, LType type, LName name, int num)
        {
            return new LProtocolHeader() { LCmd = cmd, LId = LIdentify.GEN, LType = type, LName = name, LNum = num };
        }

        /// <summary>
        /// Login: the level (0..3) of the password, -1 if refused, -2 without an answer.
        /// </summary>
        public int SendPassword(string password)
        {
            byte[] pwd = Encoding.ASCII.GetBytes(password ?? "");
            byte[] req = FormatHeader(Header(LCommand.SET, LType.TEXT, LName.PASSWORD, 1), pwd.Length);
            Array.Copy(pwd, 0, req, HEADER_LEN, pwd.Length);
            LProtocolHeader h = DeformatHeader(Transaction(req));
            if (h == null || h.LName != LName.PASSWORD)
                return -2;
            return h.LNum;
        }

        /// <summary>
        /// Version, serial number and host name of the controller; null without an answer.
        /// </summary>
        public string[] ReadVersion()
        {
            byte[] rep = Transaction(FormatHeader(Header(LCommand.GET, LType.TEXT, LName.VERSION, 0), 0));
            LProtocolHeader h = DeformatHeader(rep);
            if (h == null || h.LName != LName.VERSION || h.LNum < 0)
                return null;
            string[] texts = new string[h.LNum];
            for (int i = 0; i < h.LNum; i++)
                texts[i] = GetText(rep, HEADER_LEN + i * (int)LCellLen.TEXT);
            return texts;
        }

        /// <summary>
        /// Base numbers of the variable blocks; null without an answer.
        /// </summary>
        public int[] ReadBlocs()
        {
            byte[] rep = Transaction(FormatHeader(Header(LCommand.STATE, LType.TYPEDEF, LName.REG1_BLOCK0, 0), 0));
            LProtocolHeader h = DeformatHeader(rep);
            if (h == null || h.LCmd != LCommand.STATE || h.LNum < 0 || rep.Length < HEADER_LEN + 2 * h.LNum)
                return null;
            int[] blocs = new int[h.LNum];
            for (int i = 0; i < h.LNum; i++)
                blocs[i] = BitConverter.ToUInt16(rep, HEADER_LEN + 2 * i);
            return blocs;
        }

        /// <summary>
        /// Reads the values (PARAM) or the unit codes (TYPEDEF) of the variables; the cells read
        /// are returned by number. Null when a block is not answered.
        /// </summary>
        public Dictionary<int, ushort> ReadCells(LType type, List<int> nums)
        {
            Dictionary<int, ushort> cells = new Dictionary<int, ushort>();
            for (int at = 0; at < nums.Count; at += MAX_VARS)
            {
                int n = Math.Min(MAX_VARS, nums.Count - at);
                byte[] req = FormatHeader(Header(LCommand.GET, type, LName.REG1_BLOCK0, n), 2 * n);
                for (int i = 0; i < n; i++)
                    Array.Copy(BitConverter.GetBytes((ushort)nums[at + i]), 0, req, HEADER_LEN + 2 * i, 2);
                byte[] rep = Transaction(req);
                LProtocolHeader h = DeformatHeader(rep);
                if (h == null || h.LType != type || h.LNum < 0)
                    return null;
                for (int i = 0; i < h.LNum && HEADER_LEN + 4 * i + 4 <= rep.Length; i++)
                {
                    int num = BitConverter.ToUInt16(rep, HEADER_LEN + 4 * i);
                    cells[num] = BitConverter.ToUInt16(rep, HEADER_LEN + 4 * i + 2);
                }
            }
            return cells;
        }

        /// <summary>
        /// Writes number/cell pairs: values (REG1_BLOCK0) or equation rights (REG2_BLOCK0).
        /// False when the device refuses or does not answer.
        /// </summary>
        public bool WriteCells(LName block, List<KeyValuePair<int, ushort>> cells)
        {
            for (int at = 0; at < cells.Count; at += MAX_VARS)
            {
                int n = Math.Min(MAX_VARS, cells.Count - at);
                byte[] req = FormatHeader(Header(LCommand.SET, LType.PARAM, block, n), 4 * n);
                for (int i = 0; i < n; i++)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)cells[at + i].Key), 0, req, HEADER_LEN + 4 * i, 2);
                    Array.Copy(BitConverter.GetBytes(cells[at + i].Value), 0, req, HEADER_LEN + 4 * i + 2, 2);
                }
                LProtocolHeader h = DeformatHeader(Transaction(req));
                if (h == null || h.LNum != n)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes texts (labels, passwords) of at most 14 characters by number.
        /// </summary>
        public bool WriteTexts(List<KeyValuePair<int, string>> texts)
        {
            int cell = 2 + (int)LCellLen.TEXT;
            for (int at = 0; at < texts.Count; at += MAX_TEXTS)
            {
                int n = Math.Min(MAX_TEXTS, texts.Count - at);
                byte[] req = FormatHeader(Header(LCommand.SET, LType.TEXT, LName.REG1_BLOCK0, n), cell * n);
                for (int i = 0; i < n; i++)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)texts[at + i].Key), 0, req, HEADER_LEN + cell * i, 2);
                    byte[] t = Encoding.ASCII.GetBytes(texts[at + i].Value ?? "");
                    Array.Copy(t, 0, req, HEADER_LEN + cell * i + 2, Math.Min(t.Length, (int)LCellLen.TEXT));
                }
                LProtocolHeader h = DeformatHeader(Transaction(req));
                if (h == null || h.LNum != n)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes a level password {Lnnnn, password} of at most 8 characters.
        /// </summary>
        public bool WritePassword(List<string> pwd)
        {
            if (pwd == null || pwd.Count < 2 || pwd[0].Length < 2 || pwd[1].Length > 8)
                return false;
            int num;
            if (!int.TryParse(pwd[0].Substring(1), out num))
                return false;
            return WriteTexts(new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(num, pwd[1]) });
        }

        /// <summary>
        /// Text of the alarm (ALARM), fault (FAULT) or event (LOG) list; null without an answer.
        /// </summary>
        public string ReadLogText(LName name)
        {
            byte[] rep = Transaction(FormatHeader(Header(LCommand.GET, LType.TEXT, name, 0), 0));
            if (rep == null)
                return null;
            return Encoding.ASCII.GetString(rep);
        }

        private static string GetText(byte[] buf, int offset)
        {
            if (offset + (int)LCellLen.TEXT > buf.Length)
                return "";
            return Encoding.ASCII.GetString(buf, offset, (int)LCellLen.TEXT).TrimEnd('\0', ' ');
        }

        #endregion

        #region HTTP

        /// <summary>
        /// Page or file path (e.g. "/m910.html") of a logical HTTP name.
        /// </summary>
        public static string HttpPath(string name)
        {
            switch (name)
            {
                case "GensysFile": return "/GensysFile.txt";
                case "LogFile": return "/GENSYS_data.log";
                case "AlarmsFaults": return "/List_AlarmsFaults.txt";
                case "ListSDFiles": return "/List_SDFiles.txt";
                case "Reset": return "/Reset.htm";
                case "Password": return "/p001.htm";
                case "UploadFile": return "/s300.htm";
                case "UploadLogo": return "/s301.htm";
                case "UpdateSD": return "/sd.htm";
                default: return "/" + name;
            }
        }

        private string Url(string path)
        {
            return "http://" + _http.Info.RemoteName + ":" + _http.Info.RemotePort + path;
        }

        /// <summary>
        /// GET of a page; the body, or null. The link is closed after, which ends the progress
        /// window's wait.
        /// </summary>
        public string HttpGet(string path)
        {
            _http.Http.HttpRequest = Url(path);
            _http.Http.HttpRespond = null;
            _http.Http.HttpPathFile = null;
            _http.OpenConnect();
            _http.RecvMsg();
            _http.CloseConnect();
            return _http.Http.HttpRespond;
        }

        /// <summary>
        /// Form POST; the reply's status text (e.g. "OK_2" for the password page), or null.
        /// </summary>
        public string HttpPost(string path, string data)
        {
            _http.Http.HttpRequest = Url(path);
            _http.Http.HttpPathFile = null;
            _http.Http.DataToPost = data;
            _http.Http.HttpRespond = null;
            _http.OpenConnect();
            _http.FastSendMsg();
            _http.CloseConnect();
            return _http.Http.HttpRespond;
        }

        /// <summary>
        /// Multipart upload of a file; the reply body, or null.
        /// </summary>
        public string HttpUpload(string path, string file)
        {
            _http.Http.HttpRequest = Url(path);
            _http.Http.HttpPathFile = file;
            _http.Http.DataToPost = null;
            _http.Http.HttpRespond = null;
            _http.OpenConnect();
            _http.FastSendMsg();
            _http.CloseConnect();
            _http.Http.HttpPathFile = null;
            return _http.Http.HttpRespond;
        }

        /// <summary>
        /// The HTTP pages need the password too: posted to the password page, the device answers
        /// OK_&lt;level&gt;; the transfers need level 1.
        /// </summary>
        public bool HttpLogin(string password)
        {
            string rep = HttpPost(HttpPath("Password"), "cre=" + password);
            return rep != null && rep.StartsWith("OK_") && rep != "OK_0";
        }

        /// <summary>
        /// A file or page of the device by logical name (GensysFile, LogFile, AlarmsFaults,
        /// ListSDFiles, Reset, m910.html...); null when refused (the login page comes back) or not
        /// answered.
        /// </summary>
        public string HttpDownload(string name, string password)
        {
            if (!HttpLogin(password))
                return null;
            string text = HttpGet(HttpPath(name));
            if (text == null || text.Contains("password name"))
                return null;
            return text;
        }

        /// <summary>
        /// Starts the firmware update from SD card file index (1-based); the transport sends it as one byte after
        /// "filenumber=".
        /// </summary>
        public bool UpdateFromSD(int index, string password)
        {
            if (index < 1 || index > 255 || !HttpLogin(password))
                return false;
            return HttpPost(HttpPath("UpdateSD"), "filenumber=" + index) == "OK";
        }

        /// <summary>
        /// Sends a configuration or logo file; the device's answer (compile result), or null.
        /// </summary>
        public string UploadFile(bool logo, string path, string password)
        {
            if (!HttpLogin(password))
                return null;
            string rep = HttpUpload(HttpPath(logo ? "UploadLogo" : "UploadFile"), path);
            if (rep == null || rep.Contains("password name"))
                return null;
            return rep;
        }

        #endregion
    }
}
