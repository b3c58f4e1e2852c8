/*
 * Connects one Lorrotec 2 product (SYNCHRO, ILS or PMS, chosen by the constructor's index) to the
 * Scada host. It builds the data, protocol, config, appearance and import-export objects, and
 * answers the host's commands, page requests and printing. A connection opens Modbus/TCP, sends
 * the password to get a level, reads the serial number and version, then starts a 2-second
 * watchdog timer. DownloadData and UploadData each run a background thread that stops the
 * watchdog, takes the _blocDevice flag under _blocLock, does the transfer (with _lorrotecProcess
 * marked around the value, configuration and file calls), then frees the flag and restarts the
 * watchdog. File transfers also show a modal ProgressBarVW, which closes once that flag drops; the
 * language and settings objects are static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xml;

using DravoVio.Util;
using DravoVio.Util.File;
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Device.Lorrotec2V1.ViewModel;
using DravoVio.Device.Lorrotec2V1.View;

namespace DravoVio.Device.Lorrotec2V1
{
    // La classe principale LDeviceLorrotec2 est la seule classe qui implemente LDeviceIF : elle
    // renferme les références des objets représentants les données, le protocole, l'aperçu, la
    // config et les import-export, ainsi que les propriétés liées à l'interface graphique.
    public class LDeviceLorrotec2 : LPropertyChanged, LDeviceIF
    {
        /// <summary>
        /// Prefix of the embedded resource names (Lorrotec2_Config_en.xml, Resource.xaml,
        /// Lorrotec2_&lt;lang&gt;.xml) and of the View type names looked up by reflection; the
        /// virtual Namespace property does not change any of these lookups.
        /// </summary>
        public const string NAMESPACE = "DravoVio.Device.Lorrotec2V1";

        // Define Device status
        public enum DeviceProcess
        {
            /// <summary>
            /// Free means no protocol call is running; Download and Upload are set just before a
            /// protocol call and put back to Free right after it. No method in this class sets
            /// Busy.
            /// </summary>
            Free,
            Busy,
            Upload,
            Download
        }

        /// <summary>
        /// The three product flags are set together by ChangeProductTypeVar: at most one is true,
        /// and all three stay false for an index other than 10, 11 or 12.
        /// </summary>
        private bool _IsSynchro = false;
        public bool IsSynchro
        {
            get { return _IsSynchro; }
            set
            {
                _IsSynchro = value;
                OnPropertyChanged("IsSynchro");
            }
        }

        private bool _IsILS = false;
        public bool IsILS
        {
            get { return _IsILS; }
            set
            {
                _IsILS = value;
                OnPropertyChanged("IsILS");
            }
        }

        private bool _IsPMS = false;
        public bool IsPMS
        {
            get { return _IsPMS; }
            set
            {
                _IsPMS = value;
                OnPropertyChanged("IsPMS");
            }
        }

        ///////////////////////////////////////////////////////////
        // Attributs
        ///////////////////////////////////////////////////////////
        private const double timerGroupeMarcheInterval = 2000;
        /// <summary>
        /// The logger timer is one-shot: OnLoggerTimedEvent re-arms it after each read, so the gap
        /// between lines is 100 ms plus the time of the read and write.
        /// </summary>
        private const double LoggerTimerInterval = 100;

        // Oscilloscope : variables des quatre courbes, tenues par le device pour OscilloVW
        public int max_value_var = 0;
        public bool is_active_1 = false;
        public bool is_active_2 = false;
        public bool is_active_3 = false;
        public bool is_active_4 = false;

        public string[] tab_stock_var1 = new string[10000];
        public string[] tab_stock_var2 = new string[10000];
        public string[] tab_stock_var3 = new string[10000];
        public string[] tab_stock_var4 = new string[10000];
        public string chaine_var1 { get; set; }
        public string chaine_var2 { get; set; }
        public string chaine_var3 { get; set; }
        public string chaine_var4 { get; set; }
        /// <summary>
        /// SaveCurveFile writes from the tab_file arrays, never more than their 10000 entries,
        /// whatever nb_points_graph_int holds.
        /// </summary>
        public string[] tab_file_var1 = new string[10000];
        public string[] tab_file_var2 = new string[10000];
        public string[] tab_file_var3 = new string[10000];
        public string[] tab_file_var4 = new string[10000];

        public int nb_points_graph_int = 100;
        public int max_graph_int = 100;
        public int min_graph_int = -100;
        public double ratio1_double = 1;
        public double ratio2_double = 1;
        public double ratio3_double = 1;
        public double ratio4_double = 1;

        private string _max_graph = "100";
        public string max_graph
        {
            get { return _max_graph; }
            set
            {
                _max_graph = value;
                OnPropertyChanged("max_graph");
            }
        }

        private string _min_graph = "-100";
        public string min_graph
        {
            get { return _min_graph; }
            set
            {
                _min_graph = value;
                OnPropertyChanged("min_graph");
            }
        }

        private string _moy_graph = "0";
        public string moy_graph
        {
            get { return _moy_graph; }
            set
            {
                _moy_graph = value;
                OnPropertyChanged("moy_graph");
            }
        }

        /// <summary>
        /// True only while ConnectDevice opens the link and authenticates; HandleCommand and
        /// ConnectDevice ignore new connection requests while it is set.
        /// </summary>
        private bool _ConnectionInProgress = false;
        /// <summary>
        /// True while a transfer thread owns the device. Threads set it under _blocLock and clear
        /// it when done; CloseConnection also clears it. ProgressBarVW reads bloc_device to know
        /// when a transfer has finished, and DownloadDataCurrentValues skips its read while it is
        /// true.
        /// </summary>
        private bool _blocDevice = false;
        private readonly object _blocLock = new object();
        public bool bloc_device
        {
            get { return _blocDevice; }
        }

        /// <summary>
        /// Static, so every device instance shares one language table, and ChangeLang on any of
        /// them changes it for all.
        /// </summary>
        public static LLang _lang;

        /// <summary>
        /// The latest read thread started by DownloadData; CloseConnection aborts it. UploadData's
        /// threads are not kept here.
        /// </summary>
        Thread thScan;

        /// <summary>
        /// Set by the transfer threads for ALL, HTTP, FILE and WRITECONFIG only; FileTransferEnable
        /// goes false while it is set.
        /// </summary>
        private bool _TransferInProgress;

        /// <summary>
        /// Watchdog timer; it is created once in the constructor and only enabled and disabled
        /// after that.
        /// </summary>
        System.Timers.Timer timerGroupeMarche;
        System.Timers.Timer LoggerTimer;
        /// <summary>
        /// Opened by CreateFileScadaLogger; WriteLoggerLine and StopLoggerTimer use it under
        /// lock(this), and a null stream means no logging.
        /// </summary>
        FileStream LoggerFileStream;

        /// <summary>
        /// Each flag keeps the result of the latest attempt: DownloadDataConfigAll sets
        /// IsDownloadFailed, and UploadDataFile sets IsUploadFailed.
        /// </summary>
        public bool IsDownloadFailed = false;
        public bool IsUploadFailed = false;

        public LDataIF Data
        {
            get { return _data; }
        }
        public LProtocolIF Protocol
        {
            get { return _protocol; }
        }
        public LAppearanceIF Appearance
        {
            get { return _appearance; }
        }
        public LConfigIF Config
        {
            get { return _config; }
        }
        public LSettingIF Setting
        {
            get { return _setting; }
        }
        public LImportExportIF ImportExport
        {
            get { return _importExport; }
        }

        public bool DoUpdate { get; set; }

        /// <summary>
        /// Confirm uses SysLang for its texts when it is set, else the device's own Lang.
        /// </summary>
        public LLang SysLang { get; set; }
        public LLang Lang { get { return _lang; } }

        /// <summary>
        /// Language of the data labels, passed to the display updates; it stays "en" until
        /// ChangeLang runs.
        /// </summary>
        private string _dataLang = "en";

        ///////////////////////////////////////////////////////////
        // Objets
        ///////////////////////////////////////////////////////////
        private LDataLorrotec2 _data;
        private LProtocolLorrotec2 _protocol;
        private LAppearanceLorrotec2 _appearance;
        private LConfigLorrotec2 _config;
        /// <summary>
        /// Static: the first device constructed loads the settings, later ones reuse them, and
        /// every CloseDevice saves them.
        /// </summary>
        private static LSettingLorrotec2 _setting;
        private LImportExportLorrotec2 _importExport;

        private int _level = -1;
        /// <summary>
        /// Guard checked before each value, configuration and file protocol call. A call that finds
        /// it not Free gives up instead of waiting.
        /// </summary>
        public DeviceProcess _lorrotecProcess { get; set; }

        // A variant module's device (Lorrotec2V2) gives its own.
        public virtual string Namespace
        {
            get { return NAMESPACE; }
        }

        /// <summary>
        /// Password level given by the device: 0 connected without editing, 1 editing, 2 advanced;
        /// -1 not authenticated.
        /// </summary>
        public int Level
        {
            // Each set derives ConnectedStatusWithPassword: Level 0 or -1 gives false, so
            // FileTransferEnable is false and uploads are refused; 1 or 2 gives true.
            get { return _level; }
            set
            {
                _level = value;
                ConnectedStatusWithPassword = (_level == 1 || _level == 2);
                OnPropertyChanged("Level");
                OnPropertyChanged("FileTransferEnable");
            }
        }

        /// <summary>
        /// Set to Level == 2 at login, by ChangeLevelOptions while not logged in, and back to
        /// OfflineLevel by CloseConnection.
        /// </summary>
        bool _LevelAdvanced = false;
        public bool LevelAdvanced
        {
            get { return _LevelAdvanced; }
            set
            {
                _LevelAdvanced = value;
                OnPropertyChanged("LevelAdvanced");
            }
        }

        /// <summary>
        /// Remembers the offline choice from ChangeLevelOptions, so that CloseConnection can put
        /// LevelAdvanced back to it after a session.
        /// </summary>
        bool _OfflineLevel = false;
        public bool OfflineLevel
        {
            get { return _OfflineLevel; }
            set
            {
                _OfflineLevel = value;
                OnPropertyChanged("OfflineLevel");
            }
        }

        private string _status;
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Colour name paired with Status: "Black" from SetStatus, "Green" from SetStatusSuc, "Red"
        /// from SetStatusErr.
        /// </summary>
        private string _colorStatus;
        public string ColorStatus
        {
            get { return _colorStatus; }
            set
            {
                _colorStatus = value;
                OnPropertyChanged("ColorStatus");
            }
        }

        /// <summary>
        /// Becomes true only at the end of a successful Authentification, after the identity was
        /// read; ConnectDevice and CloseConnection set it false.
        /// </summary>
        private bool _connState = false;
        public bool ConnState
        {
            get { return _connState; }
            set
            {
                _connState = value;
                OnPropertyChanged("ConnState");
            }
        }

        /// <summary>
        /// The command states are refreshed before the notification, so buttons follow the login
        /// level at once.
        /// </summary>
        private bool _connectedStatusWithPassword;
        public bool ConnectedStatusWithPassword
        {
            get { return _connectedStatusWithPassword; }
            set
            {
                _connectedStatusWithPassword = value;
                MAJInvalidateRequerySuggested();
                OnPropertyChanged("ConnectedStatusWithPassword");
            }
        }

        /// <summary>
        /// Only FileTransferEnable is notified, since that is the value derived from this flag.
        /// </summary>
        public bool TransferInProgress
        {
            get { return _TransferInProgress; }
            set
            {
                _TransferInProgress = value;
                MAJInvalidateRequerySuggested();
                OnPropertyChanged("FileTransferEnable");
            }
        }

        /// <summary>
        /// File transfer requires a password level of 1 or more and no transfer already running.
        /// </summary>
        public bool FileTransferEnable
        {
            get { return ConnectedStatusWithPassword && !TransferInProgress; }
        }

        private string _serialNumber;
        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                _serialNumber = value;
                OnPropertyChanged("SerialNumber");
            }
        }

        private string _typeProduct;
        public string TypeProduct
        {
            get { return _typeProduct; }
            set
            {
                _typeProduct = value;
                OnPropertyChanged("TypeProduct");
            }
        }

        private string _typeProductName;
        public string TypeProductName
        {
            get { return _typeProductName; }
            set
            {
                _typeProductName = value;
                OnPropertyChanged("TypeProductName");
            }
        }

        private string _softVersion;
        public string SoftVersion
        {
            get { return _softVersion; }
            set
            {
                _softVersion = value;
                OnPropertyChanged("SoftVersion");
            }
        }

        private short _shortCircuitCurveType;
        public short ShortCircuitCurveType
        {
            get { return _shortCircuitCurveType; }
            set
            {
                _shortCircuitCurveType = value;
                OnPropertyChanged("ShortCircuitCurveType");
            }
        }

        /// <summary>
        /// Set only by DownloadDataCurrentValues, from Data's D1_VOLTAGE_SCHEMA, whether or not the
        /// read just before it ran.
        /// </summary>
        private int _local_D1_VOLTAGE_SCHEMA = 0;
        public int local_D1_VOLTAGE_SCHEMA
        {
            get { return _local_D1_VOLTAGE_SCHEMA; }
            set
            {
                _local_D1_VOLTAGE_SCHEMA = value;
                OnPropertyChanged("local_D1_VOLTAGE_SCHEMA");
            }
        }

        // Front-panel keys inhibited by D1_KEY_INHIBITION (ButtonInhibitVW's bits).
        public bool isAutoButtonInhib { get { return IsBitSet("D1_KEY_INHIBITION", 14); } }
        /// <summary>
        /// Each flag reads Data on every get; with D1_KEY_INHIBITION = 0x4061 (bits 14, 6, 5 and
        /// 0), the auto, esc, enter and shift keys are inhibited and the others are not.
        /// </summary>
        public bool isEscButtonInhib { get { return IsBitSet("D1_KEY_INHIBITION", 6); } }
        public bool isEnterButtonInhib { get { return IsBitSet("D1_KEY_INHIBITION", 5); } }
        public bool isHighButtonInhib { get { return IsBitSet("D1_KEY_INHIBITION", 4); } }
        public bool isLeftButtonInhib { get { return IsBitSet("D1_KEY_INHIBITION", 3); } }
        public bool isLowButtonInhib { get { return IsBitSet("D1_KEY_INHIBITION", 2); } }
        public bool isRightButtonInhib { get { return IsBitSet("D1_KEY_INHIBITION", 1); } }
        public bool isShiftButtonInhib { get { return IsBitSet("D1_KEY_INHIBITION", 0); } }

        // Modbus access rights of D1_MODBUS_ACCESS_RIGHTS (SerialPortVW's bits).
        public bool isWriteHoroDatePermit { get { return IsBitSet("D1_MODBUS_ACCESS_RIGHTS", 0); } }
        /// <summary>
        /// With D1_MODBUS_ACCESS_RIGHTS = 0x0301 (bits 0, 8 and 9), date-time writing and Modbus
        /// read and write are permitted; the engine meter and input function writes are not. Bit 2
        /// is read by no flag.
        /// </summary>
        public bool isWriteEngineMeterPermit { get { return IsBitSet("D1_MODBUS_ACCESS_RIGHTS", 1); } }
        public bool isWriteInputFunctionPermit { get { return IsBitSet("D1_MODBUS_ACCESS_RIGHTS", 3); } }
        public bool isReadModbusPermit { get { return IsBitSet("D1_MODBUS_ACCESS_RIGHTS", 8); } }
        public bool isWriteModbusPermit { get { return IsBitSet("D1_MODBUS_ACCESS_RIGHTS", 9); } }

        /// <summary>
        /// These strings are raised as property names by MAJButtonInhibitionBitfield and
        /// MAJModbusAccessRightsBitfield, so they must match the flag properties exactly; a renamed
        /// flag needs its entry changed here.
        /// </summary>
        private static readonly string[] _inhibFlags = { "isAutoButtonInhib", "isEscButtonInhib", "isEnterButtonInhib", "isHighButtonInhib", "isLeftButtonInhib", "isLowButtonInhib", "isRightButtonInhib", "isShiftButtonInhib" };
        private static readonly string[] _rightsFlags = { "isWriteHoroDatePermit", "isWriteEngineMeterPermit", "isWriteInputFunctionPermit", "isReadModbusPermit", "isWriteModbusPermit" };

        ///////////////////////////////////////////////////////////
        // Constructeur
        ///////////////////////////////////////////////////////////
        /// <summary>
        /// Appelé par le Scada (LAddonMng.CreateInstance) : productType 10, 11 ou 12 pour
        /// SYNCHRO, ILS ou PMS.
        /// </summary>
        public LDeviceLorrotec2(int productType, string displayName)
        {
            // Runs first because ApplyParametersConnections, at the end of the constructor, picks
            // the I/O function list from IsSynchro and IsILS.
            ChangeProductTypeVar(productType);

            // Initialize lang
            if (_lang == null)
            {
                // Created only once; later instances reuse the static table.
                _lang = new LLang();
            }

            // Create components
            _data = new LDataLorrotec2((Define.Lorrotec2)productType);
            // The protocol is built on the data object it reads into, so _data must exist first;
            // import-export and appearance are given the device itself.
            _config = new LConfigLorrotec2(displayName);
            _protocol = new LProtocolLorrotec2(_data);
            _importExport = new LImportExportLorrotec2(this);
            _appearance = new LAppearanceLorrotec2(this);

            // Load setting
            if (_setting == null)
            {
                // Loaded only by the first instance; later ones reuse the static settings.
                _setting = new LSettingLorrotec2();
                _setting.Load();
            }
            // Use first recent host as default config value
            if (_setting.RecentHosts.Count > 0)
            {
                // The first recent host becomes the default Name, which the "Connection" command
                // uses as the host.
                _config.Name = _setting.RecentHosts.First<string>();
            }

            // Starts free, unlocked and not connected; Level keeps its -1 from _level.
            _lorrotecProcess = DeviceProcess.Free;
            _blocDevice = false;

            ConnState = false;
            Status = Lang["Not connect"].Value;

            // The poll timer is created but not started; it starts after a successful login.
            InitTimerGroupeMarche();
            // Computes the enable states and flags from the data's starting values before any file
            // or device is read.
            ApplyParametersConnections();

            // Both give "..." while the first serial or version word in Data is 0.
            GetSerialNumber();
            GetSoftVersion();
        }

        /// <summary>
        /// For example, 11 sets IsILS, TypeProduct "A51V1" and TypeProductName "ILS"; an unknown
        /// index sets all three flags false and leaves both names unchanged.
        /// </summary>
        private void ChangeProductTypeVar(int productType)
        {
            IsSynchro = productType == (int)Define.Lorrotec2.SYNCHRO;
            IsILS = productType == (int)Define.Lorrotec2.ILS;
            IsPMS = productType == (int)Define.Lorrotec2.PMS;
            switch (productType)
            {
                case (int)Define.Lorrotec2.SYNCHRO:
                    this.TypeProduct = "A51V0";
                    this.TypeProductName = "SYNCHRO";
                    break;
                case (int)Define.Lorrotec2.ILS:
                    this.TypeProduct = "A51V1";
                    this.TypeProductName = "ILS";
                    break;
                case (int)Define.Lorrotec2.PMS:
                    this.TypeProduct = "A51V2";
                    this.TypeProductName = "PMS";
                    break;
            }
        }

        /// <summary>
        /// Several groups share the bus (D1_NB_GROUP above 1).
        /// </summary>
        public bool IsMultiGroup()
        {
            // True when D1_NB_GROUP in Data is 2 or more; 0 and 1 both count as a single group.
            return _data.GetUInt16Value("D1_NB_GROUP") > 1;
        }

        // Get spec variables (navigation)
        public XmlDocument GetSpecData()
        {
            // The navigation always comes from the English config resource, whatever language is
            // loaded; the stream is closed after loading.
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream stream = asm.GetManifestResourceStream(NAMESPACE + ".Lorrotec2_Config_en.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            stream.Close();

            return doc;
        }

        // The page class <name>VW of the View namespace; a variant module's device (Lorrotec2V2)
        // looks in its own first.
        protected virtual Type GetViewType(string name)
        {
            return Assembly.GetExecutingAssembly().GetType(NAMESPACE + ".View." + name + "VW");
        }

        // Get view instance
        public LViewAS GetViewInstance(string name)
        {
            // A name with no matching type makes CreateInstance throw, and a type that is not an
            // LViewLorrotec2 leaves view null so the next line throws; both are caught, and null
            // is returned.
            Type type = GetViewType(name);
            LViewLorrotec2 view = null;

            try
            {
                view = Activator.CreateInstance(type) as LViewLorrotec2;

                // insert current instance of device in the View
                view.DataContext = this;
                // The page binds to the device itself and keeps it as Device.
                view.Device = this;
            }
            catch (Exception)
            {
            }
            return view;
        }

        // Get gui resource ressource.xaml
        public ResourceDictionary GetResource()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream stream = asm.GetManifestResourceStream(NAMESPACE + ".Resource.xaml");
            // Loads the XAML dictionary from the embedded resource each time it is called; a
            // stream or cast failure gives null or an exception from XamlReader.
            return XamlReader.Load(stream) as ResourceDictionary;
        }

        // On closing device of scada software
        public void CloseDevice()
        {
            // The connection is closed before the settings are saved. The settings object is
            // static, so this saves what all instances share.
            this.CloseConnection();

            if (_setting != null)
            {
                _setting.Save();
            }
        }

        /// function to get variable by its register number
        public LVariableIF GetVarByNum(string num)
        {
            return _data.GetVarByNum(num);
        }

        ///////////////////////////////////////////////////////////
        // Commands
        ///////////////////////////////////////////////////////////
        public bool HandleCommand(string command, params object[] param)
        {
            // Always returns true, also for an unknown command, which does nothing.
            switch (command)
            {
                case "Connection":
                    // Toggles: a connected device is disconnected, a disconnected one is connected
                    // with the configured name and password, and nothing happens while a
                    // connection attempt is running.
                    if (this.ConnState && !this._ConnectionInProgress)
                        this.DisconnectDevice(this.Config.Name);
                    else if (!this.ConnState && !this._ConnectionInProgress)
                        this.ConnectDevice(this.Config.Name, this.Config.Password);
                    break;
                case "Print":
                    Print();
                    break;
                case "PrintPreview":
                    PrintPreview();
                    break;
                case "Open":
                    ConfigAndLaunchFileDialog(LFileDialogType.OPEN_CONFIG_FILE, null);
                    break;
                // PathFile is also set by OpenTextFile and by UploadAllConfig's save, so Save
                // writes to the last file opened, saved or uploaded.
                case "Save":
                    // if file never saved, saveas
                    if (this._data.PathFile == null)
                        ConfigAndLaunchFileDialog(LFileDialogType.SAVE_AS, null);
                    else
                        SaveTextFile(this._data.PathFile, false);
                    break;
                case "SaveAs":
                    ConfigAndLaunchFileDialog(LFileDialogType.SAVE_AS, null);
                    break;
                case "Save_curve":
                    ConfigAndLaunchFileDialog(LFileDialogType.SAVE_CURVE, null);
                    break;
                case "UploadPageConfig":
                    // Each transfer runs only after the user answers OK in the confirmation box.
                    if (Confirm("Only parameters displayed on the current sheet will be sent to the module.", "Upload current page to device"))
                        UploadPageConfig(null);
                    break;
                case "UploadAllConfig":
                    if (Confirm("All configuration will be sent to the module", "Upload all to device"))
                        UploadAllConfig();
                    break;
                case "DownloadAllConfig":
                    if (Confirm("All parameters will be read from the module", "Download from device"))
                        DownloadAllConfig();
                    break;
                case "OpenELNETIAFiles":
                    // The folder of the configuration files (LastUpload.txt...) is shown.
                    if (!Directory.Exists(Strings.MyDocumentsELNETIAConfigPath))
                        Directory.CreateDirectory(Strings.MyDocumentsELNETIAConfigPath);
                    Process.Start(Strings.MyDocumentsELNETIAConfigPath);
                    break;
                default:
                    break;
            }
            return true;
        }

        // Confirmation in the application language
        private bool Confirm(string text, string caption)
        {
            // The text and caption are keys looked up in the language table, and only OK counts as
            // confirmation.
            LLang workLang = SysLang ?? Lang;
            return MessageBox.Show(Application.Current.MainWindow, workLang[text].Value, workLang[caption].Value, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK;
        }

        /// <summary>
        /// Loads Lorrotec2_&lt;lang&gt;.xml beside the exe, else the embedded one, then the
        /// variable labels of that language.
        /// </summary>
        public void ChangeLang(String lang)
        {
            // The table is emptied before loading, so keys missing from the new language file no
            // longer keep their old text.
            _lang.Reset();

            string str = "Lorrotec2_" + lang + ".xml";
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, str);
            // A language file beside the executable wins; if it is missing or fails to load, the
            // embedded file of the same name is used.
            if (!File.Exists(path) || !_lang.Load(path))
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                _lang.Load(asm.GetManifestResourceStream(NAMESPACE + "." + str));
            }

            // Re gen data
            _data.SaveVarModif();
            // The data language is changed between SaveVarModif and RestoreVarModif; _dataLang is
            // set before the two display updates below, which take it.
            _data.ChangeLang(lang);
            _data.RestoreVarModif();
            _dataLang = lang;
            _data.UpdateDisplayActivePowerRegulation(_dataLang);
            _data.MAJPrimeMoverForSynchro(IsSynchro, _dataLang);
        }

        // Change view according to level
        public void ChangeLevelOptions(string levelOption)
        {
            // LevelAdvanced follows the option only while not logged in (Level -1); OfflineLevel
            // always records it, and it is used again when the connection closes.
            if (Level < 0)
            {
                this.LevelAdvanced = levelOption == "2";
            }
            this.OfflineLevel = levelOption == "2";
        }

        public void ChangeDoUpdate(bool val)
        {
            this.DoUpdate = val;
        }

        ///////////////////////////////////////////////////////////
        // Fonctions liees a des menus
        ///////////////////////////////////////////////////////////

        static readonly List<string> _printPageList = new List<string> {"PowerPlant","GenStateCode","GenPow","GenKVAR","GenNomPow","GenNomKVAR","GenGlobalView",
        "GenVIFMeter","GenPMeter","MeterScada","MeterScadaBus","MainGlobalView","MainVIFMeter","MainPMeter","Synch","EngineMeter","J1939","J1939SPN","DigitalIO",
        "Timer","MaintCycleMonitor","PowerPlantOverview","AutoLoadUnload","ConsummerFunc","GMSetting","Mains_Bus_Config","StartSetting","J1939MDEC","FreqProtect",
        "CurProtect","Retour","PowProtect","ReactivePowProtect","DesequilibreRepart","MainFreqProtect","MainVoltProtect","MainReverseProtect","MainKWProtect","MainKVARProtect",
        "MainVectorProtect","EngineProtect","BatteryProtect","ShortCircuit","EarthFaultProtect","DigiIn","AnalogInputs","AnalogInCalib","DigiOut",
        "BreakerSetting","MainsBreakerSetting","CANOpen","InMessConfig","OutMessConfig1to10","TimerSetting","SynchCheckRelay","FreqPid","ControlSetting","Excitation",
        "FIFODataLog","ModbusVarConfig0_99","ModbusVarConfig100_199","ModbusVarConfig200_299","Maintenance","Password","ScreenSaver","BackLightLang","SerialPort",
        "GenSoftVersion"};

        // Show the print preview of the pages' tables
        private void PrintPreview()
        {
            // Nothing is shown when no page gives a table.
            DataTable dt = GetPrintPages();
            if (dt == null)
                return;
            PrintPreviewVW ppvw = new PrintPreviewVW(LPrinting.CreateDocument(dt, "LORROTEC 2.0 " + TypeProductName));
            ppvw.Owner = Application.Current.MainWindow;
            ppvw.ShowDialog();
        }

        private void Print()
        {
            DataTable dt = GetPrintPages();
            if (dt != null)
                LPrinting.Print(dt, "LORROTEC 2.0 " + TypeProductName);
        }

        // Print a fault or event log table
        public static void PrintLog(DataTable dt, string title)
        {
            if (dt != null)
                LPrinting.Print(dt, title);
        }

        // Table of one page: its static GetPrintView(LDeviceLorrotec2)
        private DataTable GetPrintView(string view)
        {
            // The page type must have a public static GetPrintView taking the device; otherwise
            // null, and GetPrintPages skips that page.
            Type type = GetViewType(view);

            if (type != null)
            {
                MethodInfo methodInfo = type.GetMethod("GetPrintView", BindingFlags.Static | BindingFlags.Public);
                if (methodInfo != null)
                {
                    return methodInfo.Invoke(null, new object[] { this }) as DataTable;
                }
            }
            return null;
        }

        // Tables of all pages, one after the other with blank rows between them
        private DataTable GetPrintPages()
        {
            // The first page that gives a table becomes the accumulator, and later tables are
            // merged into it in list order.
            DataTable dt = null;

            foreach (string item in _printPageList)
            {
                DataTable dt1 = GetPrintView(item);
                if (dt1 == null)
                    continue;
                if (dt == null)
                {
                    dt = dt1;
                }
                else
                {
                    // Two empty rows separate pages; Rows.Add with four values needs the first
                    // table to have at least four columns.
                    dt.Rows.Add(new string[] { "", "", "", "" });
                    dt.Rows.Add(new string[] { "", "", "", "" });
                    dt.Merge(dt1);
                }
            }
            return dt;
        }

        /// <summary>
        /// Builds the dialog settings on the calling thread and shows the dialog later on the UI
        /// thread. The type has no case for OPEN_UPLOAD_LOGO, which leaves title and filter null.
        /// </summary>
        public void ConfigAndLaunchFileDialog(LFileDialogType FileDialogType, string data)
        {
            List<object> list = new List<object>();
            string filter = null;
            string fileTitle = null;

            switch (FileDialogType)
            {
                case LFileDialogType.OPEN_CONFIG_FILE:
                case LFileDialogType.OPEN_UPLOAD_FILE:
                    fileTitle = Lang["Open"].Value;
                    filter = Lang["Parameter files"].Value + " (*.txt)|*.txt|" + Lang["All files"].Value + " (*.*)|*.*";
                    break;
                case LFileDialogType.OPEN_UPDATE_FILE:
                    fileTitle = Lang["Open firmware file"].Value;
                    filter = Lang["Zip files"].Value + " (*.zip)|*.zip|" + Lang["All files"].Value + " (*.*)|*.*";
                    break;
                case LFileDialogType.SAVE_AS:
                    fileTitle = Lang["Save as"].Value;
                    filter = Lang["Parameter files"].Value + " (*.txt)|*.txt|" + Lang["All files"].Value + " (*.*)|*.*";
                    break;
                case LFileDialogType.SAVE_CURVE:
                    fileTitle = Lang["Save as"].Value;
                    filter = Lang["Parameter files"].Value + " (*.csv)|*.csv|" + Lang["All files"].Value + " (*.*)|*.*";
                    break;
                case LFileDialogType.SAVE_DOWNLOADED_FILE:
                    fileTitle = Lang["Save"].Value;
                    filter = Lang["Parameter files"].Value + " (*.txt)|*.txt|" + Lang["All files"].Value + " (*.*)|*.*";
                    break;
            }

            // List layout read by ShowFileDialog: [0] dialog type, [1] title, [2] filter, [3]
            // optional data (the downloaded file's text for SAVE_DOWNLOADED_FILE).
            list.Add(FileDialogType);
            list.Add(fileTitle);
            list.Add(filter);
            if (data != null)
                list.Add(data);
            // The dialog is queued on the UI dispatcher because callers may run on worker threads.
            Application app = Application.Current;
            // BeginInvoke returns at once, so the file is handled after this method returns;
            // without a running Application nothing happens.
            if (app != null)
                app.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ShowFileDialog), list);
        }

        // Run do process on main ui thread
        private object ShowFileDialog(object str)
        {
            // Runs on the UI thread: it shows the dialog, then performs the action that matches
            // the dialog type on the chosen path.
            string path = null;
            List<object> list = str as List<object>;
            LFileDialogType FileDialogType = (LFileDialogType)list[0];

            switch (FileDialogType)
            {
                case LFileDialogType.OPEN_CONFIG_FILE:
                case LFileDialogType.OPEN_UPLOAD_FILE:
                case LFileDialogType.OPEN_UPDATE_FILE:
                    // The three open types use the open dialog; every other type uses the save
                    // dialog.
                    path = FileDialogVW.ShowOpenFileDialog(list);
                    break;
                default:
                    path = FileDialogVW.ShowSaveFileDialog(list);
                    break;
            }

            // A cancelled dialog gives null, and nothing is done.
            if (path == null)
                return null;

            switch (FileDialogType)
            {
                case LFileDialogType.OPEN_CONFIG_FILE:
                    OpenTextFile(path);
                    break;
                case LFileDialogType.OPEN_UPLOAD_FILE:
                case LFileDialogType.OPEN_UPDATE_FILE:
                    // A firmware set goes to the same upload page as a configuration file.
                    UploadHTTPData(path);
                    break;
                case LFileDialogType.SAVE_AS:
                    SaveTextFile(path, false);
                    break;
                case LFileDialogType.SAVE_CURVE:
                    SaveCurveFile(path);
                    break;
                case LFileDialogType.SAVE_DOWNLOADED_FILE:
                    // The downloaded text was queued as the fourth list item by DownloadDataFile.
                    SaveDownloadedFile(path, list[3].ToString());
                    break;
            }
            return null;
        }

        /// <summary>
        /// Reads a configuration text file into the data; false when it holds no variable.
        /// </summary>
        public bool OpenTextFile(string path)
        {
            // PathFile is set before the import, so it points at this file even when the open
            // fails.
            this._data.PathFile = path;
            bool bUnknownParam = false;

            this.SetStatus(Lang["Openning text file"].Value);

            // A version found in the file replaces the displayed SoftVersion; none found leaves it
            // unchanged.
            string ReadSoftVersion = _importExport.GetSoftVersionFromFile(path);
            if (ReadSoftVersion != null)
            {
                this.SoftVersion = ReadSoftVersion;
            }

            // Null or empty means the file held no variable, and the method fails.
            List<LVariableIF> list = this._importExport.Import(path, this._data);
            if ((list == null) || (list.Count == 0))
            {
                this.SetStatusErr(Lang["Open failed : No data found in the txt file"].Value);
                return false;
            }

            // A name missing from Data only changes the success message; it does not stop the
            // open.
            foreach (LVariableIF v in list)
            {
                if (this._data[v.Name] == null)
                    bUnknownParam = true;
            }
            // Enable states and flags are recomputed from the values just loaded.
            ApplyParametersConnections();
            if (bUnknownParam)
                this.SetStatusSuc(Lang["Open succeeded : Text file contains unknown parameter"].Value);
            else
                this.SetStatusSuc(Lang["Open succeeded"].Value);
            return true;
        }

        /// <summary>
        /// Writes the configuration text file; false when it can't be written.
        /// </summary>
        public bool SaveTextFile(string path, bool saveBeforeUpload)
        {
            // With saveBeforeUpload the status reads as an upload, since UploadAllConfig saves
            // LastUpload.txt before sending it.
            this._data.PathFile = path;
            this.SetStatus(saveBeforeUpload ? Lang["Uploading"].Value + "..." : Lang["Saving text file"].Value);

            // A negative result from Export means the file could not be written.
            if (_importExport.Export(this._data, path) < 0)
            {
                this.SetStatusErr(saveBeforeUpload ? Lang["Upload failed"].Value : Lang["Save failed"].Value);
                return false;
            }

            // Before an upload the success message is left to the upload itself.
            if (!saveBeforeUpload)
            {
                this.SetStatusSuc(Lang["Save succeeded"].Value);
            }
            return true;
        }

        // Save downloaded file (U+FFFD, an unmapped byte, back to the degree sign)
        private void SaveDownloadedFile(string filename, string data)
        {
            LFileTxt f = new LFileTxt();
            f.Create(filename);
            // U+FFFD characters become the degree sign before the text is written.
            f.WriteData(data.Replace('\uFFFD', '°'));
            f.Close();
        }

        // Save the four oscilloscope traces: one line per point, the traces separated by ';'
        private void SaveCurveFile(string filename)
        {
            StringBuilder sb = new StringBuilder();
            // One line per point, "i;v1;v2;v3;v4"; for example, point 3 with traces 1.2, 0, 5 and
            // -4 gives "3;1.2;0;5;-4", and a null entry leaves its field empty.
            for (int i = 0; i < nb_points_graph_int && i < tab_file_var1.Length; i++)
            {
                sb.Append(i + ";" + tab_file_var1[i] + ";" + tab_file_var2[i] + ";" + tab_file_var3[i] + ";" + tab_file_var4[i] + "\r\n");
            }
            LFileTxt f = new LFileTxt();
            // The data is written only when Create returns 0; Close runs either way.
            if (f.Create(filename) == 0)
                f.WriteData(sb.ToString());
            f.Close();
        }

        ///////////////////////////////////////////////////
        //fonctions connexion
        ///////////////////////////////////////////////////

        private void InitTimerGroupeMarche()
        {
            // AutoReset is left at its default, so once enabled the handler runs every 2 seconds
            // on a thread-pool thread until disabled.
            timerGroupeMarche = new System.Timers.Timer(timerGroupeMarcheInterval);
            timerGroupeMarche.Elapsed += new ElapsedEventHandler(OnTimedEvent);
        }

        private void MarcheTimerGroupeMarche()
        {
            // Both methods accept a timer that was never created.
            if (timerGroupeMarche != null)
                timerGroupeMarche.Enabled = true;
        }

        public void ArretTimerGroupeMarche()
        {
            if (timerGroupeMarche != null)
                timerGroupeMarche.Enabled = false;
        }

        // The 2-second timer is the link watchdog: a dropped connection tears everything down.
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // A dropped link is torn down only when the protocol is not already retrying the
            // connection.
            if (_protocol.ConnectedStatus == false && !_protocol.RetryConnectionInProgress)
            {
                CloseConnection();
                this.SetStatusErr(Lang["Connection is lost!"].Value);
            }
        }

        // Connect to device using host and port config
        internal void ConnectDevice(string host, string pwd)
        {
            // The same device is not connected twice by the software.
            if (LProtocolLorrotec2.isCurrentHostConnected(host))
            {
                this.SetStatusErr(Lang["This device is already connected to the software"].Value);
                return;
            }

            // A second call while one is running returns without changing the status.
            if (this._ConnectionInProgress)
                return;

            this.SetStatus(Lang["Connecting"].Value + "...");
            this.ConnState = false;
            // Level -1 also clears ConnectedStatusWithPassword for the whole time of the attempt.
            this.Level = -1;

            _config.RemoteName = host;
            this.Config.Password = pwd;

            // Both ports must parse before any socket is opened.
            UInt16 port;
            // Ports are trimmed and must fit in 0 to 65535: " 502" gives 502, while "70000" or an
            // empty string fails before any socket is opened.
            if (!UInt16.TryParse(this._config.Port.Trim(), out port))
            {
                this.SetStatusErr(Lang["Connect failed"].Value + ":" + Lang["Modbus/TCP Port invalid"].Value);
                return;
            }
            UInt16 http_port;
            if (!UInt16.TryParse(this._config.HTTPPort.Trim(), out http_port))
            {
                this.SetStatusErr(Lang["Connect failed"].Value + ":" + Lang["HTTP Port invalid"].Value);
                return;
            }
            _config.RemotePort = port;
            _config.RemoteHTTPPort = http_port;

            // Set only once the ports are valid and cleared at the end on every path, so
            // HandleCommand ignores clicks during the open and the login.
            this._ConnectionInProgress = true;
            if (this._protocol.OpenConnectToDevice(this._config.RemoteName, this._config.RemotePort))
            {
                // Modbus and HTTP share the host; HTTP uses its own port.
                _protocol._ether.Info.RemoteName = this._config.RemoteName;
                _protocol._ether.Info.RemotePort = this._config.RemoteHTTPPort;

                // A false result (no reply to the password, or no product info) closes the
                // half-open link.
                if (!Authentification())
                {
                    CloseConnection();
                }
            }
            else
            {
                this.CloseConnection();
                this.SetStatusErr(Lang["Connect failed"].Value);
            }
            // Cleared on every path that reached the open, whether it succeeded or not.
            this._ConnectionInProgress = false;
        }

        //Disconnect Device
        internal void DisconnectDevice(string host)
        {
            // Closes the link, then sets a plain status that replaces any earlier error.
            CloseConnection();
            this.SetStatus(Lang["Disconnect"].Value);
        }

        // Send password cre= to get the level, then read the product's identity
        private bool Authentification()
        {
            // No reply to the password ends the login with false, and ConnectDevice then closes
            // the link.
            if (!SendPasswordToDevice())
            {
                return false;
            }
            // A refused password has already closed the link and reset Level to -1; true is
            // returned so ConnectDevice does not close the link a second time.
            if (this.Level == -1)
            {
                return true;
            }
            if (!GetProductInfo())
            {
                return false;
            }

            // ConnState turns true only after the identity was read.
            this.ConnState = true;
            if (this._appearance._mainWorkspace != null)
                this._appearance.Refresh();
            _setting.AddRecentHost(this._config.RemoteName);

            // With editing rights, accepting the download starts the read thread, which restarts
            // the watchdog when it ends; otherwise the watchdog starts here. A level 0 login only
            // starts the watchdog.
            if (this.Level >= 1)
            {
                // Editing rights: the user may take the device's configuration first.
                if (AskDownloadAfterConnect())
                    this.DownloadAllConfig();
                else
                    this.MarcheTimerGroupeMarche();
            }
            else
            {
                this.MarcheTimerGroupeMarche();
            }
            return true;
        }

        private bool AskDownloadAfterConnect()
        {
            // Only a Yes answer starts the download.
            return LUtil.ShowMsgQue(Lang["Download"].Value, Lang["Do you want to download configuration from device?"].Value) == MessageBoxResult.Yes;
        }

        // Serial number and version of the connected product
        private bool GetProductInfo()
        {
            // The read runs on the calling thread, and the method returns true whatever it read; a
            // failed read leaves "..." when the first word in Data is still 0.
            this.DownloadDataScadaOne(new List<string> { "D1_SERIAL_NUMBER1", "D1_SERIAL_NUMBER2", "D1_SERIAL_NUMBER3",
                                                         "D1_VERSION_1", "D1_VERSION_2", "D1_VERSION_3", "D1_VERSION_4" });
            this.GetSerialNumber();
            this.GetSoftVersion();
            return true;
        }

        /// <summary>
        /// Sends "cre=password"; the reply OK_0..OK_3 gives the level (3, R&amp;D, has the rights
        /// of 2). Any other reply is a refused password: the connection is closed.
        /// </summary>
        private bool SendPasswordToDevice()
        {
            // A null reply means the device did not answer, and the login fails.
            string s = _protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=" + this.Config.Password }) as string;
            if (s == null)
            {
                this.SetStatusErr(Lang["Connect failed"].Value);
                return false;
            }

            switch (s)
            {
                case "OK_0":
                case "OK_1":
                case "OK_2":
                case "OK_3":
                    // The digit after "OK_" gives the level, capped at 2: "OK_3" gives Math.Min(2,
                    // 3) = 2, and LevelAdvanced becomes true.
                    this.Level = Math.Min(2, Convert.ToInt32(s.Substring(3)));
                    LevelAdvanced = Level == 2;
                    this.SetStatusSuc(Lang["Connect succeeded"].Value + ". " + Lang["Level password"].Value + " " + Level);
                    return true;
                default:
                    // Any other reply closes the link and resets Level to -1, yet returns true;
                    // Authentification then stops at its Level check.
                    CloseConnection();
                    this.SetStatusErr(Lang["Invalid password"].Value);
                    return true;
            }
        }

        // Close Connection
        private void CloseConnection()
        {
            // The read thread is aborted unless it is the caller, so a CloseConnection called from
            // that thread does not abort itself.
            if (thScan != null && thScan.IsAlive && thScan != Thread.CurrentThread)
            {
                thScan.Abort();
                thScan = null;
            }

            // The password is cleared, so the next connection has to supply it again.
            this.Config.Password = "";
            this.ConnState = false;
            this.ArretTimerGroupeMarche();
            this._protocol.CloseConnectToDevice();

            // The lock flag and the process guard are reset here, because an aborted thread never
            // reaches its own release.
            this._blocDevice = false;
            this.TransferInProgress = false;
            this._lorrotecProcess = DeviceProcess.Free;

            // Level -1 ends the rights, and LevelAdvanced goes back to the offline choice.
            this.Level = -1;
            LevelAdvanced = OfflineLevel;
        }

        // Change current page from a navigation node
        public bool ChangeDevicePage(LNavigation nav, ref string curPath, ref Page curPage)
        {
            // Returns true only when a new path was taken; curPath and curPage are the caller's
            // current page, changed in place.
            if (nav == null)
                return false;

            string path = nav.Tag;
            // The node is selected before the checks, even when the page does not change.
            nav.Select();

            // An empty Tag, or the path already shown, returns false and keeps the current page.
            if (path.Length == 0 || path == curPath)
            {
                return false;
            }

            // A null view (no page type for the path) keeps the old curPage, yet curPath still
            // takes the new path and true is returned.
            LViewAS view = this.GetViewInstance(path);
            if (view != null)
            {
                try
                {
                    curPage = new Page()
                    {
                        Title = view.Title,
                        Content = view
                    };
                }
                catch (Exception)
                {
                    MessageBox.Show("Can not open:" + path);
                    return false;
                }
            }
            curPath = path;

            return true;
        }

        // The pages open in the other workspaces are built again, so they bind to the current
        // variables. The page shown is kept: it made the change, and a new copy of it would run
        // its Loaded (PowerPlantOverviewVW calls DeviceMAJNbGroup(true) there) and come back here
        // without end.
        public void RefreshCurrentPage()
        {
            // The cast assumes MainWorkspace is a DeviceVM; both callers first check that
            // _mainWorkspace is not null.
            DeviceVM ws = this._appearance.MainWorkspace as DeviceVM;
            List<DeviceNavBaseVM> l1 = new List<DeviceNavBaseVM>() { ws.DeviceConfig, ws.DeviceScada, ws.DeviceSystem };

            foreach (DeviceNavBaseVM nav in l1)
            {
                // Only workspaces that already show a page, and that are not the current one, get
                // a new copy.
                if (nav.CurPath != null && nav != ws.CurWorkspace)
                {
                    LViewAS view = this.GetViewInstance(nav.CurPath);
                    if (view != null)
                    {
                        nav.CurPage = new Page() { Title = view.Title, Content = view };
                    }
                }
            }
        }

        //Récupérer toutes les variables
        private void DownloadAllConfig()
        {
            // The read runs on a thread started by DownloadData, and this method then blocks on
            // the modal window until that thread releases the device.
            this.SetStatus(Lang["Downloading"].Value + "...");
            this.DownloadData(LCommType.ALL, null);
            // If DownloadData did not start (not connected), bloc_device never turns true and the
            // window closes itself after about 2 seconds.
            ProgressBarVW prv = new ProgressBarVW(this, "RecvProgress");
            prv.Owner = Application.Current.MainWindow;
            prv.ShowDialog();
        }

        /// <summary>
        /// HTTP file of the device saved by the user: "GensysFile" (configuration), "LogFile",
        /// "AlarmsFaults".
        /// </summary>
        public void DownloadHTTPData(string HTTPDataType)
        {
            // The password is sent synchronously first; without a reply nothing is started and no
            // window opens.
            if (!this.SendPasswordBeforeTransfer())
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            this.SetStatus(Lang["Downloading"].Value + "...");
            // The HTTP branch reads the named file through DownloadDataFile and then offers it in
            // a save dialog.
            this.DownloadData(LCommType.HTTP, new List<string> { HTTPDataType });

            ProgressBarVW prv = new ProgressBarVW(this, "RecvProgress");
            prv.Owner = Application.Current.MainWindow;
            prv.ShowDialog();
        }

        /// <summary>
        /// Starts a read on the scan thread: SCADA_ONE (values of the named variables), ALL
        /// (the whole configuration), HTTP (a file of the device), FAULT or LOG (the lists).
        /// Returns false at once when not connected; the result lands in Data and Status.
        /// </summary>
        public bool DownloadData(LCommType type, List<string> list)
        {
            // Returns false without starting anything when not connected; once started, true is
            // returned before the read is done.
            if (!_protocol.ConnectedStatus)
            {
                return false;
            }

            // The watchdog is stopped for the transfer, and the thread restarts it at its end.
            this.ArretTimerGroupeMarche();

            thScan = new Thread(() =>
            {
                // Only lock holders set the flag, so only one waiting thread takes it when it
                // turns false; a thread that finds it taken sleeps in 10 ms steps while holding
                // the lock, so later threads queue at the lock.
                lock (this._blocLock)
                {
                    // Wait scan to be free
                    while (this._blocDevice)
                        Thread.Sleep(10);
                    this._blocDevice = true;
                }

                // Only the whole configuration and the HTTP file count as file transfers for
                // FileTransferEnable.
                if (type == LCommType.ALL || type == LCommType.HTTP)
                    this.TransferInProgress = true;

                switch (type)
                {
                    case LCommType.ALL:
                    case LCommType.HTTP:
                    case LCommType.FAULT:
                    case LCommType.LOG:
                        // These reads need a level of 1 or 2; with level 0 only the error status
                        // is set.
                        if (!this.ConnectedStatusWithPassword)
                        {
                            this.SetStatusErr(Lang["Download failed"].Value + ": " + Lang["Access denied"].Value);
                        }
                        else if (type == LCommType.ALL)
                        {
                            this.DownloadDataConfigAll();
                        }
                        else if (type == LCommType.HTTP)
                        {
                            this.DownloadDataFile(list);
                        }
                        else
                        {
                            this.DownloadDataFaultLog(type, list);
                        }
                        break;

                    // SCADA_ONE needs no password level. Any type not listed still takes and frees
                    // the device and restarts the watchdog, without reading anything.
                    case LCommType.SCADA_ONE:
                        this.DownloadDataScadaOne(list);
                        break;
                }

                // The device is released before the transfer flag and the watchdog, so
                // ProgressBarVW can close as soon as the read ends.
                this._blocDevice = false;
                if (type == LCommType.ALL || type == LCommType.HTTP)
                    this.TransferInProgress = false;
                this.MarcheTimerGroupeMarche();
            });
            // A background thread does not keep the process alive on exit.
            thScan.IsBackground = true;
            thScan.Start();

            return true;
        }

        // Detached copies of the named variables, the ones the protocol reads into
        private List<LVariableIF> CopyVars(List<string> list)
        {
            // Only LVarParameter variables with a register number are copied, and names not found
            // are dropped; for example, three names of which one has no number give two copies.
            List<LVariableIF> copies = new List<LVariableIF>();
            foreach (string name in list)
            {
                LVarParameter var = _data[name] as LVarParameter;
                if (var != null && var.Num.Length > 0)
                {
                    LVarParameter v = new LVarParameter();
                    v.Name = var.Name;
                    v.Num = var.Num;
                    v.MinMax = var.MinMax;
                    v.ChangeAccuracy(var.Accuracy);
                    v.Value = var.Value;
                    copies.Add(v);
                }
            }
            return copies;
        }

        //Download values for scada pages into Data
        private void DownloadDataScadaOne(List<string> list)
        {
            // Returns without change when DownloadDataValues gives null (not connected, busy or
            // nothing to read).
            List<LVariableIF> listVarDownloaded = DownloadDataValues(list);
            if (listVarDownloaded == null)
                return;

            foreach (LVariableIF v in listVarDownloaded)
            {
                LVarParameter con = _data[v.Name] as LVarParameter;
                if (con != null)
                {
                    // Values are copied back by name into the Data variables through ChangeValue.
                    con.ChangeValue(v.Value);
                }
            }
        }

        /// <summary>
        /// Reads one variable into Data; D1_VOLTAGE_SCHEMA also sets local_D1_VOLTAGE_SCHEMA (the
        /// value held in Data when the read fails).
        /// </summary>
        public void DownloadDataCurrentValues(string ParamDefine)
        {
            // An unknown name does nothing at all.
            if (_data[ParamDefine] == null)
                return;
            // The read is skipped while a transfer owns the device; the voltage schema is still
            // taken from Data as it stands.
            if (!_blocDevice)
                DownloadDataScadaOne(new List<string> { ParamDefine });

            if (ParamDefine == "D1_VOLTAGE_SCHEMA")
            {
                this.local_D1_VOLTAGE_SCHEMA = _data.GetIntValue("D1_VOLTAGE_SCHEMA");
            }
        }

        /// <summary>
        /// Reads the named variables from the device now, into copies; null when not connected, busy
        /// or nothing to read. Data is not changed.
        /// </summary>
        public List<LVariableIF> DownloadDataValues(List<string> list)
        {
            // Runs on the calling thread; a null or empty list gives null before anything is sent.
            if (!_protocol.ConnectedStatus || (list == null) || (list.Count == 0))
            {
                return null;
            }
            // A protocol call already running gives null instead of waiting.
            if (_lorrotecProcess != DeviceProcess.Free)
            {
                return null;
            }

            // Reads go into the copies, so Data changes only when the caller applies them.
            List<LVariableIF> listVarToUpload = CopyVars(list);
            if (listVarToUpload.Count == 0)
                return null;

            // The guard is marked only around the protocol call.
            _lorrotecProcess = DeviceProcess.Download;
            List<LVariableIF> listVarDownloaded = _protocol.DownloadFromDevice(LCommType.SCADA_ONE, listVarToUpload) as List<LVariableIF>;
            _lorrotecProcess = DeviceProcess.Free;

            return listVarDownloaded;
        }

        // Download config all via http
        private void DownloadDataConfigAll()
        {
            // The device asks for the password again before the HTTP transfer; a refusal or a busy
            // guard ends the read as failed.
            if (_lorrotecProcess != DeviceProcess.Free || !SendPasswordBeforeTransfer())
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                IsDownloadFailed = true;
                return;
            }

            _lorrotecProcess = DeviceProcess.Download;
            // For ALL, the protocol writes the values into Data as it reads them; the returned
            // list only tells success.
            List<LVariableIF> list2 = _protocol.DownloadFromDevice(LCommType.ALL, null) as List<LVariableIF>;
            _lorrotecProcess = DeviceProcess.Free;

            // The values are applied to Data by the protocol while reading the text.
            if ((list2 == null) || (list2.Count == 0))
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                IsDownloadFailed = true;
                return;
            }
            // Success resets the failure flag before the enable states are recomputed.
            IsDownloadFailed = false;

            // Enable states, serial number and version are recomputed from the downloaded values.
            this.ApplyParametersConnections();
            this.GetSerialNumber();
            this.GetSoftVersion();
            this.SetStatusSuc(Lang["Download succeeded"].Value);
        }

        // Download a file of the device and let the user save it
        private void DownloadDataFile(List<string> list)
        {
            // Only list[0], the file name, is used.
            if (_lorrotecProcess != DeviceProcess.Free || list == null || list.Count == 0)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            _lorrotecProcess = DeviceProcess.Download;
            // The protocol gives the file's text, or null on failure.
            string file = _protocol.DownloadFromDevice(LCommType.FILE, list[0]) as string;
            _lorrotecProcess = DeviceProcess.Free;

            if (file == null)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }
            // An empty file is reported and not offered for saving.
            if (file.Length == 0)
            {
                this.SetStatusSuc(Lang["Download succeeded but file is empty"].Value);
                return;
            }

            this.SetStatusSuc(Lang["Download succeeded"].Value);
            // The save dialog is queued on the UI thread, with the text as its data.
            this.ConfigAndLaunchFileDialog(LFileDialogType.SAVE_DOWNLOADED_FILE, file);
        }

        // Fault list (FAULT, "Fault") or event log (LOG, "Log") into Data.Logging
        private void DownloadDataFaultLog(LCommType type, List<string> list)
        {
            // Unlike the other reads, this one does not check or set the process guard.
            if ((list == null) || (list.Count == 0))
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            // FAULT fills Data.Logging.Faults; any other type (LOG) fills Data.Logging.Logs.
            System.Collections.ObjectModel.ObservableCollection<LLog> target = type == LCommType.FAULT ? this._data.Logging.Faults : this._data.Logging.Logs;

            // Null or empty text counts as a failed read, and the old list is kept.
            string str = _protocol.DownloadFromDevice(type, list) as string;
            if (string.IsNullOrEmpty(str))
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            List<LLog> logs = this.DeformatFaultAlarmLog(str);
            // The list is cleared and refilled under a lock on the collection itself.
            lock (target)
            {
                target.Clear();
                foreach (LLog l in logs)
                    target.Add(l);
            }
            this.SetStatusSuc(Lang["Download succeeded"].Value);
        }

        /// <summary>
        /// Entries of 20 characters: DDMMYY hhmmss t NNNNN s l (date, time, tenths, variable
        /// number, state, level). Entries of zeros are unused slots and skipped.
        /// </summary>
        public List<LLog> DeformatFaultAlarmLog(string StrData)
        {
            if (StrData == null)
            {
                return null;
            }

            var l = new List<LLog>();
            // Only whole 20-character entries are read: a text of 45 characters gives entries at 0
            // and 20, and the last 5 characters are ignored.
            for (int index = 0; index + 20 <= StrData.Length; index += 20)
            {
                string s = StrData.Substring(index, 20);
                int iLogNum;
                // Characters 13 to 17 are the variable number; a number that does not parse, or is
                // 0, skips the entry.
                if (!int.TryParse(s.Substring(13, 5), out iLogNum) || iLogNum == 0)
                    continue;

                LLog log = new LLog();
                log.Date = s.Substring(0, 2) + "/" + s.Substring(2, 2) + "/" + s.Substring(4, 2);
                // Characters 6 to 12 give the time with tenths: "1430057" gives "14:30:05.700".
                log.Time = s.Substring(6, 2) + ":" + s.Substring(8, 2) + ":" + s.Substring(10, 2) + "." + s.Substring(12, 1) + "00";
                // Character 18 gives the state: '0' is "Off", anything else "On".
                log.State = s[18] != '0' ? "On" : "Off";

                // The variable is found by its register number, for example "00123" parses to 123
                // and is looked up as "123"; no match gives "Unknown" for both the variable and
                // the label.
                LVarParameter var = GetVarByNum(Convert.ToString(iLogNum)) as LVarParameter;
                if (var == null)
                {
                    log.Variable = Lang["Unknown"].Value;
                    log.Label = Lang["Unknown"].Value;
                }
                else
                {
                    log.Variable = var.Num;
                    // Character 19 equal to '1' adds " (Level 2)" to the label.
                    log.Label = s[19] == '1' ? var.Label + " (Level 2)" : var.Label;
                }
                l.Add(log);
            }
            return l;
        }

        /// <summary>
        /// Writes D1_RESET_FACTORY = 1 (at most twice) until the device reads it back as 0.
        /// </summary>
        public void ResetFactorySettings()
        {
            // Runs on the calling thread and writes directly, so it does not wait for a running
            // transfer; a busy guard makes WriteDataConfig fail and the loop try again.
            for (int i = 0; i < 2; i++)
            {
                // Data is set first because WriteDataConfig sends the values held in Data.
                Data["D1_RESET_FACTORY"].Value = 1;
                WriteDataConfig(new List<string> { "D1_RESET_FACTORY" });
                // A 50 ms pause before reading back.
                Thread.Sleep(50);
                DownloadDataScadaOne(new List<string> { "D1_RESET_FACTORY" });

                // Success is a 0 read back into Data; after two tries without it, the reset is
                // reported as failed.
                if (_data.GetIntValue("D1_RESET_FACTORY") == 0)
                {
                    this.SetStatusSuc(Lang["Reset factory settings succeeded"].Value);
                    return;
                }
            }
            this.SetStatusErr(Lang["Reset failed"].Value);
        }

        /// <summary>
        /// Starts a write on its own thread: WRITECONFIG (List&lt;string&gt; of variable names),
        /// WRITEPASSWORD ({ "Level0".."Level2", password }), FILE (path of a file to upload).
        /// Needs a password level of 1 or 2; the result lands in Status.
        /// </summary>
        public bool UploadData(LCommType type, object obj)
        {
            // Not connected returns false with no status change.
            if (!_protocol.ConnectedStatus)
            {
                return false;
            }

            // For FILE, UploadHTTPData has already set the "Uploading" status.
            if (type != LCommType.FILE)
            {
                this.SetStatus(Lang["Uploading"].Value + "...");
            }

            // Level 0 or -1 is refused here, before a thread starts.
            if (this.Level < 1)
            {
                this.SetStatusErr(Lang["Upload failed"].Value + ":" + Lang["Access denied"].Value);
                return false;
            }

            // The watchdog is stopped for the upload, and the thread restarts it at its end.
            this.ArretTimerGroupeMarche();

            // Not stored in thScan, so CloseConnection does not abort this thread.
            Thread uploadThread = new Thread(() =>
            {
                lock (this._blocLock)
                {
                    while (this._blocDevice)
                        Thread.Sleep(10);
                    this._blocDevice = true;
                }

                // WRITEPASSWORD does not count as a file transfer.
                if (type == LCommType.FILE || type == LCommType.WRITECONFIG)
                    this.TransferInProgress = true;

                if (type == LCommType.WRITECONFIG)
                {
                    WriteDataConfig(obj as List<string>);
                }
                else if (type == LCommType.WRITEPASSWORD)
                {
                    // The current password is sent first, and the new one is written only if the
                    // device answered.
                    if (!this.SendPasswordBeforeTransfer())
                        this.SetStatusErr(Lang["Password modification failed"].Value);
                    else
                        WriteDataPassword(obj as List<string>);
                }
                else if (type == LCommType.FILE)
                {
                    UploadDataFile(obj as string);
                }

                // The device is released before the transfer flag and the watchdog, so
                // ProgressBarVW sees the end of the upload.
                this._blocDevice = false;
                if (type == LCommType.FILE || type == LCommType.WRITECONFIG)
                    this.TransferInProgress = false;
                this.MarcheTimerGroupeMarche();
            });
            uploadThread.IsBackground = true;
            uploadThread.Start();

            return true;
        }

        // Upload a file via http (s300.htm)
        private void UploadDataFile(string path)
        {
            // A busy guard or a null path is marked as failed without a status message.
            if (_lorrotecProcess != DeviceProcess.Free || path == null)
            {
                IsUploadFailed = true;
                return;
            }

            _lorrotecProcess = DeviceProcess.Upload;
            string s = _protocol.UploadToDevice(LCommType.FILE, new object[] { path }) as string;
            _lorrotecProcess = DeviceProcess.Free;

            // Any non-null reply counts as a successful upload.
            IsUploadFailed = (s == null);
            if (IsUploadFailed)
                this.SetStatusErr(Lang["Upload failed"].Value);
            else
                this.SetStatusSuc(Lang["Upload succeeded"].Value);
        }

        // Variables of a page: its static PageVars (property, or method taking the device)
        private List<string> GetPageVars(string view)
        {
            // Looks for a public static PageVars property first, then a public static PageVars
            // method taking the device; neither gives an empty list.
            Type type = GetViewType(view);

            if (type != null)
            {
                PropertyInfo propInfo = type.GetProperty("PageVars", BindingFlags.Static | BindingFlags.Public);
                if (propInfo != null)
                {
                    // A copy is returned, so RemoveAll in UploadPageConfig does not change the
                    // page's static list.
                    return new List<string>((List<string>)propInfo.GetValue(null, null));
                }

                MethodInfo typeMethodInfo = type.GetMethod("PageVars", BindingFlags.Static | BindingFlags.Public);
                if (typeMethodInfo != null)
                {
                    // A method that returns null also gives an empty list.
                    List<string> l = typeMethodInfo.Invoke(null, new object[] { this }) as List<string>;
                    if (l != null)
                        return new List<string>(l);
                }
            }
            return new List<string>();
        }

        //Upload current page config data
        private void UploadPageConfig(string page)
        {
            // Without a page name, the page shown in the config or system workspace is used; the
            // Scada workspace has nothing to send.
            if (page == null)
            {
                DeviceVM ws = this._appearance.MainWorkspace as DeviceVM;
                if (ws.CurWorkspace == ws.DeviceConfig)
                    page = ws.DeviceConfig.CurPath;
                else if (ws.CurWorkspace == ws.DeviceSystem)
                    page = ws.DeviceSystem.CurPath;
                else
                {
                    this.SetStatusErr(Lang["No upload possible for SCADA page"].Value);
                    return;
                }
            }
            // A workspace with no page shown yet leaves the name null.
            if (page == null)
            {
                this.SetStatusErr(Lang["No upload possible for this page"].Value);
                return;
            }

            // Variables an older firmware does not have are not sent.
            List<string> PageVars = GetPageVars(page);
            // Names missing from Data or marked DoNotSend are dropped; for example, a page of 10
            // names with 2 missing sends 8.
            PageVars.RemoveAll(x => _data[x] == null || ((LVarParameter)_data[x]).DoNotSend);

            if (PageVars.Count > 0)
            {
                // The write runs on UploadData's thread and needs a level of 1 or 2.
                UploadData(LCommType.WRITECONFIG, PageVars);
            }
            else
            {
                this.SetStatusErr(Lang["No upload possible for this page"].Value);
            }
        }

        // Upload all config: saved first as LastUpload.txt in the configuration folder, then sent
        private void UploadAllConfig()
        {
            // The folder is created when missing.
            if (!Directory.Exists(Strings.MyDocumentsELNETIAConfigPath))
            {
                Directory.CreateDirectory(Strings.MyDocumentsELNETIAConfigPath);
            }

            string LastUploadFilePath = Path.Combine(Strings.MyDocumentsELNETIAConfigPath, "LastUpload.txt");
            // A failed save stops here, and its status already tells it.
            if (!this.SaveTextFile(LastUploadFilePath, true))
            {
                return;
            }
            // SaveTextFile has made LastUpload.txt the data's PathFile, so a later Save writes to
            // that file.
            this.UploadHTTPData(LastUploadFilePath);
        }

        // Upload a file via http with its progress window
        public void UploadHTTPData(string PathFinal)
        {
            // An empty path, or a file that does not exist, returns without any status.
            if (String.IsNullOrEmpty(PathFinal) || !File.Exists(PathFinal))
            {
                return;
            }

            // The password is sent synchronously; without a reply nothing starts.
            if (!this.SendPasswordBeforeTransfer())
            {
                this.SetStatusErr(Lang["Upload failed"].Value);
                return;
            }

            this.SetStatus(Lang["Uploading"].Value + "...");
            // The file is sent on UploadData's thread; if UploadData refuses (level below 1), the
            // window still opens and closes after about 2 seconds.
            this.UploadData(LCommType.FILE, PathFinal);

            ProgressBarVW prv = new ProgressBarVW(this, "SendProgress");
            prv.Owner = Application.Current.MainWindow;
            // Blocks until the window closes.
            prv.ShowDialog();
            // Resets the count that all progress windows share, after this window has closed.
            prv.NoTry = 0;
        }

        // Write the named variables to the device
        private void WriteDataConfig(List<string> l)
        {
            // Runs on the caller's thread: the UploadData thread or ResetFactorySettings.
            if (_lorrotecProcess != DeviceProcess.Free || (l == null) || (l.Count == 0))
            {
                this.SetStatusErr(Lang["Upload failed"].Value);
                return;
            }

            List<LVariableIF> list1 = new List<LVariableIF>();
            foreach (string name in l)
            {
                LVarParameter var = this._data[name] as LVarParameter;
                // One unknown name, or a name with no register number not starting with "T", fails
                // the whole write before anything is sent.
                if (var == null || var.Num.Length == 0 && !name.StartsWith("T"))
                {
                    this.SetStatusErr(Lang["Upload failed"].Value);
                    return;
                }
                list1.Add(var);
            }

            _lorrotecProcess = DeviceProcess.Upload;
            // The Data variables themselves are passed, so their current values are the ones sent.
            object stat = _protocol.UploadToDevice(LCommType.WRITECONFIG, new object[] { list1 });
            _lorrotecProcess = DeviceProcess.Free;

            // Success is only an sbyte 0 reply; any other result, null included, is a failure.
            if (stat is sbyte && (sbyte)stat == 0)
                this.SetStatusSuc(Lang["Upload succeeded"].Value);
            else
                this.SetStatusErr(Lang["Upload failed"].Value);
        }

        // Write the password of a level: { "Level0".."Level2", password }
        private void WriteDataPassword(List<string> ListPwd)
        {
            // Needs exactly two items, the level name and the password.
            if (_lorrotecProcess != DeviceProcess.Free || (ListPwd == null) || (ListPwd.Count != 2))
            {
                this.SetStatusErr(Lang["Password modification failed"].Value);
                return;
            }

            _lorrotecProcess = DeviceProcess.Upload;
            object r = _protocol.UploadToDevice(LCommType.WRITEPASSWORD, new object[] { ListPwd });
            _lorrotecProcess = DeviceProcess.Free;

            // Only a bool true reply counts as done.
            if (!(r is bool) || !(bool)r)
            {
                this.SetStatusErr(Lang["Password modification failed"].Value);
            }
            else
            {
                this.SetStatusSuc(Lang["Password modification done"].Value);
                // The password of the current level is the one used for the next transfers.
                if (Convert.ToInt32(ListPwd[0].Substring(5)) == this.Level)
                {
                    this.Config.Password = ListPwd[1];
                }
            }
        }

        // The device asks the password again before each transfer
        private bool SendPasswordBeforeTransfer()
        {
            // Any non-null reply counts as accepted, whereas the login checks for OK_0 to OK_3.
            return _protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=" + this.Config.Password }) != null;
        }

        #region Status management

        /// <summary>
        /// Each setter sets the colour before the message, so a binding on Status sees the new
        /// colour already set.
        /// </summary>
        public void SetStatusErr(string msg)
        {
            this.ColorStatus = "Red";
            this.Status = msg;
        }

        public void SetStatusSuc(string msg)
        {
            this.ColorStatus = "Green";
            this.Status = msg;
        }

        public void SetStatus(string msg)
        {
            this.ColorStatus = "Black";
            this.Status = msg;
        }

        #endregion

        // Commands of the tab follow the login and transfer state
        private void MAJInvalidateRequerySuggested()
        {
            // The null checks let the level and transfer setters run before the appearance or its
            // workspace exists.
            if (_appearance != null && _appearance._mainWorkspace != null)
                _appearance._mainWorkspace.MAJInvalidateRequerySuggested();
        }

        /// <summary>
        /// Serial number from D1_SERIAL_NUMBER1..3: N1, the character N2, N3 on four digits
        /// (12, 65, 7 give "12A0007"); "..." before the device was read.
        /// </summary>
        public string GetSerialNumber()
        {
            // A zero first word means the serial number has not been read, whatever the other two
            // words hold.
            if (_data.GetUInt16Value("D1_SERIAL_NUMBER1") == 0)
            {
                this.SerialNumber = "...";
                return SerialNumber;
            }

            // N2 goes through ConvertFromUtf32, so a value outside the Unicode range throws.
            SerialNumber = _data.GetIntValue("D1_SERIAL_NUMBER1") + Char.ConvertFromUtf32(_data.GetIntValue("D1_SERIAL_NUMBER2")) + string.Format("{0:D4}", _data.GetIntValue("D1_SERIAL_NUMBER3"));
            return SerialNumber;
        }

        /// <summary>
        /// Software version from D1_VERSION_1..4, two ASCII characters each, high byte first;
        /// NUL characters are dropped. "..." before the device was read.
        /// </summary>
        public string GetSoftVersion()
        {
            // A zero first word means the version has not been read.
            if (_data.GetUInt16Value("D1_VERSION_1") == 0)
            {
                this.SoftVersion = "...";
                return SoftVersion;
            }

            StringBuilder sb = new StringBuilder();
            // Each word gives its high byte then its low byte as characters, and zero bytes are
            // skipped: 0x3132 gives "12", and 0x4100 gives "A".
            for (int i = 1; i <= 4; i++)
            {
                int w = _data.GetUInt16Value("D1_VERSION_" + i);
                if ((w >> 8) != 0)
                    sb.Append((char)(w >> 8));
                if ((w & 0xFF) != 0)
                    sb.Append((char)(w & 0xFF));
            }
            SoftVersion = sb.ToString();
            return SoftVersion;
        }

        /// <summary>
        /// Number of CANopen inputs: 8, 16 or 32 for config types 1 to 3; type 4 adds up the four
        /// modules' own counts; otherwise 0.
        /// </summary>
        public int getCurrentNumberOfCANopenInputSet()
        {
            return CANopenCount("INPUT");
        }

        public int getCurrentNumberOfCANopenOutputSet()
        {
            return CANopenCount("OUTPUT");
        }

        private int CANopenCount(string io)
        {
            // Configuration types 1 to 3 give fixed counts; 4 sums the four modules, for example
            // inputs of 8, 8, 0 and 16 give 32; any other value gives 0.
            switch (_data.GetIntValue("D1_CANOPEN_CONFIG_TYPE"))
            {
                case 1:
                    return 8;
                case 2:
                    return 16;
                case 3:
                    return 32;
                case 4:
                    // Reads D1_MOD01_NB_DIGITAL_INPUT (or _OUTPUT) through D1_MOD04.
                    int n = 0;
                    for (int i = 1; i <= 4; i++)
                        n += _data.GetIntValue("D1_MOD0" + i + "_NB_DIGITAL_" + io);
                    return n;
                default:
                    return 0;
            }
        }

        // Enable states that depend on the loaded values
        private void ApplyParametersConnections()
        {
            // The bitfield flags read Data on each get; these notifications make bindings read
            // them again after new values were loaded.
            this.MAJModbusAccessRightsBitfield();
            this.MAJButtonInhibitionBitfield();

            // The I/O function list follows the product: SYNCHRO, then ILS, and any other product
            // gets the PMS list.
            this._data.CheckIfIOFunctionsExist(IsSynchro ? Lorrotec2ConstantFile.SYNCHROFUNCTIONSLIST : IsILS ? Lorrotec2ConstantFile.ILSFUNCTIONSLIST : Lorrotec2ConstantFile.PMSFUNCTIONSLIST);
            this._data.ChangeCustomFunctionsLang();

            // The Data rules are run in this order on every open, download and construction.
            this._data.MAJLoadUnloadMode();
            this._data.MAJNbGroup();
            this._data.MAJSynchroDynStatic();
            this._data.MAJkWMesure();
            this._data.MAJAVRControl();
            this._data.MAJAIEngineProtect(0);
            this._data.MAJLorrotecControl();
            this._data.MAJOutputFunctionsProtections();
            this._data.MAJBreakerControl();
            this._data.MAJBreakersFunctOutTimer(0);
        }

        // D1_NB_GROUP changed: the rules that follow it, and the page shown when asked
        public void DeviceMAJNbGroup(bool refreshPage)
        {
            // The group count rules, then the breaker outputs and the power regulation display,
            // which take the data language.
            _data.MAJNbGroup();
            _data.MAJBreakersFunctOutTimer(0);
            _data.UpdateDisplayActivePowerRegulation(_dataLang);
            // The pages of the other workspaces are rebuilt only when asked and once a main
            // workspace exists.
            if (refreshPage && this._appearance._mainWorkspace != null)
                RefreshCurrentPage();
        }

        public void DeviceMAJBreakerControl()
        {
            _data.MAJBreakerControl();
        }

        // D1_MAINS_KW_MEAS changed
        public void DeviceMAJkWMesure(bool refreshPage)
        {
            // The page refresh follows the same rule as in DeviceMAJNbGroup.
            _data.MAJkWMesure();
            if (refreshPage && this._appearance._mainWorkspace != null)
                RefreshCurrentPage();
        }

        private bool IsBitSet(string name, int bit)
        {
            // False when Data is not built yet; for example, bit 3 of 0x0008 is set.
            return _data != null && (_data.GetUInt16Value(name) & (1 << bit)) != 0;
        }

        //Set managment object according to bitfield value
        public void MAJModbusAccessRightsBitfield()
        {
            // Only notifications are raised; the values come from Data when the bindings read
            // them.
            foreach (string flag in _rightsFlags)
                OnPropertyChanged(flag);
        }

        public void MAJButtonInhibitionBitfield()
        {
            foreach (string flag in _inhibFlags)
                OnPropertyChanged(flag);
        }

        ///////////////////////////////////////////////////
        // Scada logger: the variables chosen by D1_LOG1..D1_LOG10, one line per read
        ///////////////////////////////////////////////////
        public bool CreateFileScadaLogger(string FileName)
        {
            // Returns false when the file cannot be opened; the stream is kept for
            // WriteLoggerLine.
            try
            {
                // Append creates a missing file and adds lines to the end of an existing one.
                LoggerFileStream = new FileStream(FileName, FileMode.Append);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// D1_LOG1 to D1_LOG10 hold register numbers; numbers that match no variable are skipped,
        /// so a line may have fewer than 10 values.
        /// </summary>
        private List<string> ScadaLoggerVars()
        {
            List<string> names = new List<string>();
            for (int i = 1; i <= 10; i++)
            {
                // The register number is turned into a string for the lookup, such as 123 into
                // "123".
                LVariableIF v = GetVarByNum(Convert.ToString(_data.GetIntValue("D1_LOG" + i)));
                if (v != null)
                    names.Add(v.Name);
            }
            return names;
        }

        public void StartLoggerTimer()
        {
            // A new timer is made at each start; its first tick comes 100 ms after it is enabled.
            LoggerTimer = new System.Timers.Timer(LoggerTimerInterval);
            LoggerTimer.Elapsed += new ElapsedEventHandler(OnLoggerTimedEvent);
            // The handler re-arms the timer, so a slow read never overlaps the next one.
            LoggerTimer.AutoReset = false;

            List<string> names = ScadaLoggerVars();
            // The first line uses the values already in Data, without reading the device;
            // CreateFileScadaLogger must run first, or no line is written and the first tick does
            // not re-arm the timer.
            WriteLoggerLine(names.Select(n => Data[n]).ToList());
            LoggerTimer.Enabled = true;
        }

        public void StopLoggerTimer()
        {
            if (LoggerTimer != null)
                LoggerTimer.Enabled = false;
            // The stream is closed under the same lock WriteLoggerLine uses, so a line is never
            // written to a closed stream; a tick after this sees null and does not re-arm.
            lock (this)
            {
                if (LoggerFileStream != null)
                    LoggerFileStream.Close();
                LoggerFileStream = null;
            }
        }

        private void OnLoggerTimedEvent(Object source, ElapsedEventArgs e)
        {
            // A null result (not connected, busy, or no logged variable) stops the logger with an
            // error status.
            List<LVariableIF> lDownloadValues = this.DownloadDataValues(ScadaLoggerVars());
            if (lDownloadValues == null)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                this.StopLoggerTimer();
                return;
            }
            WriteLoggerLine(lDownloadValues);
            // The timer is re-armed only while the stream is open.
            if (LoggerFileStream != null)
                LoggerTimer.Enabled = true;
        }

        // date;time.ms;value;value;...
        private void WriteLoggerLine(List<LVariableIF> values)
        {
            DateTime d = DateTime.Now;
            // The date uses MM/dd/yyyy in the invariant culture; milliseconds are not zero-padded,
            // so 45 ms gives "14:30:05.45", the same text as 450 ms.
            string dataLine = d.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + ";" + d.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + "." + d.Millisecond + ";";
            foreach (LVariableIF v in values)
            {
                // Values use the invariant culture, so 1.5 is written as "1.5" whatever the
                // system's decimal separator.
                dataLine += Convert.ToString(v.Value, CultureInfo.InvariantCulture) + ";";
            }
            dataLine += "\r\n";
            byte[] dataToWrite = Encoding.UTF8.GetBytes(dataLine);
            // The text is encoded before the lock, and the lock is held only for writing and
            // flushing.
            lock (this)
            {
                if (LoggerFileStream == null)
                    return;
                LoggerFileStream.Write(dataToWrite, 0, dataToWrite.Length);
                LoggerFileStream.Flush();
            }
        }
    }
}
