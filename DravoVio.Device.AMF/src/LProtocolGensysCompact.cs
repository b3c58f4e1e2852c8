using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Globalization;

using DravoVio.Util;
using DravoVio.Comm;

using Util = DravoVio.Util;

#if GENSYSCOMPACTV2
namespace DravoVio.Device.GensysCompactV2
#elif MASTERCOMPACT
namespace DravoVio.Device.MasterCompact
#else
namespace DravoVio.Device.AMF
#endif
{
    using Define;

    /// <summary>
    /// Drives one controller over two links. Modbus TCP carries live values, history records and
    /// setting writes. The Ethernet/HTTP link carries whole-file downloads and uploads. Only the
    /// Modbus link's success decides ConnectedStatus.
    /// </summary>
    public class LProtocolGensysCompact : Util.LPropertyChanged, LProtocolIF
    {
        public LCommEthernet _ether;
        public LCommModbusTCP _modbusTCP;

        private bool _connectedStatus = false;
        private bool _retryConnectionInProgress = false;
        private LDataGensysCompact _deviceData = null;

        public LCommIF Comm { get; set; }

        public LDataGensysCompact DeviceData
        {
            get { return _deviceData; }
            set { _deviceData = value; }
        }

        //Communication status
        public bool ConnectedStatus
        {
            get { return _connectedStatus; }
            // Both notifications fire only on a real change, so bindings to ConnectedStatusInv
            // stay in step with ConnectedStatus without extra events.
            set
            {
                if (_connectedStatus != value)
                {
                    _connectedStatus = value;
                    OnPropertyChanged("ConnectedStatus");
                    OnPropertyChanged("ConnectedStatusInv");
                }
            }
        }

        public bool ConnectedStatusInv
        {
            get { return !_connectedStatus; }
        }

        public bool RetryConnectionInProgress
        {
            get { return _retryConnectionInProgress; }
            set { _retryConnectionInProgress = value; }
        }

        public String RemoteHost
        {
            get
            {
                return _modbusTCP.Info.RemoteHost;
            }
            set
            {
                _modbusTCP.Info.RemoteHost = value;
            }
        }

        /// <summary>
        /// Each name here is the low register of a 32-bit pair. WriteConfig expects the matching
        /// high-register variable to sit right after it in the submitted list and sends both in one
        /// write.
        /// </summary>
        private List<string> _list32BitsVars = new List<string>() { 
                    "D1_GEN_LSB_KWH",
                    "D1_GEN_LSB_KVARH",
                    "D1_GEN_LSB_HOUR",
                    "D1_BUS_LSB_KWH",
                    "D1_BUS_LSB_KVARH",
                    "D1_J1939_TRIP_FUEL_GASEOUS_LSB",
                    "D1_J1939_TOTAL_FUEL_GASEOUS_LSB",
                    "D1_J1939_ENGINE_HOURS_LSB",
                    "D1_J1939_ENGINE_TRIP_FUEL_LSB",
                    "D1_J1939_ENGINE_TOTAL_FUEL_LSB"
        };

        /// <summary>
        /// Names in this list are written over Modbus even though their numbers fall outside the
        /// 2000-3999 and 10000+ ranges that WriteConfig normally accepts.
        /// </summary>
        private List<string> _listSpecialScadaVars = new List<string>() { 
                    "D1_RTC_DAY_OF_WEEK",
                    "D1_RTC_DAY",
                    "D1_RTC_MONTH",
                    "D1_RTC_YEAR",
                    "D1_RTC_HOUR",
                    "D1_RTC_MINUTE",
                    "D1_GEN_LSB_KWH",
                    "D1_GEN_MSB_KWH",
                    "D1_GEN_LSB_KVARH",
                    "D1_GEN_MSB_KVARH",
                    "D1_GEN_LSB_HOUR",
                    "D1_GEN_MSB_HOUR",
                    "D1_GEN_RUN_MINUTES",
                    "D1_NB_DEM",
                    "D1_BUS_LSB_KWH",
                    "D1_BUS_MSB_KWH",
                    "D1_BUS_LSB_KVARH",
                    "D1_BUS_MSB_KVARH"
        };

        /// <summary>
        /// These four text variables are written through file records (file 116), not register
        /// writes. Their number is taken from the name, so "T0002" goes to record 2.
        /// </summary>
        private List<string> _listTextsModVars = new List<string>() {
                    "T0000",
                    "T0001",
                    "T0002",
                    "T0003"
        };

        /// <summary>
        /// Both links are created here, but no connection opens until OpenConnectToDevice.
        /// </summary>
        public LProtocolGensysCompact(LDataGensysCompact myDeviceData)
        {
            DeviceData = myDeviceData;
            LCommMng cMng = new LCommMng();
            Comm = cMng.CreateComm("DravoVio.Comm.LCommEthernet");
            _ether = (LCommEthernet)Comm;
            _modbusTCP = (LCommModbusTCP)cMng.CreateComm("DravoVio.Comm.LCommModbusTCP");
            // Add the event handler for handling Modbus errors
            _modbusTCP.OnException += new LCommModbusTCP.ExceptionData(_OnException);

            // Forces an en-US culture on the constructing thread, so number parsing and formatting
            // on that thread use '.' as the decimal separator. The export file and the device text
            // values depend on that.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);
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
                List<LVariableIF> myVars = ReadData(type, varIn as List<LVariableIF>);
                myRetVal = myVars;
            }
            else if (type == LCommType.ALARM)
            {
                string tempStr = ReadAlarm();
                myRetVal = tempStr;
            }
            return myRetVal;
        }

        //Uploading to device
        public object UploadToDevice(LCommType type, object[] varIn)
        {
            if (!ConnectedStatus)
                return null;

            object myRetVal = null;

            if (varIn == null || varIn.Length != 1)
            {
                return null;
            }

            //Write command
            if (type == LCommType.WRITECONFIG)
            {
                List<LVariableIF> _deviceVarToSubmit = varIn[0] as List<LVariableIF>;

                sbyte errorReturnedByWriteScada01 = WriteConfig(ref _deviceVarToSubmit);

                // The result pairs the error flag (0 means every checked write succeeded, 1 means
                // at least one failed) with the list, because a 32-bit pair is consumed as one
                // entry.
                myRetVal = new object[2] { errorReturnedByWriteScada01, _deviceVarToSubmit };
            }

            //Upload File
            else if (type == LCommType.FILE)
            {
                string datafromUpload = UploadFile(type, varIn[0] as string);

                myRetVal = datafromUpload;

            }
            // Upload password command
            else if (type == LCommType.PASSWORD)
            {
                string password = UploadPassword(LCommType.PASSWORD, varIn);

                myRetVal = password;
            }

            return myRetVal;
        }

        //Modbus Optimization /**/
        private List<int[]> ModbusOptimization(List<LVariableIF> varsList)
        {
            List<int[]> listOfAddOptim = new List<int[]>();
            int indStart = 0;
            int index = -2;
            int length = 1;
            int start = -1;

            for (int i = 0; i < varsList.Count; i++)
            {
                LVarParameter tempVarPar = varsList[i] as LVarParameter;
                int num = System.Convert.ToUInt16(tempVarPar.Num);

                // The first element only primes index. Blocks are emitted when the run breaks,
                // which is one step late.
                if (i != 0)
                {
                    if (num == (index + 1))
                    {
                        if (length == 1)
                        {
                            start = index;
                        }
                        length += 1;
                    }
                    else
                    {
                        if (length > 1)
                        {
                            listOfAddOptim.Add(new int[2] { start, length });
                            start = -1;
                            length = 1;
                        }
                        else
                        {
                            listOfAddOptim.Add(new int[2] { index, 1 });
                        }
                        indStart++;
                    }
                }
                // The final element must flush the pending run, because there is no later mismatch
                // to trigger the add.
                if (i == (varsList.Count - 1))
                {
                    if (length > 1)
                    {
                        listOfAddOptim.Add(new int[2] { start, length });
                    }
                    else
                    {
                        listOfAddOptim.Add(new int[2] { num, 1 });
                    }
                }
                index = num;
            }
            return listOfAddOptim;
        }

        //Reading data from device
        private List<LVariableIF> ReadData(LCommType type, List<LVariableIF> vars)
        {
            int indexOfVar = 0;
            List<int[]> listOfAddOptim = ModbusOptimization(vars);
            int[] listOfDataReceived;

            foreach (int[] tempOptimized in listOfAddOptim)
            {
                // Blocks of one register use the single-read path. Its -1 marker can be tested
                // directly, while a block result marks failure in element 0.
                if (tempOptimized[1] > 1)
                {
                    listOfDataReceived = ReadModbus(System.Convert.ToUInt16(tempOptimized[0]), System.Convert.ToUInt16(tempOptimized[1]));

                    if (listOfDataReceived[0] == -1)
                    {
                        System.Diagnostics.Trace.WriteLine("=> ERROR DownloadScada: Num=" + tempOptimized[0] + " - Length=" + tempOptimized[1]);
                        indexOfVar += tempOptimized[1];
                    }
                    else
                    {
                        for (int i = 0; i < listOfDataReceived.Length; i++)
                        {
                            LVarParameter tempVarPar = vars[indexOfVar] as LVarParameter;
                            tempVarPar.Value = listOfDataReceived[i];
                            indexOfVar++;
                        }
                    }
                }
                else
                {
                    int tempReadModbus = ReadSingleModbus(System.Convert.ToUInt16(tempOptimized[0]));
                    if (tempReadModbus == -1)
                    {
                        System.Diagnostics.Trace.WriteLine("=> ERROR DownloadScada: Num=" + tempOptimized[0]);
                        indexOfVar++;
                    }
                    else
                    {
                        LVarParameter tempVarPar = vars[indexOfVar] as LVarParameter;
                        tempVarPar.Value = tempReadModbus;
                        indexOfVar++;
                    }
                }
            }
            return vars;
        }

        //Read alarm history
        public string ReadAlarm()
        {
            string _data = null;
            // Alarm history is file 97, 30 entries of 20 characters read in three record windows:
            // entries 0 to 11, 12 to 23 and 24 to 29. The pieces are concatenated in that order.
            _data = ReadFileRecordModbus(97, 0, 12); //file number / address record / length record
            _data = _data + ReadFileRecordModbus(97, 0 + 12, 12);
            _data = _data + ReadFileRecordModbus(97, 0 + 24, 6);

            return _data;
        }

        private object DownloadFile(LCommType type, String name)
        {
            // Type 3 selects an HTTP request on the Ethernet link. The URL must be set before
            // OpenConnect. Only the three known names are served; any other name returns null
            // before any traffic.
            _ether.NetwordType = 3;

            if (name == "GensysFile")
            {
                _ether.Http.HttpRequest = "http://" + _ether.Info.RemoteName + ":" + _ether.Info.RemotePort + "/GensysFile.txt";
            }
            else if (name == "LogFile")
            {
                _ether.Http.HttpRequest = "http://" + _ether.Info.RemoteName + ":" + _ether.Info.RemotePort + "/GENSYSCompact_data.log";
            }
            else if (name == "AlarmsFaults")
            {
                _ether.Http.HttpRequest = "http://" + _ether.Info.RemoteName + ":" + _ether.Info.RemotePort + "/List_AlarmsFaults.txt";
            }
            else
            {
                return null;
            }

            // Short pause before opening the HTTP connection. It keeps requests from being issued
            // back-to-back on the link.
            System.Threading.Thread.Sleep(100);

            _ether.OpenConnect();
            _ether.RecvMsg();
            _ether.CloseConnect();

            // A null response means nothing was received, and the caller gets null rather than an
            // empty list.
            if (_ether.Http.HttpRespond == null)
            {
                return null;
            }

            object returnVal;
            // Only ALL parses the file into variables. Named file downloads return the raw text.
            if (type == LCommType.ALL)
            {
                returnVal = DeformatFile(_ether.Http.HttpRespond);
            }
            else
            {
                returnVal = _ether.Http.HttpRespond;
            }

            return returnVal;
        }

        //Deformatting incoming data*/
        public List<LVariableIF> DeformatFile(params object[] parameters)
        {
            LDataGensysCompact ldata = this.DeviceData;
            if (parameters.Length > 1)
                ldata = (LDataGensysCompact)parameters[1];

            string data = (string)parameters[0];
            List<LVariableIF> list = new List<LVariableIF>();

            String[] key = new String[] { "{PARAMETERS}", "{TEXTS}", "{LABELS}", "{UNITS}" };

            if (data == null)
                return null;

            if (data.Contains(key[0]) && data.Contains(key[1]) && data.Contains(key[2]) && data.Contains(key[3]))
            {
                // Splitting on the markers drops the marker text itself. Each section is then
                // recognised by the first letter after a line break (V, T, L, U), not by its
                // position.
                String[] sections = data.Split(key, StringSplitOptions.RemoveEmptyEntries);

                if ((sections == null) || (sections.Length == 0))
                {
                    return null;
                }
                for (int j = 1; j < sections.Length; j++)  //Begin at 1, since the first line is "PARAMETER"
                {
                    if (sections[j].Contains("\r\nV"))
                    {
                        DeformatParam(ldata, sections[j], ref list);
                    }
                    else if (sections[j].Contains("\r\nT"))
                    {
                        DeformatText(ldata, sections[j], ref list);
                    }
                    else if (sections[j].Contains("\r\nL"))
                    {
                        DeformatLabel(ldata, sections[j], ref list);
                    }
                    else if (sections[j].Contains("\r\nU"))
                    {
                        DeformatUnit(ldata, sections[j], ref list);
                    }
                }
            }
            return list;
        }

        public short DeformatParam(LDataGensysCompact ldata, string data, ref List<LVariableIF> list)
        {
            // Lines are split on CRLF and then on tabs. Empty columns are dropped, so the column
            // count depends only on the non-empty fields.
            string[] lines = data.Split(_brk, StringSplitOptions.RemoveEmptyEntries);
            if (lines == null) return -1;

            for (int i = 0; i < lines.Length; i++)
            {
                string[] column = lines[i].Split(_tab, StringSplitOptions.RemoveEmptyEntries);
                SetVarGensys(ldata, column, TitleField.Parameter, ref list);
            }

            return 0;
        }

        public short DeformatText(LDataGensysCompact ldata, string data, ref List<LVariableIF> list)
        {
            string[] lines = data.Split(_brk, StringSplitOptions.RemoveEmptyEntries);
            if (lines == null) return -1;

            for (int i = 0; i < lines.Length; i++)
            {
                string[] column = lines[i].Split(_tab, StringSplitOptions.RemoveEmptyEntries);
                SetVarGensys(ldata, column, TitleField.Text, ref list);
            }
            return 0;
        }

        public short DeformatLabel(LDataGensysCompact ldata, string data, ref List<LVariableIF> list)
        {
            string[] lines = data.Split(_brk, StringSplitOptions.RemoveEmptyEntries);
            if (lines == null) return -1;

            for (int i = 0; i < lines.Length; i++)
            {
                string[] column = lines[i].Split(_tab, StringSplitOptions.RemoveEmptyEntries);
                SetVarGensys(ldata, column, TitleField.Label, ref list);
            }
            return 0;
        }

        public short DeformatUnit(LDataGensysCompact ldata, string data, ref List<LVariableIF> list)
        {
            string[] lines = data.Split(_brk, StringSplitOptions.RemoveEmptyEntries);
            if (lines == null) return -1;

            for (int i = 0; i < lines.Length; i++)
            {
                // Lines starting with '@' are the comment blocks that FormatUnitExport writes,
                // such as the list of existing units and accuracies. They are skipped so they are
                // not read as data.
                if (!lines[i].Trim().StartsWith(_cmt[0]))
                {
                    string[] column = lines[i].Split(_tab, StringSplitOptions.RemoveEmptyEntries);
                    SetVarGensys(ldata, column, TitleField.Units, ref list);
                }
            }
            return 0;
        }

        /// <summary>
        /// Applies one parsed line to its variable and appends that variable to list. Lines for
        /// unknown variables, or with the wrong column count, are ignored. A conversion error ends
        /// processing of that line only.
        /// </summary>
        private static void SetVarGensys(LDataGensysCompact ldata, string[] ar, TitleField tp, ref List<LVariableIF> list)
        {
            LVarParameter p = null;

            if (ldata.Constant == null) return;
            if (ar == null) return;

            if (tp == TitleField.Parameter)
            {
                // "V00012" becomes Int16 12 and then "12", which strips the zero padding to match
                // the stored Num. Numbers above 32767 throw here.
                if (ar[0].StartsWith("V"))
                {

                    p = (LVarParameter)ldata.GetVarByNum(System.Convert.ToString(System.Convert.ToInt16(ar[0].Substring(1))));
                    if (p == null)
                    {
                        System.Diagnostics.Trace.WriteLine("VAR DOES NOT EXIST:" + ar[0]);
                    }
                    else
                    {
                        try
                        {
                            // A value containing "..." is left unchanged, but the variable is
                            // still added to the result list.
                            if (!ar[1].Contains("..."))
                            {
                                object v = ar[1];
                                // ChangeValue is used instead of assigning Value directly, so the
                                // database configuration of the variable applies.
                                p.ChangeValue(v); // ,use ChangeValue as it uses database configuration
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                            return;
                        }
                    }

                    if (p != null)
                    {
                        list.Add(p);
                    }
                }
            }
            else if (tp == TitleField.Text)
            {
                // Text names are upper-cased before lookup, so "t0001" also matches. The
                // surrounding double quotes are stripped from the label.
                if (ar.Length == 2)
                {
                    ar[0] = ar[0].ToUpper();
                    if (ar[0].StartsWith("T"))
                    {
                        p = (LVarParameter)ldata[ar[0]];
                    }
                    if (p != null)
                    {
                        p.Label = ar[1].Trim('\"');
                        list.Add(p);
                    }
                }
            }
            else if (tp == TitleField.Label)
            {
                if (ar.Length == 2)
                {
                    ar[0] = ar[0].ToUpper();
                    if (ar[0].StartsWith(("L")))
                    {
                        p = (LVarParameter)ldata.GetVarByNum(System.Convert.ToString(System.Convert.ToInt16(ar[0].Substring(1))));
                    }
                    if (p != null)
                    {
                        p.Label = ar[1].Trim('\"');

                        list.Add(p);
                    }
                }
            }
            else if (tp == TitleField.Units)
            {
                if (ar.Length == 2)
                {
                    ar[0] = ar[0].ToUpper();
                    if (ar[0].StartsWith(("U")))
                    {
                        p = (LVarParameter)ldata.GetVarByNum(System.Convert.ToString(System.Convert.ToInt16(ar[0].Substring(1))));
                        if (p != null)
                        {
                            try
                            {
                                // The file stores a unit code number. It is mapped to a known unit
                                // through the constant table, and an unknown code ends this line
                                // without adding the variable.
                                p.UnitValue = ldata.Constant.GetUnitByValue(System.Convert.ToInt32(ar[1])).Value;
                            }
                            catch (Exception)
                            {
                                return;
                            }
                        }
                    }
                    else if (ar[0].StartsWith(("A")))
                    {
                        p = (LVarParameter)ldata.GetVarByNum(System.Convert.ToString(System.Convert.ToInt16(ar[0].Substring(1))));
                        if (p != null)
                        {
                            try
                            {
                                LAccuracy acc = new LAccuracy();
                                acc.Place = System.Convert.ToInt16(ar[1]);
                                p.ChangeAccuracy(acc);
                            }
                            catch (Exception)
                            {
                                return;
                            }
                        }
                    }

                    if (p != null)
                    {
                        list.Add(p);
                    }
                }
            }
        }

        //******************* Functions to post a file ***********************

        private string UploadPassword(LCommType type, object[] obj)
        {
            _ether.NetwordType = 3; //HTTP POST REQUEST
            if (type == LCommType.PASSWORD)
                _ether.Http.HttpRequest = "http://" + _ether.Info.RemoteName + ":" + _ether.Info.RemotePort + "/p001.htm";
            else
                return null;

            _ether.Http.HttpPathFile = null;

            // The password form content is sent as the POST body. HttpPathFile is cleared so no
            // file from an earlier upload is attached.
            _ether.Http.DataToPost = obj[0] as string; //Data to post

            _ether.OpenConnect();
            // The response is cleared before sending, so a stale reply from an earlier request
            // cannot be returned as this one's.
            _ether.Http.HttpRespond = null;
            _ether.FastSendMsg();
            _ether.CloseConnect();

            return _ether.Http.HttpRespond;
        }

        //Uploading file*/
        public string UploadFile(LCommType type, string s)
        {
            if (s == null)
                return null;

            _ether.NetwordType = 3; //HTTP POST REQUEST
            // LOGO keeps whatever HttpRequest is currently set. Only FILE sets the s300.htm
            // target.
            if (type == LCommType.FILE)
                _ether.Http.HttpRequest = "http://" + _ether.Info.RemoteName + ":" + _ether.Info.RemotePort + "/s300.htm";
            else if (type != LCommType.LOGO)
                return null;

            _ether.Http.HttpPathFile = s; //Path where file is located

            _ether.OpenConnect();
            _ether.Http.HttpRespond = null;
            _ether.FastSendMsg();
            _ether.CloseConnect();

            return _ether.Http.HttpRespond;
        }

        //Write command
        private sbyte WriteConfig(ref List<LVariableIF> vars)
        {
            bool Status = true;
            sbyte ReturnError = 0;
            int PlaceMultLSB = 0;
            int PlaceMultMSB = 0;

            for (int i = 0; i < vars.Count; i++)
            {
                LVarParameter varSend = vars[i] as LVarParameter;

                //If TEXT VAR //Write Text on Device with Modbus
                if (_listTextsModVars.Exists(x => x == varSend.Name))
                {
                    Status = WriteFileRecordModbus(LCommType.TEXT, System.Convert.ToUInt16(varSend.Name.Substring(1)), varSend.Label);
                }
                else
                {
                    //Normal mode Write Var: WriteModbus
                    if (_listSpecialScadaVars.Exists(x => x == varSend.Name) || ((System.Convert.ToUInt16(varSend.Num) >= 2000) && (System.Convert.ToUInt16(varSend.Num) < 4000)) || varSend.Name.Equals("D1_FAULTS_RESET") || (System.Convert.ToUInt16(varSend.Num) >= 10000))
                    {
                        // Values are scaled to integers by 10^Place. For example, 12.5 with Place
                        // 1 is sent as 125.
                        PlaceMultLSB = System.Convert.ToInt32(Math.Pow(10, System.Convert.ToInt32(varSend.Accuracy.Place)));

                        //Check if 32 bits Variables and manage it
                        if (_list32BitsVars.Exists(x => x == varSend.Name))
                        {
                            // The next entry is taken as the high word and skipped by the loop. A
                            // 32-bit name must never be the last entry in the list.
                            LVarParameter varSendMSB = vars[i + 1] as LVarParameter;
                            i++;

                            PlaceMultMSB = System.Convert.ToInt32(Math.Pow(10, System.Convert.ToInt32(varSendMSB.Accuracy.Place)));

                            Status = WriteModbus(System.Convert.ToUInt16(varSend.Num), Int32ToByteArray((System.Convert.ToInt32(System.Convert.ToDouble(varSend.Value) * PlaceMultLSB)), (System.Convert.ToInt32(System.Convert.ToDouble(varSendMSB.Value) * PlaceMultMSB))));
                        }
                        else
                        {
                            Status = WriteModbus(System.Convert.ToUInt16(varSend.Num), Int16ToByteArray((System.Convert.ToInt32(System.Convert.ToDouble(varSend.Value) * PlaceMultLSB))));
                        }
                    }

                    //***** Write Labels / Unit / Accuracy with Modbus **********
                    System.Threading.Thread.Sleep(20);

                    List<LVarModif> VarsModif = DeviceData.GetVarModif();
                    foreach (LVarModif obj in VarsModif)
                    {
                        if (obj.Name == varSend.Name)
                        {
                            //Check if we need to write a label
                            if (obj.Label == "Y")
                            {
                                Status &= WriteFileRecordModbus(LCommType.LABEL, System.Convert.ToUInt16(varSend.Num), varSend.Label);
                            }

                            //Check if we need to write unit
                            System.Threading.Thread.Sleep(20);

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

                System.Threading.Thread.Sleep(20);
            }

            return ReturnError;
        }

        //ConnectToDevice
        public bool OpenConnectToDevice(string host, ushort port)
        {
            _modbusTCP.Info.RemoteHost = host;
            _modbusTCP.Info.RemotePort = port;

            if (_modbusTCP.OpenConnect() == true)
            {
                _modbusTCP.Info.State = ConnState.CONNECTED;
                ConnectedStatus = true;
                LCommMng.AddHostConnected(host);
                return true;
            }
            else
            {
                _modbusTCP.Info.RemoteHost = null;
                _modbusTCP.Info.State = ConnState.DISCONNECTED;
                ConnectedStatus = false;
                return false;
            }
        }

        //CloseToDevice
        public void CloseConnectToDevice()
        {
            // The host is unregistered before it is cleared, because RemoveHostConnected needs the
            // name.
            _modbusTCP.CloseConnect();
            LCommMng.RemoveHostConnected(_modbusTCP.Info.RemoteHost);
            _modbusTCP.Info.RemoteHost = null;
            _modbusTCP.Info.State = ConnState.DISCONNECTED;
            _ether.Info.RemoteName = null;
            ConnectedStatus = false;
            RetryConnectionInProgress = false;
        }

        public static bool isCurrentHostConnected(string host)
        {
            return LCommMng.isHostConnected(host);
        }

        /// <summary>
        /// Two close-and-reopen attempts are made. If both fail, the full close runs, which also
        /// clears the host and resets RetryConnectionInProgress.
        /// </summary>
        public void RetryConnection()
        {
            //Try 2 time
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

        public int ReadSingleModbus(ushort StartAdr)
        {
            Int32 returnVal;
            byte[] myData = new byte[2];

            _modbusTCP.ReadSync(StartAdr, 1, ref myData);
            try
            {
                // Registers arrive high byte first. Bytes 0x01 0x2C give 300. The catch returns -1
                // only if the buffer comes back too short.
                returnVal = myData[0] * 256 + myData[1];
            }
            catch
            {
                return -1;
            }
            return returnVal;

        }

        //'Read modbus
        public int[] ReadModbus(ushort StartAdr, int Lenght)
        {
            int IndexData = 0;
            int IndexArray = 0;
            ushort u_leng = (ushort)Lenght;
            int val_num;

            // Two bytes per register. Values are rebuilt high byte first.
            byte[] myData = new byte[u_leng * 2];
            Int32[] myLastData = new Int32[Lenght];

            _modbusTCP.ReadSync(StartAdr, u_leng, ref myData);

            // A failed read is marked in the first value, so that the variables keep their values.
            if (myData == null || myData.Length < 2 * Lenght)
            {
                myLastData[0] = -1;
                return myLastData;
            }

            for (int j = StartAdr; j < (StartAdr + Lenght); j++)
            {
                try
                {
                    val_num = myData[IndexData] * 256 + myData[IndexData + 1];
                    myLastData[IndexArray] = val_num;
                }
                catch
                {
                    //Inutile pour l'instant
                }

                IndexArray += 1;
                IndexData += 2;
            }
            return myLastData;
        }

        public string ReadFileRecordModbus(ushort filenumber, ushort recnumber, ushort reclength)
        {
            //ReadFileRecordSync
            int i, datasize = System.Convert.ToInt32(0);
            ushort FirstData = System.Convert.ToUInt16(0);
            string str_receive = "";

            // The buffer reserves 20 bytes per record plus 2 header bytes. The first two bytes are
            // not text and are dropped. The rest is decoded as UTF-8, including any unused zero
            // bytes.
            byte[] myData = new byte[20 * reclength + 2];

            _modbusTCP.ReadFileRecordSync(filenumber, recnumber, reclength, ref myData);

            if (myData == null)
            {
                return str_receive;
            }

            if (myData[0] > 0)
            {
                FirstData = System.Convert.ToUInt16(myData[0]);
            }

            for (i = 2; i < (FirstData + 2); i++)
            {
                try
                {
                    datasize = datasize + 1;
                }
                catch
                {
                    //Not used now
                }
            }

            //String to receive from
            byte[] myLastData = new byte[myData.Length - 2];
            Array.Copy(myData, 2, myLastData, 0, myData.Length - 2); //Suppress 2 first is because there isn't read
            str_receive += System.Text.Encoding.UTF8.GetString(myLastData);

            return str_receive;
        }


        public bool WriteModbus(ushort StartAdr, byte[] sendFrame)
        {
            // Success means the two reply bytes add up to the number of registers sent, which is
            // half the frame length. A 4-byte 32-bit frame must therefore report 2.
            ushort u_leng = (ushort)sendFrame.Length;
            int adr_verif = -1;
            byte[] myData = new byte[u_leng * 2];

            _modbusTCP.WriteSync(StartAdr, sendFrame, ref myData);

            try
            {
                adr_verif = myData[0] + myData[1];
            }
            catch
            {
                //Inutile pour l'instant
            }

            if (adr_verif == (sendFrame.Length / 2))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool WriteFileRecordModbus(LCommType type, ushort recnumber, string StrToWrite)
        {
            ushort FileNumber, recLength;
            byte[] StrToWriteByte = null;
            byte[] myData = new byte[2];

            // Labels are file 108 and are padded with spaces to exactly 14 characters, stored in 7
            // records of two characters each. Longer labels are refused.
            if (type == LCommType.LABEL)
            {
                FileNumber = 108;
                recLength = 7;

                //Only Specific Characters
                StrToWrite = Regex.Replace(StrToWrite, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");

                //check size:
                if (StrToWrite.Length <= 14)
                {
                    StrToWriteByte = new byte[14];
                    StrToWrite = String.Format("{0, -14}", StrToWrite);
                }
                else
                {
                    return false;
                }

            }
            else if (type == LCommType.TEXT)
            {
                // Texts are file 116, padded to 21 characters, with the record length set to 11.
                FileNumber = 116;
                recLength = 11;

                //Only Specific Characters
                StrToWrite = Regex.Replace(StrToWrite, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");

                //check size:
                if (StrToWrite.Length <= 21)
                {
                    StrToWriteByte = new byte[21];
                    StrToWrite = String.Format("{0, -21}", StrToWrite);
                }
                else
                {
                    return false;
                }

            }
            else if (type == LCommType.UNIT)
            {
                FileNumber = 117;
                recLength = 2;

                StrToWriteByte = new byte[4];

                // The unit value goes into the last two bytes, high byte first, after two zero
                // bytes. Only the low 16 bits of the parsed number are sent.
                byte[] test = BitConverter.GetBytes(int.Parse(StrToWrite));
                StrToWriteByte[0] = 0;          //dummy byte
                StrToWriteByte[1] = 0;          //dummy byte
                StrToWriteByte[2] = test[1];
                StrToWriteByte[3] = test[0];
            }
            else
            {
                return false;
            }

            if (type != LCommType.UNIT)
            {
                char[] dataToMove = new char[StrToWrite.Length];
                dataToMove = StrToWrite.ToCharArray();

                for (int i = 0; i < dataToMove.Length; i++)
                {
                    // Each char is converted to one byte. The regex filter keeps labels and texts
                    // in single-byte range, but password characters are not filtered.
                    StrToWriteByte[i] = System.Convert.ToByte(dataToMove[i]);
                }
            }

            _modbusTCP.WriteFileRecordSync(FileNumber, recnumber, recLength, StrToWriteByte, ref myData);

            if (myData == null)
            {
                return false;
            }
            return true;
        }

        //** MODBUS STUFF *******************************************

        // Handling Modbus error events
        private void _OnException(ushort id, byte unit, byte function, byte exception)
        {
            string tempStr = "Modbus says error:";

            switch (exception)
            {
                case (1):
                    tempStr += "Illegal function!";
                    break;

                case (2):
                    tempStr += "Illegal data adress!";
                    break;

                case (3):
                    tempStr += "Illegal data value!";
                    break;

                case (4):
                    tempStr += "Slave device failure!";
                    break;

                case (5):
                    tempStr += "Acknoledge!";
                    break;

                case (10):
                    tempStr += "Gateway path unavailbale!";
                    break;

                case (255):
                    tempStr += "Slave timed out!";
                    break;
                case (254):
                    tempStr += "Connection is lost!";
                    break;
                case (253):
                    tempStr += "Not connected!";
                    break;
            }

            // Only code 254 (connection lost) starts a reconnect, and it runs synchronously inside
            // the event.
            if (exception == 254)
            {
                RetryConnectionInProgress = true;
                RetryConnection();
            }
        }

        //'This function simply creates 2-byte-array from Int16 data
        private byte[] Int16ToByteArray(int val)
        {
            byte[] myBytes = null;

            myBytes = new byte[2];

            byte[] temp = BitConverter.GetBytes(val);

            myBytes[0] = temp[1];
            myBytes[1] = temp[0];

            return myBytes;
        }

        /// <summary>
        /// The low word is written first, then the high word, each high byte first, matching the
        /// LSB/MSB register order on the device.
        /// </summary>
        private byte[] Int32ToByteArray(int valLSB, int valMSB)
        {
            byte[] myBytes = null;

            myBytes = new byte[4];

            byte[] tempLSB = BitConverter.GetBytes(valLSB);
            byte[] tempMSB = BitConverter.GetBytes(valMSB);

            myBytes[0] = tempLSB[1];
            myBytes[1] = tempLSB[0];
            myBytes[2] = tempMSB[1];
            myBytes[3] = tempMSB[0];

            return myBytes;
        }

        /* STATIC METHODS  ********************************************
         *
         * Format and Deformatting data */
        //String to export our file

        public static string FormatFileExport(LDataGensysCompact data, LLang lang)
        {
            List<string> list = new List<string>();
            string st = null;

            if (data == null)
                return null;

            List<LVarModif> VarsModif = data.GetVarModif();

            List<String> listVarLabelModified = new List<String>();
            List<String> listVarUnitModified = new List<String>();

            for (int i = 0; i < VarsModif.Count; i++)
            {
                if (VarsModif[i].Label == "Y")
                    listVarLabelModified.Add(VarsModif[i].Name);

                if (VarsModif[i].Unit == "Y")
                    listVarUnitModified.Add(VarsModif[i].Name);
            }

            st += FormatUnitExport(data, listVarUnitModified);

            //Manage Extend VAR from 2000 to 4000
            for (int i = 2000; i < 4000; i++)
            {
                LVariableIF tempVar = data.GetVarByNum(i.ToString()) as LVarParameter;

                if (tempVar != null)
                {
                    if (data[tempVar.Name] != null)
                    {
                        LVarParameter tempVarP = tempVar as LVarParameter;
                        if ((tempVarP != null)
                            && (!tempVarP.DoNotSend))
                        {
                            list.Add(tempVar.Name);
                        }
                    }
                }
            }

            //'Read Substitution Var 
            for (int i = 10000; i < 12000; i++)
            {
                LVariableIF tempVar = data.GetVarByNum(i.ToString()) as LVarParameter;

                if (tempVar != null)
                {
                    if (data[tempVar.Name] != null)
                    {
                        LVarParameter tempVarP = tempVar as LVarParameter;
                        if ((tempVarP != null)
                            && (!tempVarP.DoNotSend))
                        {
                            list.Add(tempVar.Name);
                        }
                    }
                }
            }

            st += FormatParamExport(data, list);
            st += FormatLabelExport(data, listVarLabelModified, lang);

            List<string> keyt = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                LVarParameter v = data["T000" + i.ToString()] as LVarParameter;
                if (v != null)
                {
                    if (data[v.Name] != null)
                        keyt.Add(v.Name);
                }
            }
            st += FormatTextExport(data, keyt);

            return st;
        }

        //Formatting ParamExport /**/
        public static string FormatParamExport(LDataGensysCompact ldata, List<string> key)
        {
            if (key == null)
                return null;

            // Every line is "Vnnnnn<tab>value<tab><tab>label<tab>min<tab>max<tab>unit". tb[2]
            // stays null, which leaves an empty field between the value and the label.
            string tempStr = "{PARAMETERS}" + _brk[0] + _brk[0];

            System.Diagnostics.Trace.WriteLine("FormatParamExport: key.Count=" + key.Count);
            string[] list = new string[key.Count];
            for (int i = 0; i < key.Count; i++)
            {
                LVarParameter p = (LVarParameter)ldata[key[i]];

                if (p != null)
                {
                    string val = null;
                    // The min and max format follows the decimal places. With Place 1, a min of
                    // 12.5 prints as "+0012.5". The "+" is dropped for negative bounds.
                    switch (p.Accuracy.Place)
                    {
                        case 1:
                            val = "+{0:0000.0}";
                            break;
                        case 2:
                            val = "+{0:000.00}";
                            break;
                        case 3:
                            val = "+{0:00.000}";
                            break;
                        case 4:
                            val = "+{0:0.0000}";
                            break;
                        default:
                            val = "+{0:00000}";
                            break;
                    }

                    string[] tb = new string[7];

                    // Num is left-padded to five digits, so "12" becomes "V00012". This matches
                    // the "V" parsing in SetVarGensys.
                    if (p.Num.Length == 1)
                    {
                        tb[0] = "V0000" + p.Num;
                    }
                    else if (p.Num.Length == 2)
                    {
                        tb[0] = "V000" + p.Num;
                    }
                    else if (p.Num.Length == 3)
                    {
                        tb[0] = "V00" + p.Num;
                    }
                    else if (p.Num.Length == 4)
                    {
                        tb[0] = "V0" + p.Num;
                    }
                    else if (p.Num.Length == 5)
                    {
                        tb[0] = "V" + p.Num;
                    }

                    // Out-of-range values are clamped into [Min, Max], and the variable itself is
                    // changed, not only the exported text.
                    if (p.Value == null)
                    {
                        tb[1] = "0";
                    }
                    else if (Convert.ToDouble(p.Value) < p.Min)
                    {
                        p.Value = p.Min;
                        tb[1] = p.ValueFormatted;
                    }
                    else if (Convert.ToDouble(p.Value) > p.Max)
                    {
                        p.Value = p.Max;
                        tb[1] = p.ValueFormatted;
                    }
                    else
                    {
                        tb[1] = p.ValueFormatted;
                    }

                    tb[3] = String.Format("{0, -14}", p.Label);

                    if (p.Min < 0)
                    {
                        tb[4] = String.Format(val.Replace("+", ""), p.Min);
                    }
                    else
                    {
                        tb[4] = String.Format(val, p.Min);
                    }

                    if (p.Max < 0)
                    {
                        tb[5] = String.Format(val.Replace("+", ""), p.Max);
                    }
                    else
                    {
                        tb[5] = String.Format(val, p.Max);
                    }

                    tb[6] = p.Unit.Label;

                    list[i] = string.Join(_tab[0], tb);
                }
            }

            tempStr = tempStr + string.Join(_brk[0], list) + _brk[0] + _brk[0];

            return tempStr;
        }

        //Formatting LabelExport Read Database /**/
        public static string FormatLabelExport(LDataGensysCompact ldata, List<string> key, LLang langf)
        {
            string label;
            int val, length;
            int i = 0;
            bool pass = true;

            if (key == null) return null;

            string tempStr = "{LABELS}" + _brk[0] + _brk[0];
            // The "@" line is a comment that DeformatUnit-style readers skip. The limit of 14
            // matches the label record size.
            tempStr = tempStr + "@ MAX:14 characteres ;" + _brk[0];

            List<String> list = new List<string>();

            for (int k = 0; k < key.Count; k++)
            {
                LVarParameter v = null;
                v = (LVarParameter)ldata[key[k]];

                //Check if label is valide
                label = v.Label;
                length = label.Length;
                for (i = 0; i < length && pass != false; i++)
                {
                    val = label[i];

                    // Only codes 32 to 122 are allowed, minus quote, %, &, apostrophe, comma, <,
                    // >, @, backslash, ^ and backquote. The first bad character in any label stops
                    // the whole export of labels after this section header.
                    if ((val >= 32) && (val <= 122))
                    {
                        switch (val)
                        {
                            case 34:
                            case 37:
                            case 38:
                            case 39:
                            case 44:
                            case 60:
                            case 62:
                            case 64:
                            case 92:
                            case 94:
                            case 96:
                                pass = false;
                                break;
                            default:
                                pass = true;
                                break;
                        }
                    }
                    else
                    {
                        pass = false;
                    }
                }

                if (pass == false)
                {
                    System.Windows.MessageBox.Show(langf["Labels won't be sent because one or more labels include invalid character(s)"].Value);
                    return tempStr;
                }

                if (v != null)
                {
                    string[] tb = new string[2];

                    if (v.Num.Length == 1)
                    {
                        tb[0] = "L0000" + v.Num;
                    }
                    else if (v.Num.Length == 2)
                    {
                        tb[0] = "L000" + v.Num;
                    }
                    else if (v.Num.Length == 3)
                    {
                        tb[0] = "L00" + v.Num;
                    }
                    else if (v.Num.Length == 4)
                    {
                        tb[0] = "L0" + v.Num;
                    }
                    else if (v.Num.Length == 5)
                    {
                        tb[0] = "L" + v.Num;
                    }

                    // The label is padded to 14 characters and quoted. SetVarGensys strips the
                    // quotes on import.
                    tb[1] = "\"" + String.Format("{0, -14}", v.Label) + "\"";
                    list.Add(string.Join(_tab[0], tb));
                }
            }

            tempStr = tempStr + string.Join(_brk[0], list.ToArray()) + _brk[0] + _brk[0];

            return tempStr;
        }

        //Formatting TextExport /**/
        public static string FormatTextExport(LDataGensysCompact ldata, List<string> key)
        {
            List<string> list = new List<string>();
            if (key == null)
                return null;

            string tempStr = "{TEXTS}" + _brk[0] + _brk[0];
            tempStr = tempStr + "@ MAX:21 characteres ;" + _brk[0];

            for (int i = 0; i < key.Count; i++)
            {
                LVarParameter v = (LVarParameter)ldata[key[i]];
                if (v != null)
                {
                    string[] tb = new string[2];

                    tb[0] = v.Name;
                    tb[1] = "\"" + v.Label + "\"";
                    list.Add(string.Join(_tab[0], tb));
                }
            }
            // The TEXTS section ends with a single line break, unlike the other sections, because
            // it is the last one in the export.
            tempStr = tempStr + string.Join(_brk[0], list.ToArray()) + _brk[0];

            return tempStr;
        }

        //Formatting UnitExport /**/
        public static string FormatUnitExport(LDataGensysCompact data, List<string> key)
        {
            List<string> list = new List<string>();
            if (key == null) return null;

            string tempStr = "{UNITS}" + _brk[0] + _brk[0];

            string tempStr2 = FormatTempUnit(data.Constant);
            string tempStr3 = FormatTempAccu(data.Constant);

            for (int i = 0; i < key.Count; i++)
            {
                list.Add(key[i]);
            }

            // The '@' comment block listing existing units comes first. It is followed by one
            // "Unnnnn<tab>NN" line per modified variable, with the unit code printed as two
            // digits.
            tempStr = tempStr + tempStr2 + _brk[0];

            List<string> list2 = new List<string>();
            for (int i = 0; i < list.Count; i++)     //Write unit number associated with his variable
            {
                string[] tb = new string[2];
                LVarParameter p = (LVarParameter)data[list[i]];
                if (p != null)
                {
                    if (p.Num.Length == 1)
                    {
                        tb[0] = "U0000" + p.Num;
                    }
                    else if (p.Num.Length == 2)
                    {
                        tb[0] = "U000" + p.Num;
                    }
                    else if (p.Num.Length == 3)
                    {
                        tb[0] = "U00" + p.Num;
                    }
                    else if (p.Num.Length == 4)
                    {
                        tb[0] = "U0" + p.Num;
                    }
                    else if (p.Num.Length == 5)
                    {
                        tb[0] = "U" + p.Num;
                    }

                    tb[1] = string.Format("{0:D2}", p.UnitValue);
                    list2.Add(string.Join(_tab[0], tb));
                }
            }

            tempStr = tempStr + string.Join(_brk[0], list2.ToArray()) + _brk[0] + _brk[0];
            // The accuracy block follows with "Annnnn<tab>places" lines for the same variables in
            // the same order.
            tempStr = tempStr + tempStr3 + _brk[0];

            List<String> list3 = new List<string>();
            for (int i = 0; i < list.Count; i++)     //Write accuracy number associated with his variable
            {
                string[] tb = new string[2];
                LVarParameter p = (LVarParameter)data[list[i]];

                if (p != null)
                {
                    if (p.Num.Length == 1)
                    {
                        tb[0] = "A0000" + p.Num;
                    }
                    else if (p.Num.Length == 2)
                    {
                        tb[0] = "A000" + p.Num;
                    }
                    else if (p.Num.Length == 3)
                    {
                        tb[0] = "A00" + p.Num;
                    }
                    else if (p.Num.Length == 4)
                    {
                        tb[0] = "A0" + p.Num;
                    }
                    else if (p.Num.Length == 5)
                    {
                        tb[0] = "A" + p.Num;
                    }

                    tb[1] = Convert.ToString(p.AccuracyValue);
                    list3.Add(string.Join(_tab[0], tb));
                }
            }

            tempStr = tempStr + string.Join(_brk[0], list3.ToArray()) + _brk[0] + _brk[0];


            return tempStr;
        }

        //Formatting TempUnit /**/
        public static string FormatTempUnit(LConstantGensysCompact lc)
        {
            if (lc == null) return null;

            string tempStr = "@ Existing units ;" + _brk[0];

            foreach (object d in lc.Units.Values)
            {
                LUnit u = (LUnit)d;
                // Each entry is written as "@ 05 -> label;", with the code as two digits and the
                // label padded to 5 characters.
                tempStr = tempStr + String.Format("{0} {1:D2} -> {2};{3}", _cmt[0], u.Value, String.Format("{0, -5}", u.Label), _brk[0]);
            }

            return tempStr;
        }

        //Formatting AccuracyExport /**/
        public static string FormatTempAccu(LConstantGensysCompact lc)
        {
            if (lc == null) return null;

            string tempStr = "@ Existing accuracy ;" + _brk[0];

            foreach (object d in lc.Accuracies.Values)
            {
                LAccuracy a = (LAccuracy)d;
                tempStr = tempStr + string.Format("{0} {1} -> {2};{3}", _cmt[0], a.Value, a.Label, _brk[0]);
            }

            return tempStr;
        }

        //*****************************

        //*******************************
        /* Labels for each data        */
        //*******************************

        private enum TitleField
        {
            Parameter = 0,
            Text = 1,
            Label = 2,
            Units = 3
        }

        //Variables Cst used (Avoid to create too much instance)
        private static readonly string[] _brk = new string[] { "\r\n" };
        private static readonly string[] _tab = new string[] { "\t" };
        private static readonly string[] _spc = new string[] { "" };
        private static readonly string[] _cmt = new string[] { "@" };
        private static readonly string[] _equ = new string[] { "=" };
        private static readonly string[] _and = new string[] { "&" };
    }
}
