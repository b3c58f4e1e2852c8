/*
 * Drives one controller for the SCADA host: it owns the data, protocol, appearance, config,
 * import/export and shared settings objects, exposes status and permission flags, and turns menu
 * commands into connect, file, print and transfer actions. Connecting sends the password to get
 * Level, writes Modbus rights, reads product info, then starts a 2-second timer polling the
 * engine-running bit. Transfers run on worker threads that pause polling, take _blocDevice under
 * _blocLock and set the DeviceProcess state, so overlapping requests return early. Firmware
 * updates upload extracted zip files in a fixed order. Each status message is cleared 15 seconds
 * after the last one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Xml;
using System.Resources;
using System.Windows.Threading;
using System.Reflection;
using System.Threading;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Printing;
using System.Windows.Xps.Serialization;
using System.IO.Packaging;

using DravoVio.Widget;
using DravoVio.Util;
using DravoVio.Util.File;
using DravoVio.Device.GensysCompactV1.ViewModel;
using DravoVio.Device.GensysCompactV1.View;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using DravoVio.Device.GensysCompactV1.Define;
using DravoVio.Comm;
using System.Windows.Markup;

namespace DravoVio.Device.GensysCompactV1
{
    // La classe principale LDeviceGensysCompcat est la seule class qui implemente LDeviceIF  
    // c'est la classe principale "driver de communication ou classe de base d'un device" il renferme les références des objets représentants les données, les protocoles,
    // l'apperçu, la config des variables et les import -export ainsi que les propriétés liées à l'interface graphique.
    
    //  Cette classe est instanciée autant de fois qu'il ya de "Device" exemple controleur CRE2... ,mais durant toute la durée de vie de cette classe le Scada
    //  Crée une et une seule instance de chacune autres classes sus-citées
                                  

    public class LDeviceGensysCompact : LPropertyChanged, LDeviceIF
    {
        /// <summary>
        /// Prefix for every embedded resource name and every reflected view type
        /// ("&lt;NAMESPACE&gt;.View.&lt;page&gt;VW"), so it must equal the assembly's root
        /// namespace or those lookups find nothing.
        /// </summary>
        public const string NAMESPACE = "DravoVio.Device.GensysCompactV1";

        /// <summary>
        /// IsVersionCompatible compares this with the one digit after the first 'v' of SoftVersion;
        /// for "v1.05" that digit is 1, so the version is accepted.
        /// </summary>
        public const int SUPPORTED_VERSION = 1;

        ///////////////////////////////////////////////////////////
        // Types
        ///////////////////////////////////////////////////////////
        // Define le type de CRE
        public enum GensysCompact
        {
            /// <summary>
            /// The codes match the productType values handled by ChangeProductTypeVar, 0 for PRIME
            /// and 1 for MAINS; the class itself tracks the type through the IsPrime and IsMains
            /// flags.
            /// </summary>
            PRIME,
            MAINS
        }

        // Define Device status
        public enum DeviceProcess{
            /// <summary>
            /// Values of the DeviceProcess state shared by UI, timer and worker threads: each
            /// protocol helper returns early unless the state is Free, sets Upload or Download
            /// around its protocol call, and puts Free back afterwards, also after a failed call.
            /// </summary>
            Free,
            Busy,
            Upload,
            Download
        }

        /// <summary>
        /// Together with _IsMains at most one is true: ChangeProductTypeVar clears both, then sets
        /// one for code 0 or 1, and leaves both false for any other code.
        /// </summary>
        private bool _IsPrime = false;
        /// <summary>
        /// Selects the product-specific branches: MAJAllEnabledDisplay runs the Prime output-list
        /// updates when true, and UpdateDisplayForProduct is called only when it is false.
        /// </summary>
        public bool IsPrime {              
            get
            {
                return _IsPrime;
            }

            set
            {
                this._IsPrime = value;
                OnPropertyChanged("IsPrime");
            }
        }

        private bool _IsMains = false;
        /// <summary>
        /// Mains counterpart of IsPrime; it also gates the menu enabling in UpdateDisabledMenu and
        /// picks the Mains function list in ApplyParametersConnections.
        /// </summary>
        public bool IsMains
        {
            get
            {
                return _IsMains;
            }

            set
            {
                this._IsMains = value;
                OnPropertyChanged("IsMains");
            }
        }


        ///////////////////////////////////////////////////////////
        // Attributs
        /////////////////////////////////////////////////////////// 
        private const double timerGroupeMarcheInterval = 2000;
        /// <summary>
        /// The polling timer above ticks every 2000 ms; this logger timer ticks every 100 ms, but a
        /// tick that finds the DeviceProcess state busy is skipped, so the real row rate depends on
        /// how quickly each read returns.
        /// </summary>
        private const double LoggerTimerInterval = 100;
        private const double WriteModbusRightsInterval = 100;
        /// <summary>
        /// Every SetStatus, SetStatusSuc and SetStatusErr restarts this 15000 ms countdown, after
        /// which RAZStatus clears the text.
        /// </summary>
        private const double StatusTimerInterval = 15000;
        // propriétes de la  classe
        /////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////
        /// Variables necessaires pour les variables dynamiques et le fonctionnement du Driver
        ///////////////////////////////////////////////////////////
       
        
        ///////////////////////////////////////////////////////////
        // declaration des variables

        // declaration des variables liées aux strings de variables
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
        public string[] tab_file_var1 = new string[10000];
        public string[] tab_file_var2 = new string[10000];
        public string[] tab_file_var3 = new string[10000];
        public string[] tab_file_var4 = new string[10000];

        // declaration des variables liées au graphs creconfig
        public int nb_points_graph_int = 100;
        /// <summary>
        /// Defaults for the graph settings: 100 points over a -100 to 100 range, with all four
        /// ratios at 1.
        /// </summary>
        public int max_graph_int = 100;
        public int min_graph_int = -100;
        public double ratio1_double = 1;
        public double ratio2_double = 1;
        public double ratio3_double = 1;
        public double ratio4_double = 1;

        ///////////////////////////////////////////////////////////
        /// Fin    des variables necessaires pour les variables dynamiques et le fonctionnement du Driver
        ///////////////////////////////////////////////////////////////////////////////////

        private bool _ConnectionInProgress = false;
        /// <summary>
        /// Cross-thread "device in use" flag for transfer workers. DownloadData and UploadData
        /// workers spin inside lock(_blocLock) until it is false, set it, and clear it without the
        /// lock when done; CloseConnection clears it too. Because a waiting worker keeps the lock
        /// while it spins, any further worker queues on the lock itself.
        /// </summary>
        private bool _blocDevice = false;
        private readonly object _blocLock = new object();
         /// <summary>
         /// Read-only view of _blocDevice for code outside the class.
         /// </summary>
         public bool bloc_device
        {
            get 
            { 
                return _blocDevice; 
            }
        }

        /// <summary>
        /// Static, so every device instance shares one dictionary: the first constructor creates it
        /// in English, and ChangeLang on any instance reloads it for all of them.
        /// </summary>
        public static LLang _lang;     

        /// <summary>
        /// Last download worker started by DownloadData; CloseConnection aborts it if it is still
        /// alive.
        /// </summary>
        Thread thScan;
        /// <summary>
        /// Last upload worker started by UploadData; UpdateProgressBar clears it before sending the
        /// .nfo part and then joins the thread UploadData stored here.
        /// </summary>
        Thread _uploadThread;

        // Modbus defines
        // Communiaction mode
        private bool _TransferInProgress;

        /// <summary>
        /// Polling timer created in the constructor and left disabled until a connected path calls
        /// MarcheTimerGroupeMarche; transfers disable it while they run and CloseConnection stops
        /// it. Its Elapsed handler runs on a thread-pool thread, not on the UI thread.
        /// </summary>
        System.Timers.Timer timerGroupeMarche;
        System.Timers.Timer LoggerTimer;
        /// <summary>
        /// Opened by CreateFileScadaLogger, which has to succeed before StartLoggerTimer because
        /// that method writes the first row straight into this stream; StopLoggerTimer closes it.
        /// </summary>
        System.IO.FileStream LoggerFileStream;

        /// <summary>
        /// Counts polling reads; both OnTimedEvent and ReadAndMAJEngineRunning advance it, and when
        /// it reaches 50 the Modbus rights are written again and it goes back to 0.
        /// </summary>
        private int WriteModbusRightsCounter = 0;

        /// <summary>
        /// Result flags written by transfer workers and read on the UI thread after the modal
        /// progress window closes; the readers reset them to false once they have reported a
        /// failure.
        /// </summary>
        public bool IsDownloadFailed = false;
        public bool IsUploadFailed = false;
        public bool IsRetry = false;

        /// <summary>
        /// Interface accessors over the component fields; the constructor assigns those fields once
        /// and no method of this class replaces them, so callers can keep the references.
        /// </summary>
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
        /// Read by AfterAuthentification: when true, with the engine stopped and Level 1 or 2, the
        /// external updater runs right after login. ChangeDoUpdate sets it.
        /// </summary>
        public bool DoUpdate { get; set; }

        private string _serialNumber;
        private string _typeProduct;
        private string _typeProductName;
        private string _softVersion;
        private short _shortCircuitCurveType;
        /// <summary>
        /// Dictionary assigned by the host and indexed without a null check in HandleCommand's
        /// confirmation boxes, so it has to be set before those commands arrive; status texts use
        /// Lang instead.
        /// </summary>
        public LLang SysLang { get; set; }
        public LLang Lang { get { return _lang; } }

        /// <summary>
        /// Language code from the last ChangeLang call, "en" until then; GetProductInfo reuses it
        /// when a product switch reruns UpdateDisplayForProduct.
        /// </summary>
        private string _dataLang = "en";

        /// <summary>
        /// StartTestTimer and StopTestTimer check it for null, so they do nothing until
        /// InitTestTimer has created it.
        /// </summary>
        private System.Timers.Timer TestTimer;
        
        ///////////////////////////////////////////////////////////
        // Objets 
        ///////////////////////////////////////////////////////////
        private LDataGensysCompact _data;
        private LProtocolGensysCompact _protocol;
        private LAppearanceGensysCompact _appearance;
        private LConfigGensysCompact _config;
        /// <summary>
        /// Static: the first device constructed creates and loads it and later instances share it,
        /// so a host added to RecentHosts by one device becomes the default name of the next device
        /// created.
        /// </summary>
        private static LSettingGensysCompact _setting;
        private LImportExportGensysCompact _importExport;

        // Catch addr changed of 19200 and cre2 R&D
        private int _level = -1;
        /// <summary>
        /// Shared by UI, timer and worker threads; the helpers that use it test it for Free before
        /// claiming it and restore Free when their protocol call returns.
        /// </summary>
        public DeviceProcess _gensysProcess
        {
            get;
            set;
        }

        public string Namespace
        {
            get
            {
                return NAMESPACE;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////
        // Modbus rights Setting
        /// 
        private bool _isWriteHoroDatePermit = false;
        /// <summary>
        /// Mirrors bit mask 1 of D1_MODBUS_ACCESS_RIGHTS; MAJModbusAccessRightsBitfield fills this
        /// and the four other permit flags from masks 2, 8, 256 and 512 of the same register.
        /// </summary>
        public bool isWriteHoroDatePermit
        {
            get
            {
                return _isWriteHoroDatePermit;
            }
            set
            {
                _isWriteHoroDatePermit = value;
                OnPropertyChanged("isWriteHoroDatePermit");
            }
        }

        private bool _isWriteEngineMeterPermit = false;
        public bool isWriteEngineMeterPermit
        {
            get
            {
                return _isWriteEngineMeterPermit;
            }
            set
            {
                _isWriteEngineMeterPermit = value;
                OnPropertyChanged("isWriteEngineMeterPermit");
            }
        }

        private bool _isWriteInputFunctionPermit = false;
        public bool isWriteInputFunctionPermit
        {
            get
            {
                return _isWriteInputFunctionPermit;
            }
            set
            {
                _isWriteInputFunctionPermit = value;
                OnPropertyChanged("isWriteInputFunctionPermit");
            }
        }

        private bool _isReadModbusPermit = false;
        public bool isReadModbusPermit
        {
            get
            {
                return _isReadModbusPermit;
            }
            set
            {
                _isReadModbusPermit = value;
                OnPropertyChanged("isReadModbusPermit");
            }
        }

        private bool _isWriteModbusPermit = false;
        public bool isWriteModbusPermit
        {
            get
            {
                return _isWriteModbusPermit;
            }
            set
            {
                _isWriteModbusPermit = value;
                OnPropertyChanged("isWriteModbusPermit");
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////
        // Button Inhibition Setting
        /// 
        private bool _isAutoButtonInhib = false;
        /// <summary>
        /// Each isXxxButtonInhib flag mirrors one mask of D1_KEY_INHIBITION, set by
        /// MAJButtonInhibitionBitfield: Shift 1, Right 2, Low 4, Left 8, High 16, Enter 32, Esc 64,
        /// Info 128, DisjBus 256, DisjGE 512, Stop 1024, Start 2048, Man 4096, Test 8192 and Auto
        /// 16384.
        /// </summary>
        public bool isAutoButtonInhib
        {
            get
            {
                return _isAutoButtonInhib;
            }
            set
            {
                _isAutoButtonInhib = value;
                OnPropertyChanged("isAutoButtonInhib");
            }
        }

        private bool _isTestButtonInhib = false;
        public bool isTestButtonInhib
        {
            get
            {
                return _isTestButtonInhib;
            }
            set
            {
                _isTestButtonInhib = value;
                OnPropertyChanged("isTestButtonInhib");
            }
        }

        private bool _isManButtonInhib = false;
        public bool isManButtonInhib
        {
            get
            {
                return _isManButtonInhib;
            }
            set
            {
                _isManButtonInhib = value;
                OnPropertyChanged("isManButtonInhib");
            }
        }

        private bool _isStartButtonInhib = false;
        public bool isStartButtonInhib
        {
            get
            {
                return _isStartButtonInhib;
            }
            set
            {
                _isStartButtonInhib = value;
                OnPropertyChanged("isStartButtonInhib");
            }
        }

        private bool _isStopButtonInhib = false;
        public bool isStopButtonInhib
        {
            get
            {
                return _isStopButtonInhib;
            }
            set
            {
                _isStopButtonInhib = value;
                OnPropertyChanged("isStopButtonInhib");
            }
        }

        private bool _isDisjGEButtonInhib = false;
        public bool isDisjGEButtonInhib
        {
            get
            {
                return _isDisjGEButtonInhib;
            }
            set
            {
                _isDisjGEButtonInhib = value;
                OnPropertyChanged("isDisjGEButtonInhib");
            }
        }

        private bool _isDisjBusButtonInhib = false;
        public bool isDisjBusButtonInhib
        {
            get
            {
                return _isDisjBusButtonInhib;
            }
            set
            {
                _isDisjBusButtonInhib = value;
                OnPropertyChanged("isDisjBusButtonInhib");
            }
        }

        private bool _isInfoButtonInhib = false;
        public bool isInfoButtonInhib
        {
            get
            {
                return _isInfoButtonInhib;
            }
            set
            {
                _isInfoButtonInhib = value;
                OnPropertyChanged("isInfoButtonInhib");
            }
        }

        private bool _isEscButtonInhib = false;
        public bool isEscButtonInhib
        {
            get
            {
                return _isEscButtonInhib;
            }
            set
            {
                _isEscButtonInhib = value;
                OnPropertyChanged("isEscButtonInhib");
            }
        }

        private bool _isEnterButtonInhib = false;
        public bool isEnterButtonInhib
        {
            get
            {
                return _isEnterButtonInhib;
            }
            set
            {
                _isEnterButtonInhib = value;
                OnPropertyChanged("isEnterButtonInhib");
            }
        }

        private bool _isHighButtonInhib = false;
        public bool isHighButtonInhib
        {
            get
            {
                return _isHighButtonInhib;
            }
            set
            {
                _isHighButtonInhib = value;
                OnPropertyChanged("isHighButtonInhib");
            }
        }

        private bool _isLeftButtonInhib = false;
        public bool isLeftButtonInhib
        {
            get
            {
                return _isLeftButtonInhib;
            }
            set
            {
                _isLeftButtonInhib = value;
                OnPropertyChanged("isLeftButtonInhib");
            }
        }

        private bool _isLowButtonInhib = false;
        public bool isLowButtonInhib
        {
            get
            {
                return _isLowButtonInhib;
            }
            set
            {
                _isLowButtonInhib = value;
                OnPropertyChanged("isLowButtonInhib");
            }
        }

        private bool _isRightButtonInhib = false;
        public bool isRightButtonInhib
        {
            get
            {
                return _isRightButtonInhib;
            }
            set
            {
                _isRightButtonInhib = value;
                OnPropertyChanged("isRightButtonInhib");
            }
        }

        private bool _isShiftButtonInhib = false;
        public bool isShiftButtonInhib
        {
            get
            {
                return _isShiftButtonInhib;
            }
            set
            {
                _isShiftButtonInhib = value;
                OnPropertyChanged("isShiftButtonInhib");
            }
        }

        /// <summary>
        /// Access level from the login reply: -1 while not authenticated, 0, 1 or 2 for the
        /// password levels, 99 when the module answers as a suspended firmware update. UploadData
        /// accepts only 1 to 4 for configuration writes.
        /// </summary>
        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
                // Derives the three access flags in one place: 0 sets none, 1 sets the password
                // flag, 2 adds the advanced flag, 99 sets only the suspended flag, and any other
                // value, including -1, clears all three. The password flag's setter calls into the
                // appearance, so Level must not be set before the appearance object exists.
                switch (_level)
                {
                    case 0:
                        ConnectedStatusWithPassword = false;
                        ConnectedInAdvanced = false;
                        ConnectedStatusAfterUpdateSuspended = false;
                        break;
                    case 1:
                        ConnectedStatusWithPassword = true;
                        ConnectedInAdvanced = false;
                        ConnectedStatusAfterUpdateSuspended = false;
                        break;
                    case 2:
                        ConnectedStatusWithPassword = true;
                        ConnectedInAdvanced = true;
                        ConnectedStatusAfterUpdateSuspended = false;
                        break;
                    case 99:
                        ConnectedStatusWithPassword = false;
                        ConnectedInAdvanced = false;
                        ConnectedStatusAfterUpdateSuspended = true;
                        break;
                    default:
                        ConnectedStatusWithPassword = false;
                        ConnectedInAdvanced = false;
                        ConnectedStatusAfterUpdateSuspended = false;
                        break;
                }


                // FileTransferEnable depends on ConnectedStatusWithPassword, which this setter may
                // just have changed, so its binding is refreshed as well.
                OnPropertyChanged("Level");
                OnPropertyChanged("FileTransferEnable");
            }
        }

        bool _LevelAdvanced = false;
        /// <summary>
        /// Both flags drive menu visibility. ChangeLevelOptions sets both from the "2" option while
        /// disconnected but only OfflineLevel once connected; CloseConnection copies OfflineLevel
        /// back into LevelAdvanced so the offline choice returns after a disconnect.
        /// </summary>
        public bool LevelAdvanced    //if true, display adv config in menu. can use with the 2 statements below if res
        {
            get
            {
                return _LevelAdvanced;
            }

            set
            {
                _LevelAdvanced = value;
                OnPropertyChanged("LevelAdvanced");
            }
        }

        bool _OfflineLevel = false;
        public bool OfflineLevel    //if true, display adv config in menu offline. can use with the 2 statements below if res
        {
            get
            {
                return _OfflineLevel;
            }

            set
            {
                _OfflineLevel = value;
                OnPropertyChanged("OfflineLevel");
            }
        }

        private string _status;
        /// <summary>
        /// Raw setter; SetStatus, SetStatusSuc and SetStatusErr add the host prefix, the colour and
        /// the 15-second clearing on top of it.
        /// </summary>
        public string Status
        {
            get
            {
                return _status;
            }

            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        private string _colorStatus;
        /// <summary>
        /// Colour name as text: SetStatus writes "Black", SetStatusSuc "Blue", SetStatusErr "Red";
        /// RAZStatus leaves it unchanged.
        /// </summary>
        public string ColorStatus
        {
            get
            {
                return _colorStatus;
            }

            set
            {
                _colorStatus = value;
                OnPropertyChanged("ColorStatus");
            }
        }

        private string _warningstatus;
        /// <summary>
        /// Unlike Status, no timer clears this line; EngineRunning and CloseConnection set or empty
        /// it.
        /// </summary>
        public string WarningStatus
        {
            get
            {
                return _warningstatus;
            }

            set
            {
                _warningstatus = value;
                OnPropertyChanged("WarningStatus");
            }
        }

        System.Timers.Timer StatusTimer;

        private bool _connState = false;
        /// <summary>
        /// Also raises ConnStateInv, which is computed from the same field, so bindings on either
        /// stay in step.
        /// </summary>
        public bool ConnState
        {
            get
            {
                return _connState;
            }

            set
            {
                _connState = value;
                OnPropertyChanged("ConnState");
                OnPropertyChanged("ConnStateInv");
            }
        }

        public bool ConnStateInv
        {
            get
            {
                return !_connState;
            }
        }

        private bool _connectedInAdvanced;
        public bool ConnectedInAdvanced
        {
            get
            {
                return _connectedInAdvanced;
            }

            set
            {
                _connectedInAdvanced = value;
                OnPropertyChanged("ConnectedInAdvanced");
            }
        }

        private bool _connectedStatusWithPassword;
        /// <summary>
        /// Like the EngineRunning and TransferInProgress setters, this one calls into the main
        /// workspace before notifying, so none of them may run before the appearance has been
        /// created.
        /// </summary>
        public bool ConnectedStatusWithPassword
        {
            get
            {
                return _connectedStatusWithPassword;
            }

            set
            {
                _connectedStatusWithPassword = value;
                this._appearance._mainWorkspace.MAJInvalidateRequerySuggested();
                OnPropertyChanged("ConnectedStatusWithPassword");
            }
        }

        private bool _connectedStatusAfterUpdateSuspended = false;
        public bool ConnectedStatusAfterUpdateSuspended
        {
            get
            {
                return _connectedStatusAfterUpdateSuspended;
            }

            set
            {
                _connectedStatusAfterUpdateSuspended = value;
                OnPropertyChanged("ConnectedStatusAfterUpdateSuspended");
            }
        }

        /// <summary>
        /// Starts true and CloseConnection sets it back to true, so FileTransferEnable stays false
        /// until a bitfield read reports the engine stopped.
        /// </summary>
        bool _EngineRunning = true;
        public bool EngineRunning
        {
            get
            {
                return _EngineRunning;
            }

            set
            {
                _EngineRunning = value;
                this._appearance._mainWorkspace.MAJInvalidateRequerySuggested();
                // The warning shows only while logged in with a password and the engine running;
                // every other combination clears it, and the setter does this even when the value
                // did not change.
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
            get
            {
                return _TransferInProgress;
            }

            set
            {
                _TransferInProgress = value;
                this._appearance._mainWorkspace.MAJInvalidateRequerySuggested();
                OnPropertyChanged("FileTransferEnable");
            }
        }

        /// <summary>
        /// True only when all three hold: Level 1 with the running bit clear and no transfer gives
        /// true, while the same state during a full download, with TransferInProgress set, gives
        /// false.
        /// </summary>
        public bool FileTransferEnable
        {
            get
            {
                if (ConnectedStatusWithPassword && !EngineRunning && !TransferInProgress)
                    return true;
                else
                    return false;
            }
        }

        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }

            set
            {
                _serialNumber = value;
                OnPropertyChanged("SerialNumber");
            }
        }

        public string TypeProduct
        {
            get
            {
                return _typeProduct;
            }

            set
            {
                _typeProduct = value;
                OnPropertyChanged("TypeProduct");
            }
        }

        public string TypeProductName
        {
            get
            {
                return _typeProductName;
            }

            set
            {
                _typeProductName = value;
                OnPropertyChanged("TypeProductName");
            }
        }

        public string SoftVersion
        {
            get
            {
                return _softVersion;
            }

            set
            {
                _softVersion = value;
                OnPropertyChanged("SoftVersion");
            }
        }

        /// <summary>
        /// Sorted five-character version tags taken from the embedded resources whose name contains
        /// "PreviousVariableVersion"; UpdateVersioning walks it in this order.
        /// </summary>
        public List<string> listVersionVariableFile {get; set; }
        /// <summary>
        /// Version the data was last migrated to, null until UpdateVersioning migrates; it lets a
        /// repeat call with the already migrated SoftVersion skip the migration.
        /// </summary>
        public string VersionUpdated {get; set; }

        public short ShortCircuitCurveType
        {
            get
            {
                return _shortCircuitCurveType;
            }

            set
            {
                _shortCircuitCurveType = value;
                OnPropertyChanged("ShortCircuitCurveType");
            }
        }

        /// <summary>
        /// 31 names, VAR000 to VAR030, that the logger reads each tick; their order is the column
        /// order of every row written to the log file.
        /// </summary>
        private List<string> _pageScadaLogger = new List<string> {"D1_LOG_CRECONFIG_VAR000", "D1_LOG_CRECONFIG_VAR001", "D1_LOG_CRECONFIG_VAR002",
                                                                   "D1_LOG_CRECONFIG_VAR003", "D1_LOG_CRECONFIG_VAR004", "D1_LOG_CRECONFIG_VAR005",
                                                                   "D1_LOG_CRECONFIG_VAR006", "D1_LOG_CRECONFIG_VAR007", "D1_LOG_CRECONFIG_VAR008",
                                                                   "D1_LOG_CRECONFIG_VAR009", "D1_LOG_CRECONFIG_VAR010", "D1_LOG_CRECONFIG_VAR011",
                                                                   "D1_LOG_CRECONFIG_VAR012", "D1_LOG_CRECONFIG_VAR013", "D1_LOG_CRECONFIG_VAR014",
                                                                   "D1_LOG_CRECONFIG_VAR015", "D1_LOG_CRECONFIG_VAR016", "D1_LOG_CRECONFIG_VAR017",
                                                                   "D1_LOG_CRECONFIG_VAR018", "D1_LOG_CRECONFIG_VAR019", "D1_LOG_CRECONFIG_VAR020",
                                                                   "D1_LOG_CRECONFIG_VAR021", "D1_LOG_CRECONFIG_VAR022", "D1_LOG_CRECONFIG_VAR023",
                                                                   "D1_LOG_CRECONFIG_VAR024", "D1_LOG_CRECONFIG_VAR025", "D1_LOG_CRECONFIG_VAR026",
                                                                   "D1_LOG_CRECONFIG_VAR027", "D1_LOG_CRECONFIG_VAR028", "D1_LOG_CRECONFIG_VAR029",
                                                                   "D1_LOG_CRECONFIG_VAR030" };

        private int _local_D1_VOLTAGE_SCHEMA = 0;
        /// <summary>
        /// The local_ properties hold the latest values fetched by DownloadDataCurrentValues for
        /// views to bind to; they keep their 0 or 1 defaults until a fetch runs.
        /// </summary>
        public int local_D1_VOLTAGE_SCHEMA
        {
            get
            {
                return _local_D1_VOLTAGE_SCHEMA;
            }

            set
            {
                _local_D1_VOLTAGE_SCHEMA = value;
                OnPropertyChanged("local_D1_VOLTAGE_SCHEMA");
            }
        }

        private double _local_D1_GEN_V_NOM = 1;
        public double local_D1_GEN_V_NOM
        {
            get
            {
                return _local_D1_GEN_V_NOM;
            }
            set
            {
                _local_D1_GEN_V_NOM = value;
                OnPropertyChanged("local_D1_GEN_V_NOM");
            }
        }

        private double _local_D1_GEN_KW_NOM = 1;
        public double local_D1_GEN_KW_NOM
        {
            get
            {
                return _local_D1_GEN_KW_NOM;
            }
            set
            {
                _local_D1_GEN_KW_NOM = value;
                OnPropertyChanged("local_D1_GEN_KW_NOM");
            }
        }

        private double _local_D1_GEN_KVAR_NOM = 1;
        public double local_D1_GEN_KVAR_NOM
        {
            get
            {
                return _local_D1_GEN_KVAR_NOM;
            }
            set
            {
                _local_D1_GEN_KVAR_NOM = value;
                OnPropertyChanged("local_D1_GEN_KVAR_NOM");
            }
        }

        private double _local_D1_PNOMINAL_ACTIVE = 1;
        public double local_D1_PNOMINAL_ACTIVE
        {
            get
            {
                return _local_D1_PNOMINAL_ACTIVE;
            }
            set
            {
                _local_D1_PNOMINAL_ACTIVE = value;
                OnPropertyChanged("local_D1_PNOMINAL_ACTIVE");
            }
        }

        private double _local_D1_ACTIVE_Q_NOM = 1;
        public double local_D1_ACTIVE_Q_NOM
        {
            get
            {
                return _local_D1_ACTIVE_Q_NOM;
            }
            set
            {
                _local_D1_ACTIVE_Q_NOM = value;
                OnPropertyChanged("local_D1_ACTIVE_Q_NOM");
            }
        }

        private double _local_D1_BUS_V_NOM = 1;
        public double local_D1_BUS_V_NOM
        {
            get
            {
                return _local_D1_BUS_V_NOM;
            }
            set
            {
                _local_D1_BUS_V_NOM = value;
                OnPropertyChanged("local_D1_BUS_V_NOM");
            }
        }

        private double _local_D1_TOT_NOM_KW = 1;
        public double local_D1_TOT_NOM_KW
        {
            get
            {
                return _local_D1_TOT_NOM_KW;
            }
            set
            {
                _local_D1_TOT_NOM_KW = value;
                OnPropertyChanged("local_D1_TOT_NOM_KW");
            }
        }

        private double _local_D1_TOT_NOM_KVAR = 1;
        public double local_D1_TOT_NOM_KVAR
        {
            get
            {
                return _local_D1_TOT_NOM_KVAR;
            }
            set
            {
                _local_D1_TOT_NOM_KVAR = value;
                OnPropertyChanged("local_D1_TOT_NOM_KVAR");
            }
        }

        private double _local_D1_J1939_ENGINE_MODEL = 1;
        public double local_D1_J1939_ENGINE_MODEL
        {
            get
            {
                return _local_D1_J1939_ENGINE_MODEL;
            }
            set
            {
                _local_D1_J1939_ENGINE_MODEL = value;
                OnPropertyChanged("local_D1_J1939_ENGINE_MODEL");
            }
        }

        ///////////////////////////////////////////////////////////
        // Constructeur
        ///////////////////////////////////////////////////////////        
        /// <summary>
        /// Initialise une nouvelle instance de la classe LDeviceGensysCompact.
        /// </summary>
        /// 
        // ce constructeur est appelé en interne par le Scada     
        public LDeviceGensysCompact(int productType, string displayName)
        {
            // Sets the product flags and TypeProduct strings before any component exists, so later
            // steps such as ApplyParametersConnections already see the right product.
            ChangeProductTypeVar(productType);

            // Create components
            _data = new LDataGensysCompact(productType);       
            // the name is set by the constructor parameter.
            _config = new LConfigGensysCompact(displayName);
            // Import/export and appearance receive this instance, while the protocol only receives
            // the data object.
            _importExport = new LImportExportGensysCompact(this);
            _protocol = new LProtocolGensysCompact(this._data);
            // The appearance has to exist before ApplyParametersConnections below, which reaches
            // its main workspace through UpdateDisabledMenu.
            _appearance = new LAppearanceGensysCompact(this);
            
            // Load setting
            if (_setting == null)
            {
                // Created and loaded only by the first device constructed; later instances reuse
                // the same static object.
                _setting = new LSettingGensysCompact();
                _setting.Load();
            }
            // Use first recent host as default config value
            if (!_setting.IsSettingFileEmpty() && _setting.RecentHosts.Count > 0)
            {
                // The most recent host becomes the default device name; Authentification adds each
                // successfully connected host to this list.
                _config.Name = _setting.RecentHosts.First<string>();
            }
            
            // Initialize lang
            if (_lang == null)
            {
                // Only the first instance creates the shared dictionary, with English as its
                // language.
                _lang = new LLang();
                _lang.Lang = "en";
            }

            // Initialise process to free
            _gensysProcess = DeviceProcess.Free;

            // 
            _blocDevice = false;

            //
            ConnState = false;
            // Assigned directly rather than through SetStatus, so no host prefix is added and the
            // clearing timer is not started.
            Status = Lang["Not connect"].Value;

            // Both timers are created here but stay disabled; the polling timer only starts once a
            // device is connected.
            InitTimerGroupeMarche();
            InitStatusTimer();
            // Applies bitfields and display rules to the default data values so offline views are
            // consistent before any file or device is read; the serial and version calls that
            // follow store the placeholder "..." while their first registers are still 0.
            ApplyParametersConnections();

            //récupération du numéro de série
            GetSerialNumber();

            //récupération version logiciel
            GetSoftVersion();

            //récupération liste versions précédentes pour MAJ variables
            listVersionVariableFile = new List<string>();
            // Needs the list created just above, since it only adds to it.
            GetPreviousVersionVariable();
            VersionUpdated = null;

            // Forces en-US formatting for the thread running the constructor, so number
            // conversions there use '.' as the decimal separator; other threads keep their own
            // culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);
        }

        /// <summary>
        /// Clears both flags so that switching product never leaves both set.
        /// </summary>
        private void InitProductTypeVars()
        {
            this.IsMains = false;
            this.IsPrime = false;
        }

        private void ChangeProductTypeVar(int productType)
        {

            this.InitProductTypeVars();
            // Code 0 selects Prime and 1 selects Mains, each with its product string and name; any
            // other code leaves both flags false and keeps the previous TypeProduct strings.
            switch (productType)
            {
                case 0: //prime
                    this.IsPrime = true;
                    this.TypeProduct = "A56Z0";
                    this.TypeProductName = "PRIME";
                    break;
                case 1://mains
                    this.IsMains = true;
                    this.TypeProduct = "A56Z1";
                    this.TypeProductName = "MAINS";
                    break;
            }
        }

        // Get spec variables 
        public XmlDocument GetSpecData()
        {
            // Always loads the embedded English configuration XML, whatever language Lang
            // currently holds.
            XmlDocument doc;
            // Build xml file name
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream stream = asm.GetManifestResourceStream(NAMESPACE + ".GensysCompact_Config_en.xml");

            // Load xml
            doc = new XmlDocument();
            // Load reads the whole stream before it is closed on the next line.
            doc.Load(stream);
            stream.Close();

            return doc;
        }

        // Get view instance
        public LViewAS GetViewInstance(string name)
        {
            //load solution asambly
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            //objet type en fonction du nom
            Type type = asm.GetType(NAMESPACE + ".View." + name + "VW");
            //pas de device, fenetre de plantage course
            LViewGensysCompact view = null;

            // Builds the view type name from the page name, e.g. "Synch" gives
            // "<NAMESPACE>.View.SynchVW". A missing type makes CreateInstance throw, and a type
            // that is not of the expected view base class leaves view null so the next line
            // throws; both land in the catch and the method returns null.
            try
            {
                // Instantiation de la vue
                view = Activator.CreateInstance(type) as LViewGensysCompact;

                // insert current instance of device in the View
                view.DataContext = this;
                // The view gets this device both as its DataContext and through its Device
                // property.
                view.Device = this;
            }
            catch (Exception)
            {
            }
            // Null means the page could not be built; callers then skip it or keep the current
            // page.
            return view;
        }

        // Get gui resource ressource.xaml
        public ResourceDictionary GetResource()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            // Parses the resource dictionary from the manifest stream named after NAMESPACE; each
            // call parses it anew.
            Stream stream = asm.GetManifestResourceStream(NAMESPACE + ".Resource.xaml");
            return XamlReader.Load(stream) as ResourceDictionary;
        }

        // On closing device of scada software
        public void CloseDevice()
        {
            // close connection
            this.CloseConnection();

            // save setting
            if (_setting != null)
            {
                // Settings are saved after the connection is closed, so the recent-host list
                // includes the session that just ended.
                _setting.Save();
            }
        }       

        /// function to get variable by its number
        public LVariableIF GetVarByNum(string num)
        {
            // Looks up by register number as text, e.g. "1234"; DeformatFaultAlarmLog uses it to
            // name log records.
            return _data.GetVarByNum(num);
        }


        
        ///////////////////////////////////////////////////////////
        // Commands 
        /////////////////////////////////////////////////////////// 
        ///                     
        /// function to call protocol or data process
        /// detects menu in CRE2Device.xaml
        /// 
        public bool HandleCommand(string command, params object[] param)
        {
            // Unknown command names fall through to default and are ignored; the method returns
            // true for every command, handled or not.
            switch (command)
            {
                case "Connection":
                    // Toggles: connected means disconnect, otherwise connect with the configured
                    // name and password; while a connection attempt is in progress the command is
                    // ignored either way.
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
                    {
                        LLang workLang = SysLang;
                        // SysLang is used here instead of the device Lang,
                        // so these confirmation texts follow the application language.
                        MessageBoxResult RetMB = MessageBox.Show(Application.Current.MainWindow, workLang["Only parameters displayed on the current sheet will be sent to the module."].Value, workLang["Upload current page to device"].Value, System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Asterisk);
                        if (RetMB == MessageBoxResult.OK)
                        {
                            // A null page tells UploadPageConfig to take the page shown in the
                            // active workspace.
                            UploadPageConfig(null);
                        }
                        break;
                    }
                case "UploadAllConfig":
                    {
                        LLang workLang = SysLang;
                        MessageBoxResult RetMB = MessageBox.Show(Application.Current.MainWindow, workLang["All configuration will be sent to the module"].Value, workLang["Upload all to device"].Value, System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Asterisk);
                        if (RetMB == MessageBoxResult.OK)
                        {
                            // Saves the whole configuration to a fixed file first and then uploads
                            // that file.
                            UploadAllConfig();
                        }
                        break;
                    }
                case "DownloadAllConfig":
                    {
                        LLang workLang = SysLang;
                        MessageBoxResult RetMB = MessageBox.Show(Application.Current.MainWindow, workLang["All parameters will be read from the module"].Value, workLang["Download from device"].Value, System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Asterisk);
                        if (RetMB == MessageBoxResult.OK)
                        {
                            // Runs only after the user confirms; the download itself is queued on
                            // the UI thread.
                            DownloadAllConfig();
                        }
                        break;
                    }
                case "OpenCREFiles":
                    break;
                default:
                    break;
            }
            return true;
        }

        public void ChangeLang(String lang)
        {
            // Loading order: a language file in the application folder wins, e.g. for "fr" the
            // file whose name ends in "_fr.xml"; if it is missing or fails to load, the embedded
            // resource of the same name is used.
            _lang.Reset();

            // build xml file name
            string str = "GensysCompact_" + lang + ".xml";

            // 1st load in software dir
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, str);
            if (!File.Exists(path) || !_lang.Load(path))
            {
                // use default xml file
                Assembly asm = Assembly.GetExecutingAssembly();
                _lang.Load(asm.GetManifestResourceStream(NAMESPACE + "." + str));
            }

            // Re gen data 
            _data.SaveVarModif();
            // This rebuild sits between SaveVarModif above and RestoreVarModif below, so whatever
            // those two capture survives the language change; keep the three calls in this order.
            _data.ChangeLang(lang);
            _data.RestoreVarModif();
            _dataLang = lang;
            // Product-specific display adjustments run for any type other than Prime, in the
            // language just loaded.
            if (!this.IsPrime)
                _data.UpdateDisplayForProduct(_dataLang);
        }

        // Change view according to level
        public void ChangeLevelOptions(string levelOption)
        {
            // While not logged in (Level below 0) the option drives both the advanced menu and the
            // offline flag; once connected, LevelAdvanced follows the login level and only
            // OfflineLevel changes.
            if (Level < 0)
            {
                if (levelOption == "2")
                {
                    this.LevelAdvanced = true;
                    this.OfflineLevel = true;
                }
                else
                {
                    this.LevelAdvanced = false;
                    this.OfflineLevel = false;
                }
            }
            else
            {
                if (levelOption == "2")
                {
                    this.OfflineLevel = true;
                }
                else
                {
                    this.OfflineLevel = false;
                }
            }
        }

        public void ChangeDoUpdate(bool val)
        {
            this.DoUpdate = val;
        }

        ///////////////////////////////////////////////////////////
        // Fonctions liees a des menus
        ///////////////////////////////////////////////////////////
        
        //fenetre de preview
        static readonly Color PRINT_COLOR = Color.FromRgb(198, 190, 214);
        /// <summary>
        /// Shared by PrintPreview, PrintData and PrintLog so every printed output uses the same
        /// font and colour.
        /// </summary>
        static readonly string PRINT_FONT_FAMILY = "Arial";
        static readonly int PRINT_FONT_SIZE = 14;

        /// <summary>
        /// Order of the sections in the printed report; each name is resolved to the view type
        /// "&lt;name&gt;VW", and only views with a static GetPrintView contribute rows.
        /// </summary>
        static readonly List<string> _printPageList = new List<string> {"PowerPlant","GenStateCode","GenPow","GenKVAR","GenNomPow","GenNomKVAR","GenGlobalView",
        "GenVIFMeter","GenPMeter","MeterScada","MainGlobalView","MainVIFMeter","MainPMeter","Synch","EngineMeter","J1939","J1939SPN","IOState","CANopenIOState",
        "Timer","MaintCycleMonitor","PowerPlantOverview","AutoLoadUnload","ConsummerFunc","GMSetting","Mains_Bus_Config","StartSetting","SpeedSetting","J1939MDEC","FreqProtect","VoltProtect",
        "CurProtect","Retour","PowProtect","ReactivePowProtect","DesequilibreRepart","MainFreqProtect","MainVoltProtect","MainReverseProtect","MainKWProtect","MainKVARProtect",
        "MainVectorProtect","SpeedProtect","WOProtect","EngineProtect","BatteryProtect","ShortCircuit","EarthFaultProtect","DigiIn","AnalogInCalib","DigiOut",
        "BreakerSetting","MainsBreakerSettings","CANOpen","InMessConfig","OutMessConfig1to10","TimerSetting","SynchCheckRelay","FreqPid","ActivePowerRegulation",
        "Remplissage","FIFODataLog","ModbusVarConfig0_99","ModbusVarConfig100_199","ModbusVarConfig200_299","Maintenance","Password","ScreenSaver","BackLightLang","SerialPort",
        "GenSoftVersion"};

        // Show the print preview using the xpsdocument to display a preview of the report before printing it
        // The Xps printing format is the best for displaying
        private void PrintPreview()
        {
            // Initialise le stylo et le pinceau pour le rapport
            Brush brush = new SolidColorBrush(PRINT_COLOR);
            // Pen and brush in PRINT_COLOR go to the paginator; the PrintDialog created next is
            // never shown and only supplies the default printable area that sizes the preview
            // pages.
            Pen pen = new Pen(brush, 3);

            // Create printdialog
            PrintDialog pd = new PrintDialog();

            // Create Paginator    
            LDataPaginator paginator = new LDataPaginator(GetPrintPages(),
                                                      new Typeface(PRINT_FONT_FAMILY),
                                                      PRINT_FONT_SIZE,
                                                      96,
                                                      new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight),
                                                      brush, pen);

            // Take a snapshot of the printer driver on the "xps" FixedDocumenSequence.
            string tempFile = System.IO.Path.Combine(DravoVio.Device.GensysCompactV1.Define.Strings.MyDocumentsELNETIAConfigPath, "printpreview");
            // Writes the preview package to a "printpreview" file in the configuration folder;
            // FileMode.Create overwrites the file left by the previous preview.
            Package package = Package.Open(tempFile, FileMode.Create);
            // PackageStore.AddPackage refuses a URI that is already registered, so the
            // RemovePackage after the dialog is what lets the next preview register the same fixed
            // URI again.
            string uriString = "memorystream://myXps.xps";
            Uri packageUri = new Uri(uriString);
            PackageStore.AddPackage(packageUri, package);

            XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Normal, uriString);
            XpsDocumentWriter doc = XpsDocument.CreateXpsDocumentWriter(xpsDoc); // save xps

            // Renders every page of the paginator into the XPS package before the viewer opens.
            doc.Write(paginator);
            FixedDocumentSequence docseq = xpsDoc.GetFixedDocumentSequence();

            PrintPreviewVW ppvw = new PrintPreviewVW(docseq);
            // Blocks until the preview window is closed; the package is released only afterwards.
            ppvw.ShowDialog();
            // free the document "from memory" when is closed
            PackageStore.RemovePackage(packageUri);
            xpsDoc.Close();
            package.Close();
            return;
        }

        // Print preview before printing the report
        private void Print()
        {
            // Builds the same merged table as the preview and hands it to PrintData, which shows
            // the printer dialog.
            DataTable dt = GetPrintPages();
            string title = "GENSYS COMPACT";
            PrintData(dt, title);
        }

        // Open txt file to update html
        private void Open()
        {
            // Only queues the dialog; the file is read later by ShowFileDialog.
            ConfigAndLaunchFileDialog(LFileDialogType.OPEN_CONFIG_FILE, null);
        }

        // Save html
        private void Save()
        {
            // if file never saved, saveas
            if (this._data.PathFile == null)
            {
                // A document never saved or opened has no PathFile, so Save then behaves like Save
                // As.
                SaveAs();
            }
            else
            {
                // Save south file
                SaveTextFile(this._data.PathFile, false);
            }
        }

        // Save as dialog
        private void SaveAs()
        {
            // Like Open, this only queues the dialog; SaveTextFile runs once the user has picked a
            // path.
            ConfigAndLaunchFileDialog(LFileDialogType.SAVE_AS, null);
            
        }

        public void ConfigAndLaunchFileDialog(LFileDialogType FileDialogType, string data)
        {
            // Packs the request as [type, title, filter, optional data]; ShowFileDialog reads
            // these by position, and its SAVE_DOWNLOADED_FILE branch expects the data at index 3.
            List<object> list = new List<object>();
            string filter = null;
            string fileTitle = null;

            switch (FileDialogType)
            {
                case LFileDialogType.OPEN_CONFIG_FILE:
                    fileTitle = Lang["Open"].Value;
                    filter = Lang["Parameter files"].Value + " (*.txt)|*.txt|" + Lang["All files"].Value + " (*.*)|*.*";
                    break;

                case LFileDialogType.OPEN_UPLOAD_FILE:
                    fileTitle = Lang["Open"].Value;
                    filter = Lang["Parameter files"].Value + " (*.txt)|*.txt|" + Lang["All files"].Value + " (*.*)|*.*";
                    break;

                case LFileDialogType.OPEN_UPLOAD_LOGO:
                    fileTitle = Lang["Open logo file"].Value;
                    filter = "Bitmap (*.bmp)|*.bmp|" + Lang["All files"].Value + " (*.*)|*.*";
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

            // The order of these Add calls fixes the positions ShowFileDialog reads.
            list.Add(FileDialogType);
            list.Add(fileTitle);
            list.Add(filter);
            if (data != null)
                list.Add(data);
            System.Windows.Application app = System.Windows.Application.Current;
            // Queued at Background priority, so the dialog opens later on the UI thread and this
            // method returns before the user chooses; without a running Application nothing is
            // shown.
            if (app != null)
                app.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ShowFileDialog), list);
        }
        
        // Run do process on main ui thread
        private object ShowFileDialog(object str)
        {
            string path = null;
            List<object> list = str as List<object>;
            // Runs on the UI thread as the dispatcher callback; the first element chooses an open
            // or a save dialog, and a null path from either means the user cancelled, so no action
            // runs.
            LFileDialogType FileDialogType = (LFileDialogType)list[0];

            switch (FileDialogType)
            {
                case LFileDialogType.OPEN_CONFIG_FILE:
                case LFileDialogType.OPEN_UPLOAD_FILE:
                case LFileDialogType.OPEN_UPLOAD_LOGO:
                case LFileDialogType.OPEN_UPDATE_FILE:
                    path = FileDialogVW.ShowOpenFileDialog(list);
                    break;
                case LFileDialogType.SAVE_AS:
                case LFileDialogType.SAVE_DOWNLOADED_FILE:
                case LFileDialogType.SAVE_CURVE:
                    path = FileDialogVW.ShowSaveFileDialog(list);
                    break;
            }

            // Check user has finished
            if (path == null)
                return null;

            // Switch on FileDialogType
            switch ((LFileDialogType)list[0])
            {
                case LFileDialogType.OPEN_CONFIG_FILE:
                    //fenetre ouvrir
                    OpenTextFile(path);
                    break;
                case LFileDialogType.OPEN_UPLOAD_FILE:
                    // A user-picked parameter file is sent as a FILE upload, with the password
                    // re-sent first.
                    UploadHTTPData(LCommType.FILE, path);
                    break;
                case LFileDialogType.OPEN_UPDATE_FILE:
                    UpdateFile(path);
                    break;
                case LFileDialogType.SAVE_AS:
                    //By default : don't save before upload page
                    SaveTextFile(path, false);
                    break;
                case LFileDialogType.SAVE_DOWNLOADED_FILE:
                    // list[3] is the downloaded file text passed by DownloadDataFile.
                    SaveDownloadedFile(path, list[3].ToString());
                    break;
            }

            return null;
        }

        //ouvrir fichier texte
        // Open text file
        private void OpenTextFile(string path)
        {
            // PathFile is set first, so a later Save writes to this path even if the open stops at
            // the version check.
            this._data.PathFile = path;
            bool bUnknownParam = false;

            this.SetStatus(Lang["Openning text file"].Value);

            // The version written in the file, when present, replaces SoftVersion and decides
            // compatibility and migration below; otherwise the current SoftVersion is kept.
            string ReadSoftVersion = _importExport.GetSoftVersionFromFile(path);
            if (ReadSoftVersion != null)
            {
                this.SoftVersion = ReadSoftVersion;
            }

            //Check if version version is OK
            if (!(IsVersionCompatible()))
            {
                this.SetStatusErr(Lang["Open failed: Version not supported!"].Value);
                return;
            }

            // Migration runs before the import so the data has the layout of the file's version
            // before values are copied in.
            this.UpdateVersioning();

            // An import that yields nothing leaves the data unchanged and reports failure.
            List<LVariableIF> list = this._importExport.Import(path, this._data);
            if ((list == null) || (list.Count == 0))
            {
                this.SetStatusErr(Lang["Open failed : No data found in the txt file"].Value);
                return;
            }

            // Load list
            for (int i = 0; i < list.Count; i++)
            {
                // Names missing from the current data are skipped and only raise the
                // unknown-parameter flag; the others get accuracy first, then value, then unit,
                // the same order DownloadDataConfigAll uses.
                LVarParameter var = list[i] as LVarParameter;

                // Exists in data 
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
            // Re-derives permissions, button flags and display rules from the values just loaded.
            ApplyParametersConnections();
            if (bUnknownParam)
            {
                this.SetStatusSuc(Lang["Open succeeded : Text file contains unknown parameter"].Value);
            }
            else
            {
                this.SetStatusSuc(Lang["Open succeeded"].Value);
            }
        }

        // Save text file. When Save before Upload is checked, UploadAllConfig is the only one 
        private bool SaveTextFile(string path, bool saveBeforeUpload)
        {
            //Center modifiable text before save
            CenterTextsModifiables();

            // The two editable texts were just padded in the data itself, so the padded labels are
            // what gets exported and later uploaded; PathFile then points at this file for later
            // saves.
            this._data.PathFile = path;

            // Set ui status
            if (!saveBeforeUpload)
            {
                this.SetStatus(Lang["Saving text file"].Value);
            }
            else
            {
                // When called by UploadAllConfig the user asked for an upload, so the status reads
                // Uploading instead of Saving.
                this.SetStatus(Lang["Uploading"].Value + "...");
            }

            // Save text
            short nb = _importExport.Export(this._data, path);

            // Export returns a negative count on failure; the message depends on whether the save
            // was requested directly or as the first step of an upload.
            if (nb < 0)
            {
                if (!saveBeforeUpload)
                {
                    this.SetStatusErr(Lang["Save failed"].Value);
                }
                else
                {
                    this.SetStatusErr(Lang["Upload failed"].Value);
                }
                return false;
            }

            // Set ui status
            if (!saveBeforeUpload)
            {
                // No success message when saving before an upload; UploadHTTPData reports the
                // final result.
                this.SetStatusSuc(Lang["Save succeeded"].Value);
            }

            return true;
        }

        // Save downloaded file
        private void SaveDownloadedFile(string filename, string data)
        {
            LFileTxt f = new LFileTxt();
            f.Create(filename);
            // Replacement characters in the received text are turned into degree signs before it
            // is written.
            f.WriteData(ConvertExtendedASCII(data));
            f.Close();
        }

        // convert all extended ascii to comply with dot net
        private static string ConvertExtendedASCII(string text)
        {
            StringBuilder sb = new StringBuilder();
            char[] chars = text.ToCharArray();
            foreach (char c in chars)
            {
                if (Convert.ToInt32(c) == 65533)
                    sb.Append("°");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public void GetPreviousVersionVariable()
        {
            // Build xml file name
            Assembly asm = Assembly.GetExecutingAssembly();

            // Collects one tag per matching resource name and then sorts the tags ascending as
            // strings, which orders equal-width tags such as "v1.05" before "v1.10";
            // UpdateVersioning relies on that order.
            string[] ResourceNamesList = asm.GetManifestResourceNames();

            //Add PreviousVariableVersion*XXX*.xml to listVersionVariableFile
            foreach (string ResourceName in ResourceNamesList)
            {
                if (ResourceName.Contains("PreviousVariableVersion"))
                {
                    // Takes five characters starting at the last 'v', searched case-insensitively
                    // on a lowered copy; a name ending in "_v1.05.xml" gives "v1.05".
                    string Version = ResourceName.Substring(ResourceName.ToLower().LastIndexOf('v'), 5);
                    listVersionVariableFile.Add(Version);
                }
            }

            //Sort previous version list
            listVersionVariableFile.Sort();
        }

        // Update version
        private void UpdateVersioning()
        {
                // Versions are compared as strings. When SoftVersion is older than the latest
                // known data version, the data is migrated to the newest listed tag not above it;
                // a SoftVersion at or above the latest undoes an earlier migration.
                int CompareRes = SoftVersion.CompareTo(_data.LastGensysVersion);
                if (CompareRes < 0)
                {
                    // Check if updated (loop bug)
                    CompareRes = SoftVersion.CompareTo(VersionUpdated);
                    // Skips the walk when SoftVersion already equals the version migrated to: a
                    // migration rewrites SoftVersion to the tag, so without this check every later
                    // call would migrate again.
                    if (CompareRes != 0)
                    {
                        // Example with tags [v1.02, v1.05, v1.08], a newer latest version and
                        // SoftVersion "v1.06": v1.02 and v1.05 compare lower, v1.08 higher, so the
                        // data migrates to v1.05 and SoftVersion becomes "v1.05". A version equal
                        // to a tag uses that tag; one above every tag uses the last tag.
                        for (int i = 0; i < listVersionVariableFile.Count; i++)
                        {
                            Trace.WriteLine("listVersionVariableFile[i]=" + listVersionVariableFile[i]);
                            CompareRes = SoftVersion.CompareTo(listVersionVariableFile[i]);

                            //iSoftVersion is lower than listVersionVariable[i]
                            //Update to listVersionVariable[i-1]
                            if (CompareRes < 0)
                            {
                                // A SoftVersion below the first tag leaves the data and the
                                // version untouched.
                                if (i == 0)
                                {
                                    //Too old version, compatibility unknown
                                    return;
                                }

                                VersionUpdated = listVersionVariableFile[i - 1];
                                
                                this._data.UpdateVersioning(VersionUpdated);
                                this.SoftVersion = VersionUpdated;
                                Trace.WriteLine("UpdateVersioning=" + VersionUpdated);
                                break;
                            }
                            else if (CompareRes == 0)
                            {
                                //iSoftVersion == listVersionVariable[i]
                                VersionUpdated = listVersionVariableFile[i];
                                
                                this._data.UpdateVersioning(VersionUpdated);
                                this.SoftVersion = VersionUpdated;
                                Trace.WriteLine("UpdateVersioning=" + VersionUpdated);
                                break;
                            }
                            else if (i == (listVersionVariableFile.Count - 1))
                            {
                                //Last loop without updateversioning
                                //show last loop results
                                VersionUpdated = listVersionVariableFile[listVersionVariableFile.Count - 1];

                                this._data.UpdateVersioning(VersionUpdated);
                                this.SoftVersion = VersionUpdated;
                                Trace.WriteLine("Last Loop: UpdateVersioning=" + VersionUpdated);
                                break;
                            }
                        }
                    }
                    else
                    {
                        this.SoftVersion = VersionUpdated;
                    }
                    
                }
                else
                {
                    // SoftVersion is at or above the latest version but the data was migrated
                    // earlier: the data is updated with an empty tag and SoftVersion takes
                    // LastGensysVersion, while VersionUpdated keeps its old value.
                    if (VersionUpdated != null)
                    {
                        // we have a negative value in the file
                        this._data.UpdateVersioning("");
                        this.SoftVersion = this._data.LastGensysVersion;
                        Trace.WriteLine("UpdateVersioning LastGensysVersion=" + VersionUpdated);
                    }
                }
        }
        
        ///////////////////////////////////////////////////
        //fonctions connexion
        ///////////////////////////////////////////////////

        private void InitTimerGroupeMarche()
        {
            // The handler is attached once here; enabling and disabling the timer later never adds
            // another handler.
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

        // Handle timer event
        private void OnTimedEvent(System.Object source, ElapsedEventArgs e)
        {
            // A dropped protocol connection is handled on the next tick: everything is closed and
            // the error shown, and CloseConnection also stops this timer.
            if (_protocol.ConnectedStatus == false)
            {
                CloseConnection();
                this.SetStatusErr(Lang["Connection is lost!"].Value);
                return;
            }

            // Such a tick returns before the counter is advanced.
            if (_protocol.RetryConnectionInProgress == true)
            {
                //if socket retry in progress : avoid automatic change of ConnectedStatus in scan thread
                return;
            }

            // Periodical read bitfield engine state
            if (WriteModbusRightsCounter == 50)
            {
                //On a new connexion, rewrite modbus rights
                WriteCREConfigModbusRights();
                // 50 counted ticks, about 100 seconds at 2000 ms, separate two rights writes;
                // counting then restarts from 0.
                WriteModbusRightsCounter = 0;
            }
            
            // DownloadDataScadaOne returns early if another request holds the DeviceProcess state,
            // and MAJEngineRunning then works from the value already in data.
            DownloadDataScadaOne(new List<string> { "D1_SYSTEM_INFO_BITFIELD"});
            System.Threading.Thread.Sleep(100);
            MAJEngineRunning();
            
            WriteModbusRightsCounter++;
        }


        /// <summary>
        /// Same read as the polling tick but without the connection checks; DownloadData workers
        /// call it after releasing the device so EngineRunning is current when polling resumes.
        /// </summary>
        private void ReadAndMAJEngineRunning()
        {
            // Periodical read bitfield engine state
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
            // Bit mask 0x0010 of D1_SYSTEM_INFO_BITFIELD drives EngineRunning: 0x0013 gives true,
            // 0x0003 gives false. The property is assigned on every call, so its setter refreshes
            // commands and the warning each time.
            int iRegister = Convert.ToInt16(_data["D1_SYSTEM_INFO_BITFIELD"].Value);
            if ((iRegister & 0x0010) == 0x0010)
            {
                this.EngineRunning = true;
            }
            else
            {
                this.EngineRunning = false;
            }

        }


        // Conncet to device using host and port config
        internal void ConnectDevice(string host, string pwd)
        {
            //don't allow the same connection if the device is already connected to the software
            if (LProtocolGensysCompact.isCurrentHostConnected(host))
            {
                // The check is static on the protocol class, so it covers hosts connected by any
                // device instance.
                this.SetStatusErr(Lang["This device is already connected to the software"].Value);
                return;
            }

            // Ensure only one connection is trying to connect at anytime.
            if( this._ConnectionInProgress)
            {
                Trace.WriteLine("_ConnectionInProgress: utilité ??? depuis que l'on grise les boutons !");
                return;
            }


            //Init connection state
            this.SetStatus(Lang["Connecting"].Value + "...");
            this.ConnState = false;
            // Resetting Level to -1 first clears all access flags before the new login sets them.
            this.Level = -1;

            //Force upper case on modbustcp host
            _config.RemoteName = host.ToUpper();
            this.Config.Password = pwd;

            //Check modbustcp port
            UInt16 port;
            // Ports must parse after trimming as 0 to 65535: "502 " passes, while "70000" or "abc"
            // stop the connect before any socket is opened.
            if (!(UInt16.TryParse(this._config.Port.Trim(), out port)))
            {
                this.SetStatusErr(Lang["Connect failed"].Value + ":" + Lang["Modbus/TCP Port invalid"].Value);
                StopTestTimer();
                return;
            }
            
            //Check http port
            UInt16 http_port;
            if (!(UInt16.TryParse(this._config.HTTPPort.Trim(), out http_port)))
            {
                this.SetStatusErr(Lang["Connect failed"].Value + ":" + Lang["HTTP Port invalid"].Value);
                StopTestTimer();
                return;
            }

            _config.RemotePort = port;
            _config.RemoteHTTPPort = http_port;
            
            // Dispatcher.Invoke runs the whole connect and login synchronously on the UI thread,
            // so the login message boxes and the external updater run there and the caller waits
            // for them; _ConnectionInProgress makes a second Connection command do nothing
            // meanwhile.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this._ConnectionInProgress = true;
                // Opens the Modbus/TCP connection on RemotePort; the HTTP side only gets its
                // endpoint set afterwards.
                if ((this._protocol.OpenConnectToDevice(this._config.RemoteName, this._config.RemotePort)) == true)
                {
                    //Set the Http remote port
                    _protocol._ether.Info.RemoteName = this._config.RemoteName;
                    // HTTP requests go to the same host name on RemoteHTTPPort.
                    _protocol._ether.Info.RemotePort = this._config.RemoteHTTPPort;

                    //Try to login with password
                    if (!Authentification())
                    {
                        //Close connection if authentification failed
                        CloseConnection();
                    }
                }
                else
                {
                    this.CloseConnection();
                    this.SetStatusErr(Lang["Connect failed"].Value);
                }

                // Cleared on both the success and failure paths, after which the test timer is
                // started.
                this._ConnectionInProgress = false;
                StartTestTimer();

            }), null);
        }

        //Disconnect Device
        internal void DisconnectDevice(string host)
        {
            StopTestTimer();
            CloseConnection();
            //CloseConnection will set ColorStatus in black, SetStatus need to be call after otherwise the label won't be red
            this.SetStatus(Lang["Disconnect"].Value);
        }

        //Send password cre= to get level
        public bool Authentification()
        {
            //Wait before sending http requests
            System.Threading.Thread.Sleep(50);

            //Authentificate with Password
            if (!(this.SendPasswordToDevice()))
            {
                // No reply at all means a wrong password or a communication error; ConnectDevice
                // then closes the connection.
                return false;
            }

            //Wait before sending http requests
            System.Threading.Thread.Sleep(50);
            
            //If user is not authentified, don't get ProductInfo
            if (this.Level != -1)
            {
                // Level is still -1 when the reply was not an OK_ code; SendPasswordToDevice has
                // then already closed the connection and AfterAuthentification matches no branch.
                // Level 99 skips the rights write and product read because the module answers as a
                // suspended update.
                if(Level != 99)
                {
                    // A failed rights write aborts the login with its own message, and
                    // ConnectDevice closes the connection.
                    if(!this.WriteCREConfigModbusRights())
                    {
                        this.SetStatusErr(Lang["Connect failed"].Value + " (Error Modbus Rights)");
                        return false;
                    }

                    // Product info can reject the login for a wrong product range, an unsupported
                    // version or a declined product switch.
                    if(!this.GetProductInfo())
                    {
                        return false;
                    }
                }

                //Login
                this.ConnState = true;

                //UpdateVersion informations in View
                UpdateVersioning();
                // ConnState was set just above, after the checks passed or directly for Level 99;
                // the version just read may have migrated the data before the views are refreshed.
                this._appearance.Refresh();

                //Add host to RecentHost if connection was successful
                _setting.AddRecentHost(this._config.RemoteName);
            }

            //Continue after Authentification
            if (!(this.AfterAuthentification()))
            {
                return false;
            }

            return true;
        }

        private bool AfterAuthentification()
        {
            // Stays 0 unless the external updater runs, so the prompts below follow a normal
            // login.
            int exitCode = 0;

            //Fallback in CRE2Updater if exe fail
            if (!this.EngineRunning && this.DoUpdate)
            {
                // The updater runs only for Level 1 or 2 with the engine stopped and DoUpdate set;
                // its process exit code becomes exitCode.
                if (this.Level == 1 || this.Level == 2)
                {
                    exitCode = ExecuteUpdater();
                }
            }

            // A non-zero exit code skips every prompt and the polling start, but the method still
            // reports success.
            if (exitCode == 0)
            {
                if (this.Level == 99)
                {
                    //Module is in cupdateCRE2, no configuration has been loaded, ask for user action
                    
                    MessageBoxResult res = LUtil.ShowMsgWar(Lang["Firmware update suspended"].Value, Lang["Would you resume the firmware update to unlock the product ?"].Value);
                    // OK queues the firmware file dialog on the UI thread; any other answer
                    // returns false and the caller closes the connection.
                    if (res == MessageBoxResult.OK)
                    {
                        //Wait before sending http requests
                        System.Threading.Thread.Sleep(50);
                        
                        this.ConfigAndLaunchFileDialog(LFileDialogType.OPEN_UPDATE_FILE, null);
                    }
                    else
                    {
                        //Close connection with cupdateCRE2 (avoid block), next reconnection will resume update
                        return false;
                    }

                }
                else if (this.Level >= 1)
                {
                    // Levels 1 and 2: with the engine stopped the user is offered a full download,
                    // otherwise polling starts after the running notice. The download worker
                    // restarts polling itself when it ends.
                    if (!EngineRunning)
                    {
                        MessageBoxResult resquestdownload = LUtil.ShowMsgQue(Lang["Download"].Value, Lang["Do you want to download configuration from device?"].Value);
                        if (resquestdownload == MessageBoxResult.Yes)
                        {
                            //Wait before sending http requests
                            System.Threading.Thread.Sleep(50);
                            // Queues the download and its progress window on the UI thread instead
                            // of reading now.
                            this.DownloadAllConfig();
                        }
                        else
                        {
                            this.MarcheTimerGroupeMarche();
                        }
                    }
                    else
                    {
                        LUtil.ShowMsgOK(Lang["Engine is running"].Value, Lang["Only read-only Scada display values and Upload Current Page are allowed while engine is running"].Value);
                        this.MarcheTimerGroupeMarche();
                    }
                }
                else if (this.Level == 0)
                {
                    // Level 0 only polls; no download is offered.
                    this.MarcheTimerGroupeMarche();
                }
            }
            else
            {
                //Update failed, error has been displayed by updater, soft close after 2sec
            }

            return true;
        }
        
        private bool GetProductInfo()
        {
            // All nine registers are read in one SCADA_ONE request, then the engine bit, serial
            // number and version are decoded from them.
            List<string> SystemInfo = new List<string> { "D1_SYSTEM_INFO_BITFIELD",
                                                             "D1_GAMME_PRODUIT",
                                                             "D1_SERIAL_NUMBER1",
                                                             "D1_SERIAL_NUMBER2",
                                                             "D1_SERIAL_NUMBER3",
                                                             "D1_VERSION_1", "D1_VERSION_2", "D1_VERSION_3", "D1_VERSION_4" };

            this.DownloadDataScadaOne(SystemInfo);
            this.MAJEngineRunning();
            
            this.GetSerialNumber();
            this.GetSoftVersion();

            //Check range compatibility
            int ProductRange = Convert.ToInt32(_data["D1_GAMME_PRODUIT"].Value);
            // Range 0 is Prime and 1 is Mains; anything above 1 rejects the login.
            if (ProductRange > 1)
            {
                SetStatusErr(Lang["Connect failed. Wrong product range!"].Value);
                return false;
            }

            //Check version compatibility
            if (!(this.IsVersionCompatible()))
            {
                SetStatusErr(Lang["Connect failed. Version not supported!"].Value);
                return false;
            }

            switch (ProductRange)
            {
                case 0:
                    // Range 0 while Prime is not selected: accepting the switch changes the flags,
                    // rebuilds the variable collection for the product, re-points import/export
                    // and protocol, and rebuilds the open pages; refusing aborts the login.
                    if (!(IsPrime))
                    {
                        MessageBoxResult resquestdownload = LUtil.ShowMsgQue(Lang["Warning"].Value, Lang["Selected/Connected product discrepancy"].Value +"\n" + Lang["Do you want to switch to the right configuration ?"].Value);
                        if (resquestdownload == MessageBoxResult.Yes)
                        {
                            //chançrement du type de produit en ram
                            this.ChangeProductTypeVar(ProductRange);
                            //chançrement du type de produit dans la collection de variable en ram
                            this._data.ChangeDataListToRightProduct(ProductRange);
                            //reset les references
                            this._importExport.myDevice = this;
                            // Both components get their references assigned again after the
                            // collection change, so they work with the switched data.
                            this._protocol.DeviceData = this._data;
                            if (!this.IsPrime)
                                _data.UpdateDisplayForProduct(_dataLang);
                            // Rebuilds the current page of each workspace so no view stays bound
                            // to the variables of the other product.
                            RefreshCurrentPage();
                            this._appearance.Refresh();
                        }
                        else
                        {
                            MessageBox.Show(Lang["Selected product doesn't match remote product : connection is aborted"].Value);
                            return false;
                        }
                    }
                    break;
                case 1:
                    // Same switch for range 1 when Mains is not selected.
                    if (!(IsMains))
                    {
                        MessageBoxResult resquestdownload = LUtil.ShowMsgQue(Lang["Warning"].Value, Lang["Selected/Connected product discrepancy"].Value + "\n" + Lang["Do you want to switch to the right configuration ?"].Value);
                        if (resquestdownload == MessageBoxResult.Yes)
                        {
                            //chançrement du type de produit en ram
                            this.ChangeProductTypeVar(ProductRange);
                            //chançrement du type de produit dans la collection de variable en ram
                            this._data.ChangeDataListToRightProduct(ProductRange);
                            //reset les references
                            this._importExport.myDevice = this;
                            this._protocol.DeviceData = this._data;
                            if (!this.IsPrime)
                                _data.UpdateDisplayForProduct(_dataLang);
                            RefreshCurrentPage();
                            this._appearance.Refresh();
                        }
                        else
                        {
                            MessageBox.Show(Lang["Selected product doesn't match remote product : connection is aborted"].Value);
                            return false;
                        }
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        public void RefreshCurrentPage()
        {
            // For each of the config, SCADA and system workspaces the page at CurPath is rebuilt
            // through GetViewInstance; a workspace with no path is skipped, and the first
            // exception stops the remaining ones.
            DeviceVM ws = this._appearance.MainWorkspace as DeviceVM;
            List<LWorkspace> l1 = new List<LWorkspace>() { ws.DeviceConfig, ws.DeviceScada, ws.DeviceSystem };

            foreach (LWorkspace wsd in l1)
            {
                DeviceNavBaseVM nav = wsd as DeviceNavBaseVM;
                if (nav.CurPath != null)
                {
                    LViewAS view = this.GetViewInstance(nav.CurPath);
                    if (view != null)
                    {
                        try
                        {
                            nav.CurPage = new Page()
                            {
                                Title = view.Title,
                                Content = view
                            };
                        }
                        catch (Exception)
                        {
                            return;
                        }
                    }
                }
            }
        }
        
        private bool SendPasswordToDevice()
        {
            // The request body is "cre=" followed by the configured password; the reply string
            // carries the granted level.
            string StrConfig = "cre=";
            StrConfig += this.Config.Password;

            object[] o = new object[1];
            o[0] = StrConfig;

            // The DeviceProcess state is Upload for the call and back to Free afterwards, whatever
            // the result.
            _gensysProcess = DeviceProcess.Upload;
            string s = _protocol.UploadToDevice(LCommType.PASSWORD, o) as string;
            _gensysProcess = DeviceProcess.Free;

            if (s == null)
            {
                //Wrong password or device communication error
                return false;
            }
            
            // OK_0 to OK_2 map to those levels, OK_3 to level 2 with "(R&D)" in the status, and
            // OK_99 to level 99; any other reply closes the connection, which resets Level to -1,
            // yet still returns true so the login finishes without reading product info.
            switch (s)
            {
                case "OK_0":
                    this.Level = 0;
                    LevelAdvanced = false;
                    this.SetStatusSuc(Lang["Connect succeeded"].Value + ". " + Lang["Level password"].Value + " " + Level);
                    break;
                case "OK_1":
                    this.Level = 1;
                    LevelAdvanced = false;
                    this.SetStatusSuc(Lang["Connect succeeded"].Value + ". " + Lang["Level password"].Value + " " + Level);
                    break;
                case "OK_2":
                    this.Level = 2;
                    LevelAdvanced = true;
                    this.SetStatusSuc(Lang["Connect succeeded"].Value + ". " + Lang["Level password"].Value + " " + Level);
                    break;
                case "OK_3": //R&D level has the same access rights that level 2.
                    this.Level = 2;
                    LevelAdvanced = true;
                    this.SetStatusSuc(Lang["Connect succeeded"].Value + ". " + Lang["Level password"].Value + " " + Level + " (R&D)");
                    break;
                case "OK_99":
                    this.Level = 99;
                    LevelAdvanced = false;
                    this.SetStatusSuc(Lang["Connect succeeded"].Value + ". " + Lang["Firmware update suspended"].Value);
                    break;
                default:
                    //Device communication error (Exception  ACKOK_INVALID_LENGTH)
                    CloseConnection();
                    this.SetStatusErr(Lang["Invalid password"].Value);
                    return true;
            }
            return true;
        }

        // Close Connection
        private void CloseConnection()
        {
            Trace.WriteLine("CloseConnection");

            // Teardown order matters: an aborted download worker never reaches its own cleanup, so
            // the flags it would reset are cleared below, and Level goes to -1 before
            // EngineRunning is set so that setter sees no password and clears the warning.
            StopTestTimer();
            if (thScan != null && thScan.IsAlive)
            {
                thScan.Abort();
                thScan = null;
            }

            // Delete connexion info
            this.Config.Password = "";
            // The stored password was just cleared, so the next Connection command sends an empty
            // password unless the UI sets it again.
            this.SetWarningStatus("");
            this.ConnState = false;
            this.ArretTimerGroupeMarche();
            this._protocol.CloseConnectToDevice();

            // Set bloc to false
            this._blocDevice = false;
            // Setting TransferInProgress false also refreshes commands and the FileTransferEnable
            // binding.
            this.TransferInProgress = false;

            // Set gensysProcess free
            this._gensysProcess = DeviceProcess.Free;

            // Reset cfg
            this.Level = -1;
            this.EngineRunning = true;
            // Restores the menu choice made offline, since the login level had overwritten
            // LevelAdvanced.
            LevelAdvanced = OfflineLevel;
        }

        public void OpenConnectionModbusOnly()
        {
            // Reopens only the Modbus side; the firmware update uses this after an upload step
            // before restarting polling.
            _protocol._modbusTCP.OpenConnect();
        }

        public void CloseConnectionModbusOnly()
        {
            // Closes only the Modbus side, which the firmware update does before the binary is
            // sent over HTTP.
            _protocol.CloseConnectModbusOnly();
        }

        // Change current path of icons and menu clicks
        // !!! CANNOT SET THIS FROM HERE IN VM mode
        public bool ChangeDevicePage(LNavigation nav, ref string curPath, ref Page curPage)
        {
            // Returns true only when the path changed. An empty tag or the current path returns
            // false after selecting the item; a page whose view cannot be built still updates
            // curPath and returns true with curPage unchanged.
            if (nav == null)
                return false;

            // Get path
            string path = nav.Tag;
            // The navigation item is selected before the checks, so it is highlighted even when no
            // new page is built.
            nav.Select();

            if (path.Length == 0 || path == curPath)
            {
                return false;
            }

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
                    System.Windows.MessageBox.Show("Can not open:" + path);
                    return false;
                }
            }
            // update path
            curPath = path;

            return true;
        }



        //Récupérer toutes les variables dans la fenetre config all
        private void DownloadAllConfig()
        {
            // Goes through DownloadHTTPData so the password is sent again before the transfer.
            this.DownloadHTTPData("AllConfig");
        }

        // downlload html file
        // HTTPDataType = "AllConfig" ou "GensysFile" afin de savoir quelle action doit éffectuer le DownloadDataConfigAllManagement
        public void DownloadHTTPData(string HTTPDataType)
        {
            //Trying to send Password before download 
            if (!(this.SendPasswordBeforeTransfer()))
            {
                // The password is re-sent before every download; if that fails nothing is read.
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            //block other try to upload or download
            switch (HTTPDataType)
            {
                // AllConfig queues the full read on the UI thread, the three file kinds start an
                // HTTP worker with a modal receive window, and any other value does nothing beyond
                // the password.
                case "AllConfig":
                    this.DownloadDataConfigAllManagement();
                    break;
                case "GensysFile":
                case "LogFile":
                case "AlarmsFaults":
                    {
                        this.SetStatus(Lang["Downloading"].Value + "...");
                        // The worker marks TransferInProgress only for ALL or FILE, so an HTTP
                        // file download leaves FileTransferEnable as it was.
                        this.DownloadData(LCommType.HTTP, new List<string> { HTTPDataType });

                        // Create thread and start progress bar recv for download file https
                        ProgressBarVW prv = new ProgressBarVW(this, "RecvProgress");
                        prv.Owner = System.Windows.Application.Current.MainWindow;
                        // ShowDialog blocks here until the receive window closes; the window is
                        // then closed again explicitly.
                        prv.ShowDialog();
                        prv.Close();
                    }
                    break;
                default:
                    break;
            }
        }

        //Call global download function (all config) on ui thread
        // Test bloc ancien commentaires if (_gensysProcess == DeviceProcess.Free)
        // fonction gérant la récupération du fichier  donc quand on appui sur la touche réseau
        // ce bouton télécharge les datas dans l'appareil et les affiche
        // Ces données sont stockées dans le fichier ExportDownloadPage0.txt
        private void DownloadDataConfigAllManagement()
        {
            this.SetStatus(Lang["Downloading"].Value + "...");

            // Short pause, then the download is queued at Background priority on the UI thread and
            // this method returns at once.
            System.Threading.Thread.Sleep(100);
            System.Windows.Application app = System.Windows.Application.Current;
            if (app != null)
                app.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(DownloadProgressBar), null);      
        }

        //Call global download function (all config) on ui thread
        // Test bloc ancien commentaires if (_gensysProcess == DeviceProcess.Free)
        // fonction gérant la récupération du fichier  donc quand on appui sur la touche réseau
        // ce bouton télécharge les datas dans l'appareil et les affiche
        // Ces données sont stockées dans le fichier ExportDownloadPage0.txt
        private void DownloadAllDataFirmwareUpdate()
        {
            //Add message before download
            //Creating backup of the current module's configuration
            LLang workLang = Lang;
            // Tells the user a backup download is being made, then runs the same download as the
            // queued path but on the calling thread.
            MessageBox.Show(Application.Current.MainWindow, workLang["Creating backup of the current module's configuration."].Value, workLang["Update firmware"].Value, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            
            this.SetStatus(Lang["Downloading"].Value + "...");

            System.Threading.Thread.Sleep(100);

            //DownloadProcess du download process. il met à jour _.gensysprocess à true
            DownloadProgressBar(null);
        }

        private object DownloadProgressBar(Object str)
        {
            // Starts the worker and opens the receive window; IsDownloadFailed is read only after
            // ShowDialog returns, so the window must stay open until the worker has set it. A
            // failure is reported once and the flag reset.
            this.DownloadData(LCommType.ALL, null);
            ProgressBarVW prv = new ProgressBarVW(this, "RecvProgress");
            prv.Owner = System.Windows.Application.Current.MainWindow;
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

        // Download action
        public bool DownloadData(LCommType type, List<string> list)
        {
            // No worker starts without a live connection or while the module is a suspended
            // update; both exits and the started case return false, so results come back only
            // through the status text and IsDownloadFailed.
            if (!_protocol.ConnectedStatus || this.ConnectedStatusAfterUpdateSuspended)
            {
                return false;
            }

            //arret provisoire des blocs de com avec le device
            this.ArretTimerGroupeMarche();

            // Polling was paused just above and the worker restarts it at its end, so polling
            // reads never run alongside the transfer.
            thScan = new Thread(() =>
            {
                // Claims the device: waits inside the lock until no other worker holds
                // _blocDevice, then takes it before leaving the lock.
                lock (this._blocLock)
                {
                    // Wait scan to be free
                    while (this._blocDevice)
                        Thread.Sleep(10);

                    // bloc device
                    this._blocDevice = true;
                }

                //No upload cancel when user switch server page. Trigers an invalidrequery suggested on the UI (relais vm)
                if (type == LCommType.ALL || type == LCommType.FILE)
                    this.TransferInProgress = true;

                // Switch on type
                switch (type)
                {
                    case LCommType.ALL:
                        this.SetStatus(Lang["Downloading"].Value + "...");
                        // Full configuration and file reads need a password level; otherwise the
                        // denial is shown and nothing is read.
                        if (!this.ConnectedStatusWithPassword)
                        {
                            this.SetStatusErr(Lang["Download failed"].Value + ": " + Lang["Access denied"].Value);
                        }
                        else
                        {
                            this.DownloadDataConfigAll(list);
                        }
                        break;

                    case LCommType.HTTP:
                        if (!this.ConnectedStatusWithPassword)
                        {
                            this.SetStatusErr(Lang["Download failed"].Value + ": " + Lang["Access denied"].Value);
                        }
                        else
                        {
                            this.DownloadDataFile(list);
                        }
                        break;

                    case LCommType.SCADA_ONE:
                        this.DownloadDataScadaOne(list);
                        break;

                    case LCommType.FAULT:
                    case LCommType.ALARM:
                    case LCommType.LOG:
                        // Fault, alarm and log reads need a list with exactly one entry naming the
                        // kind; any other list does nothing.
                        if ((list != null) && (list.Count == 1))
                        {
                            this.SetStatus(Lang["Downloading"].Value + "...");
                            if (!this.ConnectedStatusWithPassword)
                            {
                                this.SetStatusErr(Lang["Download failed"].Value + ":" + Lang["Access denied"].Value);
                            }
                            else
                            {
                                this.DownloadDataFaultAlarmLog(list);
                            }
                        }
                        break;
                    case LCommType.VERSION:
                        break;
                    case LCommType.SCADA_UNIT:
                        break;
                }

                // Unbloc bloc main after get version
                this._blocDevice = false;

                //Redo engine_running test
                ReadAndMAJEngineRunning();

                //Transfer Completed
                if (type == LCommType.ALL || type == LCommType.FILE)
                    this.TransferInProgress = false;

                //redemarrage des blocs de com avec le device
                this.MarcheTimerGroupeMarche();

            });
            thScan.Start();

            return false;
        }

        //Download values for scada one pages
        private void DownloadDataScadaOne(List<string> list)
        {
            // Silently skipped without a connection, during a suspended update, or while another
            // request holds the DeviceProcess state; data keeps its old values.
            if (!_protocol.ConnectedStatus || this.ConnectedStatusAfterUpdateSuspended)
            {
                return;
            }
            List<LVariableIF> listVarToUpload = new List<LVariableIF>();

            if (_gensysProcess != DeviceProcess.Free)
            {
                return;
            }

            // Check list
            if ((list == null) || (list.Count == 0))
                return;


            // Create a variable list
            for (int i = 0; i < list.Count; i++)
            {
                // Names not present in data are dropped; each known one is sent as a fresh copy
                // holding name, number and current value, so the shared variables change only
                // through ChangeValue below.
                LVarParameter var = _data[list[i]] as LVarParameter;
                if (var != null)
                {
                    LVarParameter v = new LVarParameter();
                    v.Name = var.Name;
                    v.Num = var.Num;
                    v.Value = var.Value;
                    if (v != null)
                        listVarToUpload.Add(v);
                }
            }

            // Set process
            _gensysProcess = DeviceProcess.Download;

            // Download list to device
            List<LVariableIF> listVarDownloaded = _protocol.DownloadFromDevice(LCommType.SCADA_ONE, listVarToUpload)
                  as List<LVariableIF>;

            // Set process (a failed read frees the device too)
            _gensysProcess = DeviceProcess.Free;

            // A failed read has already freed the state above and leaves data unchanged.
            if (listVarDownloaded == null)
            {
                return;
            }

            // Set value in data
            foreach (LVariableIF v in listVarDownloaded)
            {
                LVarParameter con = _data[v.Name] as LVarParameter;
                if (con != null)
                {
                    try
                    {
                        // Each value goes through ChangeValue; an exception for one variable is
                        // swallowed so the rest are still applied.
                        con.ChangeValue(v.Value);
                    }
                    catch
                    { }
                }
            }
        }

        //Download values for scada one pages
        public void DownloadDataCurrentValues(string ParamDefine)
        {
            List<LVariableIF> list = new List<LVariableIF>();
            LVarParameter tmpVariable = new LVarParameter();

            // Fetches one named value into the matching local_ property. On a failed read some
            // names fall back to the cached data value, PNOMINAL_ACTIVE and ACTIVE_Q_NOM to 0,
            // TOT_NOM_KW and TOT_NOM_KVAR to 500, and J1939_ENGINE_MODEL to 1; unknown names
            // change nothing.
            switch (ParamDefine)
            {
                case "D1_VOLTAGE_SCHEMA":
                    list = DownloadDataValues(new List<string> { ParamDefine });
                    if ((list == null) || (list.Count == 0))
                    {
                        this.local_D1_VOLTAGE_SCHEMA = Convert.ToInt32(this.Data["D1_VOLTAGE_SCHEMA"].Value);
                        return;
                    }
                    // Only the first returned entry is used, since exactly one name was requested.
                    tmpVariable = list[0] as LVarParameter;
                    this.local_D1_VOLTAGE_SCHEMA = Convert.ToInt32(tmpVariable.Value);
                    break;

                case "D1_GEN_V_NOM":
                    list = DownloadDataValues(new List<string> { ParamDefine });
                    if ((list == null) || (list.Count == 0))
                    {
                        this.local_D1_GEN_V_NOM = Convert.ToDouble(this.Data["D1_GEN_V_NOM"].Value);
                        return;
                    }
                    tmpVariable = list[0] as LVarParameter;
                    this.local_D1_GEN_V_NOM = Convert.ToDouble(tmpVariable.Value);
                    break;

                case "D1_GEN_KW_NOM":
                    list = DownloadDataValues(new List<string> { ParamDefine });
                    if ((list == null) || (list.Count == 0))
                    {
                        this.local_D1_GEN_KW_NOM = Convert.ToDouble(this.Data["D1_GEN_KW_NOM"].Value);
                        return;
                    }
                    tmpVariable = list[0] as LVarParameter;
                    this.local_D1_GEN_KW_NOM = Convert.ToDouble(tmpVariable.Value);
                    break;

                case "D1_GEN_KVAR_NOM":
                    list = DownloadDataValues(new List<string> { ParamDefine });
                    if ((list == null) || (list.Count == 0))
                    {
                        this.local_D1_GEN_KVAR_NOM = Convert.ToDouble(this.Data["D1_GEN_KVAR_NOM"].Value);
                        return;
                    }
                    tmpVariable = list[0] as LVarParameter;
                    this.local_D1_GEN_KVAR_NOM = Convert.ToDouble(tmpVariable.Value);
                    break;

                case "D1_PNOMINAL_ACTIVE":
                    list = DownloadDataValues(new List<string> { ParamDefine });
                    if ((list == null) || (list.Count == 0))
                    {
                        this.local_D1_PNOMINAL_ACTIVE = 0;
                        return;
                    }
                    tmpVariable = list[0] as LVarParameter;
                    this.local_D1_PNOMINAL_ACTIVE = Convert.ToDouble(tmpVariable.Value);
                    break;

                case "D1_ACTIVE_Q_NOM":
                    list = DownloadDataValues(new List<string> { ParamDefine });
                    if ((list == null) || (list.Count == 0))
                    {
                        this.local_D1_ACTIVE_Q_NOM = 0;
                        return;
                    }
                    tmpVariable = list[0] as LVarParameter;
                    this.local_D1_ACTIVE_Q_NOM = Convert.ToDouble(tmpVariable.Value);
                    break;
                
                case "D1_BUS_V_NOM":
                    list = DownloadDataValues(new List<string> { ParamDefine });
                    if ((list == null) || (list.Count == 0))
                    {
                        this.local_D1_BUS_V_NOM = Convert.ToDouble(this.Data["D1_BUS_V_NOM"].Value);
                        return;
                    }
                    tmpVariable = list[0] as LVarParameter;
                    this.local_D1_BUS_V_NOM = Convert.ToDouble(tmpVariable.Value);
                    break;
                
                case "D1_TOT_NOM_KW":
                    list = DownloadDataValues(new List<string> { ParamDefine });
                    if ((list == null) || (list.Count == 0))
                    {
                        this.local_D1_TOT_NOM_KW = 500;
                        return;
                    }
                    tmpVariable = list[0] as LVarParameter;
                    this.local_D1_TOT_NOM_KW = Convert.ToDouble(tmpVariable.Value);
                    break;

                case "D1_TOT_NOM_KVAR":
                    list = DownloadDataValues(new List<string> { ParamDefine });
                    if ((list == null) || (list.Count == 0))
                    {
                        this.local_D1_TOT_NOM_KVAR = 500;
                        return;
                    }
                    tmpVariable = list[0] as LVarParameter;
                    this.local_D1_TOT_NOM_KVAR = Convert.ToDouble(tmpVariable.Value);
                    break;

                case "D1_J1939_ENGINE_MODEL":
                    list = DownloadDataValues(new List<string> { ParamDefine });
                    if ((list == null) || (list.Count == 0))
                    {
                        this.local_D1_J1939_ENGINE_MODEL = 1;
                        return;
                    }
                    tmpVariable = list[0] as LVarParameter;
                    this.local_D1_J1939_ENGINE_MODEL = Convert.ToDouble(tmpVariable.Value);
                    break;
            }

        }

        //Download values for scada one pages
        public List<LVariableIF> DownloadDataValues(List<string> list)
        {
            // Same read as DownloadDataScadaOne, but the values are returned to the caller instead
            // of being written into data; every guard failure or failed read returns null.
            if (!_protocol.ConnectedStatus || this.ConnectedStatusAfterUpdateSuspended)
            {
                return null;
            }

            List<LVariableIF> listVarToUpload = new List<LVariableIF>();

            if (_gensysProcess != DeviceProcess.Free)
            {
                return null;
            }

            // Check list
            if ((list == null) || (list.Count == 0))
                return null;


            // Create a variable list
            for (int i = 0; i < list.Count; i++)
            {
                LVarParameter var = _data[list[i]] as LVarParameter;
                if (var != null)
                {
                    LVarParameter v = new LVarParameter();
                    v.Name = var.Name;
                    v.Num = var.Num;
                    v.Value = var.Value;
                    if (v != null)
                        listVarToUpload.Add(v);
                }
            }

            // Set process
            _gensysProcess = DeviceProcess.Download;

            // Download list to device
            List<LVariableIF> listVarDownloaded = _protocol.DownloadFromDevice(LCommType.SCADA_ONE, listVarToUpload)
                  as List<LVariableIF>;

            // Set process (a failed read frees the device too)
            _gensysProcess = DeviceProcess.Free;

            if (listVarDownloaded == null)
            {
                return null;
            }

            // Entries come back in the order the protocol built them; the logger takes them by
            // position.
            return listVarDownloaded;
        }



        // Download config all via http or modbustcp
        private void DownloadDataConfigAll(List<string> list)
        {
            // If another request holds the device, the failure is only shown in the status and
            // nothing is sent.
            if (_gensysProcess != DeviceProcess.Free)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                Trace.WriteLine("DownloadDataConfigAll: _gensysProcess != DeviceProcess.Free");
                IsDownloadFailed = false;
                return;
            }

            // Set process
            _gensysProcess = DeviceProcess.Download;

            // Download list to device
            Trace.WriteLine("DownloadDataConfigAll: Before DownloadFromDevice");
            // ALL with a null list asks the protocol for the whole configuration.
            List<LVariableIF> list2 = _protocol.DownloadFromDevice(LCommType.ALL, null)
                  as List<LVariableIF>;
            Trace.WriteLine("DownloadDataConfigAll: After DownloadFromDevice");

            // Set process
            _gensysProcess = DeviceProcess.Free;

            // An empty result counts as a failed download, the same as null, and leaves data
            // untouched.
            if ((list2 == null) || (list2.Count == 0))
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                IsDownloadFailed = true;
                return;
            }
            else
            {
                IsDownloadFailed = false;
            }

            // Set value in data
            Trace.WriteLine("DownloadDataConfigAll: Parsing " + list2.Count + " VarParameters");
            for (int i = 0; i < list2.Count; i++)
            {
                LVarParameter var = list2[i] as LVarParameter;
                // Only names already present in data are updated, accuracy first, then value,
                // label and unit; names unknown to data are ignored.
                if ((var != null) && (_data[var.Name] != null))
                {
                    // variable
                    ((LVarParameter)_data[var.Name]).ChangeAccuracy(var.Accuracy);
                    this.Data[var.Name].Value = var.Value;
                    this._data[var.Name].Label = var.Label;
                    ((LVarParameter)this._data[var.Name]).UnitValue = var.UnitValue;


                }
            }
            Trace.WriteLine("DownloadDataConfigAll: Fin Parsing");

            // Bitfields, display rules, serial number and version are all recomputed from the
            // values just downloaded.
            this.ApplyParametersConnections();

            //recuperation du numero de serie
            this.GetSerialNumber();

            //récupération version logiciel
            this.GetSoftVersion();
            this.SetStatusSuc(Lang["Download succeeded"].Value);
        }

        // Download html file
        // Telecharger le fichier en fait: aller chercher sur le device et le sauvegarder dans l'espace de l'utilisateur
        private void DownloadDataFile(List<string> list)
        {
            // A busy device or an empty list fails at once; list[0] names the file kind passed on
            // to the protocol.
            if (_gensysProcess != DeviceProcess.Free)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            // Check list
            if (list == null || list.Count == 0)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            // Set process
            _gensysProcess = DeviceProcess.Download;

            // Download list to device
            string file = (string) _protocol.DownloadFromDevice(LCommType.FILE, list[0]);

            // Set process
            _gensysProcess = DeviceProcess.Free;

            // Check file
            if (String.IsNullOrEmpty(file))
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }
            else if ((file.Length == 0))
            {
                this.SetStatusSuc(Lang["Download succeeded but file is empty"].Value);    
                return;
            }

            // On success the file text travels with the save dialog request and is written by
            // SaveDownloadedFile once the user picks a path.
            this.SetStatusSuc(Lang["Download succeeded"].Value);

            // Launch Fileof define LFileDialogType
            this.ConfigAndLaunchFileDialog(LFileDialogType.SAVE_DOWNLOADED_FILE, file);
        }

        //Downlolad Fault Alarm Log
        private void DownloadDataFaultAlarmLog(List<string> list)
        {
            // list[0] selects "Alarm", "Fault" or "Log"; any other text does nothing. Each branch
            // clears its collection under that collection's lock before downloading, so a failed
            // download leaves it empty.
            if ((list == null) || (list.Count == 0))
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                return;
            }

            //Alarm
            if (list[0] == "Alarm")
            {
                // Clear old data
                using (QuantumBitDesigns.Core.TimedLock lockAlarms = this._data.Logging.Alarms.AcquireLock())
                {
                    this._data.Logging.Alarms.Clear();
                }
                // Send and receive 
                string str = _protocol.DownloadFromDevice(LCommType.ALARM, list) as string;
                if (str == null)
                {
                    this.SetStatusErr(Lang["Download failed"].Value);
                    return;
                }

                // Parsing runs outside the lock; only the adds take it.
                List<LLog> list1 = this.DeformatFaultAlarmLog(str);
                using (QuantumBitDesigns.Core.TimedLock lockAlarms = this._data.Logging.Alarms.AcquireLock())
                {
                    for (int i = 0; i < list1.Count; i++) 
                    {
                        this._data.Logging.Alarms.Add(list1[i]);
                    }
                }
                this.SetStatusSuc(Lang["Download succeeded"].Value);
            }
            //MDEC Fault
            else if (list[0] == "Fault")
            {
                // Clear old data
                using (QuantumBitDesigns.Core.TimedLock lockFaults = this._data.Logging.Faults.AcquireLock())
                {
                    this._data.Logging.Faults.Clear();
                }
                // Send and receive
                string str = _protocol.DownloadFromDevice(LCommType.FAULT, list) as string;
                if (str == null)
                {
                    this.SetStatusErr(Lang["Download failed"].Value);
                    return;
                }
                List<LLog> list1 = this.DeformatFaultAlarmLog(str);

                using (QuantumBitDesigns.Core.TimedLock lockFaults = this._data.Logging.Faults.AcquireLock())
                {
                    for (int i = 0; i < list1.Count; i++)
                    {
                        this._data.Logging.Faults.Add(list1[i]);
                    }
                }
                this.SetStatusSuc(Lang["Download succeeded"].Value);
            }
            //Log event
            else if (list[0] == "Log")
            {
                // Clear old data
                using (QuantumBitDesigns.Core.TimedLock lockLogs = this._data.Logging.Logs.AcquireLock())
                {
                    this._data.Logging.Logs.Clear();
                }
                // Send and receive
                string str = _protocol.DownloadFromDevice(LCommType.LOG, list) as string;
                if (str == null)
                {
                    this.SetStatusErr(Lang["Download failed"].Value);
                    return;
                }
                List<LLog> list1 = this.DeformatFaultAlarmLog(str);

                using (QuantumBitDesigns.Core.TimedLock lockLogs = this._data.Logging.Logs.AcquireLock())
                {
                    for (int i = 0; i < list1.Count; i++)
                    {
                        this._data.Logging.Logs.Add(list1[i]);
                    }
                }
                this.SetStatusSuc(Lang["Download succeeded"].Value);
            }
        }

        public List<LLog> DeformatFaultAlarmLog(string StrData)
        {
            String SubsStrData = null;
            // Null input gives null and an empty string gives an empty list; records are read in
            // order, 20 characters each.
            if (StrData == null)
            {
                return null;
            }

            var l = new List<LLog>();
            //cut fault buffer into small fault subbuffer size 1024/20=51 faults/20bytes per fault
            for (int index = 0; index < StrData.Length; index += 20)
            {
                // Layout of each record: characters 0 to 5 become the date as three pairs joined
                // by '/', 6 to 11 the time as three pairs joined by ':', 12 one digit shown as
                // tenths followed by "00", 13 to 17 the variable number, 18 the state and 19 the
                // level marker.
                SubsStrData = StrData.Substring(index, 20);
                Trace.WriteLine(SubsStrData);

                //Generate a new fault based on the buffer    Format of faults list: MMJJAAHHMMSS + sss + IIIII + v + r
                LLog log = new LLog();
                log.Date = SubsStrData.Substring(0, 2) + "/" + SubsStrData.Substring(2, 2) + "/" + SubsStrData.Substring(4, 2);
                log.Time = SubsStrData.Substring(6, 2) + ":" + SubsStrData.Substring(8, 2) + ":" + SubsStrData.Substring(10, 2) + "." + SubsStrData.Substring(12, 1) + "00";

                // The five digits are parsed as a number before the lookup, so "01234" is looked
                // up as "1234".
                int iLogNum = Convert.ToInt16(SubsStrData.Substring(13, 5));
                LVarParameter var = GetVarByNum(Convert.ToString(iLogNum)) as LVarParameter;

                // Any non-zero state digit means On, 0 means Off.
                if (Convert.ToInt16(SubsStrData.Substring(18, 1)) != 0)
                {
                    log.State = "On";
                }
                else
                {
                    log.State = "Off";
                }

                // A number with no matching variable shows Unknown in both columns; otherwise a
                // last digit of 1 adds " (Level 2)" to the label.
                if (var == null)
                {
                    log.Variable = Lang["Unknown"].Value;
                    log.Label = Lang["Unknown"].Value;
                }
                else
                {
                    log.Variable = var.Num;
                    if (Convert.ToInt16(SubsStrData.Substring(19, 1)) == 1)
                    {
                        log.Label = var.Label + " (Level 2)";
                    }
                    else
                    {
                        log.Label = var.Label;
                    }
                }

                l.Add(log);
            }
            return l;
        }

        // Set device to factory settings
        public void ResetFactorySettings()
        {
            // Up to two attempts: write 1 to D1_RESET_FACTORY, wait 50 ms, read it back; a
            // read-back of 0 counts as success. The write goes straight through WriteDataConfig on
            // the calling thread, not through an upload worker.
            int i;
            for (i = 0; i < 2; i++)
            {
                Data["D1_RESET_FACTORY"].Value = 1;
                WriteDataConfig(new List<string> { "D1_RESET_FACTORY" });
                System.Threading.Thread.Sleep(50);
                DownloadDataScadaOne(new List<string> { "D1_RESET_FACTORY" });

                if (Convert.ToInt16(Data["D1_RESET_FACTORY"].Value) == 0)
                {
                    this.SetStatusSuc("Reset factory settings succeeded");
                    break;
                }
            }

            // i reaches 2 only if neither attempt broke out of the loop.
            if (i == 2)
            {
                this.SetStatusSuc("Reset failed");
            }
            else
            {
                MessageBoxResult wd = MessageBox.Show(Application.Current.MainWindow, Lang["Would you like to download product settings ?"].Value, Lang["Reset software settings"].Value, System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Asterisk);
                if (wd == MessageBoxResult.OK)
                {
                    // After a successful reset the user may reload the device's settings into
                    // data.
                    this.DownloadDataConfigAllManagement();
                }
            }

        }

        // Upload action
        //type:CFG,HTTP,SOFTWARE,FILE
        //obj: 
        // CFG: null
        // HTTP: strings to configure the request and file to upload
        // VERSION: null
        // FILE: file name
        // LOGO: file name
        public bool UploadData(LCommType type, object obj)
        {
            // Without a connection nothing happens. PASSWORD and UPDATE skip the level check, so a
            // Level 99 session can only send those two; every other type needs Level 1 to 4.
            if (!_protocol.ConnectedStatus)
            {
                return false;
            }

            //block other try to upload or download
            if (type != LCommType.FILE && type != LCommType.PASSWORD && type != LCommType.UPDATE)
            {
                // FILE, PASSWORD and UPDATE callers show their own status, so only the other types
                // set "Uploading..." here.
                this.SetStatus(Lang["Uploading"].Value + "...");
            }

            if (type != LCommType.PASSWORD && type != LCommType.UPDATE)
            {
                if (this.Level < 1 || this.Level > 4)
                {
                    this.SetStatusErr(Lang["Upload failed"].Value + ":" + Lang["Access denied"].Value);
                    return false;
                }
            }

            //arret provisoire des blocs de com avec le device
            this.ArretTimerGroupeMarche();

            // Same claiming scheme as the download worker; polling was paused just above and is
            // restarted at the end except after UPDATE.
            Thread uploadThread = new Thread(() =>
            {
                lock (this._blocLock)
                {
                    // Wait scan to be free
                    while (this._blocDevice)
                        Thread.Sleep(10);

                    // bloc device
                    this._blocDevice = true;
                }

                //No upload cancel when user switch server page. Trigers an invalidrequery suggested on the UI (relais vm)
                if (type == LCommType.FILE || type == LCommType.WRITECONFIG)
                    this.TransferInProgress = true;

                // Switch on type
                if (type == LCommType.WRITECONFIG)
                {
                    WriteDataConfig(obj as List<string>);
                }
                else if (type == LCommType.WRITEPASSWORD)
                {
                    // A password change first re-sends the current password, pauses 100 ms, then
                    // writes the new one.
                    if (!this.SendPasswordBeforeTransfer())
                    {
                        this.SetStatusErr(Lang["Password modification failed"].Value);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                        WriteDataPassword(obj as List<string>);
                    }
                }
                else if(type == LCommType.FILE || type == LCommType.LOGO)
                {
                    // Configuration files and logos share UploadDataFile, which passes the type on
                    // to the protocol.
                    UploadDataFile(obj as string, type);
                }
                else if (type == DravoVio.Device.GensysCompactV1.Define.LCommType.UPDATE)
                {
                    // Firmware parts go through UpdateDataFile, which always sends them as FILE.
                    UpdateDataFile(obj as string);
                }
                

                // Unbloc bloc main
                this._blocDevice = false;

                //Transfer Completed
                if (type == LCommType.FILE || type == LCommType.WRITECONFIG)
                    this.TransferInProgress = false;
                
                //redemarrage des blocs de com avec le device
                if (type != LCommType.UPDATE)
                {
                    // UPDATE transfers leave polling stopped; UpdateProgressBar restarts it when
                    // the whole sequence ends or fails outside Level 99.
                    this.MarcheTimerGroupeMarche();
                }

            });
            // Stored before Start so UpdateProgressBar can join the exact thread this call
            // created.
            this._uploadThread = uploadThread;
            uploadThread.Start();

            return false;
        }

        //Upload custum config file (or logo) via http, called by the upload all or upload page button
        private void UploadDataFile(string path, LCommType type)
        {
            // The result is reported only through IsUploadFailed: true when the protocol returned
            // null, false otherwise, and also false when the device was busy or the path null.
            Trace.WriteLine("");
            Trace.WriteLine("UploadDataFile");

            // Check process
            if (_gensysProcess != DeviceProcess.Free)
            {
                IsUploadFailed = false;
                Trace.WriteLine("UploadDataFile: if (_gensysProcess != DeviceProcess.Free)");
                return;
            }

            // Set process
            _gensysProcess = DeviceProcess.Upload;

            // Check obj filename
            if (path == null)
            {
                _gensysProcess = DeviceProcess.Free;
                IsUploadFailed = false;
                Trace.WriteLine("UploadDataFile: if (path == null)");
                return;
            }

            // Prepare send data
            object[] o = new object[1];
            o[0] = path;

            // Upload via ethernet (http)
            Trace.WriteLine("UploadDataFile: UploadToDevice");
            // The path goes as the single element of the argument array; the reply is only tested
            // for null.
            string s = (string)_protocol.UploadToDevice(type, o);
            Trace.WriteLine("UploadDataFile: UploadToDevice DONE");
            
            // Set process
            _gensysProcess = DeviceProcess.Free;

            // Check result of send
            if (s == null)
            {
                Trace.WriteLine("UploadDataFile: if (s == null)");
                IsUploadFailed = true;
                return;
            }
            else
            {
                Trace.WriteLine("UploadDataFile: s != null");
                IsUploadFailed = false;
            }
        }

        //Upload zip file via http, called by the upload firmware buttons
        private void UpdateDataFile(string path)
        {
            // Same flow as UploadDataFile, but every part is sent with the FILE type whatever its
            // extension.
            Trace.WriteLine("");
            Trace.WriteLine("UpdateDataFile");

            // Check process
            if (_gensysProcess != DeviceProcess.Free)
            {
                IsUploadFailed = false;
                Trace.WriteLine("UpdateDataFile: if (_gensysProcess != DeviceProcess.Free)");
                return;
            }

            // Set process
            _gensysProcess = DeviceProcess.Upload;

            // Check obj filename
            if (path == null)
            {
                _gensysProcess = DeviceProcess.Free;
                IsUploadFailed = false;
                Trace.WriteLine("UpdateDataFile: if (path == null)");
                return;
            }

            // Prepare send data
            object[] o = new object[1];
            o[0] = path;

            // Upload via ethernet (http)
            Trace.WriteLine("UpdateDataFile: UploadToDevice #1");
            string s = (string)_protocol.UploadToDevice(LCommType.FILE, o);
            Trace.WriteLine("UpdateDataFile: UploadToDevice #1 DONE");
            

            // Set process
            _gensysProcess = DeviceProcess.Free;

            // Check result of send
            if (s == null)
            {
                Trace.WriteLine("UpdateDataFile: if (s == null)");
                IsUploadFailed = true;
                return;
            }
            else
            {
                Trace.WriteLine("UpdateDataFile: s != null");
                IsUploadFailed = false;
            }
        }

        //Remove Variable From List of variable to send
        private List<string> RemoveMissingVariableFromList(List<string> VarList)
        {
            // Names whose variable is flagged DoNotSend are collected first and removed
            // afterwards, since the list cannot change while foreach walks it; the same list
            // object is returned.
            LVarParameter VarToRemove;
            List<string> toRemove = new List<string>();
            foreach (string str in VarList)
            {
                VarToRemove = new LVarParameter();
                VarToRemove = this._data[str] as LVarParameter;
                if (VarToRemove.DoNotSend)
                {  // do not sent if the var don't belong to the right product type
                    toRemove.Add(str);
                }
            }

            VarList.RemoveAll(x => toRemove.Contains(x));
            return VarList;
        }
        
        //Get variables of the current page
        private List<string> GetPageVars(string view)
        {
            // get prop of device data : same init as the protocol.modbus  car datagensys
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            // Asks the page's view type for its variable names: a static DeleteVarsFromList(Data)
            // when the type has a PageVars property, else that property's static value, else a
            // static PageVars(this) method; with none of these the result is an empty list.
            Type type = asm.GetType(NAMESPACE + ".View." + view + "VW");

            //recuperation donnée par la reflection
            if (type != null)
            {
                // create  property info, and remember it had PageVars property yes or not
                PropertyInfo propInfo = type.GetProperty("PageVars");

                if (propInfo != null)
                {
                    // is property available, look up for methode DeleteVarsFromList
                    MethodInfo methodInfo = type.GetMethod("DeleteVarsFromList", BindingFlags.Static | BindingFlags.Public);

                    if (methodInfo != null)
                    {
                        // Call the get listpagevars//////////
                        return methodInfo.Invoke(null, new object[] { Data }) as List<string>; ;
                    }

                    // property exists, but no methode found
                    return (List<string>)propInfo.GetValue(null, null);
                }

                // property not available, look up for methode.PageVars()
                MethodInfo typeMethodInfo = type.GetMethod("PageVars", BindingFlags.Static | BindingFlags.Public);

                if (typeMethodInfo != null)
                {
                    //retour dans le formetage des données du protocole sur le PageVars de modbus, il sera converti en variable objet avant envoi et injection sur le réseau
                    return typeMethodInfo.Invoke(null, new object[] { this }) as List<string>;
                }
            }
            return new List<string>();
        }

        //Upload current page config data 
        private void UploadPageConfig(string page)
        {
            // With page null the page comes from the active workspace: configuration pages except
            // SearchWindow, system pages, and among SCADA pages only InfoDisplay1; anything else
            // is refused with a status message.
            if (page == null)
            {
                // get current tab name workspace
                DeviceVM ws = this._appearance.MainWorkspace as DeviceVM;
                if (ws == null)
                {
                    this.SetStatusErr(Lang["Upload failed"].Value);
                    return;
                }

                if (ws.CurWorkspace == ws.DeviceConfig)
                {
                    page = ws.DeviceConfig.CurPath;
                    if (page == "SearchWindow")
                    {
                        this.SetStatusErr(Lang["Please, use the Upload button on the current page"].Value);
                        return;
                    }
                }
                else if (ws.CurWorkspace == ws.DeviceSystem)
                {
                    page = ws.DeviceSystem.CurPath;

                    // ScreenSaver pages centre the two editable texts before their variables are
                    // sent.
                    if (page == "ScreenSaver")
                    {
                        this.CenterTextsModifiables();
                    }
                }
                else if (ws.CurWorkspace == ws.DeviceScada)
                {
                    page = ws.DeviceScada.CurPath;
                    //Ync Page is a dialog on the cre2 we can't upload values easily with our implementation
                    // Excluded here for sent preso
                    if (page != "InfoDisplay1") 
                    {
                        this.SetStatusErr(Lang["No upload possible for SCADA page"].Value);
                        return;
                    }
                }
                else
                {
                    this.SetStatusErr(Lang["No upload possible for this page"].Value);
                    return;
                }
            }

            //Filter PageVars to avoid send non declared variable in HTTP packet
            List<string> PageVars = GetPageVars(page);
            // Removes variables that do not belong to the current product before anything is sent.
            PageVars = RemoveMissingVariableFromList(PageVars);

            if (PageVars != null && PageVars.Count > 0)
            {
                // The three Modbus configuration pages are written between D1_MODBUS_READ_OR_WRITE
                // set to 1 and back to 0. Each UploadData starts its own worker that reads the
                // data values when it runs; the 100 ms pauses give each worker time to claim the
                // device before the next starts.
                if (page == "ModbusVarConfig0_99" || page == "ModbusVarConfig100_199" || page == "ModbusVarConfig200_299" )
                {
                    Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
                    UploadData(LCommType.WRITECONFIG, new List<string> { "D1_MODBUS_READ_OR_WRITE"});
                    System.Threading.Thread.Sleep(100);
                    UploadData(LCommType.WRITECONFIG, PageVars);
                    System.Threading.Thread.Sleep(100);
                    Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
                    UploadData(LCommType.WRITECONFIG, new List<string> { "D1_MODBUS_READ_OR_WRITE" });
                }
                else if (page == "CANOpen")
                {
                    // CANOpen sends D1_SAVE_CONFIG as 1 before the page; afterwards the value is
                    // set back to 0 in local data only, with no further write.
                    Data["D1_SAVE_CONFIG"].Value = 1;
                    UploadData(LCommType.WRITECONFIG, new List<string> { "D1_SAVE_CONFIG" });
                    System.Threading.Thread.Sleep(100);
                    UploadData(LCommType.WRITECONFIG, PageVars);
                    System.Threading.Thread.Sleep(100);
                    Data["D1_SAVE_CONFIG"].Value = 0;
                }
                else //By default send the page vars
                {
                    if (PageVars.Count != 0)
                    {
                        UploadData(LCommType.WRITECONFIG, PageVars);
                    }
                }
            }
            else
            {
                this.SetStatusErr(Lang["No upload possible for this page"].Value);
            }
        }

        // Upload all config
        //first check if a txt file exists into the My Documents/CREConfig repository, if there is no file : create one, then upload
        private void UploadAllConfig()
        {
            // Creates the configuration folder if needed, saves the whole configuration to
            // LastUpload.txt there, then uploads that file; a failed save stops before any upload.
            if (!System.IO.Directory.Exists(DravoVio.Device.GensysCompactV1.Define.Strings.MyDocumentsELNETIAConfigPath))
            {
                System.IO.Directory.CreateDirectory(DravoVio.Device.GensysCompactV1.Define.Strings.MyDocumentsELNETIAConfigPath);
            }

            string LastUploadFilePath = System.IO.Path.Combine(DravoVio.Device.GensysCompactV1.Define.Strings.MyDocumentsELNETIAConfigPath, "LastUpload.txt");
            //First save a backup of the current config
            if (!(this.SaveTextFile(LastUploadFilePath, true)))
            {
                return;
            }
            //Then upload the last backup, error will be detected on Upload and handled there, status and color label
            this.UploadHTTPData(LCommType.FILE, LastUploadFilePath);
        }

        // Upload all config
        public void UploadHTTPData(LCommType type, string PathFinal)
        {
            // An empty path is treated as a cancelled dialog and a missing file is ignored, both
            // without a status message.
            if (String.IsNullOrEmpty(PathFinal.Trim()))
            {
                //cancel save as dialog
                return;
            }

            FileInfo f = new FileInfo(PathFinal);
            if (!(f.Exists))
            {
                return;
            }

            //Trying to send Password before upload 
            if (!(this.SendPasswordBeforeTransfer()))
            {
                // A failed password resend stops the upload with an error.
                this.SetStatusErr(Lang["Upload failed"].Value);
                return;
            }

            //Wait before sending http requests
            System.Threading.Thread.Sleep(100);
            this.SetStatus(Lang["Uploading"].Value + "...");

            // Upload config data
            if (type == LCommType.FILE)
            {
                // FILE goes as a configuration file; any other type is sent as a logo.
                this.UploadData(LCommType.FILE, PathFinal);
            }
            else
            {
                this.UploadData(LCommType.LOGO, PathFinal);
            }

            // Create thread and start progress bar recv for download device data
            ProgressBarVW prv = new ProgressBarVW(this, "SendProgress");
            prv.Owner = System.Windows.Application.Current.MainWindow;
            // The send window blocks until it closes; IsUploadFailed is read afterwards and reset
            // after a failure, and the window's retry count is cleared in both cases.
            prv.ShowDialog();
            if (!IsUploadFailed)
            {
                this.SetStatusSuc(Lang["Upload succeeded"].Value);
                prv.NoTry = 0;
            }
            else
            {
                this.SetStatusErr(Lang["Upload failed"].Value);
                IsUploadFailed = false;
                prv.NoTry = 0;
            }
        }

        //Select file and then call update handler
        //Called by Mise a jour -> Firmware from the main menu and the Update Firmware button on Se connecter view
        public void UpdateFile(string ZipFile)
        {
            // Needs a connection and Level 1 or above; Level 99 passes, since ConnState is set for
            // it too. Every failure in a Level 99 session closes the connection.
            if (!this.ConnState || this.Level < 1)
            {
                this.SetStatusErr(Lang["Update failed"].Value);
                return;
            }

            if (ZipFile.Trim() == "")
            {
                this.SetStatusErr(Lang["Zip file path is invalid"].Value);
                if (this.Level == 99)
                {
                    CloseConnection();
                }
                return;
            }

            // Confirmation comes before extraction, so cancelling leaves the files untouched.
            MessageBoxResult res = MessageBox.Show(Application.Current.MainWindow, Lang["Caution, the module will lose all its current configuration after updating, except network settings"].Value, Lang["Update firmware"].Value, System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Asterisk);
            if (res != MessageBoxResult.OK)
            {
                if (this.Level == 99)
                {
                    this.CloseConnection();
                    this.SetStatusErr(Lang["Update failed"].Value);
                }
                return;
            }

            FileInfo fi = new FileInfo(ZipFile);
            if (fi.Exists)
            {
                // Extracts next to the zip, so UpdateProgressBar later finds the parts in the
                // zip's own folder.
                if (!(this.ExtractZipFile(ZipFile, Path.GetDirectoryName(ZipFile))))
                {
                    this.SetStatusErr("Zip file extraction failed");
                    if (this.Level == 99)
                    {
                        this.CloseConnection();
                    }
                    return;
                }
            }
            else
            {
                this.SetStatusErr(Lang["File does not exist"].Value);
                if (this.Level == 99)
                {
                    this.CloseConnection();
                }
                return;
            }

            //Open MessageBox with CRE Updated
            this.SetStatus(Lang["Updating"].Value + "...");

            System.Windows.Application app = System.Windows.Application.Current;
            if (app != null)
            {
                // The update is queued on the UI thread with the zip path; this method returns
                // before it runs.
                app.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(this.UpdateProgressBar), ZipFile);
            }
        }

        //Select file and then call update handler
        //Called by Mise a jour -> Firmware from the main menu and the Update Firmware button on Se connecter view
        public void UpdateFileFirmware(string ZipFile)
        {
            // Same checks and extraction as UpdateFile, but without the confirmation box and
            // running UpdateProgressBar directly on the calling thread.
            if (!this.ConnState || this.Level < 1)
            {
                this.SetStatusErr(Lang["Update failed"].Value);
                return;
            }

            if (ZipFile.Trim() == "")
            {
                this.SetStatusErr(Lang["Zip file path is invalid"].Value);
                if (this.Level == 99)
                {
                    CloseConnection();
                }
                return;
            }

            MessageBox.Show(Application.Current.MainWindow, Lang["Firmware update starting now, it can take a few minutes."].Value, Lang["Update firmware"].Value, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);

            FileInfo fi = new FileInfo(ZipFile);
            if (fi.Exists)
            {
                if (!(this.ExtractZipFile(ZipFile, Path.GetDirectoryName(ZipFile))))
                {
                    this.SetStatusErr("Zip file extraction failed");
                    if (this.Level == 99)
                    {
                        this.CloseConnection();
                    }
                    return;
                }
            }
            else
            {
                this.SetStatusErr(Lang["File does not exist"].Value);
                if (this.Level == 99)
                {
                    this.CloseConnection();
                }
                return;
            }

            //UpdateProgressBar is called directly on the current thread
            UpdateProgressBar(ZipFile);
        }

        //Threaded function called by UpdateFile to run on the UI thread (derouler l'avancement de la mise a jour sur l'ui thread. bloque le thread de mise à jour)
        private Object UpdateProgressBar(Object ZipFile)
        {
            //Convert extracted zip file path to list
            string ExtractedFileFolder = System.IO.Path.GetDirectoryName(System.Convert.ToString(ZipFile));
            // The five parts are expected in the zip's folder under fixed names: the .nfo file,
            // the .h86 file and three language .bin files. All five must exist or nothing is sent.
            FileInfo fiBin1 = new FileInfo(ExtractedFileFolder + @"\GENSYSCompact.nfo");
            FileInfo fiBin2 = new FileInfo(ExtractedFileFolder + @"\GENSYSCompact.h86");
            FileInfo fiBin3 = new FileInfo(ExtractedFileFolder + @"\langueFrancais.bin");
            FileInfo fiBin4 = new FileInfo(ExtractedFileFolder + @"\langueEspagnol.bin");
            FileInfo fiBin5 = new FileInfo(ExtractedFileFolder + @"\langueItalien.bin");

            if (fiBin2.Exists && fiBin1.Exists && fiBin4.Exists && fiBin3.Exists && fiBin5.Exists)
            {
                //Trying to send Password before update
                if (!(this.SendPasswordBeforeTransfer()))
                {
                    this.SetStatusErr(Lang["Update failed"].Value);
                    if (this.Level == 99)
                    {
                        this.CloseConnection();
                    }
                    // FileInfo.Delete does nothing for a file that does not exist, so the same
                    // five deletes serve every exit path.
                    fiBin1.Delete();
                    fiBin2.Delete();
                    fiBin3.Delete();
                    fiBin4.Delete();
                    fiBin5.Delete();
                    return null;
                }

                //First upload NFO file
                //Wait before sending http requests
                Thread.Sleep(500);
                // Cleared so the null check below can tell whether UploadData actually started a
                // thread for the .nfo part.
                this._uploadThread = null;
                this.UploadData(DravoVio.Device.GensysCompactV1.Define.LCommType.UPDATE, fiBin1.FullName);
                
                // Wait the new upload thread to end; no thread means the upload was not started
                if (this._uploadThread != null)
                    this._uploadThread.Join();
                else
                    IsUploadFailed = true;

                // Wait progress bar to be done
                while (this._gensysProcess != DeviceProcess.Free)
                {
                    // The loop also waits for the DeviceProcess state to return to Free, checking
                    // every 500 ms.
                    Thread.Sleep(500);
                }

                //Handle HTTP Exception    failsuxx  
                if (IsUploadFailed)
                {
                    this.SetStatusErr(Lang["Update failed"].Value);
                    IsUploadFailed = false;
                    if (this.Level == 99)
                    {
                        this.CloseConnection();
                    }
                    else
                    {
                        // After a failure outside Level 99 the Modbus side and polling are
                        // resumed, since UPDATE uploads do not restart polling on their own.
                        OpenConnectionModbusOnly();
                        MarcheTimerGroupeMarche();
                    }
                    
                    fiBin1.Delete();
                    fiBin2.Delete();
                    fiBin3.Delete();
                    fiBin4.Delete();
                    fiBin5.Delete();

                    return null;
                }
                else
                {
                    //
                    CloseConnectionModbusOnly();
                    // The Modbus side was just closed and stays closed while the binary is sent;
                    // it reopens at the end or on a failure outside Level 99.
                    Thread.Sleep(500);

                    //Upload Bin File
                    //Open MessageBox with CRE Updated
                    fiBin2.Refresh();
                    // Refresh above rereads the file's state, since FileInfo keeps what it found
                    // when first queried.
                    if (fiBin2.Exists)
                    {
                        // Each remaining part is uploaded and watched through its own modal
                        // progress window; IsUploadFailed is read after the window closes.
                        this.UploadData(DravoVio.Device.GensysCompactV1.Define.LCommType.UPDATE, fiBin2.FullName);

                        ProgressBarVW prv = new ProgressBarVW(this, "UpdateProgress");
                        prv.Owner = System.Windows.Application.Current.MainWindow;
                        // Create Timer progress bar
                        prv.ShowDialog();

                        // A failed binary upload closes the window, reports the failure and cleans
                        // up the same way as an .nfo failure.
                        if (IsUploadFailed)
                        {
                            this.SetStatusErr(Lang["Update failed"].Value);
                            IsUploadFailed = false;
                            prv.Close();
                            if (this.Level == 99)
                            {
                                this.CloseConnection();
                            }
                            else
                            {
                                OpenConnectionModbusOnly();
                                MarcheTimerGroupeMarche();
                            }

                            fiBin1.Delete();
                            fiBin2.Delete();
                            fiBin3.Delete();
                            fiBin4.Delete();
                            fiBin5.Delete();

                            return null;
                        }

                        // A second, timed window follows the binary upload before the language
                        // files are sent.
                        ProgressBarVW prvTimer = new ProgressBarVW(this, "Timer");
                        prvTimer.Owner = System.Windows.Application.Current.MainWindow;
                        // Create Timer progress bar
                        prvTimer.ShowDialog();

                        //Update language files
                        this.SetStatus(Lang["Uploading language files..."].Value);

                        //Upload french txt
                        //Wait before sending http requests
                        fiBin3.Refresh();
                        // The three language files follow in turn with 500 ms between them; a file
                        // missing at this point is reported as an extraction failure.
                        if (fiBin3.Exists)
                        {
                            this.UploadData(DravoVio.Device.GensysCompactV1.Define.LCommType.UPDATE, fiBin3.FullName);

                            ProgressBarVW prvfiBin3 = new ProgressBarVW(this, "UpdateProgress");
                            prvfiBin3.Owner = System.Windows.Application.Current.MainWindow;
                            // Create Timer progress bar
                            prvfiBin3.ShowDialog();
                            if (!(IsUploadFailed))
                            {
                                prvfiBin3.Close();
                            }
                            else
                            {
                                this.SetStatusErr(Lang["Uploading language files failed."].Value);
                                IsUploadFailed = false;
                                prvfiBin3.Close();
                                if (this.Level == 99)
                                {
                                    this.CloseConnection();
                                }
                                else
                                {
                                    OpenConnectionModbusOnly();
                                    MarcheTimerGroupeMarche();
                                }

                                fiBin1.Delete();
                                fiBin2.Delete();
                                fiBin3.Delete();
                                fiBin4.Delete();
                                fiBin5.Delete();

                                return null;
                            }

                            //Wait before sending http requests
                            Thread.Sleep(500);

                            //Upload spanish txt
                            fiBin4.Refresh();
                            if (fiBin4.Exists)
                            {
                                this.UploadData(DravoVio.Device.GensysCompactV1.Define.LCommType.UPDATE, fiBin4.FullName);

                                ProgressBarVW prvfiBin4 = new ProgressBarVW(this, "UpdateProgress");
                                prvfiBin4.Owner = System.Windows.Application.Current.MainWindow;
                                // Create Timer progress bar
                                prvfiBin4.ShowDialog();
                                if (!(IsUploadFailed))
                                {
                                    prvfiBin4.Close();
                                }
                                else
                                {
                                    this.SetStatusErr(Lang["Uploading language files failed."].Value);
                                    IsUploadFailed = false;
                                    prvfiBin4.Close();
                                    if (this.Level == 99)
                                    {
                                        this.CloseConnection();
                                    }
                                    else
                                    {
                                        OpenConnectionModbusOnly();
                                        MarcheTimerGroupeMarche();
                                    }

                                    fiBin1.Delete();
                                    fiBin2.Delete();
                                    fiBin3.Delete();
                                    fiBin4.Delete();
                                    fiBin5.Delete();

                                    return null;
                                }

                                //Wait before sending http requests
                                Thread.Sleep(500);

                                //Upload italien txt
                                fiBin5.Refresh();
                                if (fiBin5.Exists)
                                {
                                    this.UploadData(DravoVio.Device.GensysCompactV1.Define.LCommType.UPDATE, fiBin5.FullName);

                                    ProgressBarVW prvfiBin5 = new ProgressBarVW(this, "UpdateProgress");
                                    prvfiBin5.Owner = System.Windows.Application.Current.MainWindow;
                                    // Create Timer progress bar
                                    prvfiBin5.ShowDialog();
                                    if (!(IsUploadFailed))
                                    {
                                        prvfiBin5.Close();
                                    }
                                    else
                                    {
                                        this.SetStatusErr(Lang["Uploading language files failed."].Value);
                                        IsUploadFailed = false;
                                        prvfiBin5.Close();
                                        if (this.Level == 99)
                                        {
                                            this.CloseConnection();
                                        }
                                        else
                                        {
                                            OpenConnectionModbusOnly();
                                            MarcheTimerGroupeMarche();
                                        }

                                        fiBin1.Delete();
                                        fiBin2.Delete();
                                        fiBin3.Delete();
                                        fiBin4.Delete();
                                        fiBin5.Delete();
                                        return null;
                                    }
                                }
                                else
                                {
                                    this.SetStatusErr("Zip file extraction failed");
                                    if (this.Level == 99)
                                    {
                                        this.CloseConnection();
                                    }

                                    fiBin1.Delete();
                                    fiBin2.Delete();
                                    fiBin3.Delete();
                                    fiBin4.Delete();
                                    fiBin5.Delete();
                                    OpenConnectionModbusOnly();
                                    MarcheTimerGroupeMarche();
                                    return null;
                                }
                            }
                            else
                            {
                                this.SetStatusErr("Zip file extraction failed");
                                if (this.Level == 99)
                                {
                                    this.CloseConnection();
                                }

                                fiBin1.Delete();
                                fiBin2.Delete();
                                fiBin3.Delete();
                                fiBin4.Delete();
                                fiBin5.Delete();
                                OpenConnectionModbusOnly();
                                MarcheTimerGroupeMarche();
                                return null;

                            }
                        }
                        else
                        {
                            this.SetStatusErr("Zip file extraction failed");
                            if (this.Level == 99)
                            {
                                this.CloseConnection();
                            }

                            fiBin1.Delete();
                            fiBin2.Delete();
                            fiBin3.Delete();
                            fiBin4.Delete();
                            fiBin5.Delete();
                            OpenConnectionModbusOnly();
                            MarcheTimerGroupeMarche();
                            return null;
                        }

                        // All parts sent: success is shown, the extracted files are deleted, and
                        // the session is closed for Level 99 or resumed otherwise.
                        this.SetStatusSuc(Lang["Update successful"].Value);

                        fiBin1.Delete();
                        fiBin2.Delete();
                        fiBin3.Delete();
                        fiBin4.Delete();
                        fiBin5.Delete();

                        if (this.Level == 99)
                        {
                            this.CloseConnection();
                        }
                        else
                        {
                            OpenConnectionModbusOnly();
                            MarcheTimerGroupeMarche();
                        }
                    }
                    else
                    {
                        this.SetStatusErr("Zip file extraction failed");
                        fiBin1.Delete();
                        fiBin2.Delete();
                        fiBin3.Delete();
                        fiBin4.Delete();
                        fiBin5.Delete();
                        if (this.Level == 99)
                        {
                            this.CloseConnection();
                        }
                        OpenConnectionModbusOnly();
                        MarcheTimerGroupeMarche();
                    }
                }
            }
            else
            {
                // At least one part was missing after extraction; whatever exists is deleted and
                // nothing has been sent.
                this.SetStatusErr("Zip file extraction failed");
                //delete file extrated
                fiBin1.Delete();
                fiBin2.Delete();
                fiBin3.Delete();
                fiBin4.Delete();
                fiBin5.Delete();
                if (this.Level == 99)
                {
                    this.CloseConnection();
                }
            }
            return null;
        }

        //Extract zip file
        public bool ExtractZipFile(string archiveFilenameIn, string outFolder)
        {
            // Returns false on any exception or on an entry that would land outside the output
            // folder; files written before that point stay on disk.
            ZipFile zf = null;
            try
            {
                FileStream fs = File.OpenRead(archiveFilenameIn);
                zf = new ZipFile(fs);
                // An empty outFolder means the current directory; the trailing separator keeps the
                // StartsWith test below from accepting a sibling folder such as "out2" for "out".
                string baseFolder = Path.GetFullPath(String.IsNullOrEmpty(outFolder) ? "." : outFolder);
                if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFolder += Path.DirectorySeparatorChar;
                }
                foreach (ZipEntry zipEntry in zf)
                {
                    // Only file entries are written; folders are created from the file paths
                    // instead.
                    if (!zipEntry.IsFile)
                    {
                        continue;           // Ignore directories
                    }
                    String entryFileName = zipEntry.Name;

                    byte[] buffer = new byte[4096];     // 4K is optimum
                    Stream zipStream = zf.GetInputStream(zipEntry);

                    // Manipulate the output filename here as desired.
                    String fullZipToPath = Path.GetFullPath(Path.Combine(baseFolder, entryFileName));
                    // An entry whose combined path resolves outside baseFolder, such as one named
                    // "..\a.bin", makes the whole extraction return false.
                    if (!fullZipToPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    if (directoryName.Length > 0)
                        Directory.CreateDirectory(directoryName);

                    // Unzip file in buffered chunks. This is just as fast as unpacking
                    // to a buffer the full size of the file, but does not waste memory.
                    // The "using" will close the stream even if an exception occurs.
                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        // Copies through the 4 KB buffer; File.Create overwrites a file left by an
                        // earlier extraction.
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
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
                    zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                    zf.Close(); // Ensure we release resources  s'assurer que l'on fait la liberation des ressources correctement
                }
            }
            return true;
        }

        //Write the variables list value to the current page, it can be one data or all data
        private void WriteDataConfig(List<string> l)
        {
            // Sends the live data variables named in l and copies the device's echo back into
            // data. The DeviceProcess state is claimed before the list is checked, so every early
            // exit below frees it again.
            if (_gensysProcess != DeviceProcess.Free)
            {
                this.SetStatusErr(Lang["Upload failed"].Value);
                return;
            }

            // Set process
            _gensysProcess = DeviceProcess.Upload;

            // Check list
            if ((l == null) || (l.Count == 0))
            {
                this.SetStatusErr(Lang["Upload failed"].Value);
                _gensysProcess = DeviceProcess.Free;
                return;
            }

            List<LVariableIF> list1 = new List<LVariableIF>();
            for (int i = 0; i < l.Count; i++)
            {
                LVarParameter var = this._data[l[i]] as LVarParameter;
                // One unknown name aborts the whole write before anything is sent.
                if (var == null)
                {
                    this.SetStatusErr(Lang["Upload failed"].Value);
                    _gensysProcess = DeviceProcess.Free;
                    return;
                }
                list1.Add(var);
            }

            // Prepare send data
            object[] o = new object[1];
            o[0] = list1;

            // Upload data via ethernet
            object[] o1 = (object[])_protocol.UploadToDevice(LCommType.WRITECONFIG, o);

            // Set process
            _gensysProcess = DeviceProcess.Free;

            // Check result of send
            sbyte stat = -1;
            // A reply is [status, echoed variables]; each echoed variable refreshes value, label,
            // unit and accuracy in data. An echoed name missing from data stops with "Download
            // failed" and skips the status messages below.
            if (o1 != null && o1.Length == 2)
            {
                stat = (sbyte)o1[0];
                // Set value
                List<LVariableIF> list2 = o1[1] as List<LVariableIF>;
                if (list2 != null && list2.Count > 0)
                {
                    for (int i = 0; i < list2.Count; i++)
                    {
                        LVarParameter var = (LVarParameter)list2[i] as LVarParameter;
                        if ((var == null) || (this._data[var.Name] == null))
                        {
                            this.SetStatusErr(Lang["Download failed"].Value);
                            return;
                        }
                        this._data[var.Name].Value = list2[i].Value;
                        this._data[var.Name].Label = list2[i].Label;
                        ((LVarParameter)this._data[var.Name]).UnitValue = var.Unit.Value;
                        ((LVarParameter)this._data[var.Name]).AccuracyValue = (Int16)var.Accuracy.Value;
                    }
                }
            }
            
            // Status 0 is success, 5 is shown as access denied, 2 as out of range, and anything
            // else, including -1 when no reply came, as a plain failure.
            if (stat == 0)
            {
                this.SetStatusSuc(Lang["Upload succeeded"].Value);
            }
            else if (stat == 5)
            {
                this.SetStatusErr(Lang["Upload failed"].Value + ":" + Lang["Access denied"].Value);
            }
            else if (stat == 2)
            {
                this.SetStatusErr(Lang["Upload failed"].Value + ":" + Lang["Out of range"].Value);
            }
            else
            {
                this.SetStatusErr(Lang["Upload failed"].Value);
            }
        }

        //Write the default GetPassword /SetPassword algo functions
        private void WriteDataPassword(List<string> ListPwd)
        {
            // Check process
            if (_gensysProcess != DeviceProcess.Free)
            {   
                this.SetStatusErr(Lang["Password modification failed"].Value);
                return;
            }

            // Set process
            _gensysProcess = DeviceProcess.Upload;

            // ListPs=List<level><pwd>
            if ((ListPwd == null) || (ListPwd.Count != 2))
            {
                this.SetStatusErr(Lang["Password modification failed"].Value);
                _gensysProcess = DeviceProcess.Free;
                return;
            }

            // Prepare send data
            object[] o = new object[1];
            // The list goes whole to the protocol as [level tag, new password]; anything other
            // than two entries was refused above.
            o[0] = ListPwd;

            // Upload data via ethernet
            bool r = (bool)_protocol.UploadToDevice(LCommType.WRITEPASSWORD, o);

            // Set process
            _gensysProcess = DeviceProcess.Free;

            if (!r)
            {
                this.SetStatusErr(Lang["Password modification failed"].Value);
            }
            else
            {
                this.SetStatusSuc(Lang["Password modification done"].Value);
                // The level is parsed from ListPwd[0] after its first five characters, so "xxxxx1"
                // gives 1. When it equals the current Level the stored password is replaced, so
                // later password re-sends use the new one.
                int PwdLevel = Convert.ToInt32(ListPwd[0].Substring(5));
                if (PwdLevel == this.Level)
                {
                    //Update UI password if the user set a new password to the actual level
                    this.Config.Password = ListPwd[1];
                }
            }
        }

        private bool WriteCREConfigModbusRights()
        {
            // Writes D1_MODBUS_ACCESS_RIGHTS as 0x8000 through the protocol directly, without the
            // DeviceProcess checks or status messages of WriteDataConfig, then puts the previous
            // value back into data; success means status 0 on the first or second try. The polling
            // tick also calls it.
            sbyte stat = -1;
            List<LVariableIF> list1 = new List<LVariableIF>();

            // Backup cre config write rights
            int a = Convert.ToInt32(Data["D1_MODBUS_ACCESS_RIGHTS"].Value);
            //Temporaly allow modbus rights without changing orminitemp
            Data["D1_MODBUS_ACCESS_RIGHTS"].Value = 0x8000;
            //WriteDataConfig ref
            //list new List variable
            LVarParameter v = this.Data["D1_MODBUS_ACCESS_RIGHTS"] as LVarParameter;
            if (v == null)
            {
                return false;
            }
            list1.Add(v);

            // Prepare send data
            object[] o = new object[1];
            o[0] = list1;

            // Upload data via ethernet
            object[] o1 = (object[])_protocol.UploadToDevice(LCommType.WRITECONFIG, o);

            // Check result of send
            if (o1 != null && o1.Length == 2)
            {
                stat = (sbyte)o1[0];
            }

            //If first write doesn't work, we need to write a second time, cause this variable is linked with Dirty of the Ormin252 and change dynemically
            if (stat != 0)
            {
                o1 = (object[])_protocol.UploadToDevice(LCommType.WRITECONFIG, o);

                // Check result of send
                if (o1 != null && o1.Length == 2)
                {
                    stat = (sbyte)o1[0];
                }
            }

            //Restore write mode
            Data["D1_MODBUS_ACCESS_RIGHTS"].Value = a;

            if (stat == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Function called to send password cre= to the device and to get a timeout (6 seconds) when authentificate to download all config
        //in a new non-blocked thread
        //through this function, flowers modbus/http transactions are precessed on thes non blocked thread
        private bool SendPasswordBeforeTransfer()
        {
            // Same request as SendPasswordToDevice, but any non-null reply counts as success and
            // Level is not changed.
            string StrConfig = "cre=";
            StrConfig += this.Config.Password;

            object[] o = new object[1];
            o[0] = StrConfig;

            _gensysProcess = DeviceProcess.Upload;
            string s = _protocol.UploadToDevice(LCommType.PASSWORD, o) as string;
            _gensysProcess = DeviceProcess.Free;

            if (s == null)
            {
                //Wrong password or device communication error
                return false;
            }

            return true;
        }

        // Init status timer
        private void InitStatusTimer()
        {
            // The handler is attached once; start and stop only toggle Enabled.
            StatusTimer = new System.Timers.Timer(StatusTimerInterval);
            StatusTimer.Elapsed += new ElapsedEventHandler(OnStatusTimedEvent);
        }

        //Start status timer
        private void StartStatusTimer()
        {
            if (StatusTimer != null)
                StatusTimer.Enabled = true;
        }

        //Stop (disable) status timer, make sure the status timer is disable when connection is closed. So it won't quit the application in the OnStatusTimedEvent handler
        public void StopStatusTimer()
        {
            if (StatusTimer != null)
                StatusTimer.Enabled = false;
        }

        //Handle status played event
        private void OnStatusTimedEvent(Object source, ElapsedEventArgs e)
        {
            this.RAZStatus();
        }

        #region Status management

        // Function to set error status
        public void SetStatusErr(string msg)
        {
            // Prefixes the remote host when the protocol has one, colours the text red and
            // restarts the clearing timer: disabling then enabling restarts the 15-second
            // interval, so a message shown 10 s after another still stays 15 s.
            if (_protocol.RemoteHost != null)
            {
                this.Status = _protocol.RemoteHost + ": " + msg;
            }
            else
            {
                this.Status = msg;
            }
            this.ColorStatus = "Red";
            this.StopStatusTimer();
            this.StartStatusTimer();
        }

        // Function to set success status
        public void SetStatusSuc(string msg)
        {
            if (_protocol.RemoteHost != null)
            {
                this.Status = _protocol.RemoteHost + ": " + msg;
            }
            else
            {
                this.Status = msg;
            }
            // Same as SetStatusErr, but blue.
            this.ColorStatus = "Blue";
            this.StopStatusTimer();
            this.StartStatusTimer();
        }

        // Function to set status
        public void SetStatus(string msg)
        {
            if (_protocol.RemoteHost != null)
            {
                this.Status = _protocol.RemoteHost + ": " + msg;
            }
            else
            {
                this.Status = msg;
            }
            // Neutral messages are black and cleared on the same timer.
            this.ColorStatus = "Black";
            this.StopStatusTimer();
            this.StartStatusTimer();
        }

        // Function to clear message
        public void RAZStatus()
        {
            //Clear message
            this.Status = "";
            // Only the text is cleared; ColorStatus keeps its last colour until the next message.
            this.StopStatusTimer();
        }

        #endregion
        public void SetWarningStatus(string msg)
        {
            // Not touched by the status timer; it stays until replaced or emptied.
            this.WarningStatus = msg;
        }

        private void InitTestTimer()
        {
            // 10-second timer whose handler does nothing; ConnectDevice starts it and the close
            // paths stop it.
            TestTimer = new System.Timers.Timer(10000);
            TestTimer.Elapsed += new ElapsedEventHandler(OnTestTimedEvent);
        }

        private void StartTestTimer()
        {
            if (TestTimer != null)
                TestTimer.Enabled = true;
        }

        private void StopTestTimer()
        {
            if (TestTimer != null)
                TestTimer.Enabled = false;
        }

        // Handle timer event
        private void OnTestTimedEvent(System.Object source, ElapsedEventArgs e)
        {
        }

        public string GetSerialNumber()
        {
            //si serial number à 0, pas encore lu le device
            if (Convert.ToUInt16(Data["D1_SERIAL_NUMBER1"].Value) == 0)
            {
                // A zero first register means the serial has not been read yet, so the placeholder
                // is stored.
                this.SerialNumber = "...";
                return SerialNumber;
            }

            // The serial is the first register in decimal, then the character whose code is the
            // second register, then the third register padded to four digits: 123, 65 and 42 give
            // "123A0042".
            SerialNumber = Convert.ToString(Data["D1_SERIAL_NUMBER1"].Value);
            SerialNumber += Char.ConvertFromUtf32(Convert.ToInt16(Data["D1_SERIAL_NUMBER2"].Value));
            //testing last char
            if (Convert.ToInt16(Data["D1_SERIAL_NUMBER3"].Value) < 10)
            {
                SerialNumber += "000" + Convert.ToInt16(Data["D1_SERIAL_NUMBER3"].Value);
            }
            else if (Convert.ToInt16(Data["D1_SERIAL_NUMBER3"].Value) < 100)
            {
                SerialNumber += "00" + Convert.ToInt16(Data["D1_SERIAL_NUMBER3"].Value);
            }
            else if (Convert.ToInt16(Data["D1_SERIAL_NUMBER3"].Value) < 1000)
            {
                SerialNumber += "0" + Convert.ToInt16(Data["D1_SERIAL_NUMBER3"].Value);
            }
            else
            {
                SerialNumber += Convert.ToInt16(Data["D1_SERIAL_NUMBER3"].Value);
            }

            return SerialNumber;
        }

        public string GetSoftVersion()
        {
            //si version à 0, pas encore lu le device
            if (Convert.ToUInt16(Data["D1_VERSION_1"].Value) == 0)
            {
                // A zero first register means the version has not been read yet, so the
                // placeholder is stored.
                this.SoftVersion = "...";
                return SoftVersion;
            }

            // Each register holds two characters, high byte first. Registers 1 and 2 always add
            // both, register 3 always adds its high byte, and the remaining bytes are added only
            // when not NUL. Registers 0x7631, 0x2E30, 0x3500 and 0x0000 give "v1.05".
            int high = (Convert.ToInt16(Data["D1_VERSION_1"].Value) & 0xFF00) >> 8;
            int low = (Convert.ToInt16(Data["D1_VERSION_1"].Value) & 0x00FF);
            SoftVersion = Char.ConvertFromUtf32(high);
            SoftVersion += Char.ConvertFromUtf32(low);
            high = (Convert.ToInt16(Data["D1_VERSION_2"].Value) & 0xFF00) >> 8;
            low = (Convert.ToInt16(Data["D1_VERSION_2"].Value) & 0x00FF);
            SoftVersion += Char.ConvertFromUtf32(high);
            SoftVersion += Char.ConvertFromUtf32(low);

            //if low = &#48 = 0 => last char erased
            high = (Convert.ToInt16(Data["D1_VERSION_3"].Value) & 0xFF00) >> 8;
            low = (Convert.ToInt16(Data["D1_VERSION_3"].Value) & 0x00FF);
            SoftVersion += Char.ConvertFromUtf32(high);
            string str = Char.ConvertFromUtf32(low);
            if (str != "\0")
            {
                SoftVersion += str;
            }

            //if low = &#48 = 0 => last chars erased
            high = (Convert.ToInt16(Data["D1_VERSION_4"].Value) & 0xFF00) >> 8;
            low = (Convert.ToInt16(Data["D1_VERSION_4"].Value) & 0x00FF);
            str = Char.ConvertFromUtf32(high);
            if (str != "\0")
            {
                SoftVersion += str;
            }
            str = Char.ConvertFromUtf32(low);
            if (str != "\0")
            {
                SoftVersion += str;
            }
            return SoftVersion;
        }
        public int getCurrentNumberOfCANopenInputSet()
        {
            int iRes = 0;

            var v1 = this.Data["D1_CANOPEN_CONFIG_TYPE"] as LVarParameter;
            var v2 = this.Data["D1_MOD01_NB_DIGITAL_INPUT"] as LVarParameter;
            var v3 = this.Data["D1_MOD02_NB_DIGITAL_INPUT"] as LVarParameter;
            var v4 = this.Data["D1_MOD03_NB_DIGITAL_INPUT"] as LVarParameter;
            var v5 = this.Data["D1_MOD04_NB_DIGITAL_INPUT"] as LVarParameter;

            // Config types 1, 2 and 3 give fixed totals of 8, 16 and 32 inputs; type 4 adds the
            // four module counts, so 8, 8, 0 and 4 give 20; any other type gives 0.
            switch (Convert.ToInt16(v1.Value))
            {
                case 1:
                    iRes = 8;
                    break;
                case 2:
                    iRes = 16;
                    break;
                case 3:
                    iRes = 32;
                    break;
                case 4:
                    iRes = (Convert.ToInt16(v2.Value)) + (Convert.ToInt16(v3.Value)) + (Convert.ToInt16(v4.Value)) + (Convert.ToInt16(v5.Value));
                    break;
                default:
                    iRes = 0;
                    break;
            }
            return iRes;
        }
        public int getCurrentNumberOfCANopenOutputSet()
        {
            int iRes = 0;
            var v1 = this.Data["D1_CANOPEN_CONFIG_TYPE"] as LVarParameter;
            var v2 = this.Data["D1_MOD01_NB_DIGITAL_OUTPUT"] as LVarParameter;
            var v3 = this.Data["D1_MOD02_NB_DIGITAL_OUTPUT"] as LVarParameter;
            var v4 = this.Data["D1_MOD03_NB_DIGITAL_OUTPUT"] as LVarParameter;
            var v5 = this.Data["D1_MOD04_NB_DIGITAL_OUTPUT"] as LVarParameter;

            // Same rules for outputs, summing the four module output counts for type 4.
            switch (Convert.ToInt16(v1.Value))
            {
                case 1:
                    iRes = 8;
                    break;
                case 2:
                    iRes = 16;
                    break;
                case 3:
                    iRes = 32;
                    break;
                case 4:
                    iRes = (Convert.ToInt16(v2.Value) + Convert.ToInt16(v3.Value) + Convert.ToInt16(v4.Value) + Convert.ToInt16(v5.Value));
                    break;
                default:
                    iRes = 0;
                    break;
            }
            return iRes;
        }

        // Check if firmware version is compatible with supported CRE (Advisor, Generator or Mains)
        private bool IsVersionCompatible()
        {
            int majorVersion;

            try
            {
                // Takes the one character after the first 'v', or the first character when there
                // is no 'v': "v1.05" and "1.05.2" both give 1 and pass. A non-digit there throws
                // FormatException and the version then passes only with more than one '.', so the
                // placeholder "..." passes and "x.1" fails.
                majorVersion = Convert.ToInt16(this.SoftVersion.Substring(this.SoftVersion.ToLower().IndexOf('v') + 1, 1));
            }
            catch (FormatException)
            {
                //Check if the string contains only "." like 1.XXX is a supported version
                if (this.SoftVersion.Count(f => f == '.') > 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (majorVersion == SUPPORTED_VERSION)
            {
                return true;
            }

            return false;
        }
        //Apply visibility to all EnabledDisplay in the config
        private void ApplyParametersConnections()
        {
            // Order: bitfield flags first, then the IO function check against the product's
            // function list (null when neither product flag is set), then translated custom
            // function names, then all display rules and menus.
            this.MAJModbusAccessRightsBitfield();
            this.MAJButtonInhibitionBitfield();

            //Check if the function exists into list of functions
            this._data.CheckIfIOFunctionsExist(this.IsMains?GensysCompactConstantFile.MAINSFUNCTIONSLIST: this.IsPrime? GensysCompactConstantFile.PRIMEFUNCTIONSLIST: null);

            //Add translation of custom functions
            this._data.ChangeCustomFunctionsLang();
            
            //Apply display activation
            MAJAllEnabledDisplay();
        }
        
        public void MAJAllEnabledDisplay()
        {
            // Prime and Mains each have their own output-list updates; the common ones below run
            // for every product, and the menu update comes last.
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
                this._data.MAJChangeOver();
                this._data.MAJEarthFaultProtMainsOutputList();
                this._data.MAJMainsFrequencyProtOutputList();
                this._data.MAJMainsKvarProtOutputList();
                this._data.MAJMainsKwProtOutputList();
                this._data.MAJMainsReversePowerProtOutputList();
                this._data.MAJMainsVoltageProtOutputList();
                this._data.MAJMainsVectorJumpProtOutputList();
            }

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
            this.UpdateDisabledMenu();
        }

        public void UpdateDisabledMenu()
        {
            // Menus change only for Mains. D1_MAINS_PARALLEL_MODE 0 disables MainVectorProtect,
            // ActivePowerRegulation and Synchronization_ in the config menu and Synch in the SCADA
            // menu; any other value enables them.
            DeviceVM ws = this.Appearance.MainWorkspace as DeviceVM;
            LNavigation c = ws.DeviceConfig.DeviceNav;
            LNavigation v = ws.DeviceScada.DeviceNav;
            //MPS Activity Hide Menu from Regulation & protection
            if (IsMains)
            {
                if (Convert.ToInt16(Data["D1_MAINS_PARALLEL_MODE"].Value) == 0)
                {
                    c.Enable("MainVectorProtect", false, c.Children);
                    c.Enable("ActivePowerRegulation", false, c.Children);
                    c.Enable("Synchronization_", false, c.Children);
                    v.Enable("Synch", false, v.Children);
                }
                else
                {
                    c.Enable("MainVectorProtect", true, c.Children);
                    c.Enable("ActivePowerRegulation", true, c.Children);
                    c.Enable("Synchronization_", true, c.Children);
                    v.Enable("Synch", true, v.Children);
                }

                //Activity changes  to 26_10_16
                if (Convert.ToInt16(Data["D1_MAINS_KW_MEAS"].Value) == 0)
                {
                    // D1_MAINS_KW_MEAS 0 disables EarthFaultProtect and enables PowProtect and
                    // ReactivePowProtect; any other value does the reverse.
                    c.Enable("EarthFaultProtect", false, c.Children);
                    c.Enable("PowProtect", true, c.Children);
                    c.Enable("ReactivePowProtect", true, c.Children);
                }
                else
                {
                    c.Enable("EarthFaultProtect", true, c.Children);
                    c.Enable("PowProtect", false, c.Children);
                    c.Enable("ReactivePowProtect", false, c.Children);
                }
            }
        }

        //Set managment object according to bitfield value
        public void MAJModbusAccessRightsBitfield()
        {
            // Each permit flag tests one mask of D1_MODBUS_ACCESS_RIGHTS: 259 (256 + 2 + 1) sets
            // HoroDate, EngineMeter and ReadModbus, and clears InputFunction and WriteModbus.
            if ((Convert.ToUInt16(Data["D1_MODBUS_ACCESS_RIGHTS"].Value) & 1) > 0)
            {
                this.isWriteHoroDatePermit = true;
            }
            else
            {
                this.isWriteHoroDatePermit = false;   
            }

            if ((Convert.ToUInt16(Data["D1_MODBUS_ACCESS_RIGHTS"].Value) & 2) > 0)
            {
                this.isWriteEngineMeterPermit = true;
            }
            else
            {
                this.isWriteEngineMeterPermit = false;  
            }

            if ((Convert.ToUInt16(Data["D1_MODBUS_ACCESS_RIGHTS"].Value) & 8) > 0)
            {
                this.isWriteInputFunctionPermit = true;
            }
            else
            {
                this.isWriteInputFunctionPermit = false;
            }

            if ((Convert.ToUInt16(Data["D1_MODBUS_ACCESS_RIGHTS"].Value) & 256) > 0)
            {
                this.isReadModbusPermit = true;
            }
            else
            {
                this.isReadModbusPermit = false;
            }

            if ((Convert.ToUInt16(Data["D1_MODBUS_ACCESS_RIGHTS"].Value) & 512) > 0)
            {
                this.isWriteModbusPermit = true;
            }
            else
            {
                this.isWriteModbusPermit = false;
            }
        }

        //Set managment object according to bitfield value
        public void MAJButtonInhibitionBitfield()
        {
            // Each inhibition flag tests one mask of D1_KEY_INHIBITION; 3072 (2048 + 1024) marks
            // only Start and Stop as inhibited and clears the rest.
            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 1) > 0)
            {
                this.isShiftButtonInhib = true;
            }
            else
            {
                this.isShiftButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 2) > 0)
            {
                this.isRightButtonInhib = true;
            }
            else
            {
                this.isRightButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 4) > 0)
            {
                this.isLowButtonInhib = true;
            }
            else
            {
                this.isLowButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 8) > 0)
            {
                this.isLeftButtonInhib = true;
            }
            else
            {
                this.isLeftButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 16) > 0)
            {
                this.isHighButtonInhib = true;
            }
            else
            {
                this.isHighButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 32) > 0)
            {
                this.isEnterButtonInhib = true;
            }
            else
            {
                this.isEnterButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 64) > 0)
            {
                this.isEscButtonInhib = true;
            }
            else
            {
                this.isEscButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 128) > 0)
            {
                this.isInfoButtonInhib = true;
            }
            else
            {
                this.isInfoButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 256) > 0)
            {
                this.isDisjBusButtonInhib = true;
            }
            else
            {
                this.isDisjBusButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 512) > 0)
            {
                this.isDisjGEButtonInhib = true;
            }
            else
            {
                this.isDisjGEButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 1024) > 0)
            {
                this.isStopButtonInhib = true;
            }
            else
            {
                this.isStopButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 2048) > 0)
            {
                this.isStartButtonInhib = true;
            }
            else
            {
                this.isStartButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 4096) > 0)
            {
                this.isManButtonInhib = true;
            }
            else
            {
                this.isManButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 8192) > 0)
            {
                this.isTestButtonInhib = true;
            }
            else
            {
                this.isTestButtonInhib = false;
            }

            if ((Convert.ToUInt16(Data["D1_KEY_INHIBITION"].Value) & 16384) > 0)
            {
                this.isAutoButtonInhib = true;
            }
            else
            {
                this.isAutoButtonInhib = false;
            }
        }

        //set oil pressure Engine var affected to the param
        public void SetOilPressureVarAffected(string Param_OIL_PRESSURE)
        {
            // Copies the unit and accuracy of the chosen oil pressure parameter to the measure and
            // its three thresholds so they all display alike; every named variable must exist in
            // data.
            LVarParameter varParam_Oil_Pressure = this.Data[Param_OIL_PRESSURE] as LVarParameter;
            LVarParameter v1 = this.Data["D1_OIL_PRESS"] as LVarParameter;
            LVarParameter v2 = this.Data["D1_LV_MIN_OIL_PRESS"] as LVarParameter;
            LVarParameter v3 = this.Data["D1_LV2_MIN_OIL_PRESS"] as LVarParameter;
            LVarParameter v4 = this.Data["D1_LV_OIL_PRESS_PRELUB"] as LVarParameter;

            v1.UnitValue = varParam_Oil_Pressure.UnitValue;
            v2.UnitValue = varParam_Oil_Pressure.UnitValue;
            v3.UnitValue = varParam_Oil_Pressure.UnitValue;
            v4.UnitValue = varParam_Oil_Pressure.UnitValue;

            v1.ChangeAccuracy(varParam_Oil_Pressure.Accuracy);
            v2.ChangeAccuracy(varParam_Oil_Pressure.Accuracy);
            v3.ChangeAccuracy(varParam_Oil_Pressure.Accuracy);
            v4.ChangeAccuracy(varParam_Oil_Pressure.Accuracy);
        }

        //set Water temperature Engine var affected to the param
        public void SetWaterTempVarAffected(string Param_WATER_TEMP)
        {
            // Same copy for the water temperature measure and its three thresholds.
            LVarParameter varParam_Water_Temp = this.Data[Param_WATER_TEMP] as LVarParameter;
            LVarParameter v1 = this.Data["D1_WATER_TEMP"] as LVarParameter;
            LVarParameter v2 = this.Data["D1_LV_MAX_WATER_TEMP"] as LVarParameter;
            LVarParameter v3 = this.Data["D1_LV2_MAX_WATER_TEMP"] as LVarParameter;
            LVarParameter v4 = this.Data["D1_LV_WATER_TEMP_PREGLOW"] as LVarParameter;

            v1.UnitValue = varParam_Water_Temp.UnitValue;
            v2.UnitValue = varParam_Water_Temp.UnitValue;
            v3.UnitValue = varParam_Water_Temp.UnitValue;
            v4.UnitValue = varParam_Water_Temp.UnitValue;

            v1.ChangeAccuracy(varParam_Water_Temp.Accuracy);
            v2.ChangeAccuracy(varParam_Water_Temp.Accuracy);
            v3.ChangeAccuracy(varParam_Water_Temp.Accuracy);
            v4.ChangeAccuracy(varParam_Water_Temp.Accuracy);
        }

        private void CenterTextsModifiables()
        {
            //Center modifiable texts
            CenterTextModifiable("T0000");
            CenterTextModifiable("T0001");
        }

        private void CenterTextModifiable(string TxtNum)
        {
            // Used on the two editable texts before a save and before a ScreenSaver page upload;
            // empty labels are left as they are.
            if (this.Data[TxtNum].Label.Length == 0)
            {
                return;
            }
            
            int strLen = this.Data[TxtNum].Label.Length;
            // Pads both sides with (21 - length) / 2 spaces: "HELLO" (5) gets 8 each side and
            // becomes 21 long. Padded labels are 20 or 21 long and get 0 more, so centring twice
            // changes nothing, and labels of 20 or more characters stay as they are.
            int nbSpacePerSide = (21 - strLen) / 2;
            
            string Sp = "";
            for (int i = 0; i < nbSpacePerSide; i++)
            {
                Sp += " ";
            }
            this.Data[TxtNum].Label = Sp + this.Data[TxtNum].Label + Sp;
        }

        private int ExecuteUpdater()
        {
            //Get upadter exe path
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Runs Updater.exe from this assembly's folder and waits for it to exit; it is reached
            // from the login path on the UI thread, so the application waits too.
            // AfterAuthentification treats exit code 0 as success.
            path += "\\" + "Updater.exe";

            //launch exe with hw type in range and version
            string parameters = "-f " + QuoteArgument(this.Config.HwTypeInRange) + " " + QuoteArgument(this.SoftVersion);
            
            //Launch cre2updater with parameters and wait exit
            Process myProcess= new Process();
            // Arguments are "-f", then the quoted hardware type and the quoted software version,
            // each kept as one argument by QuoteArgument.
            myProcess.StartInfo.FileName = path;
            myProcess.StartInfo.Arguments = parameters;
            myProcess.Start();
            myProcess.WaitForExit();
            
            return myProcess.ExitCode;
        }

        // Quote a value so it stays a single command line argument
        private static string QuoteArgument(string value)
        {
            // Null becomes an empty argument, double quotes are removed, and trailing backslashes
            // are dropped because under Windows command-line rules a backslash before the closing
            // quote escapes it: C:\dir\ becomes "C:\dir" and a"b becomes "ab".
            string clean = (value ?? "").Replace("\"", "").TrimEnd('\\');
            return "\"" + clean + "\"";
        }

        public bool CreateFileScadaLogger(string FileName)
        {
            try
            {
                // FileMode.Append creates the file if missing and adds rows after existing
                // content; any exception gives false.
                LoggerFileStream = new FileStream(FileName, FileMode.Append);
                return true;
            }
            catch
            {
                return false;
            }
        }

        // Init timer logger scada one
        private void InitLoggerTimer()
        {
            LoggerTimer = new System.Timers.Timer(LoggerTimerInterval);
            LoggerTimer.Elapsed += new ElapsedEventHandler(OnLoggerTimedEvent);
        }

        public void StartLoggerTimer()
        {
            // Each start creates a new timer, enables it, and writes a first row from the values
            // already in data before any device read.
            InitLoggerTimer();

            if (LoggerTimer != null)
                LoggerTimer.Enabled = true;

            // write nice column headers for date and time
            DateTime d = DateTime.Now;
            // Row format: date MM/dd/yyyy, time HH:mm:ss plus milliseconds without zero padding (5
            // ms gives ".5"), then each value followed by ';', then CRLF.
            string dataLine = d.ToString("MM/dd/yyyy") + ";" + d.ToString("HH:mm:ss")+"."+ d.Millisecond + ";";

            // Only for Scada one  2sec logger and exporter  => values to print
            for (int i = 0; i < _pageScadaLogger.Count; i++)
            {
                dataLine += Convert.ToString(this.Data[_pageScadaLogger[i]].Value) + ";";
            }
            dataLine += "\r\n";
            //create the value row  1er ligne écrite 
            byte[] dataToWrite = new UTF8Encoding(true).GetBytes(dataLine);

            // GetBytes adds no byte-order mark, so each row is appended as plain UTF-8 bytes.
            LoggerFileStream.Write(dataToWrite, 0, dataToWrite.Length);

        }

        public void StopLoggerTimer()
        {
            if (LoggerTimer != null)
                LoggerTimer.Enabled = false;
            // Closes the stream CreateFileScadaLogger opened; another CreateFileScadaLogger call
            // is needed before the next start.
            LoggerFileStream.Close();
        }

        private void OnLoggerTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Only for Scada one
            // add new values to string : lecture du device sur le réseau
            // A tick that finds another request in progress is skipped
            if (this._gensysProcess != DeviceProcess.Free)
            {
                return;
            }
            // Skipped ticks write no row, so rows go missing rather than repeat while other
            // requests run.
            List<LVariableIF> lDownloadValues = this.DownloadDataValues(this._pageScadaLogger);

            // A failed read stops logging and closes the file; the user has to start it again.
            if (lDownloadValues == null)
            {
                this.SetStatusErr(Lang["Download failed"].Value);
                this.StopLoggerTimer();
                return;
            }

            //var contientant la date + heure + ms
            DateTime d = DateTime.Now;
            string dataLine = d.ToString("MM/dd/yyyy") + ";" + d.ToString("HH:mm:ss") + "." + d.Millisecond + ";";
            
            for (int i = 0; i < _pageScadaLogger.Count; i++)
            {
                // Values are taken by position, so a row lines up with the column order only while
                // the reply has one entry per logger name in request order.
                dataLine += Convert.ToString(lDownloadValues[i].Value) + ";";
            }

            dataLine += "\r\n";
            byte[] dataToWrite = new UTF8Encoding(true).GetBytes(dataLine);
            LoggerFileStream.Write(dataToWrite, 0, dataToWrite.Length);
            Trace.WriteLine(LoggerFileStream.Length);
        }

        private DataTable GetPrintView(string view)
        {
            // get prop of device data : same init as the protocol.modbus  car datagensys
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            // Asks the view type for a static GetPrintView(this) returning a DataTable; a missing
            // type or method gives null.
            Type type = asm.GetType(NAMESPACE + ".View." + view + "VW");

            // if data available look up for Method Values
            if (type != null)
            {
                // is property available, look up for methode GetPrintView
                MethodInfo methodInfo = type.GetMethod("GetPrintView", BindingFlags.Static | BindingFlags.Public);

                if (methodInfo != null)
                {
                    // Call the get printview
                    return methodInfo.Invoke(null, new object[] { this }) as DataTable;
                }
            }

            // property not available, look up for methode  return null
            return null;
        }

        //fusionne deux datatables
        private DataTable GetPrintPages()
        {
            // The first non-null table becomes the base, so leading pages without print data are
            // skipped; each later page then adds one "s" marker row and two blank rows before its
            // rows are merged, even when that page returns null. The result is null if no page has
            // print data.
            DataTable dt = null;

            foreach (string item in _printPageList)
            {
                if (dt == null)
                {
                    dt = GetPrintView(item);
                }
                else//ajout d'une ligne vide entre 2 fenetres de config
                {
                    // The separator rows assume the base table has four columns.
                    dt.Rows.Add(new string[] { "s" ,"","",""});
                    dt.Rows.Add(new string[] { ""  ,"","",""});
                    dt.Rows.Add(new string[] { ""  ,"","",""});
                    DataTable dt1 = GetPrintView(item);
                    if (dt1 != null)
                    {
                        dt.Merge(dt1);
                    }
                }
            }
            return dt;
        }

        public static void PrintData(DataTable dt, string title)
        {
            // Initialise le stylo et le pinceau pour le rapport
            Brush brush = new SolidColorBrush(PRINT_COLOR);
            Pen pen = new Pen(brush, 3);

            // Create printdialog
            PrintDialog pdialog = new PrintDialog();
            // Page ranges can be chosen: all pages print through LDataPaginator and a user range
            // through LDataRangePaginator; any other selection prints nothing.
            pdialog.UserPageRangeEnabled = true;

            // Open dialog if cancel exit
            if (pdialog.ShowDialog() == false)
            {
                // Cancelling the dialog prints nothing.
                return;
            }

            // Print all 
            if (pdialog.PageRangeSelection == PageRangeSelection.AllPages)
            {
                // Create Paginator
                LDataPaginator paginator0 = new LDataPaginator(dt,
                                                               new Typeface(PRINT_FONT_FAMILY),
                                                               PRINT_FONT_SIZE,
                                                               96,
                                                               new Size(pdialog.PrintableAreaWidth, pdialog.PrintableAreaHeight),
                                                               brush, pen);

                // Print
                pdialog.PrintDocument(paginator0, title);
                return;
            }

            // Print selection only
            if (pdialog.PageRangeSelection == PageRangeSelection.UserPages)
            {
                // Create Paginator
                LDataRangePaginator paginator1 = new LDataRangePaginator(dt,
                                                                         new Typeface(PRINT_FONT_FAMILY),
                                                                         PRINT_FONT_SIZE,
                                                                         96,
                                                                         new Size(pdialog.PrintableAreaWidth, pdialog.PrintableAreaHeight),
                                                                         pdialog.PageRange,
                brush, pen);

                // Print
                pdialog.PrintDocument(paginator1, title);
            }
        }

        public static void PrintLog(DataTable dt, string title)
        {
            // Initialise le stylo et le pinceau pour le rapport
            Brush brush = new SolidColorBrush(PRINT_COLOR);
            Pen pen = new Pen(brush, 3);

            // Create printdialog
            PrintDialog pdialog = new PrintDialog();

            // Open dialog if cancel exit
            if (pdialog.ShowDialog() == false)
            {
                return;
            }

            // Logs are always printed in full through LDataLogPaginator; this dialog offers no
            // page range.
            LDataLogPaginator paginator = new LDataLogPaginator(dt,
                                                                new Typeface(PRINT_FONT_FAMILY),
                                                                PRINT_FONT_SIZE,
                                                                96,
                                                                new Size(pdialog.PrintableAreaWidth, pdialog.PrintableAreaHeight),
brush, pen);

            // Print
            pdialog.PrintDocument(paginator, title);
        }
    }
}
