using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;

using DravoVio.Comm;
using DravoVio.Device.Lorrotec2V1.Define;
using Util = DravoVio.Util;

namespace DravoVio.Device.Lorrotec2V1
{
    /// <summary>
    /// Drives one controller over two links. Modbus TCP carries live values, history records and
    /// setting writes. The Ethernet/HTTP link carries whole-file downloads and uploads and the
    /// password. Only the Modbus link's success decides ConnectedStatus.
    /// </summary>
    public class LProtocolLorrotec2 : Util.LPropertyChanged, LProtocolIF
    {
        public LCommEthernet _ether;
        public LCommModbusTCP _modbusTCP;

        private bool _connectedStatus = false;
        private bool _retryConnectionInProgress = false;
        private LDataLorrotec2 _deviceData = null;

        public LCommIF Comm { get; set; }

        public LCommIF CommModbusTCP { get; set; }

        public LDataLorrotec2 DeviceData
        {
            get { return _deviceData; }
            set { _deviceData = value; }
        }

        //Communication status
        public bool ConnectedStatus
        {
            get { return _connectedStatus; }
            set
            {
                if (_connectedStatus != value)
                {
                    _connectedStatus = value;
                    OnPropertyChanged("ConnectedStatus");
                }
            }
        }

        public bool RetryConnectionInProgress
        {
            get { return _retryConnectionInProgress; }
            set { _retryConnectionInProgress = value; }
        }

        /// <summary>
        /// Each name here is the low register of a 32-bit pair. WriteConfig expects the matching
        /// high-register variable right after it in the submitted list and sends both in one write.
        /// </summary>
        private List<string> _list32BitsVars = new List<string>() {
                    "D1_GEN_LSB_KWH",
                    "D1_GEN_LSB_KVARH",
                    "D1_GEN_LSB_HOUR",
                    "D1_BUS_LSB_KWH",
                    "D1_BUS_LSB_KVARH"
        };

        /// <summary>
        /// These text variables are written through file records (file 116), not register writes.
        /// Their number is taken from the name, so "T0002" goes to record 2.
        /// </summary>
        private List<string> _listTextsModVars = new List<string>() {
                    "T0000",
                    "T0001",
                    "T0002"
        };

        /// <summary>
        /// Both links are created here, but no connection opens until OpenConnectToDevice.
        /// </summary>
        public LProtocolLorrotec2(LDataLorrotec2 myDeviceData)
        {
            DeviceData = myDeviceData;
            LCommMng cMng = new LCommMng();
            Comm = cMng.CreateComm("DravoVio.Comm.LCommEthernet");
            _ether = (LCommEthernet)Comm;
            CommModbusTCP = cMng.CreateComm("DravoVio.Comm.LCommModbusTCP");
            _modbusTCP = (LCommModbusTCP)CommModbusTCP;
            // Add the event handler for handling Modbus errors
            _modbusTCP.OnException += new LCommModbusTCP.ExceptionData(_OnException);
        }

        //Download from device
        public object DownloadFromDevice(LCommType type, object varIn)
        {
            if (!ConnectedStatus)
                return null;

            object myRetVal = null;

            if (type == LCommType.ALL)
            {
                myRetVal = DownloadFile(type, "GensysFile");
            }
            else if (type == LCommType.FILE)
            {
                myRetVal = DownloadFile(type, varIn as string);
            }
            else if (type == LCommType.SCADA_ONE)
            {
                myRetVal = ReadData(varIn as List<LVariableIF>);
            }
            else if (type == LCommType.FAULT)
            {
                myRetVal = ReadFault();
            }
            else if (type == LCommType.LOG)
            {
                myRetVal = ReadLog();
            }
            return myRetVal;
        }

        //Uploading to device
        public object UploadToDevice(LCommType type, object[] varIn)
        {
            if (!ConnectedStatus)
                return null;

            if (varIn == null || varIn.Length != 1)
            {
                return null;
            }

