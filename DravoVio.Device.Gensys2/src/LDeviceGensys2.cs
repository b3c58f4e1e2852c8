/*
 * Device object of a GENSYS 2.0 controller. It owns the variable table, protocol link, appearance,
 * configuration and import/export objects, and carries out the commands that arrive through
 * HandleCommand. ConnectDevice checks both ports, opens the link, logs in, reads the version and
 * block bases, and only then sets Level and ConnState; Level in turn drives
 * ConnectedStatusWithPassword and FileTransferEnable. Direct reads and writes go through
 * DownloadData and UploadData, which raise bloc_device while the protocol works. HTTP transfers
 * run on a worker thread behind a modal ProgressBarVW through RunWithProgress, with
 * TransferInProgress raised the whole time. The language and settings objects are static and
 * shared by every instance, and the recompute rules at the end forward to LDataGensys2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;

using DravoVio.Comm;
using DravoVio.Util;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Device.Gensys2.Define_Firmware;
using DravoVio.Device.Gensys2.View;
using DravoVio.Widget.Printing;

namespace DravoVio.Device.Gensys2
{
    /// <summary>
    /// GENSYS 2.0 device: the only class implementing LDeviceIF in this module. It holds the data,
    /// protocol, appearance, configuration and import/export objects, the connection state and the
    /// recompute rules that the pages call after an edit.
    /// </summary>
    public class LDeviceGensys2 : LPropertyChanged, LDeviceIF
    {
        /// <summary>
        /// Prefix of every embedded resource name and of the View types found by reflection;
        /// LDataGensys2 also builds its XML resource name from it, so the resources and types must
        /// carry the same prefix.
        /// </summary>
        public const string NAMESPACE = "DravoVio.Device.Gensys2";

        /// <summary>
        /// Print colour (R, G, B)
        /// </summary>
        private const byte PRINT_R = 198, PRINT_G = 190, PRINT_B = 214;
        /// <summary>
        /// Font of every printed and previewed table; the paginators also get 96 as their
        /// resolution.
        /// </summary>
        private const string PRINT_FONT_FAMILY = "Arial";
        private const int PRINT_FONT_SIZE = 14;

        /// <summary>
        /// Static: made by the first device constructed and reused by every later one. ChangeLang
        /// on any device therefore reloads the texts of all, and settings are loaded once per
        /// process.
        /// </summary>
        private static LLang _lang;
        private static LSettingGensys2 _setting;

        private LDataGensys2 _data;
        private LProtocolGensys2 _protocol;
        private LAppearanceGensys2 _appearance;
        private LConfigGensys2 _config;
        private LImportExportGensys2 _importExport;

        /// <summary>
        /// Set only around the protocol calls in DownloadLog and UploadData, and cleared by
        /// CloseConnection.
        /// </summary>
        private bool _blocDevice;
        /// <summary>
        /// Starts at -1, not connected, so a device that has not logged in has no write rights.
        /// </summary>
        private int _level = -1;
        private bool _levelAdvanced;
        /// <summary>
        /// Offline level option, kept so that CloseConnection can put LevelAdvanced back after a
        /// disconnect.
        /// </summary>
        private bool _offlineLevel;
        private bool _connState;
        private bool _connectedStatusWithPassword;
        private bool _transferInProgress;
        private string _status;
        private string _colorStatus;
        /// <summary>
        /// File last opened or saved. While it is null, Save falls back to the Save As dialog.
        /// </summary>
        private string _pathFile;

        /// <summary>
        /// Read by RunWithProgress each time a progress window closes: while it is true, the same
        /// work is started again with a new window.
        /// </summary>
        public bool IsRetry = false;

        #region Properties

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

        /// <summary>
        /// When set, HandleCommand takes the texts of its confirmation boxes from it instead of
        /// Lang.
        /// </summary>
        public LLang SysLang { get; set; }

        public LLang Lang
        {
            get { return _lang; }
        }

        public string Namespace
        {
            get { return NAMESPACE; }
        }

        public bool DoUpdate { get; set; }

        /// <summary>
        /// True while a transfer uses the link: the page timers skip their reads.
        /// </summary>
        public bool bloc_device
        {
            get { return _blocDevice; }
        }

        /// <summary>
        /// Base numbers of the variable blocks read at login; index 8 is the first password label.
        /// </summary>
        public int[] BlocDevice { get; private set; }

        /// <summary>
        /// Password level: -1 not connected or refused, 0 read only, 1 edit, 2 advanced, 3 factory.
        /// </summary>
        public int Level
        {
            get { return _level; }
            set
            {
                _level = value;
                // Level 1 and up counts as logged in with a password. For example, level 0 (read
                // only) leaves this false, so CONFIG uploads and file transfers stay refused.
                ConnectedStatusWithPassword = _level >= 1;
                OnPropertyChanged("Level");
                // FileTransferEnable has no setter, so each setter it depends on (Level,
                // TransferInProgress) raises its change itself.
                OnPropertyChanged("FileTransferEnable");
            }
        }

        public bool LevelAdvanced
        {
            get { return _levelAdvanced; }
            set
            {
                _levelAdvanced = value;
                OnPropertyChanged("LevelAdvanced");
            }
        }

        public bool ConnState
        {
            get { return _connState; }
            set
            {
                _connState = value;
                OnPropertyChanged("ConnState");
            }
        }

        public bool ConnectedStatusWithPassword
        {
            get { return _connectedStatusWithPassword; }
            set
            {
                _connectedStatusWithPassword = value;
                // Asks the main workspace to re-evaluate its commands, so buttons that depend on
                // the password state enable or grey out at once.
                RequeryCommands();
                OnPropertyChanged("ConnectedStatusWithPassword");
            }
        }

        public bool TransferInProgress
        {
            get { return _transferInProgress; }
            set
            {
                _transferInProgress = value;
                // The same requery as for the password state: a running transfer changes which
                // commands may run.
                RequeryCommands();
                OnPropertyChanged("TransferInProgress");
                OnPropertyChanged("FileTransferEnable");
            }
        }

        /// <summary>
        /// Transfers need a password level of 1 or more and no transfer running.
        /// </summary>
        public bool FileTransferEnable
        {
            get { return ConnectedStatusWithPassword && !TransferInProgress; }
        }

        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public string ColorStatus
        {
            get { return _colorStatus; }
            set
            {
                _colorStatus = value;
                OnPropertyChanged("ColorStatus");
            }
        }

        public string GDefaultName { get; private set; }

        public string GSerialNumber { get; private set; }

        public string GSoftVersion { get; private set; }

        /// <summary>
        /// Firmware v5.00 and later: CANopen modules configured by V4140-V4164.
        /// </summary>
        public bool IsGSoftv5
        {
            // False while no version has been read: an empty GSoftVersion does not parse in
            // IsFromVersion.
            get { return IsFromVersion("v5.00"); }
        }

        /// <summary>
        /// Files on the controller's SD card; Value is the 0-based index.
        /// </summary>
        public List<LItem> ListFilesSDCard { get; private set; }

        #endregion

        /// <summary>
        /// Called by LAddonMng with the product index and the model name chosen in New device.
        /// </summary>
        public LDeviceGensys2(int productType, string displayName)
        {
            // _appearance is handed this while the constructor is still running; _data, _config
            // and _protocol already exist then, but BlocDevice and the status do not yet.
            _data = new LDataGensys2();
            _config = new LConfigGensys2(displayName);
            _protocol = new LProtocolGensys2();
            _appearance = new LAppearanceGensys2(this);
            _importExport = new LImportExportGensys2();

            // Only the first device loads the settings file; CloseDevice saves it again, with the
            // recent hosts added at login.
            if (_setting == null)
            {
                _setting = new LSettingGensys2();
                _setting.Load();
            }
            // The first recent host is the default host
            if (_setting.RecentHosts.Count > 0)
                _config.Name = _setting.RecentHosts[0];

            if (_lang == null)
                _lang = new LLang();

            // Sixteen zero entries until ReadBlocs answers at login.
            BlocDevice = new int[16];
            ListFilesSDCard = new List<LItem>();
            GDefaultName = "";
            GSerialNumber = "";
            GSoftVersion = "";
            _blocDevice = false;
            ConnState = false;
            // Needs _lang, which is made just above.
            Status = Lang["Not connect"].Value;
        }

        #region LDeviceIF

        /// <summary>
        /// Navigation trees (Scada, Configuration, System, Equation) of the embedded spec XML.
        /// </summary>
        public XmlDocument GetSpecData()
        {
            // A new document is parsed on every call; GetPrintPages calls this on each print and
            // preview.
            XmlDocument doc = new XmlDocument();
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(NAMESPACE + ".Gensys2_Config_en.xml"))
            {
                doc.Load(stream);
            }
            return doc;
        }

        /// <summary>
        /// The page View.&lt;name&gt;VW bound to this device, or null when there is none.
        /// </summary>
        public LViewAS GetViewInstance(string name)
        {
            // Views are found by name: "Foo" loads NAMESPACE.View.FooVW, and a name without such a
            // type gives null.
            Type type = Assembly.GetExecutingAssembly().GetType(NAMESPACE + ".View." + name + "VW");
            if (type == null)
                return null;
            LViewGensys2 view = null;
            try
            {
                // A type that is not an LViewGensys2 gives null through the cast, and a
                // constructor that throws is swallowed, which also gives null.
                view = Activator.CreateInstance(type) as LViewGensys2;
                if (view != null)
                {
                    // The view binds to the device itself, not to a view model.
                    view.DataContext = this;
                    view.Device = this;
                }
            }
            catch (Exception)
            {
            }
            return view;
        }

        public ResourceDictionary GetResource()
        {
            // Parsed again on each call; a root that is not a ResourceDictionary gives null
            // through the cast.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(NAMESPACE + ".Resource.xaml"))
            {
                return XamlReader.Load(stream) as ResourceDictionary;
            }
        }

        public void CloseDevice()
        {
            // The link is closed first so that the state is reset; then the shared settings are
            // written.
            CloseConnection();
            if (_setting != null)
                _setting.Save();
        }

        public bool HandleCommand(string command, params object[] param)
        {
            LLang workLang = SysLang != null ? SysLang : Lang;
            switch (command)
            {
                // Acts as a toggle: connected means disconnect, otherwise log in with the
                // configured host name and password.
                case "Connection":
                    if (ConnState)
                        DisconnectDevice(_config.Name);
                    else
                        ConnectDevice(_config.Name, _config.Password);
                    break;
                case "Print":
                    PrintData(GetPrintPages(), "GENSYS 2.0");
                    break;
                case "PrintPreview":
                    PrintPreview();
                    break;
                case "Open":
                    ConfigAndLaunchFileDialog(LFileDialogType.OPEN_CONFIG_FILE, null);
                    break;
                case "Save":
                    // The first Save of a session without a file asks for a path; later Saves
                    // write to the same file.
                    if (_pathFile == null)
                        ConfigAndLaunchFileDialog(LFileDialogType.SAVE_AS, null);
                    else
                        _importExport.Export(_data, _pathFile);
                    break;
                case "SaveAs":
                    ConfigAndLaunchFileDialog(LFileDialogType.SAVE_AS, null);
                    break;
                case "UploadPageConfig":
                    // Cancel in any of these confirmation boxes leaves the device untouched.
                    if (MessageBox.Show(Application.Current.MainWindow, workLang["Only parameters displayed on the current sheet will be sent to the module."].Value, workLang["Upload current page to device"].Value, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                        UploadPageConfig(CurrentPage());
                    break;
                case "UploadAllConfig":
                    if (MessageBox.Show(Application.Current.MainWindow, workLang["All configuration will be sent to the module"].Value, workLang["Upload all to device"].Value, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                        UploadAllConfig();
                    break;
                case "DownloadAllConfig":
                    // Runs as an HTTP download of the configuration file behind the progress
                    // window.
                    if (MessageBox.Show(Application.Current.MainWindow, workLang["All parameters will be read from the module"].Value, workLang["Download from device"].Value, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                        DownloadHTTPData("AllConfig");
                    break;
                // OpenCREFiles and unknown commands do nothing. Every command returns true,
                // whatever the outcome.
                case "OpenCREFiles":
                default:
                    break;
            }
            return true;
        }

        public void ChangeLang(string lang)
        {
            // Old texts are cleared first, so a key missing from the new file does not keep the
            // previous language's text.
            _lang.Reset();
            string str = "Gensys2_" + lang + ".xml";
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, str);
            // A language file beside the program wins over an embedded one; without either every
            // text reads as its key.
            if (!File.Exists(path) || !_lang.Load(path))
                _lang.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(NAMESPACE + "." + str));
            // Unit and accuracy names of the constants follow the same language.
            _data.ChangeLang(lang);
        }

        /// <summary>
        /// Offline, the level option "2" shows the advanced pages; connected, the password level
        /// decides.
        /// </summary>
        public void ChangeLevelOptions(string levelOption)
        {
            // Stored even while connected, so that the next disconnect applies it.
            _offlineLevel = levelOption == "2";
            // Only offline (Level -1) does the option decide; once connected, the login level set
            // LevelAdvanced.
            if (Level < 0)
                LevelAdvanced = _offlineLevel;
        }

        public void ChangeDoUpdate(bool val)
        {
            DoUpdate = val;
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Returns true only when the page changes. nav.Select() runs first, so selecting the
        /// current node again, or a node without Tag, still selects it but keeps curPage. A Tag
        /// without a view (e.g. "Foo" with no FooVW) sets curPage to null but still moves curPath.
        /// </summary>
        public bool ChangeDevicePage(LNavigation nav, ref string curPath, ref Page curPage)
        {
            if (nav == null)
                return false;

            string path = nav.Tag;
            nav.Select();
            if (string.IsNullOrEmpty(path) || path == curPath)
                return false;

            LViewAS view = GetViewInstance(path);
            curPage = null;
            if (view != null)
                curPage = new Page() { Title = view.Title, Content = view };
            curPath = path;
            return true;
        }

        /// <summary>
        /// Tag of the page shown in the Configuration workspace (the one UploadPageConfig sends).
        /// </summary>
        private string CurrentPage()
        {
            // Null until the appearance has built the main workspace, for example before the
            // device tab is shown.
            ViewModel.DeviceVM vm = _appearance._mainWorkspace;
            if (vm == null)
                return null;
            ViewModel.DeviceNavBaseVM ws = vm.CurWorkspace as ViewModel.DeviceNavBaseVM;
            return ws != null ? ws.CurPath : null;
        }

        #endregion

        #region Connection

        /// <summary>
        /// Opens the 7024 link to host and logs in with pwd; the level answered sets Level.
        /// </summary>
        public void ConnectDevice(string host, string pwd)
        {
            SetStatus(Lang["Connecting"].Value + "...");
            // State is reset before each attempt, so every early return below leaves the device
            // disconnected at level -1.
            ConnState = false;
            Level = -1;

            ushort port;
            // The port must fit a ushort after trimming. For example "70000" or an empty field
            // fails here with Port invalid before anything is opened.
            if (!ushort.TryParse((_config.Port ?? "").Trim(), out port))
            {
                SetStatusErr(Lang["Connect failed"].Value + ":" + Lang["Port invalid"].Value);
                return;
            }
            ushort httpPort;
            if (!ushort.TryParse((_config.HTTPPort ?? "").Trim(), out httpPort))
            {
                SetStatusErr(Lang["Connect failed"].Value + ":" + Lang["HTTP Port invalid"].Value);
                return;
            }
            // The remote values are stored only after both ports have parsed.
            _config.RemoteName = host;
            _config.RemotePort = port;
            _config.RemoteHTTPPort = httpPort;
            _config.Password = pwd;

            // CloseConnection on every failure resets TransferInProgress, Level and LevelAdvanced
            // along with the link.
            if (!_protocol.OpenConnectToDevice(host, port, httpPort))
            {
                CloseConnection();
                SetStatusErr(Lang["Connect failed"].Value);
                return;
            }

            // -2 is reported as a failed connection; any other negative level as a wrong password.
            int level = _protocol.SendPassword(pwd);
            if (level == -2)
            {
                CloseConnection();
                SetStatusErr(Lang["Connect failed"].Value);
                return;
            }
            if (level < 0)
            {
                CloseConnection();
                SetStatusErr(Lang["Invalid password"].Value);
                return;
            }

            // Both reads are optional. A missing answer keeps the old values, and a shorter
            // version answer fills fewer fields; for example two entries leave GDefaultName empty.
            string[] version = _protocol.ReadVersion();
            if (version != null)
            {
                GSoftVersion = version.Length > 0 ? version[0] : "";
                GSerialNumber = version.Length > 1 ? version[1] : "";
                GDefaultName = version.Length > 2 ? version[2] : "";
            }
            int[] blocs = _protocol.ReadBlocs();
            if (blocs != null)
                BlocDevice = blocs;

            // Level and ConnState are set only after the version and blocks are read, so IsGSoftv5
            // and BlocDevice are current when RefreshView runs.
            Level = level;
            LevelAdvanced = level >= 2;
            ConnState = true;
            // The recent host list is saved with the settings in CloseDevice.
            _setting.AddRecentHost(host);
            RefreshView();
            SetStatusSuc(Lang["Connect succeeded"].Value + ". " + Lang["Level password"].Value + " " + Level);
        }

        public void DisconnectDevice(string host)
        {
            // host is not used: the single link of this device is closed.
            CloseConnection();
            SetStatus(Lang["Disconnect"].Value);
        }

        private void CloseConnection()
        {
            _protocol.CloseConnectToDevice();
            ConnState = false;
            _blocDevice = false;
            TransferInProgress = false;
            Level = -1;
            // LevelAdvanced falls back to the offline option, e.g. "2" keeps the advanced pages
            // visible after disconnecting.
            LevelAdvanced = _offlineLevel;
        }

        #endregion

        #region Download

        /// <summary>
        /// Reads from the device: SCADA_ONE the values of the listed variables, SCADA_UNIT their
        /// units and accuracies, FAULTALARM the list named first ("Alarm", "Fault" or "Log") into
        /// Data.Logging. False when not connected or not answered.
        /// </summary>
        public bool DownloadData(LCommType type, List<string> list)
        {
            // Checked before each read, so pages can call this on a timer while offline without
            // touching the protocol.
            if (!ConnState || list == null)
                return false;

            switch (type)
            {
                case LCommType.SCADA_ONE:
                case LCommType.SCADA_UNIT:
                    return _data.Download(_protocol, type, list);
                case LCommType.FAULTALARM:
                case LCommType.LOGGING:
                    // Only list[0] matters; later entries are ignored, as with the empty second
                    // entry DownloadHTTPData passes.
                    if (list.Count == 0)
                        return false;
                    // Made here, on the caller's (view's) thread, before the lists are filled
                    LLoggingGensys2 logging = _data.Logging;
                    List<LLog> logs = DownloadLog(list[0]);
                    if (logs == null)
                        return false;
                    // Any name other than "Alarm" or "Fault" fills the event list.
                    FillLog(list[0] == "Alarm" ? logging.Alarms : list[0] == "Fault" ? logging.Faults : logging.Logs, logs);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The alarm ("Alarm"), fault ("Fault") or event ("Log") list of the device; null when not
        /// answered.
        /// </summary>
        public List<LLog> DownloadLog(string which)
        {
            // An unknown name reads the event log, as in DownloadData.
            LName name = which == "Alarm" ? LName.ALARM : which == "Fault" ? LName.FAULT : LName.LOG;
            // bloc_device is raised only for the read itself, not for the parsing.
            _blocDevice = true;
            string text = _protocol.ReadLogText(name);
            _blocDevice = false;
            if (text == null)
                return null;
            return LLoggingGensys2.Deformat(text);
        }

        private static void FillLog(QuantumBitDesigns.Core.ObservableList<LLog> target, List<LLog> logs)
        {
            // Cleared and refilled in place, so bound views keep the same list and see a Clear and
            // then one Add per entry.
            target.Clear();
            foreach (LLog log in logs)
                target.Add(log);
        }

        /// <summary>
        /// HTTP work of the transfer page: GensysFile, LogFile and AlarmsFaults are downloaded and
        /// saved, AllConfig downloaded into Data, Reset restores the factory settings, ListSDFiles
        /// fills ListFilesSDCard, other names are device pages (m910.html resets the faults,
        /// m911.html the alarms, m3008.html erases the event log).
        /// </summary>
        public void DownloadHTTPData(string name)
        {
            switch (name)
            {
                case "GensysFile":
                case "LogFile":
                case "AlarmsFaults":
                    {
                        // Logged in first, so the progress window follows the file transfer alone
                        string file = null;
                        // If the device is offline or the login fails, no window is shown, file
                        // stays null, and the download is reported as failed.
                        if (ConnState && _protocol.HttpLogin(_config.Password))
                            RunWithProgress("RecvProgress", () => { file = _protocol.HttpGet(LProtocolGensys2.HttpPath(name)); });
                        // A reply containing "password name" is the device's login page, so it
                        // counts as refused.
                        if (file == null || file.Contains("password name"))
                            SetStatusErr(Lang["Download failed"].Value);
                        else
                        {
                            SetStatusSuc(Lang["Download succeeded"].Value);
                            ConfigAndLaunchFileDialog(LFileDialogType.SAVE_DOWNLOADED_FILE, file);
                        }
                    }
                    break;
                case "AllConfig":
                    {
                        bool ok = false;
                        // DownloadAllConfig, and so the setting of variable values, runs on the
                        // worker thread, not on the UI thread.
                        RunWithProgress("RecvProgress", () => { ok = DownloadAllConfig(); });
                        if (ok)
                            SetStatusSuc(Lang["Download succeeded"].Value);
                        else
                            SetStatusErr(Lang["Download failed"].Value);
                    }
                    break;
                case "Reset":
                    // Only an answered reset shows the reboot window, which has no work and only
                    // counts down.
                    if (ResetFactorySettings())
                        RunWithProgress("Timer", null);
                    else
                        SetStatusErr(Lang["Reset failed"].Value);
                    break;
                case "ListSDFiles":
                    ListSDFiles();
                    break;
                default:
                    // The list the page cleared is read again
                    if (DeviceHTTPPage(name))
                        DownloadData(LCommType.FAULTALARM, new List<string> { name == "m911.html" ? "Alarm" : name == "m910.html" ? "Fault" : "Log", "" });
                    break;
            }
        }

        /// <summary>
        /// Text of a device file (GensysFile, LogFile, AlarmsFaults), null when refused or not
        /// answered; the login page of the device counts as refused.
        /// </summary>
        public string DownloadHTTPFile(string name)
        {
            if (!ConnState)
                return null;
            // The protocol gets the stored password for each request, so every file needs a
            // successful ConnectDevice first.
            return _protocol.HttpDownload(name, _config.Password);
        }

        /// <summary>
        /// Downloads the configuration file and sets the values it holds, then their units and
        /// accuracies (SCADA_UNIT), so that they are sent back with their decimals.
        /// </summary>
        public bool DownloadAllConfig()
        {
            string text = DownloadHTTPFile("GensysFile");
            if (text == null)
                return false;
            // Names not in the table are listed as well; Download skips them when the units are
            // read.
            List<string> names = new List<string>();
            foreach (LVariableIF v in _importExport.Import("GensysFile", text))
            {
                LVariableIF dst = _data[v.Name];
                if (dst != null)
                    dst.Value = v.Value;
                names.Add(v.Name);
            }
            // The result is that of the unit read, so values already set from the file stay even
            // when it fails.
            return DownloadData(LCommType.SCADA_UNIT, names);
        }

        /// <summary>
        /// Asks the device page name (e.g. "m911.html"); false when refused.
        /// </summary>
        public bool DeviceHTTPPage(string page)
        {
            if (DownloadHTTPFile(page) == null)
            {
                SetStatusErr(Lang["Access denied"].Value);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills ListFilesSDCard from the device's list, one file name a line.
        /// </summary>
        public bool ListSDFiles()
        {
            // Replaced before the request, so a failed read leaves an empty list and not the
            // previous one.
            ListFilesSDCard = new List<LItem>();
            string text = DownloadHTTPFile("ListSDFiles");
            if (text == null)
                return false;
            int i = 0;
            // Blank lines are dropped before numbering: "a.bin\r\n\r\nb.bin" gives a.bin at 0 and
            // b.bin at 1.
            foreach (string line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                ListFilesSDCard.Add(new LItem(line.Trim(), i++, line.Trim()));
            return true;
        }

        /// <summary>
        /// Starts the firmware update from the SD card file number index (1-based).
        /// </summary>
        public bool UpdateFirmwareFromSDCard(int index)
        {
            // The 1-based index is checked against the list: with three files, 1 to 3 are
            // accepted, and 0 or 4 fails before any request.
            if (index < 1 || index > ListFilesSDCard.Count || !ConnState || !_protocol.UpdateFromSD(index, _config.Password))
            {
                SetStatusErr(Lang["Update failed"].Value);
                return false;
            }
            SetStatusSuc(Lang["Update started"].Value);
            return true;
        }

        /// <summary>
        /// Asks the device to go back to its factory settings.
        /// </summary>
        public bool ResetFactorySettings()
        {
            // Any answer at all counts as success.
            return DownloadHTTPFile("Reset") != null;
        }

        #endregion

        #region Upload

        /// <summary>
        /// Writes to the device. CONFIG: the listed variables (Vnnnn values, Wnnnn the equation
        /// right of Vnnnn). PASSWORD: {Lnnnn label, password}. FILE / LOGO: the file at path obj.
        /// </summary>
        public bool UploadData(LCommType type, object obj, object obj2)
        {
            if (!ConnState)
            {
                SetStatusErr(Lang["Upload failed"].Value + ": " + Lang["Not connect"].Value);
                return false;
            }
            bool ok;
            // Raised for the whole write, whichever type is sent.
            _blocDevice = true;
            switch (type)
            {
                case LCommType.CONFIG:
                    // Writing variables also needs password level 1 or more; PASSWORD and
                    // FILE/LOGO do not check the level here.
                    ok = ConnectedStatusWithPassword && _data.Upload(_protocol, obj as List<string>);
                    break;
                case LCommType.PASSWORD:
                    ok = _protocol.WritePassword(obj as List<string>);
                    break;
                case LCommType.FILE:
                case LCommType.LOGO:
                    // A null path, a missing file or no answer gives null and so a failure.
                    ok = UploadFile(type, obj as string) != null;
                    break;
                default:
                    ok = false;
                    break;
            }
            _blocDevice = false;
            // Every type ends with a status message, including types this switch does not handle.
            if (ok)
                SetStatusSuc(Lang["Upload succeeded"].Value);
            else
                SetStatusErr(Lang["Upload failed"].Value);
            return ok;
        }

        /// <summary>
        /// Sends a configuration (FILE) or logo (LOGO) file; the device's answer (compile result),
        /// or null.
        /// </summary>
        public string UploadFile(LCommType type, string path)
        {
            // The logo flag selects the protocol's logo upload; the password is sent with every
            // file.
            if (path == null || !File.Exists(path) || !ConnState)
                return null;
            return _protocol.UploadFile(type == LCommType.LOGO, path, _config.Password);
        }

        /// <summary>
        /// Sends the variables of one page (its PageVars).
        /// </summary>
        public bool UploadPageConfig(string page)
        {
            // Null when no configuration workspace is shown, as CurrentPage returns.
            if (page == null)
                return false;
            // A page whose PageVars gives null makes _data.Upload return false, so the upload is
            // reported as failed.
            return UploadData(LCommType.CONFIG, GetPageVars(page), null);
        }

        /// <summary>
        /// Sends every variable of the table.
        /// </summary>
        public bool UploadAllConfig()
        {
            List<string> names = new List<string>();
            // Only table names, all "Vnnnn", are listed, so no Wnnnn entries are made and this
            // path never writes equation rights.
            foreach (LVariableIF v in _data)
                names.Add(v.Name);
            return UploadData(LCommType.CONFIG, names, null);
        }

        /// <summary>
        /// PageVars of View.&lt;view&gt;VW: a static property, or a static method taking the
        /// device.
        /// </summary>
        public List<string> GetPageVars(string view)
        {
            Type type = Assembly.GetExecutingAssembly().GetType(NAMESPACE + ".View." + view + "VW");
            if (type == null)
                return new List<string>();
            // A static PageVars property is preferred to a method of that name; with neither, an
            // empty list is sent and nothing is written.
            PropertyInfo prop = type.GetProperty("PageVars", BindingFlags.Static | BindingFlags.Public);
            if (prop != null)
                return prop.GetValue(null, null) as List<string>;
            MethodInfo method = type.GetMethod("PageVars", BindingFlags.Static | BindingFlags.Public);
            if (method != null)
                return method.Invoke(null, new object[] { this }) as List<string>;
            return new List<string>();
        }

        #endregion

        #region Files and dialogs

        /// <summary>
        /// Opens the file dialog of the type and carries out its job: open or save a
        /// configuration file, save a downloaded one (data), upload a configuration or logo file.
        /// </summary>
        public void ConfigAndLaunchFileDialog(LFileDialogType type, string data)
        {
            // Filter for text configuration files, with an "all files" choice.
            string txtFilter = Lang["Text file"].Value + " (*.txt)|*.txt|" + Lang["All files"].Value + " (*.*)|*.*";
            switch (type)
            {
                case LFileDialogType.OPEN_CONFIG_FILE:
                    {
                        string path = FileDialogVW.ShowOpenFileDialog(new List<object> { null, Lang["Open"].Value, txtFilter });
                        if (path == null)
                            return;
                        // Values of names not in the table are dropped; the others overwrite the
                        // current values.
                        foreach (LVariableIF v in _importExport.Import(path, File.ReadAllText(path)))
                        {
                            LVariableIF dst = _data[v.Name];
                            if (dst != null)
                                dst.Value = v.Value;
                        }
                        // Set only after a successful import, so a later Save writes back to this
                        // file.
                        _pathFile = path;
                        SetStatusSuc(Lang["Open succeeded"].Value);
                    }
                    break;
                case LFileDialogType.SAVE_AS:
                    {
                        string path = FileDialogVW.ShowSaveFileDialog(new List<object> { null, Lang["Save as"].Value, txtFilter });
                        if (path == null)
                            return;
                        _importExport.Export(_data, path);
                        _pathFile = path;
                    }
                    break;
                case LFileDialogType.SAVE_DOWNLOADED_FILE:
                    {
                        // The downloaded text is saved as received, without import or checks.
                        string path = FileDialogVW.ShowSaveFileDialog(new List<object> { null, Lang["Save as"].Value, Lang["All files"].Value + " (*.*)|*.*" });
                        if (path != null)
                            File.WriteAllText(path, data);
                    }
                    break;
                case LFileDialogType.OPEN_UPLOAD_FILE:
                    {
                        // The language of the labels in the file; Cancel stops the upload
                        MessageBoxLang mbl = new MessageBoxLang(Lang);
                        mbl.ShowDialog();
                        // Closing the language box without a choice (null) ends the upload just as
                        // "cancel" does, before the file dialog opens.
                        if (mbl.lang == null || mbl.lang == "cancel")
                            return;
                        string path = FileDialogVW.ShowOpenFileDialog(new List<object> { null, Lang["Upload file"].Value, txtFilter });
                        if (path == null)
                            return;
                        string rep = null;
                        // The same login-before-progress order as for downloads, so the window
                        // follows only the file transfer.
                        if (ConnState && _protocol.HttpLogin(_config.Password))
                            RunWithProgress("SendProgress", () => { rep = _protocol.HttpUpload(LProtocolGensys2.HttpPath("UploadFile"), path); });
                        if (rep == null || rep.Contains("password name"))
                            SetStatusErr(Lang["Upload failed"].Value);
                        else
                            SetStatusSuc(Lang["Upload succeeded"].Value);
                    }
                    break;
                case LFileDialogType.OPEN_UPLOAD_LOGO:
                    {
                        string path = FileDialogVW.ShowOpenFileDialog(new List<object> { null, Lang["Logo"].Value, "Bitmap (*.bmp)|*.bmp" });
                        if (path == null)
                            return;
                        // The preview shows LogoMenu.bmp of the configuration folder
                        Directory.CreateDirectory(Strings.MyDocumentsCREConfigPath);
                        File.Copy(path, Path.Combine(Strings.MyDocumentsCREConfigPath, "LogoMenu.bmp"), true);
                        LogoVW logo = new LogoVW(this);
                        logo.Owner = Application.Current.MainWindow;
                        // The logo is sent only when the preview window is closed with true.
                        if (logo.ShowDialog() == true)
                            UploadData(LCommType.LOGO, path, null);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs work on a thread while the progress window follows the HTTP link; "Timer" only
        /// waits.
        /// </summary>
        private void RunWithProgress(string progress, Action work)
        {
            // Held for the whole loop, retries included, so FileTransferEnable stays false and no
            // second transfer can start.
            TransferInProgress = true;
            // The window's Retry button closes it with IsRetry set: the work runs again
            do
            {
                Thread th = null;
                if (work != null)
                {
                    // The worker starts before the window, so the transfer runs while the modal
                    // window polls its progress.
                    th = new Thread(() => work());
                    th.Start();
                }
                ProgressBarVW prv = new ProgressBarVW(this, progress);
                prv.Owner = Application.Current.MainWindow;
                // ShowDialog blocks the UI thread until the window closes; Join then waits for the
                // work, so closing the window early still waits for the transfer.
                prv.ShowDialog();
                if (th != null)
                    th.Join();
            }
            while (IsRetry && work != null);
            TransferInProgress = false;
        }

        #endregion

        #region Print

        /// <summary>
        /// GetPrintView of every page of the navigation trees, one after the other.
        /// </summary>
        private DataTable GetPrintPages()
        {
            DataTable dt = null;
            // Each element with a Tag, in document order; tags without a View type or a static
            // GetPrintView are skipped.
            foreach (XmlElement e in GetSpecData().SelectNodes("//*[@Tag]"))
            {
                Type type = Assembly.GetExecutingAssembly().GetType(NAMESPACE + ".View." + e.GetAttribute("Tag") + "VW");
                MethodInfo method = type != null ? type.GetMethod("GetPrintView", BindingFlags.Static | BindingFlags.Public) : null;
                if (method == null)
                    continue;
                DataTable page = null;
                try
                {
                    // A page whose GetPrintView throws is skipped like one without the method.
                    page = method.Invoke(null, new object[] { this }) as DataTable;
                }
                catch (Exception)
                {
                }
                if (page == null)
                    continue;
                if (dt == null)
                {
                    dt = page;
                }
                else
                {
                    // Two rows go between pages, the first with "s" in its first column, and then
                    // the next page's rows are merged in.
                    dt.Rows.Add(new object[] { "s", "", "", "" });
                    dt.Rows.Add(new object[] { "", "", "", "" });
                    dt.Merge(page);
                }
            }
            // Null when no page gave a table; both print paths then stop.
            return dt;
        }

        private void PrintPreview()
        {
            DataTable dt = GetPrintPages();
            if (dt == null)
                return;
            // The same light purple brush and pen of width 3 as the other print paths.
            Brush brush = new SolidColorBrush(Color.FromRgb(PRINT_R, PRINT_G, PRINT_B));
            Pen pen = new Pen(brush, 3);
            PrintDialog pd = new PrintDialog();
            LDataPaginator paginator = new LDataPaginator(dt, new Typeface(PRINT_FONT_FAMILY), PRINT_FONT_SIZE, 96,
                new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight), brush, pen);

            // The XPS package lives in memory under a URI registered with PackageStore so that
            // XpsDocument can open it. It is removed and closed only after the preview window
            // closes.
            MemoryStream ms = new MemoryStream();
            Package package = Package.Open(ms, FileMode.Create);
            Uri uri = new Uri("memorystream://gensys2print.xps");
            PackageStore.AddPackage(uri, package);
            XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Normal, uri.AbsoluteUri);
            XpsDocument.CreateXpsDocumentWriter(xpsDoc).Write(paginator);
            PrintPreviewVW ppvw = new PrintPreviewVW(xpsDoc.GetFixedDocumentSequence());
            ppvw.ShowDialog();
            PackageStore.RemovePackage(uri);
            xpsDoc.Close();
            package.Close();
        }

        public static void PrintData(DataTable dt, string title)
        {
            if (dt == null)
                return;
            Brush brush = new SolidColorBrush(Color.FromRgb(PRINT_R, PRINT_G, PRINT_B));
            Pen pen = new Pen(brush, 3);
            PrintDialog pdialog = new PrintDialog();
            pdialog.UserPageRangeEnabled = true;
            if (pdialog.ShowDialog() != true)
                return;
            Size size = new Size(pdialog.PrintableAreaWidth, pdialog.PrintableAreaHeight);
            // A page range chosen by the user gives the range paginator; otherwise every page is
            // printed.
            if (pdialog.PageRangeSelection == PageRangeSelection.UserPages)
                pdialog.PrintDocument(new LDataRangePaginator(dt, new Typeface(PRINT_FONT_FAMILY), PRINT_FONT_SIZE, 96, size, pdialog.PageRange, brush, pen), title);
            else
                pdialog.PrintDocument(new LDataPaginator(dt, new Typeface(PRINT_FONT_FAMILY), PRINT_FONT_SIZE, 96, size, brush, pen), title);
        }

        public static void PrintLog(DataTable dt, string title)
        {
            Brush brush = new SolidColorBrush(Color.FromRgb(PRINT_R, PRINT_G, PRINT_B));
            Pen pen = new Pen(brush, 3);
            // Same styling as PrintData, but without the page range choice.
            PrintDialog pdialog = new PrintDialog();
            if (pdialog.ShowDialog() != true)
                return;
            pdialog.PrintDocument(new LDataLogPaginator(dt, new Typeface(PRINT_FONT_FAMILY), PRINT_FONT_SIZE, 96,
                new Size(pdialog.PrintableAreaWidth, pdialog.PrintableAreaHeight), brush, pen), title);
        }

        #endregion

        #region Status

        public void SetStatusErr(string msg)
        {
            Status = msg;
            // Colour names: Red for errors, Blue for success, Black for plain status.
            ColorStatus = "Red";
        }

        public void SetStatusSuc(string msg)
        {
            Status = msg;
            ColorStatus = "Blue";
        }

        public void SetStatus(string msg)
        {
            Status = msg;
            ColorStatus = "Black";
        }

        /// <summary>
        /// True when the firmware version (e.g. "v5.02") is version or later.
        /// </summary>
        public bool IsFromVersion(string version)
        {
            Version have;
            Version want;
            // A leading v or V is stripped and the rest compared as a Version. For example "v5.02"
            // is 5.2, which is at least 5.0, so the result is true; "v4.99" has major 4 and gives
            // false. An empty version, or a single number such as "v5", does not parse and gives
            // false.
            if (!Version.TryParse((GSoftVersion ?? "").TrimStart('v', 'V'), out have) || !Version.TryParse(version.TrimStart('v', 'V'), out want))
                return false;
            return have >= want;
        }

        private void RefreshView()
        {
            // Does nothing until the main workspace exists, e.g. during a login before the device
            // tab is shown.
            if (_appearance._mainWorkspace != null)
                _appearance.Refresh();
        }

        private void RequeryCommands()
        {
            // Also does nothing while the appearance or its main workspace is missing.
            if (_appearance != null && _appearance._mainWorkspace != null)
                _appearance._mainWorkspace.MAJInvalidateRequerySuggested();
        }

        #endregion

        #region Variables and rules (LDataGensys2)

        public int CheckVar(int varNo, string oldText)
        {
            return _data.CheckVar(varNo, oldText);
        }

        public bool IsVarExist(object value)
        {
            return _data.IsVarExist(value);
        }

        public string BitfieldConfigHelper(object value)
        {
            return _data.BitfieldConfigHelper(value);
        }

        public int getCurrentNumberOfCANopenInputSet()
        {
            return _data.getCurrentNumberOfCANopenInputSet();
        }

        public int getCurrentNumberOfCANopenOutputSet()
        {
            return _data.getCurrentNumberOfCANopenOutputSet();
        }

        public int GetNbrCANopenIO()
        {
            return _data.GetNbrCANopenIO();
        }

        public bool IsMaxCANOpenDIReached()
        {
            return _data.IsMaxCANOpenDIReached();
        }

        public bool IsMaxCANOpenDOReached()
        {
            return _data.IsMaxCANOpenDOReached();
        }

        public bool IsMaxCANOpenAIReached()
        {
            return _data.IsMaxCANOpenAIReached();
        }

        public bool IsMaxCANOpenAOReached()
        {
            return _data.IsMaxCANOpenAOReached();
        }

        /// <summary>
        /// Also updates the MDEC labels, since they depend on the protocol chosen here.
        /// </summary>
        public void MAJCANopenJ1939Protocol()
        {
            _data.MAJCANopenJ1939Protocol();
        }

        public void MAJCANopenFaultOutputFunction()
        {
            _data.MAJCANopenFaultOutputFunction();
        }

        public void MAJJ1939MTUMDECLabels()
        {
            _data.MAJJ1939MTUMDECLabels();
        }

        public void MAJEarthFaultProtection()
        {
            _data.MAJEarthFaultProtection();
        }

        public void MAJMainsElectFaultMarine()
        {
            // The marine flag comes from HwTypeInRange holding "MARINE".
            _data.MAJMainsElectFaultMarine(_config.HwTypeInRange.IndexOf("MARINE") >= 0);
        }

        public void MAJ_kW_Measurements()
        {
            _data.MAJ_kW_Measurements();
        }

        public void MAJ_CAN_bus_kW_Measure()
        {
            // Applies the same rule as MAJ_kW_Measurements.
            _data.MAJ_kW_Measurements();
        }

        public void MAJProtectionsOutputsFunctions()
        {
            _data.MAJProtectionsOutputsFunctions();
        }

        public void MAJFillingInputs(FillingInputsType type)
        {
            _data.MAJFillingInputs(type);
        }

        public void MAJLoadUnload()
        {
            _data.MAJLoadUnload();
        }

        public void MAJStartSequence()
        {
            _data.MAJStartSequence();
        }

        /// <summary>
        /// For example, thresholds 10, 5, 20, 15, 30 become 10, 10, 20, 20, 30; each value is
        /// raised to the one before it, in order.
        /// </summary>
        public void Unload_Threshold_1_5()
        {
            _data.Unload_Threshold_1_5();
        }

        #endregion
    }
}
