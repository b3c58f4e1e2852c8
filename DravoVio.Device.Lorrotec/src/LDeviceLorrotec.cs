/*
 * Implements one Lorrotec device for the host application. It owns the data, protocol, config,
 * setting, import/export, appearance and language objects and exposes them through LDeviceIF.
 * Connect opens the protocol link, checks the password code and the device's hardware type, and
 * then UI commands reach HandleCommand or SendCommand. SendCommand queues protocol transfers on
 * the thread pool and reports each outcome only through the Status and ColorStatus properties. The
 * hardware type set by ChangeHwType or ChangeHwTypeFromName fills the configuration and print page
 * lists, whose names are resolved by reflection to View types ending in "VW" that supply variable
 * names and print data. A polling thread started by StartScada reads a fixed variable list until
 * StopScada aborts it, and save_curve writes up to four recorded channels to a CSV file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using DravoVio.Device.Lorrotec.View;
using DravoVio.Device.Lorrotec.ViewModel;
using DravoVio.Widget.Printing;
using DravoVio.Util;
using System.Xml;

namespace DravoVio.Device.Lorrotec
{
    /// <summary>
    /// Define one product of Lorrotec module
    /// </summary>
    public class LDeviceLorrotec : LPropertyChanged, LDeviceIF
    {
        /// <summary>
        /// Constants
        /// </summary>
        public const string NAMESPACE = "DravoVio.Device.Lorrotec";
        /// <summary>
        /// Prefix for the embedded resource names loaded here: Resource.xaml, the language files
        /// and Lorrotec_Config.xml. The Namespace property returns NAMESPACE instead.
        /// </summary>
        public const string NAMESPACE_ORIG = "DravoVio.Device.Lorrotec";

        #region ENUM
        /// <summary>
        /// The position of each member is the productType number the constructor takes: 0 is
        /// standard, 1 is ILS and 2 is Plus.
        /// </summary>
        private enum Lorrotec2
        {
            STANDARD,
            ILS,
            PLUS
        }
        /// <summary>
        /// Operations that SendCommand runs on a thread-pool thread once the link is open.
        /// </summary>
        public enum DeviceCommand
        {
            GET_VARS,
            SET_VARS,
            GET_ALL,
            SAVE_FLASH,
            MODIF_VAR,
            GET_MODBUS,
            SET_MODBUS
        };
        #endregion ENUM

        #region Properties
        private bool _IsStandard = false;
        private bool _IsILS = false;
        private bool _IsPlus = false;
        public bool DoUpdate { get; set; }
        public bool IsStandard
        {
            get { return _IsStandard; }
            set { _IsStandard = value; OnPropertyChanged("IsStandard"); }
        }
        public bool IsILS
        {
            get { return _IsILS; }
            set { _IsILS = value; OnPropertyChanged("IsILS"); }
        }
        public bool IsPlus
        {
            get { return _IsPlus; }
            set { _IsPlus = value; OnPropertyChanged("IsPlus"); }
        }
        #endregion Properties

        #region Data variables
        internal LDataLorrotec _data;
        internal LProtocolLorrotec _protocol;
        internal LConfigLorrotec _config;
        internal LSettingLorrotec _setting;
        internal LImportExportLorrotec _importexport;
        internal LAppearanceLorrotec _appearance;
        internal LLang _lang;
        /// <summary>
        /// _thScada is the polling thread from StartScada. _isScadaRunning keeps its loop going,
        /// and the thread sets it back to false when the loop ends.
        /// </summary>
        private Thread _thScada;
        private bool _isScadaRunning;

        /// <summary>
        /// Number of recorded rows that save_curve writes from the tab_file arrays. The four flag
        /// setters below set it back to 0.
        /// </summary>
        public int max_value_var = 0;
        /// <summary>
        /// These flags choose which channels save_curve fills in. An inactive channel still gets
        /// its comma, so every CSV row keeps four columns.
        /// </summary>
        public bool is_active_1 = false;
        public bool is_active_2 = false;
        public bool is_active_3 = false;
        public bool is_active_4 = false;
        public string chaine_var1 { set; get; }
        public string chaine_var2 { get; set; }
        public string chaine_var3 { get; set; }
        public string chaine_var4 { get; set; }
        /// <summary>
        /// Writing any of these four flags resets max_value_var to 0. Setting a flag
        /// after recording therefore leaves save_curve with only the header row. Setting null
        /// throws, because the nullable is cast or unwrapped without a check.
        /// </summary>
        public bool? is_activ_1_bool
        {
            set { max_value_var = 0; is_active_1 = (Boolean)value; }
            get { return (bool?)is_active_1; }
        }
        public bool? is_activ_2_bool
        {
            set { max_value_var = 0; is_active_2 = value.Value; }
            get { return (bool?)is_active_2; }
        }
        public bool? is_activ_3_bool
        {
            set { max_value_var = 0; is_active_3 = value.Value; }
            get { return (bool?)is_active_3; }
        }
        public bool? is_activ_4_bool
        {
            set { max_value_var = 0; is_active_4 = value.Value; }
            get { return (bool?)is_active_4; }
        }
        /// <summary>
        /// Each array has ten thousand slots, the same number nb_points_graph caps at. save_curve
        /// reads only the tab_file arrays, and only at indices below max_value_var.
        /// </summary>
        public string[] tab_stock_var1 = new string[10000];
        public string[] tab_stock_var2 = new string[10000];
        public string[] tab_stock_var3 = new string[10000];
        public string[] tab_stock_var4 = new string[10000];
        public string[] tab_file_var1 = new string[10000];
        public string[] tab_file_var2 = new string[10000];
        public string[] tab_file_var3 = new string[10000];
        public string[] tab_file_var4 = new string[10000];
        public int nb_points_graph_int = 100;
        /// <summary>
        /// Text form of the point count. Convert.ToUInt16 throws on text that is not a number and
        /// on values outside 0..65535, and both fall back to 100. The result is then clamped to
        /// 10..10000. For example, "5" gives 10, "20000" gives 10000, and "-3" or "abc" gives 100.
        /// </summary>
        public string nb_points_graph
        { get { return nb_points_graph_int.ToString(); }
            set { 
                try {
                    nb_points_graph_int = Convert.ToUInt16(value);
                }
            catch (Exception){
                    nb_points_graph_int = 100;
                }
                if (nb_points_graph_int < 10)
                { nb_points_graph_int = 10; return;}
                if (nb_points_graph_int > 10000)
                { nb_points_graph_int = 10000; return;}
            }
        }
        public int max_graph_int = 100;
        /// <summary>
        /// Parsed as a 16-bit signed integer, so text outside -32768..32767 or text that is not a
        /// number resets it to 100. min_graph below follows the same rule with -100 as its
        /// fallback. Nothing here keeps max above min.
        /// </summary>
        public string max_graph { 
            get{return max_graph_int.ToString();}
            set{
            try
            {
                max_graph_int = Convert.ToInt16(value);
            }
            catch (Exception){
                max_graph_int = 100;
            }
                }
        }
        public int min_graph_int = -100;
        public string min_graph
        {
            get { return min_graph_int.ToString(); }
            set
            {
                try
                {
                    min_graph_int = Convert.ToInt16(value);
                }
                catch (Exception)
                {
                    min_graph_int = -100;
                }
            }
        }
        /// <summary>
        /// Midpoint by integer division, truncating toward zero: max 100 and min -100 give 0, and
        /// max 5 and min 0 give 2. The setter discards its value.
        /// </summary>
        public string moy_graph { get { return ((max_graph_int + min_graph_int) / 2).ToString(); } set{} }
        public double ratio1_double = 1.0;
        public string ratio1
        {
            get { return ratio1_double.ToString(); }
            set
            {
                try
                {
                    ratio1_double = Convert.ToDouble(value);
                }
                catch (Exception)
                {
                    ratio1_double = 1.0;
                }
            }
        }
        public double ratio2_double = 1.0;
        public string ratio2
        {
            get { return ratio2_double.ToString(); }
            set
            {
                try
                {
                    ratio2_double = Convert.ToDouble(value);
                }
                catch (Exception)
                {
                    ratio2_double = 1.0;
                }
            }
        }
        public double ratio3_double = 1.0;
        public string ratio3
        {
            get { return ratio3_double.ToString(); }
            set
            {
                try
                {
                    ratio3_double = Convert.ToDouble(value);
                }
                catch (Exception)
                {
                    ratio3_double = 1.0;
                }
            }
        }
        public double ratio4_double = 1.0;
        public string ratio4
        {
            get { return ratio4_double.ToString(); }
            set
            {
                try
                {
                    ratio4_double = Convert.ToDouble(value);
                }
                catch (Exception)
                {
                    ratio4_double = 1.0;
                }
            }
        }
        /// <summary>
        /// The path that the Save command reuses. It stays empty until a Save As dialog or a path
        /// passed to FileSave sets it.
        /// </summary>
        private string _fileSave = string.Empty;
        /// <summary>
        /// Expected hardware type. Connect rejects a device that reports any other value.
        /// </summary>
        private int _hwType = LConstantLorrotec.HW_TYPE_LORROTEC;
        private string _gDefaultName = string.Empty;
        /// <summary>
        /// Page names, each resolved by reflection to a View type with a VW suffix.
        /// ConfigurePageList refills both lists for each hardware type, and UploadAllConfig and
        /// printing walk them in order.
        /// </summary>
        public readonly List<string> _confPageList = new List<string>();
        public readonly List<string> _printPageList = new List<string>();
        #endregion Data variables

        #region Constructor - Destructor
        /// <summary>
        /// Builds every helper before anything uses them. The import/export and appearance objects
        /// receive this instance.
        /// </summary>
        public LDeviceLorrotec(int productType, string displayName)
        {
            ChangeProductTypeVar(productType);
            _data = new LDataLorrotec();
            _config = new LConfigLorrotec(displayName);
            _protocol = new LProtocolLorrotec();
            _setting = new LSettingLorrotec();
            _importexport = new LImportExportLorrotec(this);
            _appearance = new LAppearanceLorrotec(this);
            _lang = new LLang();
            // The config name comes from the first recent host, so RecentHosts must hold at least
            // one entry or First throws.
            _config.Name = _setting.RecentHosts.First();
        }
        ~LDeviceLorrotec()
        {
            // Ends the polling thread when the object is finalized, in case CloseDevice did not
            // run.
            StopScada();
        }
        #endregion Constructor - Destructor

        #region Methods
        private void InitProductTypeVars()
        {
            IsStandard = false;
            IsILS = false;
            IsPlus = false;
        }
        private void ChangeProductTypeVar(int productType)
        {
            // Clears all three flags first, so afterwards at most one is true. A number outside
            // 0..2 leaves all three false.
            InitProductTypeVars();
            switch (productType)
            {
                case (int)Lorrotec2.STANDARD:
                    IsStandard = true;
                    break;
                case (int)Lorrotec2.ILS:
                    IsILS = true;
                    break;
                case (int)Lorrotec2.PLUS:
                    IsPlus = true;
                    break;
            }
        }
        // implement LDeviceIF
        public LConfigIF Config
        {
            get { return _config; }
        }
        public LProtocolIF Protocol
        {
            get { return _protocol; }
        }
        public LDataIF Data
        {
            get { return _data; }
        }
        public LAppearanceIF Appearance
        {
            get { return _appearance; }
        }
        public LSettingIF Setting
        {
            get { return _setting; }
        }
        public LImportExportIF ImportExport
        {
            get { return _importexport; }
        }
        public LLang Lang
        {
            get { return _lang; }
        }

        public LLang SysLang { get; set; }

        public string Namespace
        {
            get
            {
                return NAMESPACE;
            }
        }
        public int HwType
        {
            get { return _hwType; }
            set { _hwType = value; }
        }
        /// <summary>
        /// Close the device for deleting
        /// </summary>
        public void CloseDevice()
        {
            // Polling stops before _protocol is cleared. Afterwards ConnStatus, SetStatus and most
            // other members would dereference null, so the instance is not used again.
            StopScada();
            _lang = null;
            _data = null;
            _protocol = null;
            _config = null;
            _setting = null;
            _appearance = null;
            _importexport = null;
        }
        /// <summary>
        /// Get resource of device
        /// </summary>
        /// <returns>Resource dictionary</returns>
        public ResourceDictionary GetResource()
        {
            // Reads the embedded Resource.xaml. Because of the as-cast, the result is null if the
            // loaded root is not a ResourceDictionary.
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream stream = assembly.GetManifestResourceStream(NAMESPACE_ORIG + ".Resource.xaml");
            return XamlReader.Load(stream) as ResourceDictionary;
        }
        /// <summary>
        /// Handle command invoked by UI
        /// </summary>
        /// <returns>True if command was handled, otherwise false</returns>
        public bool HandleCommand(string command, params object[] param)
        {
            // Returns true for every listed command, including SearchPrev, which does nothing
            // here. Unknown names return false.
            switch (command)
            {
                case "Save_curve":
                    save_curve();
                    break;
                case "UploadPageConfig":
                    {
                        // Both upload commands go ahead only on OK. The message reminds the user
                        // that uploaded values are not flashed until a separate flash command
                        // runs.
                        MessageBoxResult ret = MessageBox.Show(Application.Current.MainWindow, this._lang["After sending parameters to the module, press Flash it button to permanently save the new configuration (System -> File transfer -> Flash all parameters)"].Value, this._lang["Save configuration permanently"].Value, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                        if (ret == MessageBoxResult.OK)
                            UploadPageConfig(null);
                    }
                    break;
                case "UploadAllConfig":
                    {
                        MessageBoxResult ret = MessageBox.Show(Application.Current.MainWindow, this._lang["After sending parameters to the module, press Flash it button to permanently save the new configuration (System -> File transfer -> Flash all parameters)"].Value, this._lang["Save configuration permanently"].Value, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                        if (ret == MessageBoxResult.OK)
                            UploadAllConfig();
                    }
                    break;
                case "DownloadAllConfig":
                     DownloadAllConfig();
                    break;
                case "SearchNext":
                    // param[0] must be the search text. Calling with no arguments makes the index
                    // throw.
                    _appearance.SearchNext(param[0] as string);
                    break;
                case "SearchPrev":
                    break;
                case "Open":
                    FileOpen();
                    break;
                case "Save":
                    // _fileSave is empty until the first save, so Save then behaves like SaveAs
                    // and opens the dialog.
                    FileSave(_fileSave);
                    break;
                case "SaveAs":
                    FileSave("");
                    break;
                case "Print":
                    Print();
                    break;
                case "PrintPreview":
                    PrintPreview();
                    break;
                default:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Change language
        /// </summary>
        /// <param name="lang">Language code</param>
        public void ChangeLang(string lang)
        {
            // Strings are reloaded only when the code differs from the loaded one. A file next to
            // the executable wins, for example Lorrotec_fr.xml for "fr". If that file is missing
            // or fails to load, the embedded resource with the same name is used.
            if (lang != _lang.Lang)
            {
                _lang.Reset();
                string file = "Lorrotec_" + lang + ".xml";
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
                if (!File.Exists(path) || !_lang.Load(path))
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    _lang.Load(assembly.GetManifestResourceStream(NAMESPACE_ORIG + "." + file));
                }
                
            }
            // The data object's own language change runs even when the code is unchanged.
            _data.ChangeLang(lang);
        }
        /// <summary>
        /// Change level options
        /// </summary>
        /// <param name="levelOption"></param>
        public void ChangeLevelOptions(string levelOption)
        {
        }
        public void ChangeDoUpdate(bool val)
        {
        }
        /// <summary>
        /// Connect to device
        /// </summary>
        /// <param name="host">Host name or IP address</param>
        /// <param name="pass">Password</param>
        /// <returns>0 if success, otherwise -1</returns>
        public int Connect(string host, string pass)
        {
            // Steps run in a fixed order: open the link, send the password, read the hardware
            // type, then interpret the password code. Every failure after the link opens
            // disconnects before returning.
            SetStatus(this._lang["Connecting"].Value, COLOR_STATUS_NORMAL); 
            _protocol.Hostname = host;
            _protocol._udp.Port = Convert.ToInt32(_config.Port);
            if (_protocol.Connect() != 0)
            {
                SetStatus(this._lang["Connect failed"].Value,COLOR_STATUS_ERROR);
                return -1;
            }
            int code;
            int ret = _protocol.SendPassword(pass, out code);
            if (ret != 0)
            {
                SetStatus(this._lang["Could not send password"].Value, COLOR_STATUS_ERROR);
                Disconnect();
                return -1;
            }
            // A code of zero or below means the password was rejected, and the access level is
            // cleared.
            if (code <= 0)
            {
                _pwLevel = 0;
                Disconnect();
                SetStatus(this._lang["Password does not match"].Value, COLOR_STATUS_ERROR);
                return -1;
            }
            // Only the hardware-type variable is read. It lives in the shared data object, so the
            // device's answer overwrites its Value there.
            LVarLorrotec v = Data[LConstantLorrotec.VAR_HW_TYPE] as LVarLorrotec;
            List<LVarLorrotec> vars = new List<LVarLorrotec>() {v};
            ret = _protocol.GetParam(vars);
            if (ret != 0)
            {
                Disconnect();
                SetStatus(this._lang["Could not get hardware type"].Value, COLOR_STATUS_ERROR);
                return -1;
            }
            // On a hardware mismatch the method returns the device's own type number instead of
            // -1, after disconnecting. A type of 0 or below is no type to switch to, so it fails
            // with -1 rather than reading as success.
            if (Convert.ToInt32(v.Value) != _hwType)
            {
                Disconnect();
                SetStatus(this._lang["Hardware type does not match"].Value, COLOR_STATUS_ERROR);
                return Convert.ToInt32(v.Value) > 0 ? Convert.ToInt32(v.Value) : -1;
            }
            // Codes above 100 report an option change rather than a level. Above 200, the option
            // number is code % 200 and the option was enabled, so 203 gives option 3 enabled. From
            // 101 to 200, code % 100 was disabled, so 150 gives option 50. In this case _pwLevel
            // keeps its earlier value, yet the method still reports connected and returns 0.
            if (code > 100)
            {
                int stateCode;
                string format;
                if (code > 200)
                {
                    stateCode = code % 200;
                    format = "Option {0} enabled.";
                }
                else
                {
                    stateCode = code % 100;
                    format = "Option {0} disabled.";
                }
                SetStatus(string.Format(_lang[format].Value, stateCode) + " " + this._lang["Please reconnect and download device data"].Value, COLOR_STATUS_OK);
            }
            else
            {
                // Codes 1 to 100 are the password level.
                _pwLevel = code;
                SetStatus(string.Format(_lang["Connected. Password level: {0}"].Value, _pwLevel), COLOR_STATUS_OK);
            }
            // ConnStatus ignores the assigned value. The assignment only raises PropertyChanged,
            // so bindings reread IsConnected.
            ConnStatus = true;
            return 0;
        }
        /// <summary>
        /// Disconnect from device
        /// </summary>
        public void Disconnect()
        {
            // Raises the ConnStatus change after the link closes, so bindings see the new state.
            _protocol.Disconnect();
            ConnStatus = false;
        }
        /// <summary>
        /// Status message
        /// </summary>
        private string _status = string.Empty;
        public string Status
        {
            get { return _status; }
            set { _status = value; OnPropertyChanged("Status"); }
        }
        /// <summary>
        /// Status message color
        /// </summary>
        private string _colorStatus = COLOR_STATUS_OK;
        public string ColorStatus
        {
            get { return _colorStatus; }
            set { _colorStatus = value; OnPropertyChanged("ColorStatus"); }
        }
        /// <summary>
        /// Connection status
        /// </summary>
        public bool ConnStatus
        {
            // Always asks the protocol, so it follows the real link state rather than a stored
            // flag.
            get { return _protocol.IsConnected(); }
            set { OnPropertyChanged("ConnStatus"); }
        }
        /// <summary>
        /// Serial number
        /// </summary>
        private string _serialNum = string.Empty;
        public string SerialNum
        {
            get { return _serialNum; }
            set { _serialNum = value; OnPropertyChanged("SerialNum"); }
        }
        /// <summary>
        /// Software version
        /// </summary>
        private string _softVer = string.Empty;
        public string SoftVer
        {
            get { return _softVer; }
            set { _softVer = value; OnPropertyChanged("SoftVer"); }
        }
        /// <summary>
        /// Device type name
        /// </summary>
        public string GDefaultName
        {
            get { return _gDefaultName; }
            set { _gDefaultName = value; OnPropertyChanged("GDefaultName"); }
        }
        private int _pwLevel;
        public int PwLevel
        {
            // Read-only. Only Connect sets it: 0 on a rejected password, or the code when it is in
            // 1..100.
            get { return _pwLevel; }
        }
        /// <summary>
        /// Status colors
        /// </summary>
        public const string COLOR_STATUS_OK = "Blue";
        public const string COLOR_STATUS_ERROR = "Red";
        public const string COLOR_STATUS_NORMAL = "Black";

        /// <summary>
        /// Checks the link on the calling thread, then runs the transfer on a thread-pool thread
        /// and returns 0 at once. The real outcome reaches the user only through SetStatus, which
        /// then raises PropertyChanged from that worker thread.
        /// </summary>
        public int SendCommand(DeviceCommand cmd, params object[] param)
        {
            if (!_protocol.IsConnected())
            {
                SetStatus(this._lang["Device is not connected"].Value, COLOR_STATUS_ERROR);
                return -1;
            }
            ThreadPool.QueueUserWorkItem(p =>
            {
                int ret;
                switch (cmd)
                {
                    case DeviceCommand.GET_ALL:
                        SetStatus(this._lang["Downloading..."].Value, COLOR_STATUS_NORMAL);
                        // param[0] is the list of variable names. GET_ALL reads the serial number
                        // and software version before the variables.
                        if ((ret = GetAllData(param[0] as List<string>)) != 0)
                            SetStatus(this._lang["Download failed"].Value, COLOR_STATUS_ERROR);
                        else
                            SetStatus(this._lang["Download succeed"].Value, COLOR_STATUS_OK);
                        break;
                    case DeviceCommand.GET_VARS:
                        SetStatus(this._lang["Downloading..."].Value, COLOR_STATUS_NORMAL);
                        ret = _protocol.GetParam(GetListVar(param[0] as List<string>));
                        if (ret != 0)
                            SetStatus(this._lang["Download failed"].Value, COLOR_STATUS_ERROR);
                        else
                            SetStatus(this._lang["Download succeed"].Value, COLOR_STATUS_OK);
                        break;
                    case DeviceCommand.SET_VARS:
                        SetStatus(this._lang["Uploading..."].Value, COLOR_STATUS_NORMAL);
                        ret = _protocol.SetParam(GetListVar(param[0] as List<string>));
                        if (ret != 0)
                            SetStatus(this._lang["Upload failed"].Value, COLOR_STATUS_ERROR);
                        else
                            SetStatus(this._lang["Upload succeed"].Value, COLOR_STATUS_OK);
                        break;
                    case DeviceCommand.SAVE_FLASH:
                        SetStatus(this._lang["Uploading..."].Value, COLOR_STATUS_NORMAL);
                        // Success depends only on the device's code: just 1 counts as saved,
                        // whatever ret holds.
                        int code; ret =_protocol.SendSaveFlash(out code);
                        if (code == 1)
                            SetStatus(this._lang["Save flash succeed"].Value, COLOR_STATUS_OK);
                        else
                            SetStatus(this._lang["Save flash failed"].Value, COLOR_STATUS_ERROR);
                        break;
                    case DeviceCommand.MODIF_VAR:
                        SetStatus(this._lang["Uploading..."].Value, COLOR_STATUS_NORMAL);
                        // param[1] must be a boxed int. A value of 0 only writes the value, and a
                        // positive number also writes its Modbus setting.
                        if ((ret = ModifParam(param[0] as string, (int)param[1])) != 0)
                            SetStatus(this._lang["Upload failed"].Value, COLOR_STATUS_ERROR);
                        else
                            SetStatus(this._lang["Upload succeed"].Value, COLOR_STATUS_OK);
                        break;
                    case DeviceCommand.GET_MODBUS:
                        SetStatus(this._lang["Downloading..."].Value, COLOR_STATUS_NORMAL);
                        // Passing -1 makes ModifParam read the Modbus setting instead of writing
                        // anything.
                        if ((ret = ModifParam(param[0] as string, -1)) != 0)
                            SetStatus(this._lang["Download failed"].Value, COLOR_STATUS_ERROR);
                        else
                            SetStatus(this._lang["Download succeed"].Value, COLOR_STATUS_OK);
                        break;
                }
            });
            return 0;
        }
        /// <summary>
        /// Ends any earlier polling thread, then resolves the names once, so variables added to the
        /// data later are not polled until the next call.
        /// </summary>
        public void StartScada(List<string> varNames)
        {
            StopScada();
            _isScadaRunning=true;
            List<LVarLorrotec> vars = GetListVar(varNames);
            _thScada = new Thread(() => {
                try
                {
                    // The null check lets the loop end once CloseDevice clears _protocol. While
                    // disconnected, the loop keeps sleeping and polls again once IsConnected
                    // returns true.
                    while (_isScadaRunning && _protocol!=null)
                    {
                        if (_protocol.IsConnected())
                            _protocol.GetParam(vars);
                        Thread.Sleep(LConstantLorrotec.SCADA_INTERVAL); //thread sleep to decrease network load
                    }
                } catch {}
                _isScadaRunning=false;
            });
            _thScada.Start();
        }
        public void StopScada()
        {
            // Only a live thread is aborted. The running flag is not cleared here.
            if(_thScada!=null && _thScada.IsAlive) {
                try {
                    _thScada.Abort();
                } catch {}
                _thScada = null;
            }
        }
        /// <summary>
        /// Download txt file from device to PC
        /// </summary>
        public void DownloadTxtParam()
        {
            // The transfer uses HTTP to the protocol host on the configured HTTP port, not the
            // protocol link, but the link must still be open.
            if (!_protocol.IsConnected())
            {
                SetStatus(this._lang["Device is not connected"].Value, COLOR_STATUS_ERROR);
                return;
            }
            LFileLorrotec f = new LFileLorrotec(this);
            f.Download(string.Format("http://{0}:{1}/{2}", _protocol.Hostname, _config.HTTPPort, LConstantLorrotec.URL_DOWNLOAD_PARAM));
        }

        /// <summary>
        /// Upload txt file to device
        /// </summary>
        /// <param name="filePath">Txt file path to upload</param>
        public void UploadTxtParam(string filePath)
        {
            if (!_protocol.IsConnected())
            {
                SetStatus(this._lang["Device is not connected"].Value, COLOR_STATUS_ERROR);
                return;
            }
            // Shows the same flash reminder as the upload commands and stops on anything but OK.
            MessageBoxResult ret = MessageBox.Show(Application.Current.MainWindow, this._lang["After sending parameters to the module, press Flash it button to permanently save the new configuration (System -> File transfer -> Flash all parameters)"].Value, this._lang["Save configuration permanently"].Value, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
            if (ret != MessageBoxResult.OK)
                return;
            LFileLorrotec f = new LFileLorrotec(this);
            f.Upload(string.Format("http://{0}:{1}/{2}", _protocol.Hostname, _config.HTTPPort, LConstantLorrotec.URL_UPLOAD_PARAM), filePath);
        }
        /// <summary>
        /// Change hardware type by name
        /// </summary>
        /// <param name="hwTypeName">Harware type name</param>
        public void ChangeHwTypeFromName(string hwTypeName)
        {
            // Unlike ChangeHwType, this does not reload the appearance.
            _hwType = LConstantLorrotec.GetProductHwType(hwTypeName);
            _data[LConstantLorrotec.VAR_HW_TYPE].Value = _hwType;
            ConfigurePageList(_hwType);
        }
        /// <summary>
        /// Change hardware type by number
        /// </summary>
        /// <param name="hwType"></param>
        public void ChangeHwType(int hwType)
        {
            _hwType = hwType;
            _data[LConstantLorrotec.VAR_HW_TYPE].Value = hwType;
            ConfigurePageList(hwType);
            if (_appearance != null)
                _appearance.Reload();
        }
        private void ConfigurePageList(int hwType)
        {
            // The product name updates for any number, but the page lists change only for the
            // three known types. Any other value keeps the previous lists.
            GDefaultName = LConstantLorrotec.GetProductName(hwType);
            switch (hwType)
            {
                case LConstantLorrotec.HW_TYPE_LORROTEC_ILS:
                    // ILS relabels V00004 and presets V11033, V11035 and V11045 in the shared data
                    // before listing its own pages. A later switch to another type does not undo
                    // these edits.
                    LVarLorrotec v = Data["V00004"] as LVarLorrotec;
                    v.Label = "LS Gain";
                    v.Display =  v.Label;
                    Data["V11033"].Value = 20;
                    Data["V11035"].Value = 0;
                    Data["V11045"].Value = 0;
                    _confPageList.Clear();
                    _confPageList.Add("ElectricalSettingsILS");
                    _confPageList.Add("ControlLoopsILS");
                    _printPageList.Clear();
                    _printPageList.Add("ElectricalSettingsILS");
                    _printPageList.Add("ControlLoopsILS");
                    break;
                // Plus adds a SerialComm page to the two standard pages, in both lists.
                case LConstantLorrotec.HW_TYPE_LORROTEC_PLUS:
                    _confPageList.Clear();
                    _confPageList.Add("ElectricalSettings");
                    _confPageList.Add("ControlLoops");
                    _confPageList.Add("SerialComm");
                    _printPageList.Clear();
                    _printPageList.Add("ElectricalSettings");
                    _printPageList.Add("ControlLoops");
                    _printPageList.Add("SerialComm");
                    break;
                case LConstantLorrotec.HW_TYPE_LORROTEC:
                    _confPageList.Clear();
                    _confPageList.Add("ElectricalSettings");
                    _confPageList.Add("ControlLoops");
                    _printPageList.Clear();
                    _printPageList.Add("ElectricalSettings");
                    _printPageList.Add("ControlLoops");
                    break;
            }
        }

        internal void SetStatus(string status, string color)
        {
            // While connected, the status gets a host prefix, giving "host : Uploading...". An
            // empty color falls back to black.
            if (_protocol.IsConnected())
                Status = _protocol.Hostname + " : " + status;
            else
                Status = status;
            ColorStatus = color.Length > 0 ? color : COLOR_STATUS_NORMAL;
        }
        private void UploadPageConfig(string page)
        {
            // With no page given, the current path of the config or system workspace is used. Any
            // other workspace sends nothing.
            if (page == null)
            {
                DeviceVM deviceVM = _appearance.MainWorkspace as DeviceVM;
                if (deviceVM.CurWorkspace == deviceVM.DeviceConfig)
                    page = deviceVM.DeviceConfig.CurPath;
                else if (deviceVM.CurWorkspace == deviceVM.DeviceSystem)
                    page = deviceVM.DeviceSystem.CurPath;
                else
                    return;
            }
            // Nothing is sent when the view has no PageVars list or the list is empty.
            List<string> varNames = LDeviceLorrotec.GetPageVars(page);
            if (varNames != null && varNames.Count > 0)
                SendCommand(LDeviceLorrotec.DeviceCommand.SET_VARS, varNames);
        }
        private void UploadAllConfig()
        {
            List<string> varNames = new List<string>();
            List<string> names;
            // Pages without variables are skipped. The combined list may repeat names, which
            // GetListVar drops, and it is sent even when empty.
            foreach (string page in _confPageList)
            {
                names = LDeviceLorrotec.GetPageVars(page);
                if (names != null && names.Count > 0)
                    varNames.AddRange(names);
            }
            SendCommand(LDeviceLorrotec.DeviceCommand.SET_VARS, varNames);
        }
        private void DownloadAllConfig()
        {
            List<string> names = new List<string>();
            string name;
            // Three fixed variable-number ranges with exclusive upper bounds give 223 + 254 + 235
            // = 712 names. Names the data does not hold are dropped later by GetListVar.
            for (int i = 1006; i < 1229; i++)
            {
                name = LVarLorrotec.GetVarName(i);
                names.Add(name);
            }
            for (int i = 11000; i < 11254; i++)
            {
                name = LVarLorrotec.GetVarName(i);
                names.Add(name);
            }
            for (int i = 21000; i < 21235; i++)
            {
                name = LVarLorrotec.GetVarName(i);
                names.Add(name);
            }
            SendCommand(LDeviceLorrotec.DeviceCommand.GET_ALL, names);
        }
        /// <summary>
        /// Save current cuves in CSV file
        /// </summary>
        private void save_curve()
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            // The status is set before the dialog opens. A cancelled dialog reports Download
            // failed.
            SetStatus(Lang["Downloading"].Value + "...", COLOR_STATUS_OK);
            dlg.Filter = string.Format("{0} (*.csv)|*.csv|{1} (*.*)|*.*",  _lang["Parameter files"].Value, _lang["All files"].Value);
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;
            dlg.Title = SysLang["Save as"].Value;
            bool? result = dlg.ShowDialog();
            if (result.GetValueOrDefault() && result.HasValue)
            {
                // Sets en-US for the conversions that follow. The setting stays on this thread
                // after the method returns and also affects the ratio setters.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);
                string name_var1, name_var2, name_var3, name_var4, stock;
                // O00001 to O00004 hold the variable numbers of the four channels. For example,
                // 11033 becomes "V11033", and that variable's label heads the column.
                name_var1 = "V" + Convert.ToUInt16(Data["O00001"].Value).ToString("D5");
                name_var2 = "V" + Convert.ToUInt16(Data["O00002"].Value).ToString("D5");
                name_var3 = "V" + Convert.ToUInt16(Data["O00003"].Value).ToString("D5");
                name_var4 = "V" + Convert.ToUInt16(Data["O00004"].Value).ToString("D5");
                // The header has label(name) for each channel, a trailing comma and CRLF.
                stock = Data[name_var1].Label + "(" + name_var1 + ")," + Data[name_var2].Label + "(" + name_var2 + ")," + Data[name_var3].Label + "(" + name_var3 + ")," + Data[name_var4].Label + "(" + name_var4 + "),\r\n";
                // Writes one row per recorded sample, up to max_value_var, from the tab_file
                // arrays. An inactive channel leaves an empty field, so a row with only channel 2
                // active reads ",x,,,".
                for (int i=0; i < max_value_var; i++)
                {
                    if (is_active_1) stock += tab_file_var1[i];
                    stock += ",";
                    if (is_active_2) stock += tab_file_var2[i];
                    stock += ",";
                    if (is_active_3) stock += tab_file_var3[i];
                    stock += ",";
                    if (is_active_4) stock += tab_file_var4[i];
                    stock += ",\r\n";
                }

                // Export2 writes the whole text to the chosen file, and 0 means success.
                int status = _importexport.Export2(stock, dlg.FileName);

                if (status == 0)
                    SetStatus(Lang["Download succeeded"].Value, COLOR_STATUS_OK);
                else
                    SetStatus(Lang["Download failed"].Value, COLOR_STATUS_ERROR);
            }
            else
                SetStatus(Lang["Download failed"].Value, COLOR_STATUS_ERROR);
        }
        private void FileOpen()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = string.Format("{0} (*.txt)|*.txt|{1} (*.*)|*.*", _lang["Text files"].Value, _lang["All files"].Value);
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;
            dlg.CheckPathExists = true;
            dlg.CheckFileExists = true;
            dlg.Title = SysLang["Open"].Value;

            int ret;
            bool? result = dlg.ShowDialog(Application.Current.MainWindow);
            // The checks pass only on OK. Cancel returns without changing the status.
            if (!result.GetValueOrDefault() || !result.HasValue)
                return;

            // A negative result means the file could not be read, a positive one is the line where
            // parsing failed, and 0 is success.
            ret = _importexport.LoadTxtParam(dlg.FileName);
            if (ret < 0)
                SetStatus(_lang["Load file failed"].Value, COLOR_STATUS_ERROR);
            else if (ret > 0)
                SetStatus(string.Format(_lang["Load file failed at line {0}"].Value, ret),COLOR_STATUS_ERROR);
            else
                SetStatus(_lang["Load file succeed"].Value, COLOR_STATUS_OK);
        }
        private void FileSave(string path)
        {
            // An empty path opens Save As, preset to the configuration name. Cancelling leaves
            // _fileSave unchanged.
            if (path.Length == 0)
            {
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.Filter = string.Format("{0} (*.txt)|*.txt|{1} (*.*)|*.*", _lang["Text files"].Value, _lang["All files"].Value);
                dlg.FilterIndex = 1;
                dlg.RestoreDirectory = true;
                dlg.AddExtension = true;
                dlg.Title = SysLang["Save as"].Value;
                dlg.FileName = _config.Name;
                bool? result = dlg.ShowDialog(Application.Current.MainWindow);
                if (!result.GetValueOrDefault() || !result.HasValue)
                    return;
                // The chosen path is remembered, so the next Save writes there without asking.
                _fileSave = dlg.FileName;
            }
            else
                _fileSave = path;
            if (_importexport.SaveTxtParam(_fileSave) == 0)
                SetStatus(string.Format(_lang["File saved: {0}"].Value, _fileSave),COLOR_STATUS_OK);
            else
                SetStatus(_lang["Save file failed"].Value,COLOR_STATUS_ERROR);
        }
        /// <summary>
        /// Keeps the first-seen order and drops names the data lacks, as well as variables already
        /// listed.
        /// </summary>
        private List<LVarLorrotec> GetListVar(List<string> varNames)
        {
            List<LVarLorrotec> vars = new List<LVarLorrotec>();
            LVarLorrotec var;
            foreach (string name in varNames) {
                var = Data[name] as LVarLorrotec;
                if (var != null && !vars.Contains(var))
                    vars.Add(var);
            }
            return vars;
        }
        private int ModifParam(string varName, int setModbus)
        {
            LVarLorrotec var = Data[varName] as LVarLorrotec;
            if(var == null)
                return -1;
            // A setModbus below 0 only reads the Modbus setting, 0 writes just the value, and
            // above 0 writes the value and then, only if that worked, the Modbus setting.
            if (setModbus < 0)
                return _protocol.GetModbus(var);
            int ret = _protocol.SetParam(new List<LVarLorrotec>() { var });
            if (ret == 0 && setModbus > 0)
                return _protocol.SetModbus(var);
            return ret;
        }
        private int GetAllData(List<string> varNames)
        {
            string serNum, softVer;
            // Reads the serial number, then the software version. A failure of either returns -1
            // and leaves the later properties untouched. After that, the variable read's own code
            // is returned, and no names means 0.
            int ret = _protocol.GetSerialNumber(out serNum);
            if (ret != 0)
                return -1;
            SerialNum = serNum;
            ret = _protocol.GetSoftVersion(out softVer);
            if (ret != 0)
                return -1;
            SoftVer = softVer;
            if (varNames != null && varNames.Count > 0)
                return _protocol.GetParam(GetListVar(varNames));
            return 0;
        }
        private void GetPrintData(LDataTable data, string view)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Views are found by naming convention, so ControlLoops resolves to
            // View.ControlLoopsVW. A missing type or missing static GetPrintData method is skipped
            // silently.
            Type vw = assembly.GetType("DravoVio.Device.Lorrotec.View." + view + "VW");
            if (vw != null)
            {
                MethodInfo info = vw.GetMethod("GetPrintData", BindingFlags.Public | BindingFlags.Static);
                if (info != null)
                    info.Invoke(null, new object[] { this, data });
            }
        }
        private void GetPrintData(LDataTable data)
        {
            foreach (string view in _printPageList)
            {
                GetPrintData(data, view);
                // A spacer follows each page's block in the table.
                data.AddSpace();
            }
        }
        private void PrintPreview()
        {
            // Page size comes from a PrintDialog's default printable area, and the dialog is not
            // shown.
            LDataTable data = new LDataTable();
            GetPrintData(data);
            PrintDialog printDlg = new PrintDialog();
            LDataPaginator paginator = new LDataPaginator(data, new Size(printDlg.PrintableAreaWidth, printDlg.PrintableAreaHeight));

            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (Package package = Package.Open(memoryStream, FileMode.Create, FileAccess.ReadWrite))
                {
                    // The paginated output is written into an in-memory XPS package. The package
                    // is registered in PackageStore under this URI so the XpsDocument can resolve
                    // it, and removed once the modal preview closes.
                    Uri docUri = new Uri("memorystream://gscadaprint.xps");
                    PackageStore.AddPackage(docUri, package);
                    using (XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Normal, "memorystream://gscadaprint.xps"))
                    {
                        XpsDocumentWriter xpsWriter = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
                        xpsWriter.Write(paginator);
                        FixedDocumentSequence fds = xpsDoc.GetFixedDocumentSequence();
                        LPrintPreview preview = new LPrintPreview(fds) { Title = SysLang["Print Preview"].Value, Owner = System.Windows.Application.Current.MainWindow };
                        preview.ShowDialog();
                        PackageStore.RemovePackage(docUri);
                    }
                }
            }
        }
        private void Print()
        {
            PrintDialog printDlg = new PrintDialog();
            // Data is gathered only after the dialog returns OK, and the chosen printer's
            // printable area sizes the pages. A chosen page range reaches the paginator only when
            // UserPages is selected.
            printDlg.UserPageRangeEnabled = true;
            bool? ret = printDlg.ShowDialog();
            if (!ret.GetValueOrDefault() || !ret.HasValue)
                return;
            LDataTable data = new LDataTable();
            GetPrintData(data);
            LDataPaginator paginator = new LDataPaginator(data, new Size(printDlg.PrintableAreaWidth, printDlg.PrintableAreaHeight));
            if (printDlg.PageRangeSelection == PageRangeSelection.UserPages)
                paginator.PageRange = printDlg.PageRange;
            // The configuration name serves as the print job description.
            printDlg.PrintDocument(paginator, _config.Name);
        }
        public static List<string> GetPageVars(string view)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Reads the static PageVars property of the matching view type, and returns null when
            // the type or property is absent. The cast throws if the property holds another type.
            Type vw = assembly.GetType("DravoVio.Device.Lorrotec.View." + view + "VW");
            if (vw != null)
            {
                PropertyInfo info = vw.GetProperty("PageVars");
                if (info != null)
                    return (List<string>)info.GetValue(null, null);
            }
            return null;
        }
        public static LViewAS GetViewInstance(string name)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            Type type = assembly.GetType("DravoVio.Device.Lorrotec.View." + name + "VW");
            LViewLorrotec view=null;
            // A missing type, or one that is not an LViewLorrotec, yields null instead of an
            // exception.
            try {
                view = Activator.CreateInstance(type) as LViewLorrotec;
            } catch (Exception){}
            return view;
        }
        public XmlDocument GetConfData()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Parses the embedded Lorrotec_Config.xml anew on each call, so every caller gets its
            // own document.
            Stream stream = assembly.GetManifestResourceStream(NAMESPACE_ORIG + ".Lorrotec_Config.xml");
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            stream.Close();
            return doc;
        }
        #endregion Methods
    }
}