            object myRetVal = null;

            //Write command
            if (type == LCommType.WRITECONFIG)
            {
                List<LVariableIF> _deviceVarToSubmit = varIn[0] as List<LVariableIF>;
                // 0 means every write succeeded, 1 that at least one failed.
                myRetVal = WriteConfig(_deviceVarToSubmit);
            }
            //Write devicePassword
            else if (type == LCommType.WRITEPASSWORD)
            {
                myRetVal = WritePassword(varIn[0] as List<string>);
            }
            //Upload File
            else if (type == LCommType.FILE)
            {
                myRetVal = UploadFile(varIn[0] as string);
            }
            // Upload password command
            else if (type == LCommType.PASSWORD)
            {
                myRetVal = UploadPassword(varIn[0] as string);
            }

            return myRetVal;
        }

        /// <summary>
        /// Groups the register numbers of the list into blocks of consecutive numbers, in list
        /// order: each block is {first number, count}.
        /// </summary>
        private List<int[]> ModbusOptimization(List<LVariableIF> varsList)
        {
            List<int[]> listOfAddOptim = new List<int[]>();
            foreach (LVariableIF v in varsList)
            {
                int num = System.Convert.ToUInt16((v as LVarParameter).Num);
                int[] last = listOfAddOptim.Count > 0 ? listOfAddOptim[listOfAddOptim.Count - 1] : null;
                if (last != null && num == last[0] + last[1] && last[1] < 125)
                    last[1]++;
                else
                    listOfAddOptim.Add(new int[2] { num, 1 });
            }
            return listOfAddOptim;
        }

