using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;

using DravoVio.Util;
using DravoVio.Widget.Printing;
using DravoVio.Device.GensysCompactV2.Define;
using DravoVio.Device.GensysCompactV2.View;
using DravoVio.Device.GensysCompactV2.ViewModel;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace DravoVio.Device.GensysCompactV2
{
    // The main class of the GENSYS COMPACT V2 plug-in (PRIME and MAINS), the only one that
    // implements LDeviceIF: it holds the data, protocol, appearance, config and import/export
    // objects of one controller and the state the pages bind to (Modbus TCP + HTTP).
    public class LDeviceGensysCompact : LPropertyChanged, LDeviceIF
    {
        public const string NAMESPACE = "DravoVio.Device.GensysCompactV2";

        public const int SUPPORTED_VERSION = 2;

        /// <summary>
        /// Product indexes of the models in the program's list (New device): PRIME 2.00, MAINS 2.00.
        /// </summary>
        public const int PRODUCT_PRIME = 0;
        public const int PRODUCT_MAINS = 1;

        // Define Device status
        public enum DeviceProcess
        {
            Free,
            Busy,
            Upload,
            Download
        }

        ///////////////////////////////////////////////////////////
        // Attributs
        ///////////////////////////////////////////////////////////
        private const double timerGroupeMarcheInterval = 2000;
        private const double StatusTimerInterval = 15000;

        private bool _ConnectionInProgress = false;
        private bool _blocDevice = false;
        private readonly object _blocLock = new object();
        public bool bloc_device
        {
            get { return _blocDevice; }
        }

        public static LLang _lang;

        Thread thScan;

        private bool _TransferInProgress;

        System.Timers.Timer timerGroupeMarche;
        System.Timers.Timer StatusTimer;

        private int WriteModbusRightsCounter = 0;

        public bool IsDownloadFailed = false;
        public bool IsUploadFailed = false;

        private LDataGensysCompact _data;
        private LProtocolGensysCompact _protocol;
        private LAppearanceGensysCompact _appearance;
        private LConfigGensysCompact _config;
        private static LSettingGensysCompact _setting;
        private LImportExportGensysCompact _importExport;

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

        public LLang SysLang { get; set; }
        public LLang Lang { get { return _lang; } }

        private string _dataLang = "en";

        public DeviceProcess _gensysProcess
        {
            get;
            set;
        }

        public string Namespace
        {
            get { return NAMESPACE; }
        }

        private bool _IsPrime = false;
        public bool IsPrime
        {
            get { return _IsPrime; }
            set
            {
                _IsPrime = value;
                OnPropertyChanged("IsPrime");
            }
        }

        private bool _IsMains = false;
        public bool IsMains
        {
            get { return _IsMains; }
            set
            {
                _IsMains = value;
                OnPropertyChanged("IsMains");
            }
        }

        /// <summary>
        /// The EasyFlex equations of the data, as the equation page and its search dialog edit them.
        /// </summary>
        public List<EasyFlexLine> EasyFlexLines
        {
            get { return _data.EasyFlexLines; }
        }

        public int EasyFlexNbLine
        {
            get { return LDataGensysCompact.EasyFlexNbLine; }
        }

        private int _level = -1;
        public int Level
        {
            get { return _level; }
            set
            {
                _level = value;
                // 0 is connected without editing, 1 allows editing, 2 is advanced, 99 is a device
                // stuck in a suspended firmware update. Any other value, including -1 (not
                // authenticated), clears all rights.
                switch (_level)
                {
                    case 0:
                        ConnectedStatusWithPassword = false;
                        ConnectedInAdvanced = false;
                        break;
                    case 1:
                        ConnectedStatusWithPassword = true;
                        ConnectedInAdvanced = false;
                        break;
                    case 2:
                        ConnectedStatusWithPassword = true;
                        ConnectedInAdvanced = true;
                        break;
                    default:
                        ConnectedStatusWithPassword = false;
                        ConnectedInAdvanced = false;
                        break;
                }
                ConnectedStatusAfterUpdateSuspended = (_level == 99);

                OnPropertyChanged("Level");
                OnPropertyChanged("FileTransferEnable");
            }
        }

        bool _LevelAdvanced = false;
        public bool LevelAdvanced    //if true, display adv config in menu
        {
            get { return _LevelAdvanced; }
            set
            {
                _LevelAdvanced = value;
                OnPropertyChanged("LevelAdvanced");
            }
        }

        bool _OfflineLevel = false;
        public bool OfflineLevel    //if true, display adv config in menu offline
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

        private string _warningstatus;
        public string WarningStatus
        {
            get { return _warningstatus; }
            set
            {
                _warningstatus = value;
                OnPropertyChanged("WarningStatus");
            }
        }

        private bool _connState = false;
        public bool ConnState
        {
            get { return _connState; }
            set
            {
                _connState = value;
                OnPropertyChanged("ConnState");
                OnPropertyChanged("ConnStateInv");
            }
        }

        public bool ConnStateInv
        {
            get { return !_connState; }
        }

        private bool _connectedInAdvanced;
        public bool ConnectedInAdvanced
        {
            get { return _connectedInAdvanced; }
            set
            {
                _connectedInAdvanced = value;
                OnPropertyChanged("ConnectedInAdvanced");
            }
        }

        private bool _connectedStatusWithPassword;
        public bool ConnectedStatusWithPassword
        {
            get { return _connectedStatusWithPassword; }
            set
            {
                _connectedStatusWithPassword = value;
                // The menu and toolbar follow the new login state at once.
                this._appearance.RequeryCommands();
                OnPropertyChanged("ConnectedStatusWithPassword");
            }
        }

        private bool _connectedStatusAfterUpdateSuspended = false;
        public bool ConnectedStatusAfterUpdateSuspended
        {
            get { return _connectedStatusAfterUpdateSuspended; }
            set
            {
                _connectedStatusAfterUpdateSuspended = value;
                OnPropertyChanged("ConnectedStatusAfterUpdateSuspended");
            }
        }

        bool _EngineRunning = true;
        public bool EngineRunning
        {
            get { return _EngineRunning; }
            set
            {
                _EngineRunning = value;
                this._appearance.RequeryCommands();
                // The warning is shown only to users who could otherwise edit, since level-0 users
                // have no write actions to block.
                if (this.ConnectedStatusWithPassword && _EngineRunning)
                {
                    SetWarningStatus(Lang["Only read-only Scada display values and Upload Current Page are allowed while engine is running"].Value);
                }
                else
                {
                    SetWarningStatus("");
                }
                OnPropertyChanged("FileTransferEnable");
            }
        }

        public bool TransferInProgress
        {
            get { return _TransferInProgress; }
            set
            {
                _TransferInProgress = value;
                this._appearance.RequeryCommands();
                OnPropertyChanged("FileTransferEnable");
            }
        }

        /// <summary>
        /// File transfer requires a password level of 1 or more, a stopped engine, and no
        /// transfer already running.
        /// </summary>
        public bool FileTransferEnable
        {
            get { return ConnectedStatusWithPassword && !EngineRunning && !TransferInProgress; }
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

        public List<string> listVersionVariableFile { get; set; }
        public string VersionUpdated { get; set; }

        ///////////////////////////////////////////////////////////
        // Constructeur
        ///////////////////////////////////////////////////////////
        // Called by the program (LAddonMng) with the product index and the model's name.
        public LDeviceGensysCompact(int productType, string displayName)
        {
            ChangeProductTypeVar(productType);

            // Create components
            _data = new LDataGensysCompact(productType);
            _config = new LConfigGensysCompact(displayName);
            _importExport = new LImportExportGensysCompact(this);
            _protocol = new LProtocolGensysCompact(this._data);
            _appearance = new LAppearanceGensysCompact(this);

            // Load setting
            if (_setting == null)
            {
                _setting = new LSettingGensysCompact();
                _setting.Load();
            }
            // Use first recent host as default config value
            if (!_setting.IsSettingFileEmpty() && _setting.RecentHosts.Count > 0)
            {
                _config.Name = _setting.RecentHosts.First<string>();
            }

            // Initialize lang
            if (_lang == null)
            {
                _lang = new LLang();
                _lang.Lang = "en";
            }

            _gensysProcess = DeviceProcess.Free;
            _blocDevice = false;

            ConnState = false;
            Status = Lang["Not connect"].Value;

            // The timers are created but not started. The poll timer starts only after a
            // successful login.
            InitTimerGroupeMarche();
            InitStatusTimer();
            ApplyParametersConnections();

            GetSerialNumber();
            GetSoftVersion();

            // Previous variable sets, for the version mapping
            listVersionVariableFile = new List<string>();
            GetPreviousVersionVariable();
            VersionUpdated = null;

            // Number and date formatting in files and logs uses '.' whatever the OS locale is.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);
        }

        private void ChangeProductTypeVar(int productType)
        {
            this.IsPrime = false;
            this.IsMains = false;
            switch (productType)
            {
                case PRODUCT_PRIME:
                    this.IsPrime = true;
                    this.TypeProduct = "A56Z0";
                    this.TypeProductName = "PRIME";
                    break;
                case PRODUCT_MAINS:
                    this.IsMains = true;
                    this.TypeProduct = "A56Z1";
                    this.TypeProductName = "MAINS";
                    break;
            }
        }

        // Navigation of the Scada, Configuration and System workspaces
        public XmlDocument GetSpecData()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream stream = asm.GetManifestResourceStream(NAMESPACE + ".GensysCompact_Config_en.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            stream.Close();

            return doc;
        }

        // Page named by a navigation Tag: View/<name>VW, showing this device
        public LViewAS GetViewInstance(string name)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Type type = asm.GetType(NAMESPACE + ".View." + name + "VW");
            LViewGensysCompact view = null;

            try
            {
                view = Activator.CreateInstance(type) as LViewGensysCompact;
                view.DataContext = this;
                view.Device = this;
            }
            catch (Exception)
            {
            }
            return view;
        }

        // Templates of the workspaces (Resource.xaml)
        public ResourceDictionary GetResource()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream stream = asm.GetManifestResourceStream(NAMESPACE + ".Resource.xaml");
            return XamlReader.Load(stream) as ResourceDictionary;
        }

        // On closing the device tab
        public void CloseDevice()
        {
            this.CloseConnection();

            if (_setting != null)
            {
                _setting.Save();
            }
        }

        public LVariableIF GetVarByNum(string num)
        {
            return _data.GetVarByNum(num);
        }

        ///////////////////////////////////////////////////////////
        // Commands
        ///////////////////////////////////////////////////////////
        // Menu and toolbar commands of the program
        public bool HandleCommand(string command, params object[] param)
        {
            switch (command)
            {
                case "Connection":
                    // A second click is ignored while a connect is still in progress.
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
                    Open();
                    break;
                case "Save":
                    Save();
                    break;
                case "SaveAs":
                    SaveAs();
                    break;
                case "UploadPageConfig":
                    // The confirmations follow the application language.
                    if (AskUser(SysLang["Upload current page to device"].Value, SysLang["Only parameters displayed on the current sheet will be sent to the module."].Value, true))
                        UploadPageConfig(null);
                    break;
                case "UploadAllConfig":
                    if (AskUser(SysLang["Upload all to device"].Value, SysLang["All configuration will be sent to the module"].Value, true))
                        UploadAllConfig();
                    break;
                case "DownloadAllConfig":
                    if (AskUser(SysLang["Download from device"].Value, SysLang["All parameters will be read from the module"].Value, true))
                        DownloadAllConfig();
                    break;
                default:
                    break;
            }
            return true;
        }

        public void ChangeLang(String lang)
        {
            _lang.Reset();

            string str = "GensysCompact_" + lang + ".xml";

            // A language file next to the executable takes priority over the embedded one.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, str);
            if (!File.Exists(path) || !_lang.Load(path))
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                _lang.Load(asm.GetManifestResourceStream(NAMESPACE + "." + str));
            }
            _lang.Lang = lang;

            // Re gen data: labels edited by the user survive the change of language
            _data.SaveVarModif();
            _data.ChangeLang(lang);
            _data.RestoreVarModif();
            _dataLang = lang;
            _data.UpdateDisplayForProduct(_dataLang);
        }

        // Change view according to level
        public void ChangeLevelOptions(string levelOption)
        {
            // Offline (Level < 0), the option also sets LevelAdvanced; connected, LevelAdvanced
            // comes from the password level.
            if (Level < 0)
            {
                this.LevelAdvanced = (levelOption == "2");
            }
            this.OfflineLevel = (levelOption == "2");
        }

        public void ChangeDoUpdate(bool val)
        {
            this.DoUpdate = val;
        }

        // Modal question on the UI thread: true when answered Yes (or OK).
        private bool AskUser(string caption, string text, bool okCancel)
        {
            MessageBoxResult res = MessageBox.Show(Application.Current.MainWindow, text, caption,
                okCancel ? MessageBoxButton.OKCancel : MessageBoxButton.YesNo,
                okCancel ? MessageBoxImage.Asterisk : MessageBoxImage.Question);
            return res == MessageBoxResult.OK || res == MessageBoxResult.Yes;
        }

        // Modal notice on the UI thread.
        private void TellUser(string caption, string text)
        {
            LUtil.ShowMsgOK(caption, text);
        }

        ///////////////////////////////////////////////////////////
        // Print
        ///////////////////////////////////////////////////////////
        // The pages with a print table (GetPrintView), in the order of the navigation
        static readonly List<string> _printPageList = new List<string> { "AnalogInputs", "DigitalIO", "CANopenIOState", "Timer",
            "PowerPlantOverview", "AutoLoadUnload", "GMSetting", "StartSetting", "ControlSetting", "ActivePowerRegulation",
            "VoltageCurrentUnbalanceGE", "EarthFaultProtect", "MainVectorProtect", "VoltageUnbalanceMAINS", "BatteryProtect",
            "OtherProtections", "CANOpen", "TimerSetting", "Maintenance", "FIFODataLog", "EngineMeter", "ScreenSaver" };

        // Preview of the printout of every page, as an XPS document
        private void PrintPreview()
        {
            PrintDialog pd = new PrintDialog();
            LDataPaginator paginator = new LDataPaginator((LDataTable)GetPrintPages(), new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight));

            if (!Directory.Exists(Strings.MyDocumentsELNETIAConfigPath))
                Directory.CreateDirectory(Strings.MyDocumentsELNETIAConfigPath);
            string tempFile = Path.Combine(Strings.MyDocumentsELNETIAConfigPath, "printpreview");
            Package package = Package.Open(tempFile, FileMode.Create);
            string uriString = "memorystream://myXps.xps";
            Uri packageUri = new Uri(uriString);
            PackageStore.AddPackage(packageUri, package);

            XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Normal, uriString);
            XpsDocumentWriter doc = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
            doc.Write(paginator);

            LPrintPreview preview = new LPrintPreview(xpsDoc.GetFixedDocumentSequence());
            preview.Owner = Application.Current.MainWindow;
            preview.ShowDialog();

            // free the document when the preview is closed
            PackageStore.RemovePackage(packageUri);
            xpsDoc.Close();
            package.Close();
        }

        private void Print()
        {
            PrintData(GetPrintPages(), "GENSYS COMPACT V2");
        }

        // Print table of a page: its static GetPrintView(device), null when it has none
        private DataTable GetPrintView(string view)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Type type = asm.GetType(NAMESPACE + ".View." + view + "VW");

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

        // The print tables of the pages, one after the other with a space between them
        private DataTable GetPrintPages()
        {
            LDataTable dt = new LDataTable();
            foreach (string item in _printPageList)
            {
                DataTable page = GetPrintView(item);
                if (page != null)
                {
                    if (dt.Rows.Count > 0)
                        dt.AddSpace();
                    dt.Merge(page);
                }
            }
            return dt;
        }

        public static void PrintData(DataTable dt, string title)
        {
            PrintDialog pdialog = new PrintDialog();
            pdialog.UserPageRangeEnabled = true;

            if (pdialog.ShowDialog() != true)
                return;

            // The rows are laid out as the printouts of the devices are (Widget.Printing).
            LDataTable table = dt as LDataTable;
            if (table == null)
            {
                table = new LDataTable();
                table.Merge(dt);
            }
            LDataPaginator paginator = new LDataPaginator(table, new Size(pdialog.PrintableAreaWidth, pdialog.PrintableAreaHeight));
            // Print selection only
            if (pdialog.PageRangeSelection == PageRangeSelection.UserPages)
                paginator.PageRange = pdialog.PageRange;
            pdialog.PrintDocument(paginator, title);
        }

        // Prints a log (Date, Time, Label, Variable, State) as rows of the printout
        public static void PrintLog(DataTable dt, string title)
        {
            LDataTable table = new LDataTable();
            table.AddSubHeader(title);
            foreach (DataRow row in dt.Rows)
            {
                table.AddRow(row[0] + " " + row[1], Convert.ToString(row[2]), Convert.ToString(row[3]), Convert.ToString(row[4]));
            }
            PrintData(table, title);
        }

        ///////////////////////////////////////////////////////////
        // Files
        ///////////////////////////////////////////////////////////
        private void Open()
        {
            ConfigAndLaunchFileDialog(LFileDialogType.OPEN_CONFIG_FILE, null);
        }

        private void Save()
        {
            // if file never saved, saveas
            if (this._data.PathFile == null)
                SaveAs();
            else
                SaveTextFile(this._data.PathFile, false);
        }

        private void SaveAs()
        {
            ConfigAndLaunchFileDialog(LFileDialogType.SAVE_AS, null);
        }

        // Asks for the file on the UI thread, then opens it, posts it to the device (a parameter
        // file), updates the device's firmware with it (an archive) or saves it (a parameter file,
        // or data: the text of a file read from the device)
        public void ConfigAndLaunchFileDialog(LFileDialogType FileDialogType, string data)
        {
            string filter = Lang["Parameter files"].Value + " (*.txt)|*.txt|" + Lang["All files"].Value + " (*.*)|*.*";
            if (FileDialogType == LFileDialogType.OPEN_UPDATE_FILE)
                filter = Lang["Zip files"].Value + " (*.zip)|*.zip|" + Lang["All files"].Value + " (*.*)|*.*";
            List<object> list = new List<object>();
            list.Add(FileDialogType);
            list.Add(FileDialogType == LFileDialogType.SAVE_AS || FileDialogType == LFileDialogType.SAVE_DOWNLOADED_FILE ? Lang["Save as"].Value : Lang["Open"].Value);
            list.Add(filter);

            // Callers may run on a transfer thread: the dialog is shown on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                bool save = FileDialogType == LFileDialogType.SAVE_AS || FileDialogType == LFileDialogType.SAVE_DOWNLOADED_FILE;
                string path = save ? FileDialogVW.ShowSaveFileDialog(list) : FileDialogVW.ShowOpenFileDialog(list);
                if (path == null)
                    return;

                switch (FileDialogType)
                {
                    case LFileDialogType.OPEN_CONFIG_FILE:
                        OpenTextFile(path);
                        break;
                    case LFileDialogType.OPEN_UPLOAD_FILE:
                        UploadHTTPData(path);
                        break;
                    case LFileDialogType.OPEN_UPDATE_FILE:
                        UpdateFile(path);
                        break;
                    case LFileDialogType.SAVE_AS:
                        SaveTextFile(path, false);
                        break;
                    case LFileDialogType.SAVE_DOWNLOADED_FILE:
                        File.WriteAllText(path, data, Encoding.Default);
                        break;
                }
            }));
        }

        // Open text file
        private void OpenTextFile(string path)
        {
            this._data.PathFile = path;
            bool bUnknownParam = false;

            this.SetStatus(Lang["Openning text file"].Value);

            // The file's own version is applied before the compatibility check and version
            // mapping, so variables are remapped to the version that wrote the file.
            string ReadSoftVersion = _importExport.GetSoftVersionFromFile(path);
            if (ReadSoftVersion != null)
            {
                this.SoftVersion = ReadSoftVersion;
            }

            if (!(IsVersionCompatible()))
            {
                this.SetStatusErr(Lang["Open failed: Version not supported!"].Value);
                return;
            }

            this.UpdateVersioning();

            List<LVariableIF> list = this._importExport.Import(path, this._data);
            if ((list == null) || (list.Count == 0))
            {
                this.SetStatusErr(Lang["Open failed : No data found in the txt file"].Value);
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                LVarParameter var = list[i] as LVarParameter;

                if (this._data[var.Name] == null)
                {
                    bUnknownParam = true;
                }
                else
                {
                    ((LVarParameter)this._data[var.Name]).ChangeAccuracy(var.Accuracy);
                    this._data[var.Name].Value = list[i].Value;
                    ((LVarParameter)this._data[var.Name]).UnitValue = var.UnitValue;
                }
            }
            // Display enable states depend on the loaded values.
            ApplyParametersConnections();
            if (bUnknownParam)
                this.SetStatusSuc(Lang["Open succeeded : Text file contains unknown parameter"].Value);
            else
                this.SetStatusSuc(Lang["Open succeeded"].Value);
        }

        // Save text file; before an upload of all parameters the upload reports the result
        private bool SaveTextFile(string path, bool saveBeforeUpload)
        {
            this._data.PathFile = path;

            if (!saveBeforeUpload)
                this.SetStatus(Lang["Saving text file"].Value);
            else
                this.SetStatus(Lang["Uploading"].Value + "...");

            short nb = _importExport.Export(this._data, path);

            if (nb < 0)
            {
                if (!saveBeforeUpload)
                    this.SetStatusErr(Lang["Save failed"].Value);
                else
                    this.SetStatusErr(Lang["Upload failed"].Value);
                return false;
            }

            if (!saveBeforeUpload)
                this.SetStatusSuc(Lang["Save succeeded"].Value);

            return true;
        }

        ///////////////////////////////////////////////////////////
        // Versions
        ///////////////////////////////////////////////////////////
        public void GetPreviousVersionVariable()
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            // PreviousVariableVersion*vX.YY*.xml: the version key is the five characters from the
            // last 'v' of the name; the list is sorted as text.
            foreach (string ResourceName in asm.GetManifestResourceNames())
            {
                if (ResourceName.Contains("PreviousVariableVersion"))
                {
                    string Version = ResourceName.Substring(ResourceName.ToLower().LastIndexOf('v'), 5);
                    listVersionVariableFile.Add(Version);
                }
            }

            listVersionVariableFile.Sort();
        }

        // Maps the variables to the set of the connected (or opened) version when it is older
        // than the current set
        private void UpdateVersioning()
        {
            int CompareRes = SoftVersion.CompareTo(_data.LastGensysVersion);
            if (CompareRes < 0)
            {
                CompareRes = SoftVersion.CompareTo(VersionUpdated);
                if (CompareRes != 0)
                {
                    // The closest known version that does not exceed SoftVersion is applied.
                    for (int i = 0; i < listVersionVariableFile.Count; i++)
                    {
                        CompareRes = SoftVersion.CompareTo(listVersionVariableFile[i]);
                        if (CompareRes < 0)
                        {
                            if (i == 0)
                            {
                                //Too old version, compatibility unknown
                                return;
                            }
                            VersionUpdated = listVersionVariableFile[i - 1];
                        }
                        else if (CompareRes == 0 || i == (listVersionVariableFile.Count - 1))
                        {
                            VersionUpdated = listVersionVariableFile[i];
                        }
                        else
                        {
                            continue;
                        }

                        this._data.UpdateVersioning(VersionUpdated);
                        this.SoftVersion = VersionUpdated;
                        break;
                    }
                }
                else
                {
                    this.SoftVersion = VersionUpdated;
                }
            }
            else if (VersionUpdated != null)
            {
                // Current again after an earlier downgrade: back to the current definitions.
                this._data.UpdateVersioning("");
                this.SoftVersion = this._data.LastGensysVersion;
            }
        }

        ///////////////////////////////////////////////////////////
        // Connection
        ///////////////////////////////////////////////////////////
        private void InitTimerGroupeMarche()
        {
            timerGroupeMarche = new System.Timers.Timer(timerGroupeMarcheInterval);
            timerGroupeMarche.Elapsed += new ElapsedEventHandler(OnTimedEvent);
        }

        private void MarcheTimerGroupeMarche()
        {
            if (timerGroupeMarche != null)
                timerGroupeMarche.Enabled = true;
        }

        public void ArretTimerGroupeMarche()
        {
            if (timerGroupeMarche != null)
                timerGroupeMarche.Enabled = false;
        }

        // The 2-second poll: link watchdog, engine state, and the Modbus rights every 50 ticks
        private void OnTimedEvent(System.Object source, ElapsedEventArgs e)
        {
            if (_protocol.ConnectedStatus == false)
            {
                CloseConnection();
                this.SetStatusErr(Lang["Connection is lost!"].Value);
                return;
            }

            // While the protocol is retrying its socket, this tick is skipped.
            if (_protocol.RetryConnectionInProgress == true)
                return;

            ReadAndMAJEngineRunning();
        }

        private void ReadAndMAJEngineRunning()
        {
            if (WriteModbusRightsCounter == 50)
            {
                //On a new connexion, rewrite modbus rights
                WriteCREConfigModbusRights();
                WriteModbusRightsCounter = 0;
            }

            DownloadDataScadaOne(new List<string> { "D1_SYSTEM_INFO_BITFIELD" });
            System.Threading.Thread.Sleep(100);
            MAJEngineRunning();

            WriteModbusRightsCounter++;
        }

        private void MAJEngineRunning()
        {
            // Bit 0x0010 of the system-info bitfield: the engine runs, which blocks file transfers.
            int iRegister = Convert.ToInt32(_data["D1_SYSTEM_INFO_BITFIELD"].Value);
            this.EngineRunning = (iRegister & 0x0010) == 0x0010;
        }

        // Connect to the device at host (Modbus/TCP port and HTTP port of the config), then log in
        // with the password. Called on the UI thread.
        internal void ConnectDevice(string host, string pwd)
        {
            // The same host can't be connected twice in the program.
            if (LProtocolGensysCompact.isCurrentHostConnected(host.ToUpper()))
            {
                this.SetStatusErr(Lang["This device is already connected to the software"].Value);
                return;
            }

            if (this._ConnectionInProgress)
                return;

            this.SetStatus(Lang["Connecting"].Value + "...");
            this.ConnState = false;
            this.Level = -1;

            _config.RemoteName = host.ToUpper();
            this.Config.Password = pwd;

            // Both ports must parse before any socket is opened.
            UInt16 port;
            if (!(UInt16.TryParse(this._config.Port.Trim(), out port)))
            {
                this.SetStatusErr(Lang["Connect failed"].Value + ":" + Lang["Modbus/TCP Port invalid"].Value);
                return;
            }

            UInt16 http_port;
            if (!(UInt16.TryParse(this._config.HTTPPort.Trim(), out http_port)))
            {
                this.SetStatusErr(Lang["Connect failed"].Value + ":" + Lang["HTTP Port invalid"].Value);
                return;
            }

            _config.RemotePort = port;
            _config.RemoteHTTPPort = http_port;

            this._ConnectionInProgress = true;
            if (this._protocol.OpenConnectToDevice(this._config.RemoteName, this._config.RemotePort))
            {
                // Modbus and HTTP share the host; HTTP uses its own port.
                _protocol._ether.Info.RemoteName = this._config.RemoteName;
                _protocol._ether.Info.RemotePort = this._config.RemoteHTTPPort;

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
            this._ConnectionInProgress = false;
        }

        internal void DisconnectDevice(string host)
        {
            CloseConnection();
            //CloseConnection sets ColorStatus; the status is set after it
            this.SetStatus(Lang["Disconnect"].Value);
        }

        // Login: password level, Modbus rights, product info; then the user's next step
        public bool Authentification()
        {
            System.Threading.Thread.Sleep(50);

            if (!(this.SendPasswordToDevice()))
            {
                return false;
            }

            System.Threading.Thread.Sleep(50);

            // An unknown password leaves Level at -1: no login
            if (this.Level == -1)
            {
                return false;
            }

            // Level 99: the device is in a suspended firmware update and has no configuration to
            // read.
            if (this.Level == 99)
            {
                this.SetStatusErr(Lang["Connect failed"].Value + ": " + Lang["Firmware update suspended"].Value);
                return false;
            }

            if (!this.WriteCREConfigModbusRights())
            {
                this.SetStatusErr(Lang["Connect failed"].Value + " (Error Modbus Rights)");
                return false;
            }

            if (!this.GetProductInfo())
            {
                return false;
            }

            //Login
            this.ConnState = true;

            UpdateVersioning();
            this._appearance.Refresh();

            _setting.AddRecentHost(this._config.RemoteName);

            return this.AfterAuthentification();
        }

        private bool AfterAuthentification()
        {
            // With the right to edit, a full download is offered while the engine is stopped;
            // otherwise the poll starts. After a download the transfer thread starts the poll
            // itself.
            if (this.Level >= 1)
            {
                if (!EngineRunning)
                {
                    if (AskUser(Lang["Download"].Value, Lang["Do you want to download configuration from device?"].Value, false))
                    {
                        System.Threading.Thread.Sleep(50);
                        this.DownloadAllConfig();
                        return true;
                    }
                }
                else
                {
                    TellUser(Lang["Engine is running"].Value, Lang["Only read-only Scada display values and Upload Current Page are allowed while engine is running"].Value);
                }
            }
            this.MarcheTimerGroupeMarche();
            return true;
        }

        private bool GetProductInfo()
        {
            List<string> SystemInfo = new List<string> { "D1_SYSTEM_INFO_BITFIELD",
                                                         "D1_SERIAL_NUMBER1",
                                                         "D1_SERIAL_NUMBER2",
                                                         "D1_SERIAL_NUMBER3",
                                                         "D1_VERSION_1", "D1_VERSION_2", "D1_VERSION_3", "D1_VERSION_4" };

            this.DownloadDataScadaOne(SystemInfo);
            this.MAJEngineRunning();

            this.GetSerialNumber();
            this.GetSoftVersion();

            if (!(this.IsVersionCompatible()))
            {
                SetStatusErr(Lang["Connect failed. Version not supported!"].Value);
                return false;
            }
            return true;
        }

        // Sends "cre=<password>"; the reply "OK_<n>" gives the access level
        private bool SendPasswordToDevice()
        {
            object[] o = new object[] { "cre=" + this.Config.Password };

            _gensysProcess = DeviceProcess.Upload;
            string s = _protocol.UploadToDevice(LCommType.PASSWORD, o) as string;
            _gensysProcess = DeviceProcess.Free;

            if (s == null)
            {
                //Device communication error
                this.SetStatusErr(Lang["Connect failed"].Value);
                return false;
            }

            switch (s)
            {
                case "OK_0":
                case "OK_1":
                case "OK_2":
                    this.Level = Convert.ToInt32(s.Substring(3));
                    LevelAdvanced = (Level == 2);
                    this.SetStatusSuc(Lang["Connect succeeded"].Value + ". " + Lang["Level password"].Value + " " + Level);
                    break;
                case "OK_3": //R&D level has the same access rights as level 2.
                    this.Level = 2;
                    LevelAdvanced = true;
                    this.SetStatusSuc(Lang["Connect succeeded"].Value + ". " + Lang["Level password"].Value + " " + Level + " (R&D)");
                    break;
                case "OK_99":
                    this.Level = 99;
                    LevelAdvanced = false;
                    break;
                default:
                    // Level stays -1: no login.
                    this.SetStatusErr(Lang["Invalid password"].Value);
                    break;
            }
            return true;
        }

        private void CloseConnection()
        {
            // The scan thread is stopped so that a transfer in progress does not keep using the
            // closed sockets.
            if (thScan != null && thScan.IsAlive)
            {
                thScan.Abort();
                thScan = null;
            }

            this.Config.Password = "";
            this.SetWarningStatus("");
            this.ConnState = false;
            this.ArretTimerGroupeMarche();
            this._protocol.CloseConnectToDevice();

            this._blocDevice = false;
            this.TransferInProgress = false;
            this._gensysProcess = DeviceProcess.Free;

            this.Level = -1;
            // Transfers stay disabled until a fresh engine-state read after the next connect.
            this.EngineRunning = true;
            LevelAdvanced = OfflineLevel;
        }

        // Page of a navigation node, with this device as its data
        public bool ChangeDevicePage(LNavigation nav, ref string curPath, ref Page curPage)
        {
            if (nav == null)
                return false;

            string path = nav.Tag;
            nav.Select();

            // An empty tag, or the page already shown, needs no navigation.
            if (path.Length == 0 || path == curPath)
                return false;

            LViewAS view = this.GetViewInstance(path);
            if (view != null)
            {
                curPage = new Page()
                {
                    Title = view.Title,
                    Content = view
                };
            }
            curPath = path;

            return true;
        }

        ///////////////////////////////////////////////////////////
        // Download
        ///////////////////////////////////////////////////////////
        private void DownloadAllConfig()
        {
            this.DownloadHTTPData("AllConfig");
        }

        // HTTP transfer from the device: "AllConfig" reads every parameter (GensysFile.txt) into
        // the data; "GensysFile", "LogFile" and "AlarmsFaults" fetch that file for the user to save.
        public void DownloadHTTPData(string HTTPDataType)
        {
            if (!(this.SendPasswordBeforeTransfer()))
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            switch (HTTPDataType)
            {
                case "AllConfig":
                    this.SetStatus(Lang["Downloading"].Value + "...");
                    // Queued so the status text is painted before the progress window opens.
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(DownloadProgressBar), null);
                    break;
                case "GensysFile":
                case "LogFile":
                case "AlarmsFaults":
                    this.SetStatus(Lang["Downloading"].Value + "...");
                    this.DownloadData(LCommType.HTTP, new List<string> { HTTPDataType });
                    ProgressBarVW prv = new ProgressBarVW(this, "RecvProgress");
                    prv.Owner = Application.Current.MainWindow;
                    prv.ShowDialog();
                    break;
            }
        }

        private object DownloadProgressBar(Object str)
        {
            this.DownloadData(LCommType.ALL, null);
            ProgressBarVW prv = new ProgressBarVW(this, "RecvProgress");
            prv.Owner = Application.Current.MainWindow;
            prv.ShowDialog();

            if (!IsDownloadFailed)
            {
                this.SetStatusSuc(Lang["Download succeeded"].Value);
            }
            else
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                IsDownloadFailed = false;
            }
            return null;
        }

        // Reads from the device on a transfer thread: ALL (every parameter), SCADA_ONE (the live
        // values of the listed variables), ALARM (the alarm archive). The outcome shows in the
        // data, the status and IsDownloadFailed.
        public bool DownloadData(LCommType type, List<string> list)
        {
            if (!_protocol.ConnectedStatus || this.ConnectedStatusAfterUpdateSuspended)
            {
                return false;
            }

            this.ArretTimerGroupeMarche();

            thScan = new Thread(() =>
            {
                lock (this._blocLock)
                {
                    while (this._blocDevice)
                        Thread.Sleep(10);

                    this._blocDevice = true;
                }

                if (type == LCommType.ALL)
                    this.TransferInProgress = true;

                switch (type)
                {
                    case LCommType.ALL:
                        if (!this.ConnectedStatusWithPassword)
                            this.SetStatusErr(Lang["Download failed"].Value + ": " + Lang["Access denied"].Value);
                        else
                            this.DownloadDataConfigAll();
                        break;

                    case LCommType.SCADA_ONE:
                        this.DownloadDataScadaOne(list);
                        break;

                    case LCommType.HTTP:
                        if (!this.ConnectedStatusWithPassword)
                            this.SetStatusErr(Lang["Download failed"].Value + ": " + Lang["Access denied"].Value);
                        else
                            this.DownloadDataFile(list);
                        break;

                    case LCommType.ALARM:
                        if ((list != null) && (list.Count == 1))
                        {
                            this.SetStatus(Lang["Downloading"].Value + "...");
                            if (!this.ConnectedStatusWithPassword)
                                this.SetStatusErr(Lang["Download failed"].Value + ":" + Lang["Access denied"].Value);
                            else
                                this.DownloadDataFaultAlarmLog(list);
                        }
                        break;
                }

                this._blocDevice = false;

                ReadAndMAJEngineRunning();

                if (type == LCommType.ALL)
                    this.TransferInProgress = false;

                this.MarcheTimerGroupeMarche();
            });
            thScan.Start();

            return false;
        }

        // Live values of the listed variables
        private void DownloadDataScadaOne(List<string> list)
        {
            if (!_protocol.ConnectedStatus || this.ConnectedStatusAfterUpdateSuspended)
                return;

            // Another request is already talking to the device: this read is skipped.
            if (_gensysProcess != DeviceProcess.Free)
                return;

            if ((list == null) || (list.Count == 0))
                return;

            // Detached copies are sent, so the protocol never writes into the live variables; a
            // copy the protocol could not read keeps no value.
            List<LVariableIF> listVarToUpload = new List<LVariableIF>();
            for (int i = 0; i < list.Count; i++)
            {
                LVarParameter var = _data[list[i]] as LVarParameter;
                if (var != null)
                {
                    LVarParameter v = new LVarParameter();
                    v.Name = var.Name;
                    v.Num = var.Num;
                    listVarToUpload.Add(v);
                }
            }

            _gensysProcess = DeviceProcess.Download;

            List<LVariableIF> listVarDownloaded = _protocol.DownloadFromDevice(LCommType.SCADA_ONE, listVarToUpload) as List<LVariableIF>;

            _gensysProcess = DeviceProcess.Free;

            if (listVarDownloaded == null)
                return;

            foreach (LVariableIF v in listVarDownloaded)
            {
                LVarParameter con = _data[v.Name] as LVarParameter;
                if (con != null && v.Value != null)
                {
                    // A value the variable rejects leaves its previous value.
                    try
                    {
                        con.ChangeValue(v.Value);
                    }
                    catch
                    { }
                }
            }
        }

        // Every parameter, from the device's parameter file
        private void DownloadDataConfigAll()
        {
            if (_gensysProcess != DeviceProcess.Free)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                IsDownloadFailed = true;
                return;
            }

            _gensysProcess = DeviceProcess.Download;
            List<LVariableIF> list2 = _protocol.DownloadFromDevice(LCommType.ALL, null) as List<LVariableIF>;
            _gensysProcess = DeviceProcess.Free;

            if ((list2 == null) || (list2.Count == 0))
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                IsDownloadFailed = true;
                return;
            }
            IsDownloadFailed = false;

            // The file was read into the data's own variables; their display rules follow.
            this.ApplyParametersConnections();

            this.GetSerialNumber();
            this.GetSoftVersion();
            this.SetStatusSuc(Lang["Download succeeded"].Value);
        }

        // A file of the device (list[0]: GensysFile, LogFile or AlarmsFaults), offered for saving
        private void DownloadDataFile(List<string> list)
        {
            if (_gensysProcess != DeviceProcess.Free || list == null || list.Count == 0)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            _gensysProcess = DeviceProcess.Download;
            string file = _protocol.DownloadFromDevice(LCommType.FILE, list[0]) as string;
            _gensysProcess = DeviceProcess.Free;

            if (file == null)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }
            if (file.Length == 0)
            {
                this.SetStatusSuc(Lang["Download succeeded but file is empty"].Value);
                return;
            }

            this.SetStatusSuc(Lang["Download succeeded"].Value);
            this.ConfigAndLaunchFileDialog(LFileDialogType.SAVE_DOWNLOADED_FILE, file);
        }

        // Values of the listed variables read now, on the caller's thread, as detached copies (the
        // data keeps its values); null when the device is not free or can't be read.
        public List<LVariableIF> DownloadDataValues(List<string> list)
        {
            if (!_protocol.ConnectedStatus || this.ConnectedStatusAfterUpdateSuspended)
                return null;

            if (_gensysProcess != DeviceProcess.Free || list == null || list.Count == 0)
                return null;

            List<LVariableIF> listVarToUpload = new List<LVariableIF>();
            for (int i = 0; i < list.Count; i++)
            {
                LVarParameter var = _data[list[i]] as LVarParameter;
                if (var != null)
                {
                    LVarParameter v = new LVarParameter();
                    v.Name = var.Name;
                    v.Num = var.Num;
                    v.Value = var.Value;
                    listVarToUpload.Add(v);
                }
            }

            _gensysProcess = DeviceProcess.Download;
            List<LVariableIF> listVarDownloaded = _protocol.DownloadFromDevice(LCommType.SCADA_ONE, listVarToUpload) as List<LVariableIF>;
            _gensysProcess = DeviceProcess.Free;

            return listVarDownloaded;
        }

        // The alarm archive, into Data.Logging.Alarms
        private void DownloadDataFaultAlarmLog(List<string> list)
        {
            if (list[0] != "Alarm")
                return;

            string str = _protocol.DownloadFromDevice(LCommType.ALARM, list) as string;
            if (str == null)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            this._data.Logging.Load(this._data.Logging.Alarms, this.DeformatFaultAlarmLog(str));
            this.SetStatusSuc(Lang["Download succeeded"].Value);
        }

        // Archive entries of 20 characters: DDMMYY hhmmss t NNNNN s l (date, time, tenths, variable
        // number, state, level)
        public List<LLog> DeformatFaultAlarmLog(string StrData)
        {
            if (StrData == null)
                return null;

            var l = new List<LLog>();
            for (int index = 0; index + 20 <= StrData.Length; index += 20)
            {
                string SubsStrData = StrData.Substring(index, 20);

                LLog log = new LLog();
                log.Date = SubsStrData.Substring(0, 2) + "/" + SubsStrData.Substring(2, 2) + "/" + SubsStrData.Substring(4, 2);
                // The tenths digit is written as milliseconds: "5" becomes ".500".
                log.Time = SubsStrData.Substring(6, 2) + ":" + SubsStrData.Substring(8, 2) + ":" + SubsStrData.Substring(10, 2) + "." + SubsStrData.Substring(12, 1) + "00";

                int iLogNum = Convert.ToInt32(SubsStrData.Substring(13, 5));
                LVarParameter var = GetVarByNum(Convert.ToString(iLogNum)) as LVarParameter;

                // Any non-zero state digit means On.
                log.State = Convert.ToInt16(SubsStrData.Substring(18, 1)) != 0 ? "On" : "Off";

                if (var == null)
                {
                    log.Variable = Lang["Unknown"].Value;
                    log.Label = Lang["Unknown"].Value;
                }
                else
                {
                    log.Variable = var.Num;
                    // A level digit of 1 tags the label "(Level 2)".
                    if (Convert.ToInt16(SubsStrData.Substring(19, 1)) == 1)
                        log.Label = var.Label + " (Level 2)";
                    else
                        log.Label = var.Label;
                }

                l.Add(log);
            }
            return l;
        }

        // Factory settings: D1_RESET_FACTORY = 1 is written (twice at most) until it reads 0 again,
        // then the user may read the restored settings.
        public void ResetFactorySettings()
        {
            int i;
            for (i = 0; i < 2; i++)
            {
                Data["D1_RESET_FACTORY"].Value = 1;
                WriteDataConfig(new List<string> { "D1_RESET_FACTORY" });
                System.Threading.Thread.Sleep(50);
                DownloadDataScadaOne(new List<string> { "D1_RESET_FACTORY" });

                if (Convert.ToInt16(Data["D1_RESET_FACTORY"].Value) == 0)
                {
                    this.SetStatusSuc(Lang["Reset factory settings succeeded"].Value);
                    break;
                }
            }

            if (i == 2)
            {
                this.SetStatusErr(Lang["Reset failed"].Value);
            }
            else if (AskUser(Lang["Reset software settings"].Value, Lang["Would you like to download product settings ?"].Value, true))
            {
                this.DownloadAllConfig();
            }
        }

        ///////////////////////////////////////////////////////////
        // Upload
        ///////////////////////////////////////////////////////////
        // Writes to the device on a transfer thread: WRITECONFIG (the listed variables), FILE (a
        // parameter file), UPDATE (a file of a firmware archive). Needs the right to edit (level 1
        // to 4), but for a firmware file: the update (UpdateFile) checks its level, shows its
        // status and starts the poll again when it is over.
        public bool UploadData(LCommType type, object obj)
        {
            if (!_protocol.ConnectedStatus)
            {
                return false;
            }

            if (type != LCommType.UPDATE)
                this.SetStatus(Lang["Uploading"].Value + "...");

            if (type != LCommType.UPDATE && (this.Level < 1 || this.Level > 4))
            {
                this.SetStatusErr(Lang["Upload failed"].Value + ":" + Lang["Access denied"].Value);
                return false;
            }

            this.ArretTimerGroupeMarche();

            Thread uploadThread = new Thread(() =>
            {
                lock (this._blocLock)
                {
                    while (this._blocDevice)
                        Thread.Sleep(10);

                    this._blocDevice = true;
                }
                this.TransferInProgress = true;

                if (type == LCommType.WRITECONFIG)
                {
                    WriteDataConfig(obj as List<string>);
                }
                else if (type == LCommType.FILE || type == LCommType.UPDATE)
                {
                    UploadDataFile(obj as string);
                }

                this._blocDevice = false;
                this.TransferInProgress = false;
                if (type != LCommType.UPDATE)
                    this.MarcheTimerGroupeMarche();
            });
            uploadThread.Start();

            return false;
        }

        // Parameter file (or a file of a firmware archive) posted over HTTP
        private void UploadDataFile(string path)
        {
            if (_gensysProcess != DeviceProcess.Free || path == null)
            {
                IsUploadFailed = true;
                return;
            }

            _gensysProcess = DeviceProcess.Upload;
            string s = (string)_protocol.UploadToDevice(LCommType.FILE, new object[] { path });
            _gensysProcess = DeviceProcess.Free;

            IsUploadFailed = (s == null);
        }

        // Variables of another version's set (DoNotSend) are not sent
        private List<string> RemoveMissingVariableFromList(List<string> VarList)
        {
            VarList.RemoveAll(x => ((LVarParameter)this._data[x]).DoNotSend);
            return VarList;
        }

        // Variables of a page: its static DeleteVarsFromList(data), else its PageVars property,
        // else its static PageVars(device) method (a page whose list follows the device)
        private List<string> GetPageVars(string view)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Type type = asm.GetType(NAMESPACE + ".View." + view + "VW");

            if (type != null)
            {
                PropertyInfo propInfo = type.GetProperty("PageVars");
                if (propInfo != null)
                {
                    MethodInfo methodInfo = type.GetMethod("DeleteVarsFromList", BindingFlags.Static | BindingFlags.Public);
                    if (methodInfo != null)
                    {
                        return methodInfo.Invoke(null, new object[] { Data }) as List<string>;
                    }
                    return new List<string>((List<string>)propInfo.GetValue(null, null));
                }

                MethodInfo pageVars = type.GetMethod("PageVars", BindingFlags.Static | BindingFlags.Public);
                if (pageVars != null)
                {
                    return pageVars.Invoke(null, new object[] { this }) as List<string>;
                }
            }
            return new List<string>();
        }

        // Sends the parameters of the page shown (page null: the current page of the workspace)
        private void UploadPageConfig(string page)
        {
            if (page == null)
            {
                DeviceVM ws = this._appearance.MainWorkspace as DeviceVM;
                if (ws.CurWorkspace == ws.DeviceConfig)
                {
                    page = ws.DeviceConfig.CurPath;
                }
                else if (ws.CurWorkspace == ws.DeviceSystem)
                {
                    page = ws.DeviceSystem.CurPath;
                }
                else if (ws.CurWorkspace == ws.DeviceScada)
                {
                    this.SetStatusErr(Lang["No upload possible for SCADA page"].Value);
                    return;
                }
            }

            List<string> PageVars = (page == null) ? null : RemoveMissingVariableFromList(GetPageVars(page));

            if (PageVars != null && PageVars.Count > 0)
            {
                UploadData(LCommType.WRITECONFIG, PageVars);
            }
            else
            {
                this.SetStatusErr(Lang["No upload possible for this page"].Value);
            }
        }

        // A backup of every parameter (LastUpload.txt in the program's folder) is posted
        private void UploadAllConfig()
        {
            if (!Directory.Exists(Strings.MyDocumentsELNETIAConfigPath))
                Directory.CreateDirectory(Strings.MyDocumentsELNETIAConfigPath);

            string LastUploadFilePath = Path.Combine(Strings.MyDocumentsELNETIAConfigPath, "LastUpload.txt");
            if (!(this.SaveTextFile(LastUploadFilePath, true)))
                return;

            this.UploadHTTPData(LastUploadFilePath);
        }

        // Posts a parameter file, with a progress window
        public void UploadHTTPData(string PathFinal)
        {
            if (String.IsNullOrEmpty(PathFinal.Trim()) || !File.Exists(PathFinal))
                return;

            if (!(this.SendPasswordBeforeTransfer()))
            {
                this.SetStatusErr(Lang["Upload failed"].Value);
                return;
            }

            System.Threading.Thread.Sleep(100);
            this.UploadData(LCommType.FILE, PathFinal);

            ProgressBarVW prv = new ProgressBarVW(this, "SendProgress");
            prv.Owner = Application.Current.MainWindow;
            prv.ShowDialog();
            if (!IsUploadFailed)
            {
                this.SetStatusSuc(Lang["Upload succeeded"].Value);
            }
            else
            {
                this.SetStatusErr(Lang["Upload failed"].Value);
                IsUploadFailed = false;
            }
        }

        // Firmware update from an archive (Update firmware): needs the right to edit; once the
        // user agrees, the archive is extracted beside itself and its files are sent
        // (UpdateProgressBar)
        public void UpdateFile(string ZipFile)
        {
            if (!this.ConnState || this.Level < 1)
            {
                this.SetStatusErr(Lang["Update failed"].Value);
                return;
            }

            if (ZipFile.Trim() == "")
            {
                this.SetStatusErr(Lang["Zip file path is invalid"].Value);
                return;
            }

            if (!AskUser(Lang["Update firmware"].Value, Lang["Caution, the module will lose all its current configuration after updating, except network settings"].Value, true))
                return;

            if (!File.Exists(ZipFile))
            {
                this.SetStatusErr(Lang["File does not exist"].Value);
                return;
            }

            if (!(this.ExtractZipFile(ZipFile, Path.GetDirectoryName(ZipFile))))
            {
                this.SetStatusErr("Zip file extraction failed");
                return;
            }

            // Called on the UI thread (the file dialog's): the files are sent from here.
            this.SetStatus(Lang["Updating"].Value + "...");
            UpdateProgressBar(ZipFile);
        }

        // The files of a firmware archive, in the order they are sent: the description, the image,
        // then the French, Spanish and Italian texts
        static readonly string[] _updateFiles = { "GENSYSCompact.nfo", "GENSYSCompact.h86", "langueFrancais.bin", "langueEspagnol.bin", "langueItalien.bin" };

        // Sends the files extracted from the archive, all five present, each with its progress
        // window: the image with the Modbus link closed, then the device restarts before it takes
        // the texts; the link and the poll come back after. Every exit deletes the extracted files.
        private object UpdateProgressBar(object ZipFile)
        {
            string folder = Path.GetDirectoryName(Convert.ToString(ZipFile));
            FileInfo[] files = _updateFiles.Select(name => new FileInfo(Path.Combine(folder, name))).ToArray();

            if (!files.All(f => f.Exists))
            {
                this.SetStatusErr("Zip file extraction failed");
            }
            else if (!(this.SendPasswordBeforeTransfer()))
            {
                this.SetStatusErr(Lang["Update failed"].Value);
            }
            else
            {
                string error = null;
                for (int i = 0; i < files.Length; i++)
                {
                    // A file is looked for again before it is sent.
                    files[i].Refresh();
                    if (!files[i].Exists)
                    {
                        error = "Zip file extraction failed";
                        break;
                    }

                    Thread.Sleep(500);
                    this.UploadData(LCommType.UPDATE, files[i].FullName);
                    ProgressBarVW prv = new ProgressBarVW(this, "UpdateProgress");
                    prv.Owner = Application.Current.MainWindow;
                    prv.ShowDialog();

                    if (IsUploadFailed)
                    {
                        IsUploadFailed = false;
                        error = Lang[i < 2 ? "Update failed" : "Uploading language files failed."].Value;
                        break;
                    }

                    if (i == 0)
                    {
                        // The image is sent with the Modbus link closed
                        _protocol._modbusTCP.CloseConnect();
                    }
                    else if (i == 1)
                    {
                        ProgressBarVW prvTimer = new ProgressBarVW(this, "Timer");
                        prvTimer.Owner = Application.Current.MainWindow;
                        prvTimer.ShowDialog();
                        this.SetStatus(Lang["Uploading language files..."].Value);
                    }
                }

                if (error == null)
                    this.SetStatusSuc(Lang["Update successful"].Value);
                else
                    this.SetStatusErr(error);
                _protocol._modbusTCP.OpenConnect();
                MarcheTimerGroupeMarche();
            }

            foreach (FileInfo f in files)
                f.Delete();
            return null;
        }

        // Extracts the files of the archive into outFolder; false when the archive can't be read
        // or an entry would land outside outFolder
        public bool ExtractZipFile(string archiveFilenameIn, string outFolder)
        {
            ZipFile zf = null;
            try
            {
                FileStream fs = File.OpenRead(archiveFilenameIn);
                zf = new ZipFile(fs);
                // Absolute and ending with a separator, so that a sibling folder with a longer name
                // does not pass the check below.
                string baseFolder = Path.GetFullPath(String.IsNullOrEmpty(outFolder) ? "." : outFolder);
                if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseFolder += Path.DirectorySeparatorChar;

                foreach (ZipEntry zipEntry in zf)
                {
                    if (!zipEntry.IsFile)
                        continue;

                    string fullZipToPath = Path.GetFullPath(Path.Combine(baseFolder, zipEntry.Name));
                    if (!fullZipToPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                        return false;
                    Directory.CreateDirectory(Path.GetDirectoryName(fullZipToPath));

                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zf.GetInputStream(zipEntry), streamWriter, new byte[4096]);
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (zf != null)
                {
                    // Closing the archive also closes its file.
                    zf.IsStreamOwner = true;
                    zf.Close();
                }
            }
            return true;
        }

        // Register writes of the listed variables; the device's echo updates them
        private void WriteDataConfig(List<string> l)
        {
            if (_gensysProcess != DeviceProcess.Free)
            {
                this.SetStatusErr(Lang["Upload failed"].Value);
                return;
            }

            if ((l == null) || (l.Count == 0))
            {
                this.SetStatusErr(Lang["Upload failed"].Value);
                return;
            }

            // A name missing from the data aborts the whole write before anything is sent.
            List<LVariableIF> list1 = new List<LVariableIF>();
            for (int i = 0; i < l.Count; i++)
            {
                LVarParameter var = this._data[l[i]] as LVarParameter;
                if (var == null)
                {
                    this.SetStatusErr(Lang["Upload failed"].Value);
                    return;
                }
                list1.Add(var);
            }

            _gensysProcess = DeviceProcess.Upload;
            object[] o1 = (object[])_protocol.UploadToDevice(LCommType.WRITECONFIG, new object[] { list1 });
            _gensysProcess = DeviceProcess.Free;

            // The reply is {status, variables sent}: 0 is success, anything else (-1: no reply) a
            // failure.
            sbyte stat = -1;
            if (o1 != null && o1.Length == 2)
            {
                stat = (sbyte)o1[0];
            }

            if (stat == 0)
                this.SetStatusSuc(Lang["Upload succeeded"].Value);
            else
                this.SetStatusErr(Lang["Upload failed"].Value);
        }

        // Opens the Modbus write rights (0x8000 in D1_MODBUS_ACCESS_RIGHTS) for this session
        private bool WriteCREConfigModbusRights()
        {
            LVarParameter v = this.Data["D1_MODBUS_ACCESS_RIGHTS"] as LVarParameter;
            if (v == null)
                return false;

            object rights = v.Value;
            v.Value = 0x8000;
            object[] o = new object[] { new List<LVariableIF> { v } };

            sbyte stat = -1;
            object[] o1 = (object[])_protocol.UploadToDevice(LCommType.WRITECONFIG, o);
            if (o1 != null && o1.Length == 2)
                stat = (sbyte)o1[0];

            // The register follows the device's own settings, so a first refusal is retried once.
            if (stat != 0)
            {
                o1 = (object[])_protocol.UploadToDevice(LCommType.WRITECONFIG, o);
                if (o1 != null && o1.Length == 2)
                    stat = (sbyte)o1[0];
            }

            v.Value = rights;
            return stat == 0;
        }

        // Renews the login before an HTTP transfer; only a missing reply fails
        private bool SendPasswordBeforeTransfer()
        {
            object[] o = new object[] { "cre=" + this.Config.Password };

            _gensysProcess = DeviceProcess.Upload;
            string s = _protocol.UploadToDevice(LCommType.PASSWORD, o) as string;
            _gensysProcess = DeviceProcess.Free;

            return s != null;
        }

        ///////////////////////////////////////////////////////////
        // Status
        ///////////////////////////////////////////////////////////
        private void InitStatusTimer()
        {
            StatusTimer = new System.Timers.Timer(StatusTimerInterval);
            StatusTimer.Elapsed += new ElapsedEventHandler(OnStatusTimedEvent);
        }

        private void StartStatusTimer()
        {
            if (StatusTimer != null)
                StatusTimer.Enabled = true;
        }

        public void StopStatusTimer()
        {
            if (StatusTimer != null)
                StatusTimer.Enabled = false;
        }

        private void OnStatusTimedEvent(Object source, ElapsedEventArgs e)
        {
            this.RAZStatus();
        }

        // Status lines carry the host once connected; each clears 15 s after the last one.
        private void ShowStatus(string msg, string color)
        {
            if (_protocol.RemoteHost != null)
                this.Status = _protocol.RemoteHost + ": " + msg;
            else
                this.Status = msg;
            this.ColorStatus = color;
            this.StopStatusTimer();
            this.StartStatusTimer();
        }

        public void SetStatusErr(string msg)
        {
            ShowStatus(msg, "Red");
        }

        public void SetStatusSuc(string msg)
        {
            ShowStatus(msg, "Blue");
        }

        public void SetStatus(string msg)
        {
            ShowStatus(msg, "Black");
        }

        public void RAZStatus()
        {
            this.Status = "";
            this.StopStatusTimer();
        }

        public void SetWarningStatus(string msg)
        {
            this.WarningStatus = msg;
        }

        ///////////////////////////////////////////////////////////
        // Product information
        ///////////////////////////////////////////////////////////
        // Serial number: register 1 as a number, register 2 as one character, register 3 on four
        // digits (12, 65, 7 give "12A0007")
        public string GetSerialNumber()
        {
            if (Convert.ToUInt16(Data["D1_SERIAL_NUMBER1"].Value) == 0)
            {
                this.SerialNumber = "...";
                return SerialNumber;
            }

            SerialNumber = Convert.ToString(Data["D1_SERIAL_NUMBER1"].Value)
                + Char.ConvertFromUtf32(Convert.ToInt16(Data["D1_SERIAL_NUMBER2"].Value))
                + Convert.ToInt16(Data["D1_SERIAL_NUMBER3"].Value).ToString("D4");
            return SerialNumber;
        }

        // Software version: two ASCII characters per register, high byte first; NUL characters of
        // the last three places are dropped
        public string GetSoftVersion()
        {
            if (Convert.ToUInt16(Data["D1_VERSION_1"].Value) == 0)
            {
                this.SoftVersion = "...";
                return SoftVersion;
            }

            string version = "";
            string[] names = { "D1_VERSION_1", "D1_VERSION_2", "D1_VERSION_3", "D1_VERSION_4" };
            for (int i = 0; i < names.Length; i++)
            {
                int register = Convert.ToInt32(Data[names[i]].Value);
                string high = Char.ConvertFromUtf32((register & 0xFF00) >> 8);
                string low = Char.ConvertFromUtf32(register & 0x00FF);
                if (i < 3 || high != "\0")
                    version += high;
                if (i < 2 || low != "\0")
                    version += low;
            }
            SoftVersion = version;
            return SoftVersion;
        }

        // The major version, the digit after 'v', must be the supported one
        private bool IsVersionCompatible()
        {
            int majorVersion;

            try
            {
                majorVersion = Convert.ToInt16(this.SoftVersion.Substring(this.SoftVersion.ToLower().IndexOf('v') + 1, 1));
            }
            catch (FormatException)
            {
                // A version like 1.XX.YY (more than one '.') is accepted.
                return this.SoftVersion.Count(f => f == '.') > 1;
            }

            return majorVersion == SUPPORTED_VERSION;
        }

        // The display rules of the parameters, after new values
        private void ApplyParametersConnections()
        {
            // Functions chosen on the device that the lists lack get an item of their own
            this._data.CheckIfIOFunctionsExist(this.IsMains ? GensysCompactConstantFile.MAINSFUNCTIONSLIST : GensysCompactConstantFile.PRIMEFUNCTIONSLIST);
            this._data.ChangeCustomFunctionsLang();

            MAJAllEnabledDisplay();
        }

        public void MAJAllEnabledDisplay()
        {
            if (IsPrime)
            {
                this._data.MAJLoadUnloadMode();
                this._data.MAJNbGroup(false);
                this._data.MAJEarthFaultProtOutputList();
                this._data.MAJUnevenLoadSharingProtOutputList();
                this._data.MAJLoadSheddingProtOutputList();
            }
            else if (IsMains)
            {
                this._data.MAJEarthFaultProtMainsOutputList();
                this._data.MAJMainsFrequencyProtOutputList();
                this._data.MAJMainsKvarProtOutputList();
                this._data.MAJMainsKwProtOutputList();
                this._data.MAJMainsReversePowerProtOutputList();
                this._data.MAJMainsVoltageProtOutputList();
                this._data.MAJMainsVectorJumpProtOutputList();
                this._data.MAJExternalMainsMeasureInputList();
            }

            this._data.MAJEngineType();
            this._data.MAJRemoteStartTimer();
            this._data.MAJTestModeTimer();
            this._data.MAJCheckBeforeStart();
            this._data.MAJTimerFailToStart();
            this._data.MAJAnalogInputMode();
            this._data.MAJDigiInToDigiOut();
            this._data.MAJAllALternativeSelection();

            this._data.MAJComFaultOutputList();
            this._data.MAJEngineAnaInProtOutputList();
            this._data.MAJEngineBatteryProtOutputList();
            this._data.MAJEngineSpeedProtOutputList();
            this._data.MAJEngineWaterOilProtOutputList();
            this._data.MAJGeneratorCurrentProtOutputList();
            this._data.MAJGeneratorFrequencyProtOutputList();
            this._data.MAJGeneratorKvarProtOutputList();
            this._data.MAJGeneratorKwProtOutputList();
            this._data.MAJGeneratorReversePowerProtOutputList();
            this._data.MAJGeneratorVoltageProtOutputList();
            this._data.MAJShortCircuitProtOutputList();
            this._data.MAJJ1939ProtOutputList();
            this._data.MAJEngineGasOutputList();
            this._data.MAJAnalogToDigitalInOutputList();
            this._data.MAJDigiInToDigiOutInputList();
            this._data.MAJDigiInToDigiOutOutputList();
            this.UpdateDisabledMenu();
        }

        // The pages that the MAINS settings leave without object are greyed in the navigation:
        // without parallel with the mains, synchronisation, vector jump and power regulation; with
        // the mains power measured, earth fault instead of the power protections. The workspace
        // applies it when it is made (LAppearanceGensysCompact).
        public void UpdateDisabledMenu()
        {
            DeviceVM ws = this._appearance._mainWorkspace;
            if (ws == null || !IsMains)
                return;

            LNavigation c = ws.DeviceConfig.DeviceNav;
            LNavigation v = ws.DeviceScada.DeviceNav;
            bool parallel = Convert.ToInt16(Data["D1_MAINS_PARALLEL_MODE"].Value) != 0;
            c.Enable("MainVectorProtect", parallel, c.Children);
            c.Enable("ActivePowerRegulation", parallel, c.Children);
            c.Enable("Synchronization_", parallel, c.Children);
            v.Enable("Synch", parallel, v.Children);

            bool measured = Convert.ToInt16(Data["D1_MAINS_KW_MEAS"].Value) != 0;
            c.Enable("EarthFaultProtect", measured, c.Children);
            c.Enable("PowProtect", !measured, c.Children);
            c.Enable("ReactivePowProtect", !measured, c.Children);
        }

        // The oil pressure measure (an analog input or J1939) gives its unit and accuracy to the
        // oil pressure value and thresholds.
        public void SetOilPressureVarAffected(string Param_OIL_PRESSURE)
        {
            SetVarsAffected(Param_OIL_PRESSURE, "D1_OIL_PRESS", "D1_LV_MIN_OIL_PRESS", "D1_LV2_MIN_OIL_PRESS", "D1_LV_OIL_PRESS_PRELUB");
        }

        // The same for the water temperature.
        public void SetWaterTempVarAffected(string Param_WATER_TEMP)
        {
            SetVarsAffected(Param_WATER_TEMP, "D1_WATER_TEMP", "D1_LV_MAX_WATER_TEMP", "D1_LV2_MAX_WATER_TEMP", "D1_LV_WATER_TEMP_PREGLOW");
        }

        private void SetVarsAffected(string measure, params string[] names)
        {
            LVarParameter source = this.Data[measure] as LVarParameter;
            foreach (string name in names)
            {
                LVarParameter v = this.Data[name] as LVarParameter;
                v.UnitValue = source.UnitValue;
                v.ChangeAccuracy(source.Accuracy);
            }
        }
    }
}