        /// <summary>
        /// Reads the registers of vars and sets their values. A block that can't be read leaves its
        /// variables as they were.
        /// </summary>
        private List<LVariableIF> ReadData(List<LVariableIF> vars)
        {
            int indexOfVar = 0;

            foreach (int[] block in ModbusOptimization(vars))
            {
                int[] values = ReadModbus(System.Convert.ToUInt16(block[0]), block[1]);
                if (values == null)
                {
                    Trace.WriteLine("=> ERROR DownloadScada: Num=" + block[0] + " - Length=" + block[1]);
                }
                else
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        (vars[indexOfVar + i] as LVarParameter).SetValU16((ushort)values[i]);
                    }
                }
                indexOfVar += block[1];
            }
            return vars;
        }

        //Read fault history: file 100, 30 entries of 20 characters in three windows
        public string ReadFault()
        {
            string data = ReadFileRecordModbus(100, 0, 12);
            data = data + ReadFileRecordModbus(100, 12, 12);
            data = data + ReadFileRecordModbus(100, 24, 6);
            return data;
        }

        //Read Log file history: file 76, same windows
        public string ReadLog()
        {
            string data = ReadFileRecordModbus(76, 0, 12);
            data = data + ReadFileRecordModbus(76, 12, 12);
            data = data + ReadFileRecordModbus(76, 24, 6);
            return data;
        }

        /// <summary>
        /// HTTP GET of one of the device's files: "GensysFile" (the configuration), "LogFile",
        /// "AlarmsFaults". ALL returns the configuration's variables, the others the text.
        /// </summary>
        private object DownloadFile(LCommType type, String name)
        {
            _ether.NetwordType = 3;

            if (name == "GensysFile")
            {
                _ether.Http.HttpRequest = "http://" + _ether.Info.RemoteName + ":" + _ether.Info.RemotePort + "/Lorrotec2File.txt";
            }
            else if (name == "LogFile")
            {
                _ether.Http.HttpRequest = "http://" + _ether.Info.RemoteName + ":" + _ether.Info.RemotePort + "/Lorrotec2_data.log";
            }
            else if (name == "AlarmsFaults")
            {
                _ether.Http.HttpRequest = "http://" + _ether.Info.RemoteName + ":" + _ether.Info.RemotePort + "/List_AlarmsFaults.txt";
            }
            else
            {
                return null;
            }

            _ether.OpenConnect();
            _ether.RecvMsg();
            _ether.CloseConnect();

            if (_ether.Http.HttpRespond == null)
            {
                return null;
            }

            if (type == LCommType.ALL)
            {
                return DeformatFile(_ether.Http.HttpRespond);
            }
            return _ether.Http.HttpRespond;
        }

        /// <summary>
        /// Reads a configuration text (file or download): the sections {PARAMETERS}, {TEXTS},
        /// {LABELS} and {UNITS} must all be there. Returns the variables it changed.
        /// </summary>
        public List<LVariableIF> DeformatFile(params object[] parameters)
        {
            LDataLorrotec2 ldata = this.DeviceData;
            if (parameters.Length > 1)
                ldata = (LDataLorrotec2)parameters[1];

            string data = (string)parameters[0];
            List<LVariableIF> list = new List<LVariableIF>();

            String[] key = new String[] { "{PARAMETERS}", "{TEXTS}", "{LABELS}", "{UNITS}" };

            if (data == null)
                return null;

            if (data.Contains(key[0]) && data.Contains(key[1]) && data.Contains(key[2]) && data.Contains(key[3]))
            {
                String[] sections = data.Split(key, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 1; j < sections.Length; j++)  //Begin at 1, the first one is the header
                {
                    string[] lines = sections[j].Split(_brk, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string line in lines)
                    {
                        if (line.Trim().StartsWith(_cmt[0]))
                            continue;
                        SetVarLorrotec2(ldata, line.Split(_tab, StringSplitOptions.RemoveEmptyEntries), ref list);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Applies one line to its variable and appends the variable to list: V(alue), T(ext),
        /// L(abel), U(nit code), A(ccuracy). Unknown variables and bad lines are skipped.
        /// </summary>
        private static void SetVarLorrotec2(LDataLorrotec2 ldata, string[] ar, ref List<LVariableIF> list)
        {
            if (ldata.Constant == null || ar == null || ar.Length < 2)
                return;

            string head = ar[0].Trim().ToUpper();
            if (head.Length < 2)
                return;
            LVarParameter p;
            try
            {
                if (head[0] == 'T')
                {
                    p = ldata[head] as LVarParameter;
                    if (p == null)
                        return;
                    p.Label = ar[1].Trim('\"');
                }
                else
                {
                    p = ldata.GetVarByNum(System.Convert.ToString(System.Convert.ToInt32(head.Substring(1)))) as LVarParameter;
                    if (p == null)
                    {
                        Trace.WriteLine("VAR DOES NOT EXIST:" + ar[0]);
                        return;
                    }
                    switch (head[0])
                    {
                        case 'V':
                            // "..." keeps the value as it is.
                            if (!ar[1].Contains("..."))
                                p.ChangeValue(ar[1].Trim());
                            break;
                        case 'L':
                            p.Label = ar[1].Trim('\"');
                            break;
                        case 'U':
                            p.UnitValue = ldata.Constant.GetUnitByValue(System.Convert.ToInt32(ar[1])).Value;
                            break;
                        case 'A':
                            p.AccuracyValue = System.Convert.ToInt32(ar[1]);
                            break;
                        default:
                            return;
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
            list.Add(p);
        }

        //******************* Functions to post a file ***********************

        /// <summary>
        /// Posts "cre=password" to the device; the reply's status text gives the level
        /// (OK_0..OK_3), null when the device does not answer.
        /// </summary>
        private string UploadPassword(string data)
        {
            _ether.NetwordType = 3; //HTTP POST REQUEST
            _ether.Http.HttpRequest = "http://" + _ether.Info.RemoteName + ":" + _ether.Info.RemotePort + "/p001.htm";
            _ether.Http.HttpPathFile = null;
            _ether.Http.DataToPost = data;

            _ether.OpenConnect();
            _ether.Http.HttpRespond = null;
            _ether.FastSendMsg();
            _ether.CloseConnect();

            return _ether.Http.HttpRespond;
        }

        //Uploading file: the reply body (compilation result), null on failure
        public string UploadFile(string s)
        {
            if (s == null)
                return null;

            _ether.NetwordType = 3; //HTTP POST REQUEST
            _ether.Http.HttpRequest = "http://" + _ether.Info.RemoteName + ":" + _ether.Info.RemotePort + "/s300.htm";
            _ether.Http.HttpPathFile = s;

            _ether.OpenConnect();
            _ether.Http.HttpRespond = null;
            _ether.FastSendMsg();
            _ether.CloseConnect();
            _ether.Http.HttpPathFile = null;

            return _ether.Http.HttpRespond;
        }

        //Write command: 0 if every write succeeded, else 1
        private sbyte WriteConfig(List<LVariableIF> vars)
        {
            bool Status = true;
            sbyte ReturnError = 0;
            List<LVarModif> VarsModif = DeviceData.GetVarModif();

            for (int i = 0; i < vars.Count; i++)
            {
                LVarParameter varSend = vars[i] as LVarParameter;

                if (_listTextsModVars.Exists(x => x == varSend.Name))
                {
                    Status = WriteFileRecordModbus(LCommType.TEXT, System.Convert.ToUInt16(varSend.Name.Substring(1)), varSend.Label);
                }
                else
                {
                    // A 32-bit pair takes the next entry as its high word.
                    if (_list32BitsVars.Exists(x => x == varSend.Name) && i + 1 < vars.Count)
                    {
                        LVarParameter varSendMSB = vars[i + 1] as LVarParameter;
                        i++;
                        Status = WriteModbus(System.Convert.ToUInt16(varSend.Num), Int32ToByteArray(varSend.GetValU16(), varSendMSB.GetValU16()));
                    }
                    else
                    {
                        Status = WriteModbus(System.Convert.ToUInt16(varSend.Num), Int16ToByteArray(varSend.GetValU16()));
                    }

                    //***** Write Labels / Unit / Accuracy with Modbus **********
                    foreach (LVarModif obj in VarsModif)
                    {
                        if (obj.Name == varSend.Name)
                        {
                            if (obj.Label == "Y")
                            {
                                Status &= WriteFileRecordModbus(LCommType.LABEL, System.Convert.ToUInt16(varSend.Num), varSend.Label);
                            }
                            if (obj.Unit == "Y")
                            {
                                //Write unit and accuracy on same file record register
                                UInt16 Unit_Accu = System.Convert.ToUInt16(varSend.AccuracyValue * 16384 + varSend.UnitValue);
                                Status &= WriteFileRecordModbus(LCommType.UNIT, System.Convert.ToUInt16(varSend.Num), System.Convert.ToString(Unit_Accu));
                            }
                        }
                    }
                }

                if (!Status)
                {
                    ReturnError = 1;
                }
            }

            return ReturnError;
        }

        //Write device password: { "Level0".."Level2", password }
        private bool WritePassword(List<string> PwdData)
        {
            switch (PwdData[0])
            {
                case "Level0":
                    return WriteFileRecordModbus(LCommType.PASSWORD, 0, PwdData[1]);
                case "Level1":
                    return WriteFileRecordModbus(LCommType.PASSWORD, 1, PwdData[1]);
                case "Level2":
                    return WriteFileRecordModbus(LCommType.PASSWORD, 2, PwdData[1]);
                default:
                    return false;
            }
        }

        //ConnectToDevice
        public bool OpenConnectToDevice(string host, ushort port)
        {
            _modbusTCP.Info.RemoteHost = host;
            _modbusTCP.Info.RemotePort = port;

            if (_modbusTCP.OpenConnect() == true)
            {
                _modbusTCP.Info.State = ConnState.Connected;
                ConnectedStatus = true;
                LCommMng.AddHostConnected(host);
                return true;
            }
            _modbusTCP.Info.RemoteHost = null;
            _modbusTCP.Info.State = ConnState.NotConnect;
            ConnectedStatus = false;
            return false;
        }

        //CloseToDevice
        public void CloseConnectToDevice()
        {
            _modbusTCP.CloseConnect();
            if (_modbusTCP.Info.RemoteHost != null)
                LCommMng.RemoveHostConnected(_modbusTCP.Info.RemoteHost);
            _modbusTCP.Info.RemoteHost = null;
            _modbusTCP.Info.State = ConnState.NotConnect;
            _ether.Info.RemoteName = null;
            ConnectedStatus = false;
            RetryConnectionInProgress = false;
        }

        public static bool isCurrentHostConnected(string host)
        {
            return LCommMng.isHostConnected(host);
        }

        /// <summary>
        /// Two close-and-reopen attempts are made. If both fail, the full close runs.
        /// </summary>
        public void RetryConnection()
        {
            for (int i = 0; i < 2; i++)
            {
                _modbusTCP.CloseConnect();

                if (_modbusTCP.OpenConnect() == true)
                {
                    RetryConnectionInProgress = false;
                    return;
                }
            }
            CloseConnectToDevice();
        }

        /// <summary>
        /// FC03: the register values, high byte first; null when the read fails.
        /// </summary>
        public int[] ReadModbus(ushort StartAdr, int Lenght)
        {
            byte[] myData = null;
            _modbusTCP.ReadSync(StartAdr, (ushort)Lenght, ref myData);
            if (myData == null || myData.Length < 2 * Lenght)
                return null;

            int[] values = new int[Lenght];
            for (int i = 0; i < Lenght; i++)
            {
                values[i] = myData[2 * i] * 256 + myData[2 * i + 1];
            }
            return values;
        }

        /// <summary>
        /// FC20: reclength entries of 20 characters from record recnumber of the file, the first
        /// two bytes (sub-response length and reference type) dropped; empty when the read fails.
        /// </summary>
        public string ReadFileRecordModbus(ushort filenumber, ushort recnumber, ushort reclength)
        {
            byte[] myData = null;
            _modbusTCP.ReadFileRecordSync(filenumber, recnumber, reclength, ref myData);
            if (myData == null || myData.Length < 2)
            {
                return "";
            }
            return Encoding.UTF8.GetString(myData, 2, myData.Length - 2);
        }

        /// <summary>
        /// FC16: true when the device echoes the number of registers written.
        /// </summary>
        public bool WriteModbus(ushort StartAdr, byte[] sendFrame)
        {
            byte[] myData = null;
            _modbusTCP.WriteSync(StartAdr, sendFrame, ref myData);
            if (myData == null || myData.Length < 2)
                return false;
            return (myData[0] * 256 + myData[1]) == (sendFrame.Length / 2);
        }

        /// <summary>
        /// FC21 to the label (108, 14 characters), text (116, 21 characters), password (112, at
        /// most 8 characters, record = level) or unit file (117, accuracy*16384 + unit).
        /// </summary>
        public bool WriteFileRecordModbus(LCommType type, ushort recnumber, string StrToWrite)
        {
            ushort FileNumber, recLength;
            byte[] StrToWriteByte;
            byte[] myData = null;

            if (type == LCommType.LABEL || type == LCommType.TEXT)
            {
                int len = type == LCommType.LABEL ? 14 : 21;
                FileNumber = (ushort)(type == LCommType.LABEL ? 108 : 116);
                recLength = (ushort)((len + 1) / 2);
                StrToWrite = Regex.Replace(StrToWrite ?? "", Strings.LabelTextModifPatternRegex, "?");
                if (StrToWrite.Length > len)
                {
                    return false;
                }
                StrToWriteByte = Encoding.ASCII.GetBytes(StrToWrite.PadRight(len));
            }
            else if (type == LCommType.PASSWORD)
            {
                FileNumber = 112;
                if (StrToWrite.Length > 8)
                {
                    return false;
                }
                recLength = (ushort)StrToWrite.Length;
                StrToWriteByte = new byte[StrToWrite.Length + 1];
                Encoding.ASCII.GetBytes(StrToWrite, 0, StrToWrite.Length, StrToWriteByte, 0);
            }
            else if (type == LCommType.UNIT)
            {
                FileNumber = 117;
                recLength = 2;
                int v = int.Parse(StrToWrite, CultureInfo.InvariantCulture);
                StrToWriteByte = new byte[4] { 0, 0, (byte)(v >> 8), (byte)v };
            }
            else
            {
                return false;
            }

            _modbusTCP.WriteFileRecordSync(FileNumber, recnumber, recLength, StrToWriteByte, ref myData);
            return myData != null;
        }

        private void _OnException(ushort id, byte unit, byte function, byte exception)
        {
            Trace.WriteLine("Modbus says error: function " + function + ", exception " + exception);
            // 254: the link broke during a request.
            if (exception == 254)
            {
                RetryConnectionInProgress = true;
                RetryConnection();
            }
        }

        private static byte[] Int16ToByteArray(ushort val)
        {
            return new byte[2] { (byte)(val >> 8), (byte)val };
        }

        private static byte[] Int32ToByteArray(ushort valLSB, ushort valMSB)
        {
            return new byte[4] { (byte)(valLSB >> 8), (byte)valLSB, (byte)(valMSB >> 8), (byte)valMSB };
        }

        /// <summary>
        /// The configuration text, in the sections DeformatFile reads back: every variable with a
        /// register number, the texts, and the labels, units and accuracies the user may change.
        /// </summary>
        public static string FormatFileExport(LDataLorrotec2 data)
        {
            StringBuilder par = new StringBuilder("{PARAMETERS}\r\n");
            StringBuilder txt = new StringBuilder("{TEXTS}\r\n");
            StringBuilder lab = new StringBuilder("{LABELS}\r\n");
            StringBuilder uni = new StringBuilder("{UNITS}\r\n");

            Dictionary<string, LVarModif> mods = new Dictionary<string, LVarModif>();
            foreach (LVarModif m in data.GetVarModif())
                mods[m.Name] = m;

            foreach (LVariableIF v in data)
            {
                LVarParameter p = v as LVarParameter;
                if (p == null || p.DoNotSend)
                    continue;
                if (p.Name.StartsWith("T") && p.Num.Length == 0)
                {
                    txt.Append(p.Name + "\t\"" + p.Label + "\"\r\n");
                    continue;
                }
                int num;
                if (!int.TryParse(p.Num, out num))
                    continue;
                string n = string.Format("{0:D5}", num);
                par.Append("V" + n + "\t" + p.ValueFormatted + "\t" + p.Label + "\t" + p.Min.ToString(CultureInfo.InvariantCulture) + "\t" + p.Max.ToString(CultureInfo.InvariantCulture) + "\t" + (p.Unit == null ? "" : p.Unit.Label) + "\r\n");
                LVarModif mod;
                if (mods.TryGetValue(p.Name, out mod))
                {
                    if (mod.Label == "Y")
                        lab.Append("L" + n + "\t\"" + p.Label + "\"\r\n");
                    if (mod.Unit == "Y")
                    {
                        uni.Append("U" + n + "\t" + string.Format("{0:D2}", p.UnitValue) + "\r\n");
                        uni.Append("A" + n + "\t" + p.AccuracyValue + "\r\n");
                    }
                }
            }
            return par.ToString() + "\r\n" + txt.ToString() + "\r\n" + lab.ToString() + "\r\n" + uni.ToString();
        }

        private static readonly string[] _brk = new string[] { "\r\n" };
        private static readonly string[] _tab = new string[] { "\t" };
        private static readonly string[] _cmt = new string[] { "@" };
    }
}
