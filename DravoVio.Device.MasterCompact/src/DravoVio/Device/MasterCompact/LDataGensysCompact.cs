/*
 * Holds the parameter variables of one device as LVarParameter objects keyed by name. They are
 * loaded from an embedded XML resource chosen by the product code (6, 7 or 8), and later reshaped
 * by product switches, version updates and language changes. The constructor sets SOURCE before
 * FetchAll reads it, and every variable built from the XML gets the same Constant object, whose
 * option lists the I/O and MAJ methods edit. I/O function variables hold the Num of another
 * variable, and the label of the matching input or output variable is derived from it.
 * SaveVarModif records which of those labels count as user-edited, and RestoreVarModif and
 * ChangeVarLang respect that record. The MAJ methods read current values and switch dependent
 * parameters and option items on or off.
 */
using DravoVio.Util;
using System;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace DravoVio.Device.MasterCompact
{
    /// <summary>
    /// Enumerating an instance yields the variables of _vars in dictionary order, so foreach and
    /// LINQ over it see the same set that the string indexer reads.
    /// </summary>
    public class LDataGensysCompact : LDataIF, System.Collections.Generic.IEnumerable<LVariableIF>
    {
        /// <summary>
        /// Variables keyed by their Name attribute. ChangeDataListToRightProduct replaces the whole
        /// dictionary with new objects, so code still holding a variable from before that call
        /// keeps the old instance.
        /// </summary>
        private Dictionary<string, LVariableIF> _vars;
        /// <summary>
        /// Entries from the UserModify section of the resource, keyed by Name. SaveVarModif and
        /// RestoreVarModif treat a Label of "Y", or a key starting with T, as a variable whose
        /// label the user may edit. Filled once in FetchAll; ChangeDataListToRightProduct leaves it
        /// as it is.
        /// </summary>
        private readonly Dictionary<string, LVarModif> _mods;
        /// <summary>
        /// Product code from the constructor or the last ChangeDataListToRightProduct call.
        /// UpdateVersioning and ChangeLang build their file names from it, and only 6, 7 and 8 lead
        /// to a name.
        /// </summary>
        private int NbProduct;
        /// <summary>
        /// Names of user-editable variables whose label SaveVarModif judged as edited by the user.
        /// ChangeVarLang keeps their Label when switching language, and RestoreVarModif only
        /// rebuilds labels of names missing from it. It stays empty until SaveVarModif runs.
        /// </summary>
        private readonly List<string> _varModifModified;
        /// <summary>
        /// Manifest resource name of the variable file for the current product. It stays empty for
        /// a product code other than 6, 7 or 8, and FetchAll and UpdateVersioning read it, so it
        /// must be set before they run.
        /// </summary>
        private string SOURCE = "";

        /// <summary>
        /// Set on each variable built from the XML before Bind runs. UpdateVersioning also reads
        /// accuracy, unit and min/max tables from it, and the MAJ and custom-function methods
        /// change its option lists.
        /// </summary>
        public LConstantGensysCompact Constant { get; set; }

        public LLoggingGensysCompact Logging { get; set; }

        /// <summary>
        /// Filled by FetchAll from the VersionName attribute of
        /// /DravoVioDevice/CurrentGensysVersion/Version. With several such elements the last one
        /// wins, and with none it keeps its previous value.
        /// </summary>
        public string LastGensysVersion { get; set; }

        public string PathFile { get; set; }

        /// <summary>
        /// Number of EasyFlexLine objects that InitEasyFlexLines appends, so a new instance holds
        /// 50 lines.
        /// </summary>
        public const int EasyFlexNbLine = 50;

        public const int EasyFlexTimerMinVal = 0;
        public const int EasyFlexTimerMaxVal = 1000;

        public const int EasyFlexTimerAccuracy = 1;

        /// <summary>
        /// Wraps the public _easyFlexLines field. The setter swaps the whole list, replacing the 50
        /// lines built by the constructor with whatever the caller assigns.
        /// </summary>
        public List<EasyFlexLine> EasyFlexLines
        {
            get { return _easyFlexLines; }
            set { _easyFlexLines = value; }
        }

        /// <summary>
        /// Creates the containers and Constant first, because FetchAll fills _vars and _mods and
        /// hands Constant to each variable. productType picks the resource and is kept in NbProduct
        /// for later file-name choices.
        /// </summary>
        public LDataGensysCompact(int productType)
        {
            _vars = new Dictionary<string, LVariableIF>();
            _mods = new Dictionary<string, LVarModif>();

            Constant = new LConstantGensysCompact();
            Logging = new LLoggingGensysCompact();

            _varModifModified = new List<string>();

            NbProduct = productType;

            // Codes 6, 7 and 8 map to the three product resources; any other code leaves SOURCE as
            // an empty string.
            if (productType == 6) // MASTER
            {
                SOURCE = "DravoVio.Device.MasterCompact.GensysCompact_Variable_en_MASTER.xml";
            }
            else if (productType == 7) // MASTER_1DIslanMode
            {
                SOURCE = "DravoVio.Device.MasterCompact.GensysCompact_Variable_en_MASTER_1D.xml";
            }
            else if (productType == 8) // BTB_EXP108
            {
                SOURCE = "DravoVio.Device.MasterCompact.GensysCompact_Variable_en_BTB.xml";
            }

            PathFile = null;

            // Needs SOURCE set above. It reads the version, the variables and the UserModify
            // entries in one pass over the resource.
            FetchAll(productType);
            // _easyFlexLines gets its empty list from its field initializer, which runs before
            // this constructor body, so the 50 lines are appended to an existing list.
            InitEasyFlexLines();
        }

        /// <summary>
        /// Rebuilds the variable set from another product's resource while keeping the user's
        /// values. A name present in both the old and the new set takes the old Value, a name only
        /// in the new file keeps the file's Value, and a name only in the old set is dropped.
        /// Labels, limits and other attributes come from the new file, and _mods, LastGensysVersion
        /// and _varModifModified are left unchanged.
        /// </summary>
        public void ChangeDataListToRightProduct(int productType)
        {
            NbProduct = productType;

            XmlDocument doc = new XmlDocument();

            if (productType == 6) // MASTER
            {
                SOURCE = "DravoVio.Device.MasterCompact.GensysCompact_Variable_en_MASTER.xml";
            }
            else if (productType == 7) // MASTER_1DIslanMode
            {
                SOURCE = "DravoVio.Device.MasterCompact.GensysCompact_Variable_en_MASTER_1D.xml";
            }
            else if (productType == 8) // BTB_EXP108
            {
                SOURCE = "DravoVio.Device.MasterCompact.GensysCompact_Variable_en_BTB.xml";
            }

            // The resource is read from the assembly that contains this class, so the XML must be
            // compiled in as an embedded resource under exactly the name held in SOURCE.
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            Stream xmlStream = myAssembly.GetManifestResourceStream(SOURCE);

            // A load failure is only written to the trace output, and the method carries on with
            // the document as it stands.
            try
            {
                doc.Load(xmlStream);
            }
            catch (Exception e)
            {
                Trace.WriteLine("error:" + e.Message);
            }

            // Closed once loading is done; XmlDocument keeps the parsed nodes and needs no open
            // stream afterwards.
            xmlStream.Close();               

            // Only Var elements directly under /DravoVioDevice/Variable are read; each becomes one
            // new LVarParameter in a separate dictionary, so _vars stays intact until the swap at
            // the end.
            XmlNodeList nodeList = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            Dictionary<string, LVariableIF> tmpVar = new Dictionary<string, LVariableIF>();

            foreach (XmlElement node in nodeList)
            {
                var v = new LVarParameter();
                v.Constant = Constant;
                // Value comes from the Value attribute before Bind(node) reads the rest of the
                // element, the same order FetchAll uses.
                v.Value = node.GetAttribute("Value");
                v.Bind(node);
                // Dictionary.Add throws ArgumentException if the file has two Var elements with
                // the same Name.
                tmpVar.Add(v.Name, v);                
            }

            // Carries values over by name. If the old set held D1_NB_GROUP = 2 and the new file
            // lists D1_NB_GROUP with 1, the new variable ends up with 2.
            foreach (KeyValuePair<string, LVariableIF> pair in tmpVar)
            {
                if (_vars.ContainsKey(pair.Key))
                {                    
                    tmpVar[pair.Key].Value = _vars[pair.Key].Value;
                }
            }

            // From here every lookup sees the new objects, and the old dictionary is no longer
            // referenced by this instance.
            _vars = tmpVar;
        }
        
        /// <summary>
        /// Maps each digital input function variable to the variable holding that input's label,
        /// and to the label used when the function is 0. It covers the nine inputs D1_DIJ1 to
        /// D1_DIJ9.
        /// </summary>
        readonly Dictionary<string, DefineDefaultLabel> DictDInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
        {
            {"D1_DIJ1_FUNCTION", new DefineDefaultLabel {Define = "D1_INPUT1", DefaultLabel = "Input 1"} },
            {"D1_DIJ2_FUNCTION", new DefineDefaultLabel {Define = "D1_INPUT2", DefaultLabel = "Input 2"} },
            {"D1_DIJ3_FUNCTION", new DefineDefaultLabel {Define = "D1_INPUT3", DefaultLabel = "Input 3"} },
            {"D1_DIJ4_FUNCTION", new DefineDefaultLabel {Define = "D1_INPUT4", DefaultLabel = "Input 4"} },
            {"D1_DIJ5_FUNCTION", new DefineDefaultLabel {Define = "D1_INPUT5", DefaultLabel = "Input 5"} },
            {"D1_DIJ6_FUNCTION", new DefineDefaultLabel {Define = "D1_INPUT6", DefaultLabel = "Input 6"} },
            {"D1_DIJ7_FUNCTION", new DefineDefaultLabel {Define = "D1_INPUT7", DefaultLabel = "Input 7"} },
            {"D1_DIJ8_FUNCTION", new DefineDefaultLabel {Define = "D1_INPUT8", DefaultLabel = "Input 8"} },
            {"D1_DIJ9_FUNCTION", new DefineDefaultLabel {Define = "D1_INPUT9", DefaultLabel = "Input 9"} }
        };
        /// <summary>
        /// Same mapping for the 32 CANopen inputs. SetInputFunctionsToUnused merges it with the
        /// digital input table, and CheckIfIOFunctionsExist checks it against the logic input
        /// option list.
        /// </summary>
        readonly Dictionary<string, DefineDefaultLabel> DictCANopenInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
        {
            {"D1_FCT_CANOPEN_INPUT01", new DefineDefaultLabel {Define = "D1_CANOPEN_DI1", DefaultLabel = "CANopenInput01"} },
            {"D1_FCT_CANOPEN_INPUT02", new DefineDefaultLabel {Define = "D1_CANOPEN_DI2", DefaultLabel = "CANopenInput02"} },
            {"D1_FCT_CANOPEN_INPUT03", new DefineDefaultLabel {Define = "D1_CANOPEN_DI3", DefaultLabel = "CANopenInput03"} },
            {"D1_FCT_CANOPEN_INPUT04", new DefineDefaultLabel {Define = "D1_CANOPEN_DI4", DefaultLabel = "CANopenInput04"} },
            {"D1_FCT_CANOPEN_INPUT05", new DefineDefaultLabel {Define = "D1_CANOPEN_DI5", DefaultLabel = "CANopenInput05"} },
            {"D1_FCT_CANOPEN_INPUT06", new DefineDefaultLabel {Define = "D1_CANOPEN_DI6", DefaultLabel = "CANopenInput06"} },
            {"D1_FCT_CANOPEN_INPUT07", new DefineDefaultLabel {Define = "D1_CANOPEN_DI7", DefaultLabel = "CANopenInput07"} },
            {"D1_FCT_CANOPEN_INPUT08", new DefineDefaultLabel {Define = "D1_CANOPEN_DI8", DefaultLabel = "CANopenInput08"} },
            {"D1_FCT_CANOPEN_INPUT09", new DefineDefaultLabel {Define = "D1_CANOPEN_DI9", DefaultLabel = "CANopenInput09"} },
            {"D1_FCT_CANOPEN_INPUT10", new DefineDefaultLabel {Define = "D1_CANOPEN_DI10", DefaultLabel = "CANopenInput10"} },
            {"D1_FCT_CANOPEN_INPUT11", new DefineDefaultLabel {Define = "D1_CANOPEN_DI11", DefaultLabel = "CANopenInput11"} },
            {"D1_FCT_CANOPEN_INPUT12", new DefineDefaultLabel {Define = "D1_CANOPEN_DI12", DefaultLabel = "CANopenInput12"} },
            {"D1_FCT_CANOPEN_INPUT13", new DefineDefaultLabel {Define = "D1_CANOPEN_DI13", DefaultLabel = "CANopenInput13"} },
            {"D1_FCT_CANOPEN_INPUT14", new DefineDefaultLabel {Define = "D1_CANOPEN_DI14", DefaultLabel = "CANopenInput14"} },
            {"D1_FCT_CANOPEN_INPUT15", new DefineDefaultLabel {Define = "D1_CANOPEN_DI15", DefaultLabel = "CANopenInput15"} },
            {"D1_FCT_CANOPEN_INPUT16", new DefineDefaultLabel {Define = "D1_CANOPEN_DI16", DefaultLabel = "CANopenInput16"} },
            {"D1_FCT_CANOPEN_INPUT17", new DefineDefaultLabel {Define = "D1_CANOPEN_DI17", DefaultLabel = "CANopenInput17"} },
            {"D1_FCT_CANOPEN_INPUT18", new DefineDefaultLabel {Define = "D1_CANOPEN_DI18", DefaultLabel = "CANopenInput18"} },
            {"D1_FCT_CANOPEN_INPUT19", new DefineDefaultLabel {Define = "D1_CANOPEN_DI19", DefaultLabel = "CANopenInput19"} },
            {"D1_FCT_CANOPEN_INPUT20", new DefineDefaultLabel {Define = "D1_CANOPEN_DI20", DefaultLabel = "CANopenInput20"} },
            {"D1_FCT_CANOPEN_INPUT21", new DefineDefaultLabel {Define = "D1_CANOPEN_DI21", DefaultLabel = "CANopenInput21"} },
            {"D1_FCT_CANOPEN_INPUT22", new DefineDefaultLabel {Define = "D1_CANOPEN_DI22", DefaultLabel = "CANopenInput22"} },
            {"D1_FCT_CANOPEN_INPUT23", new DefineDefaultLabel {Define = "D1_CANOPEN_DI23", DefaultLabel = "CANopenInput23"} },
            {"D1_FCT_CANOPEN_INPUT24", new DefineDefaultLabel {Define = "D1_CANOPEN_DI24", DefaultLabel = "CANopenInput24"} },
            {"D1_FCT_CANOPEN_INPUT25", new DefineDefaultLabel {Define = "D1_CANOPEN_DI25", DefaultLabel = "CANopenInput25"} },
            {"D1_FCT_CANOPEN_INPUT26", new DefineDefaultLabel {Define = "D1_CANOPEN_DI26", DefaultLabel = "CANopenInput26"} },
            {"D1_FCT_CANOPEN_INPUT27", new DefineDefaultLabel {Define = "D1_CANOPEN_DI27", DefaultLabel = "CANopenInput27"} },
            {"D1_FCT_CANOPEN_INPUT28", new DefineDefaultLabel {Define = "D1_CANOPEN_DI28", DefaultLabel = "CANopenInput28"} },
            {"D1_FCT_CANOPEN_INPUT29", new DefineDefaultLabel {Define = "D1_CANOPEN_DI29", DefaultLabel = "CANopenInput29"} },
            {"D1_FCT_CANOPEN_INPUT30", new DefineDefaultLabel {Define = "D1_CANOPEN_DI30", DefaultLabel = "CANopenInput30"} },
            {"D1_FCT_CANOPEN_INPUT31", new DefineDefaultLabel {Define = "D1_CANOPEN_DI31", DefaultLabel = "CANopenInput31"} },
            {"D1_FCT_CANOPEN_INPUT32", new DefineDefaultLabel {Define = "D1_CANOPEN_DI32", DefaultLabel = "CANopenInput32"} }
        };
        /// <summary>
        /// Mapping for the three analog measure functions. The methods that handle D1_FCT_MEAS1 to
        /// 3 also mirror the label into D1_INPUT10, D1_INPUT11 or D1_INPUT12.
        /// </summary>
        readonly Dictionary<string, DefineDefaultLabel> DictAnalogInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
        {
            {"D1_FCT_MEAS1", new DefineDefaultLabel {Define = "D1_AN_MEASURE1", DefaultLabel = "Analog 1"} },
            {"D1_FCT_MEAS2", new DefineDefaultLabel {Define = "D1_AN_MEASURE2", DefaultLabel = "Analog 2"} },
            {"D1_FCT_MEAS3", new DefineDefaultLabel {Define = "D1_AN_MEASURE3", DefaultLabel = "Analog 3"} }
        };
        /// <summary>
        /// Mapping for six outputs and two relays; InitInputOutputsLabels walks it together with
        /// the digital input table.
        /// </summary>
        readonly Dictionary<string, DefineDefaultLabel> DictDOutFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
        {
            {"D1_OUTPUT1_FUNCTION", new DefineDefaultLabel {Define = "D1_OUTPUT1", DefaultLabel = "Output 1"} },
            {"D1_OUTPUT2_FUNCTION", new DefineDefaultLabel {Define = "D1_OUTPUT2", DefaultLabel = "Output 2"} },
            {"D1_OUTPUT3_FUNCTION", new DefineDefaultLabel {Define = "D1_OUTPUT3", DefaultLabel = "Output 3"} },
            {"D1_OUTPUT4_FUNCTION", new DefineDefaultLabel {Define = "D1_OUTPUT4", DefaultLabel = "Output 4"} },
            {"D1_OUTPUT5_FUNCTION", new DefineDefaultLabel {Define = "D1_OUTPUT5", DefaultLabel = "Output 5"} },
            {"D1_OUTPUT6_FUNCTION", new DefineDefaultLabel {Define = "D1_OUTPUT6", DefaultLabel = "Output 6"} },
            {"D1_RELAY1_FUNCTION", new DefineDefaultLabel {Define = "D1_RELAY1", DefaultLabel = "Relay 1"} },
            {"D1_RELAY2_FUNCTION", new DefineDefaultLabel {Define = "D1_RELAY2", DefaultLabel = "Relay 2"} }
        };
        /// <summary>
        /// Mapping for the 32 CANopen outputs, checked against the same option list as the wired
        /// outputs.
        /// </summary>
        readonly Dictionary<string, DefineDefaultLabel> DictCANopenOutFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
        {
            {"D1_FCT_CANOPEN_OUTPUT01", new DefineDefaultLabel {Define = "D1_DO01", DefaultLabel = "CANopen Out 01"} },
            {"D1_FCT_CANOPEN_OUTPUT02", new DefineDefaultLabel {Define = "D1_DO02", DefaultLabel = "CANopen Out 02"} },
            {"D1_FCT_CANOPEN_OUTPUT03", new DefineDefaultLabel {Define = "D1_DO03", DefaultLabel = "CANopen Out 03"} },
            {"D1_FCT_CANOPEN_OUTPUT04", new DefineDefaultLabel {Define = "D1_DO04", DefaultLabel = "CANopen Out 04"} },
            {"D1_FCT_CANOPEN_OUTPUT05", new DefineDefaultLabel {Define = "D1_DO05", DefaultLabel = "CANopen Out 05"} },
            {"D1_FCT_CANOPEN_OUTPUT06", new DefineDefaultLabel {Define = "D1_DO06", DefaultLabel = "CANopen Out 06"} },
            {"D1_FCT_CANOPEN_OUTPUT07", new DefineDefaultLabel {Define = "D1_DO07", DefaultLabel = "CANopen Out 07"} },
            {"D1_FCT_CANOPEN_OUTPUT08", new DefineDefaultLabel {Define = "D1_DO08", DefaultLabel = "CANopen Out 08"} },
            {"D1_FCT_CANOPEN_OUTPUT09", new DefineDefaultLabel {Define = "D1_DO09", DefaultLabel = "CANopen Out 09"} },
            {"D1_FCT_CANOPEN_OUTPUT10", new DefineDefaultLabel {Define = "D1_DO10", DefaultLabel = "CANopen Out 10"} },
            {"D1_FCT_CANOPEN_OUTPUT11", new DefineDefaultLabel {Define = "D1_DO11", DefaultLabel = "CANopen Out 11"} },
            {"D1_FCT_CANOPEN_OUTPUT12", new DefineDefaultLabel {Define = "D1_DO12", DefaultLabel = "CANopen Out 12"} },
            {"D1_FCT_CANOPEN_OUTPUT13", new DefineDefaultLabel {Define = "D1_DO13", DefaultLabel = "CANopen Out 13"} },
            {"D1_FCT_CANOPEN_OUTPUT14", new DefineDefaultLabel {Define = "D1_DO14", DefaultLabel = "CANopen Out 14"} },
            {"D1_FCT_CANOPEN_OUTPUT15", new DefineDefaultLabel {Define = "D1_DO15", DefaultLabel = "CANopen Out 15"} },
            {"D1_FCT_CANOPEN_OUTPUT16", new DefineDefaultLabel {Define = "D1_DO16", DefaultLabel = "CANopen Out 16"} },
            {"D1_FCT_CANOPEN_OUTPUT17", new DefineDefaultLabel {Define = "D1_DO17", DefaultLabel = "CANopen Out 17"} },
            {"D1_FCT_CANOPEN_OUTPUT18", new DefineDefaultLabel {Define = "D1_DO18", DefaultLabel = "CANopen Out 18"} },
            {"D1_FCT_CANOPEN_OUTPUT19", new DefineDefaultLabel {Define = "D1_DO19", DefaultLabel = "CANopen Out 19"} },
            {"D1_FCT_CANOPEN_OUTPUT20", new DefineDefaultLabel {Define = "D1_DO20", DefaultLabel = "CANopen Out 20"} },
            {"D1_FCT_CANOPEN_OUTPUT21", new DefineDefaultLabel {Define = "D1_DO21", DefaultLabel = "CANopen Out 21"} },
            {"D1_FCT_CANOPEN_OUTPUT22", new DefineDefaultLabel {Define = "D1_DO22", DefaultLabel = "CANopen Out 22"} },
            {"D1_FCT_CANOPEN_OUTPUT23", new DefineDefaultLabel {Define = "D1_DO23", DefaultLabel = "CANopen Out 23"} },
            {"D1_FCT_CANOPEN_OUTPUT24", new DefineDefaultLabel {Define = "D1_DO24", DefaultLabel = "CANopen Out 24"} },
            {"D1_FCT_CANOPEN_OUTPUT25", new DefineDefaultLabel {Define = "D1_DO25", DefaultLabel = "CANopen Out 25"} },
            {"D1_FCT_CANOPEN_OUTPUT26", new DefineDefaultLabel {Define = "D1_DO26", DefaultLabel = "CANopen Out 26"} },
            {"D1_FCT_CANOPEN_OUTPUT27", new DefineDefaultLabel {Define = "D1_DO27", DefaultLabel = "CANopen Out 27"} },
            {"D1_FCT_CANOPEN_OUTPUT28", new DefineDefaultLabel {Define = "D1_DO28", DefaultLabel = "CANopen Out 28"} },
            {"D1_FCT_CANOPEN_OUTPUT29", new DefineDefaultLabel {Define = "D1_DO29", DefaultLabel = "CANopen Out 29"} },
            {"D1_FCT_CANOPEN_OUTPUT30", new DefineDefaultLabel {Define = "D1_DO30", DefaultLabel = "CANopen Out 30"} },
            {"D1_FCT_CANOPEN_OUTPUT31", new DefineDefaultLabel {Define = "D1_DO31", DefaultLabel = "CANopen Out 31"} },
            {"D1_FCT_CANOPEN_OUTPUT32", new DefineDefaultLabel {Define = "D1_DO32", DefaultLabel = "CANopen Out 32"} }
        };
        /// <summary>
        /// Names of the nine option lists, three per product, that can carry custom items.
        /// ChangeCustomFunctionsLang walks all of them, whatever NbProduct is.
        /// </summary>
        readonly List<string> LOptionsIOFunctions =new List<string>()
        {
            "MASTERInputFunctions", "MASTERAnalogInputFunctions", "MASTEROutputFunctions",
            "MASTER_1DInputFunctions", "MASTER_1DAnalogInputFunctions", "MASTER_1DOutputFunctions",
            "BTBInputFunctions", "BTBAnalogInputFunctions", "BTBOutputFunctions"
        };

        /// <summary>
        /// Names of the output function variables, the same keys as
        /// DictDOutFunctDefinesDefaultLabels, but exposed statically.
        /// </summary>
        public static readonly List<string> ListOutputsFunctions = new List<string>()
        {
            "D1_OUTPUT1_FUNCTION", "D1_OUTPUT2_FUNCTION", "D1_OUTPUT3_FUNCTION", "D1_OUTPUT4_FUNCTION",
            "D1_OUTPUT5_FUNCTION", "D1_OUTPUT6_FUNCTION", "D1_RELAY1_FUNCTION", "D1_RELAY2_FUNCTION"
        };
        public static readonly List<string> ListCANOpenOutputsFunctions = new List<string>()
        {
            "D1_FCT_CANOPEN_OUTPUT01", "D1_FCT_CANOPEN_OUTPUT02", "D1_FCT_CANOPEN_OUTPUT03", "D1_FCT_CANOPEN_OUTPUT04",
            "D1_FCT_CANOPEN_OUTPUT05", "D1_FCT_CANOPEN_OUTPUT06", "D1_FCT_CANOPEN_OUTPUT07", "D1_FCT_CANOPEN_OUTPUT08",
            "D1_FCT_CANOPEN_OUTPUT09", "D1_FCT_CANOPEN_OUTPUT10", "D1_FCT_CANOPEN_OUTPUT11", "D1_FCT_CANOPEN_OUTPUT12",
            "D1_FCT_CANOPEN_OUTPUT13", "D1_FCT_CANOPEN_OUTPUT14", "D1_FCT_CANOPEN_OUTPUT15", "D1_FCT_CANOPEN_OUTPUT16",
            "D1_FCT_CANOPEN_OUTPUT17", "D1_FCT_CANOPEN_OUTPUT18", "D1_FCT_CANOPEN_OUTPUT19", "D1_FCT_CANOPEN_OUTPUT20",
            "D1_FCT_CANOPEN_OUTPUT21", "D1_FCT_CANOPEN_OUTPUT22", "D1_FCT_CANOPEN_OUTPUT23", "D1_FCT_CANOPEN_OUTPUT24",
            "D1_FCT_CANOPEN_OUTPUT25", "D1_FCT_CANOPEN_OUTPUT26", "D1_FCT_CANOPEN_OUTPUT27", "D1_FCT_CANOPEN_OUTPUT28",
            "D1_FCT_CANOPEN_OUTPUT29", "D1_FCT_CANOPEN_OUTPUT30", "D1_FCT_CANOPEN_OUTPUT31", "D1_FCT_CANOPEN_OUTPUT32"
        };
        /// <summary>
        /// Digital, analog and CANopen input function names. MAJRemoteStartTimer scans all three
        /// lists to see whether any input is set to the remote start function.
        /// </summary>
        public static readonly List<string> ListDigitalInputsFunctions = new List<string>()
        {
            "D1_DIJ1_FUNCTION", "D1_DIJ2_FUNCTION", "D1_DIJ3_FUNCTION", "D1_DIJ4_FUNCTION",
            "D1_DIJ5_FUNCTION", "D1_DIJ6_FUNCTION", "D1_DIJ7_FUNCTION", "D1_DIJ8_FUNCTION", "D1_DIJ9_FUNCTION"
        };

        public static readonly List<string> ListAnalogInputsFunctions = new List<string>()
        {
            "D1_FCT_MEAS1", "D1_FCT_MEAS2", "D1_FCT_MEAS3"
        };

        public static readonly List<string> ListCANOpenInputsFunctions = new List<string>()
        {
            "D1_FCT_CANOPEN_INPUT01", "D1_FCT_CANOPEN_INPUT02", "D1_FCT_CANOPEN_INPUT03", "D1_FCT_CANOPEN_INPUT04",
            "D1_FCT_CANOPEN_INPUT05", "D1_FCT_CANOPEN_INPUT06", "D1_FCT_CANOPEN_INPUT07", "D1_FCT_CANOPEN_INPUT08",
            "D1_FCT_CANOPEN_INPUT09", "D1_FCT_CANOPEN_INPUT10", "D1_FCT_CANOPEN_INPUT11", "D1_FCT_CANOPEN_INPUT12",
            "D1_FCT_CANOPEN_INPUT13", "D1_FCT_CANOPEN_INPUT14", "D1_FCT_CANOPEN_INPUT15", "D1_FCT_CANOPEN_INPUT16",
            "D1_FCT_CANOPEN_INPUT17", "D1_FCT_CANOPEN_INPUT18", "D1_FCT_CANOPEN_INPUT19", "D1_FCT_CANOPEN_INPUT20",
            "D1_FCT_CANOPEN_INPUT21", "D1_FCT_CANOPEN_INPUT22", "D1_FCT_CANOPEN_INPUT23", "D1_FCT_CANOPEN_INPUT24",
            "D1_FCT_CANOPEN_INPUT25", "D1_FCT_CANOPEN_INPUT26", "D1_FCT_CANOPEN_INPUT27", "D1_FCT_CANOPEN_INPUT28",
            "D1_FCT_CANOPEN_INPUT29", "D1_FCT_CANOPEN_INPUT30", "D1_FCT_CANOPEN_INPUT31", "D1_FCT_CANOPEN_INPUT32"
        };        

        /// <summary>
        /// Looks variables up by name. The getter returns null for an unknown name instead of
        /// throwing, and the setter adds the name or replaces its variable. Most callers here cast
        /// the result with as LVarParameter and use it at once, so they rely on the name existing.
        /// </summary>
        public LVariableIF this[string name]
        {
            get
            {
                LVariableIF v;
                _vars.TryGetValue(name, out v);
                return v;
            }
            set { _vars[name] = value; }
        }

        /// <summary>
        /// Finds the variable whose Num string equals num by a linear scan of _vars, returning the
        /// first match or null. The comparison is exact and ordinal, so callers turn an integer
        /// function value into text with Convert.ToString; value 100 matches Num "100" but not
        /// "0100".
        /// </summary>
        public LVariableIF GetVarByNum(string num)
        {
            foreach (var v in _vars)
            {                
                LVarParameter var = v.Value as LVarParameter;
                // A variable that is not an LVarParameter makes var null and the Num access throw;
                // the catch then ends the whole search with null instead of moving on to the next
                // variable.
                try
                {
                    if (var.Num == num)
                        return v.Value;
                }
                catch
                {
                    return null;
                }
                
            }
            return null;
        }

        /// <summary>
        /// Converts the stored Value, which may be a string from the XML or a number set in code,
        /// with Convert.ToInt32. "12" gives 12, a non-numeric string throws FormatException, and an
        /// unknown name throws because the indexer returns null.
        /// </summary>
        public int GetIntValue(string name)
        {
            return Convert.ToInt32(this[name].Value);
        }
        /// <summary>
        /// Goes through Convert.ToUInt16 before widening to int, so a negative value or one above
        /// 65535 throws OverflowException; "1" gives 1. The MAJ methods read all their on/off
        /// switches through it.
        /// </summary>
        public int GetUInt16Value(string name)
        {
            return Convert.ToUInt16(this[name].Value);
        }
        /// <summary>
        /// Same conversion to double; for a string Value the current thread's culture decides the
        /// decimal separator.
        /// </summary>
        public double GetDoubleValue(string name)
        {
            return Convert.ToDouble(this[name].Value);
        }
        /// <summary>
        /// Stores the boxed double itself, so after this call the variable's Value is a double
        /// rather than the string read from XML. The name must exist.
        /// </summary>
        public void SetDoubleValue(string name, double value)
        {           
            this[name].Value = value;
        }

        /// <summary>
        /// Switches IsEnabled on the named variable. The name must exist and hold an LVarParameter,
        /// since the cast result is used without a null check.
        /// </summary>
        public void IsEnabledVarParameter(string name,bool IsEnabled)
        {
            LVarParameter var = this[name] as LVarParameter;
            var.IsEnabled = IsEnabled;
        }

        /// <summary>
        /// Sets both the short Label and the longer Display text. A null argument or a variable of
        /// another type is skipped without error, so UpdateDisplayVars can pass a name missing from
        /// the current file.
        /// </summary>
        public void ChangeLabelDisplay(LVariableIF varif, string Label, string Display)
        {
            LVarParameter var = varif as LVarParameter;
            if(var != null)
            {
                var.Label = Label;
                var.Display = Display;
            }
        }

        /// <summary>
        /// Yields values lazily from the dictionary that _vars refers to when enumeration starts.
        /// Adding a new name through the indexer during the loop makes the next step throw
        /// InvalidOperationException.
        /// </summary>
        public System.Collections.Generic.IEnumerator<LVariableIF> GetEnumerator()
        {
            foreach (KeyValuePair<string, LVariableIF> kvp in _vars)
            {
                yield return kvp.Value;
            }
        }

        /// <summary>
        /// Non-generic form required by IEnumerable; it hands back the generic iterator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Loads the product resource named by SOURCE into _vars and _mods. Both use Add, so it
        /// only works on dictionaries that do not yet hold those names; a second call on the same
        /// instance throws on the first repeated name.
        /// </summary>
        public void FetchAll(int productType)
        {
            XmlDocument doc = new XmlDocument();

            Assembly myAssembly = Assembly.GetExecutingAssembly();
            Stream xmlStream = myAssembly.GetManifestResourceStream(SOURCE);

            try
            {
                doc.Load(xmlStream);
            }
            catch (Exception e)
            {
                Trace.WriteLine("error:" + e.Message);
            }

            xmlStream.Close();

            XmlNodeList LastGensysVersionNode = doc.SelectNodes("/DravoVioDevice/CurrentGensysVersion/Version");
            foreach (XmlElement node in LastGensysVersionNode)
            {
                LastGensysVersion = node.GetAttribute("VersionName");
            }

            // Each Var element becomes an LVarParameter built the same way as in
            // ChangeDataListToRightProduct; a repeated Name throws from Add.
            XmlNodeList nodeList = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            foreach (XmlElement node in nodeList)
            {
                var v = new LVarParameter();
                v.Constant = Constant;
                v.Value = node.GetAttribute("Value");
                v.Bind(node);
                _vars.Add(v.Name, v);
            }

            // UserModify entries record only Name, Label and Unit. They are kept apart from _vars,
            // so the indexer and enumeration never return them; the label methods read their Label
            // flag.
            XmlNodeList nodeListMod = doc.SelectNodes("/DravoVioDevice/UserModify/Var");
            foreach (XmlElement node in nodeListMod)
            {
                var v = new LVarModif();
                v.Name = node.GetAttribute("Name");
                v.Label = node.GetAttribute("Label");
                v.Unit = node.GetAttribute("Unit");
                _mods.Add(v.Name, v);
            }

        }

        /// <summary>
        /// Refreshes accuracy, unit and min/max of existing variables from either the current
        /// resource or an older one. Then it marks every variable missing from that file with
        /// DoNotSend and disables it. Values and labels are not read from the file, and names found
        /// only in the file are not added.
        /// </summary>
        public void UpdateVersioning(string PreviousVersionToUpdate)
        {
            XmlDocument doc = new XmlDocument();

            Assembly myAssembly = Assembly.GetExecutingAssembly();
            Stream xmlStream;

            // An empty string selects the current product resource; any other string names an
            // older file in the PreviousVariableVersion resource folder.
            if(PreviousVersionToUpdate == "")
            {
                xmlStream = myAssembly.GetManifestResourceStream(SOURCE);
            }
            else
            {
                // The version text is placed between the product part and .xml, and the whole name
                // is then prefixed with the PreviousVariableVersion namespace. For a product code
                // other than 6, 7 or 8 the file part stays empty.
                string previousversionFileName = "";
                if (NbProduct == 6) // MASTER
                {
                    previousversionFileName = "DravoVio.Device.MasterCompact.GensysCompact_Variable_en_MASTER" + PreviousVersionToUpdate + ".xml";
                }
                else if (NbProduct == 7) // MASTER_1DIslanMode
                {
                    previousversionFileName = "DravoVio.Device.MasterCompact.GensysCompact_Variable_en_MASTER_1D" + PreviousVersionToUpdate + ".xml";
                }
                else if (NbProduct == 8) // BTB_EXP108
                {
                    previousversionFileName = "DravoVio.Device.MasterCompact.GensysCompact_Variable_en_BTB" + PreviousVersionToUpdate + ".xml";
                }

                xmlStream = myAssembly.GetManifestResourceStream("DravoVio.Device.MasterCompact.PreviousVariableVersion."+ previousversionFileName);
            }
                        
            try
            {
                doc.Load(xmlStream);
            }
            catch (Exception e)
            {
                Trace.WriteLine("error:" + e.Message);
            }

            // GetManifestResourceStream returns null for a name not in the assembly, hence the
            // null-conditional close.
            xmlStream?.Close();
            
            // Collects every Name in the chosen file, so the pass after ResetAllDoNotSend can tell
            // which variables the file lacks.
            List<string> listNameFromFile = new List<string>();

            XmlNodeList nodeList = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            foreach (XmlElement node in nodeList)
            {
                // For a name already in _vars, v is switched to the existing variable, so changes
                // land on the instance other code holds. A name not in _vars changes nothing and
                // is only recorded in listNameFromFile.
                LVarParameter v = new LVarParameter();
                string Name = node.GetAttribute("Name");
                v.Name = Name;
                listNameFromFile.Add(Name);

                if (_vars.ContainsKey(Name))
                {
                    v = _vars[Name] as LVarParameter;

                    // Attributes are applied unless the variable is listed in UserModify and its
                    // name starts with T or O; for those, the current accuracy, unit and limits
                    // stay. For example, a T-prefixed name absent from _mods is updated, while the
                    // same name present in _mods is kept.
                    if (!_mods.ContainsKey(Name) || (!Name.StartsWith("T", StringComparison.Ordinal) && !Name.StartsWith("O", StringComparison.Ordinal)))
                    {
                        string accuracyatt = node.GetAttribute("Accuracy");
                        // Each attribute is applied only when present and non-empty. GetAttribute
                        // returns an empty string for a missing attribute, which leaves the
                        // current setting in place.
                        if (accuracyatt.Length > 0 && Constant != null)
                        {
                            v.Accuracy = Constant.GetAccuracy(accuracyatt);
                        }

                        string unitatt = node.GetAttribute("Unit");
                        if (unitatt.Length > 0 && Constant != null)
                        {
                            v.Unit = Constant.GetUnit(unitatt);
                        }

                        string minmaxatt = node.GetAttribute("MinMax");
                        if (minmaxatt.Length > 0 && Constant != null)
                        {                            
                            // An unknown min/max key gives null, which is replaced by an empty
                            // LMinMax while Min and Max keep their old values. Otherwise the raw
                            // limits are scaled by 10 to the power of the accuracy place, using
                            // the accuracy just applied or the earlier one. Place 2 gives exp 100,
                            // so a raw Min of 1500 becomes 15.
                            v.MinMax = Constant.GetMinMax(minmaxatt);
                            if (v.MinMax == null)
                            {
                                v.MinMax = new LMinMax();
                            }
                            else
                            {
                                int exp = (int)Math.Pow(10, v.Accuracy.Place);
                                v.Min = v.MinMax.Min / exp;
                                v.Max = v.MinMax.Max / exp;
                            }
                                
                        }
                    }                    
                    
                    this._vars[Name] = v;
                }
            }

            // Clears DoNotSend and re-enables every variable first, so flags from an earlier call
            // do not survive. This also overwrites any IsEnabled state the MAJ methods set, and
            // those states stay lost until the MAJ methods run again.
            ResetAllDoNotSend();

            // Parameter variables doesn't exist in the selected version
            List<string> lvarlist = new List<string>(_vars.Keys);
            // A copy of the keys is walked and only flag properties change. Each name absent from
            // the chosen file is excluded from sending and disabled; listNameFromFile.Exists is a
            // linear scan per name.
            foreach (string define in lvarlist)
            {
                if (!listNameFromFile.Exists(element => element.Equals(define)))
                {
                    LVarParameter v = new LVarParameter();
                    v = _vars[define] as LVarParameter;

                    v.DoNotSend = true;
                    v.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Puts every variable back to sendable and enabled. The cast assumes every entry is an
        /// LVarParameter, as the XML loaders produce.
        /// </summary>
        private void ResetAllDoNotSend()
        {
            List<string> lvarlist = new List<string>(_vars.Keys);
            foreach (string define in lvarlist)
            {                
                LVarParameter v = new LVarParameter();
                v = _vars[define] as LVarParameter;
                    
                v.DoNotSend = false;
                v.IsEnabled = true;                
            }
        }

        /// <summary>
        /// Switches variable labels, constant texts and custom option texts to lang. The file
        /// GensysCompact_Variable_&lt;lang&gt;_&lt;product&gt;.xml is taken from the application
        /// base directory when it exists there, otherwise from the embedded resources. For lang
        /// "fr" and product 6 that name is GensysCompact_Variable_fr_MASTER.xml.
        /// </summary>
        public void ChangeLang(string lang)
        {
            string varLangFileName = "";
            if (NbProduct == 6) // MASTER
            {
                varLangFileName = "GensysCompact_Variable_" + lang + "_MASTER.xml";
            }
            else if(NbProduct == 8) // BTB_EXP108
            {
                varLangFileName = "GensysCompact_Variable_" + lang + "_BTB.xml";
            }
            else if(NbProduct == 7) // MASTER_1DIslanMode
            {
                varLangFileName = "GensysCompact_Variable_" + lang + "_MASTER_1D.xml";
            }

            XmlDocument var_doc = new XmlDocument();

            string varLangFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, varLangFileName);
            // A file on disk takes precedence over the built-in resource, so a translation file
            // placed beside the executable is used instead of the compiled one.
            if (File.Exists(varLangFilePath))
            {
                TextReader txt = new StreamReader(varLangFilePath);
                var_doc.Load(txt);
                txt.Close();
            }
            else
            {
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                // When neither a file nor a resource exists, var_doc stays an empty document
                // rather than null.
                Stream xmlStream = myAssembly.GetManifestResourceStream("DravoVio.Device.MasterCompact." + varLangFileName);
                if (xmlStream != null)
                {
                    var_doc.Load(xmlStream);
                    xmlStream.Close();
                }
            }

            // Order matters. Variable labels change first, and Constant switches its own texts
            // next. ChangeCustomFunctionsLang then copies the already translated labels into the
            // custom option items.
            ChangeVarLang(var_doc);
            Constant.ChangeLang(lang);
            ChangeCustomFunctionsLang();
        }
        
        /// <summary>
        /// Applies translated Label and Display texts from doc to variables by name; names not in
        /// _vars are ignored.
        /// </summary>
        private void ChangeVarLang(XmlDocument doc)
        {
            if (doc == null) return;

            XmlNodeList nodeList = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            foreach (XmlElement node in nodeList)
            {
                string name = node.GetAttribute("Name");
                string label = node.GetAttribute("Label");
                string display = null;
                // Display falls back to the trimmed label when the file gives no Display
                // attribute. For Label " Input 1 " and no Display, Display becomes "Input 1" while
                // Label keeps its spaces.
                if (node.GetAttribute("Display").Length > 0)
                {
                    display = node.GetAttribute("Display");
                }
                else
                {
                    display = label.Trim();
                }

                if (name.Length > 0)
                {                    
                    LVarParameter var = this[name] as LVarParameter;

                    // T0000 to T0006 are never relabelled from the language file, neither Label
                    // nor Display.
                    if (var != null && name != "T0000" 
                        && name != "T0001" && name != "T0002" && name != "T0003" 
                        && name != "T0004" && name != "T0005" && name != "T0006")
                    {
                        // A label recorded as user-edited by SaveVarModif survives the language
                        // switch; Display is still translated.
                        if (!_varModifModified.Contains(name))
                            var.Label = label;
                        var.Display = display;
                    }

                }
            }
        }
        
        /// <summary>
        /// True only for the three analog measure variables. Their accuracy and unit changes are
        /// pushed to dependent variables by the two handlers below.
        /// </summary>
        public static bool IsSpecVar(LVariableIF var)
        {
            if (var.Name == "D1_AN_MEASURE1"
                || var.Name == "D1_AN_MEASURE2"
                || var.Name == "D1_AN_MEASURE3")
                return true;
            return false;
        }

        /// <summary>
        /// Copies the measure's accuracy to each dependent variable through ChangeAccuracy.
        /// Dependent names missing from the current product are skipped. Any other variable yields
        /// an empty list, so nothing happens.
        /// </summary>
        public void OnSpecVarAccuracyChanged(LVarParameter var)
        {
            List<string> variableKeys = GetSpecVarAffected(var);

            for (int i = 0; i < variableKeys.Count; i++)
            {
                LVarParameter actvar = this[variableKeys[i]] as LVarParameter;
                if (actvar != null)
                {
                    actvar.ChangeAccuracy(var.Accuracy);
                }
            }
        }

        /// <summary>
        /// Same propagation for the unit: each dependent variable gets the measure's Unit.Value, so
        /// var.Unit must not be null.
        /// </summary>
        public void OnSpecVarUnitChanged(LVarParameter var)
        {
            List<string> variableKeys = GetSpecVarAffected(var);

            for (int i = 0; i < variableKeys.Count; i++)
            {
                LVarParameter actvar = this[variableKeys[i]] as LVarParameter;
                if (actvar != null)
                {
                    actvar.UnitValue = var.Unit.Value;
                }
            }
        }

        /// <summary>
        /// Lists the 15 variables tied to one analog measure: the eleven CALIB entries, the LV and
        /// LV2 measure entries, and the LO and HI level entries of that analog input. Any other
        /// name gives an empty list.
        /// </summary>
        protected List<string> GetSpecVarAffected(LVarParameter var)
        {
            List<string> variableKeys = new List<string>();
            switch (var.Name)
            {
                case ("D1_AN_MEASURE1"):
                    {
                        variableKeys.AddRange(new List<string>() {
                        "D1_AN1_CALIB01",
                        "D1_AN1_CALIB02",
                        "D1_AN1_CALIB03",
                        "D1_AN1_CALIB04",
                        "D1_AN1_CALIB05",
                        "D1_AN1_CALIB06",
                        "D1_AN1_CALIB07",
                        "D1_AN1_CALIB08",
                        "D1_AN1_CALIB09",
                        "D1_AN1_CALIB10",
                        "D1_AN1_CALIB11",
                        "D1_LV_MEAS1",
                        "D1_LV2_MEAS1",
                        "D1_ANALOG1_LO_LVL",
                        "D1_ANALOG1_HI_LVL"
                    });
                    }
                    break;
                case ("D1_AN_MEASURE2"):
                    {
                        variableKeys.AddRange(new List<string>() {
                        "D1_AN2_CALIB01",
                        "D1_AN2_CALIB02",
                        "D1_AN2_CALIB03",
                        "D1_AN2_CALIB04",
                        "D1_AN2_CALIB05",
                        "D1_AN2_CALIB06",
                        "D1_AN2_CALIB07",
                        "D1_AN2_CALIB08",
                        "D1_AN2_CALIB09",
                        "D1_AN2_CALIB10",
                        "D1_AN2_CALIB11",
                        "D1_LV_MEAS2",
                        "D1_LV2_MEAS2",
                        "D1_ANALOG2_LO_LVL",
                        "D1_ANALOG2_HI_LVL"
                    });
                    }
                    break;
                case ("D1_AN_MEASURE3"):
                    {
                        variableKeys.AddRange(new List<string>() {
                        "D1_AN3_CALIB01",
                        "D1_AN3_CALIB02",
                        "D1_AN3_CALIB03",
                        "D1_AN3_CALIB04",
                        "D1_AN3_CALIB05",
                        "D1_AN3_CALIB06",
                        "D1_AN3_CALIB07",
                        "D1_AN3_CALIB08",
                        "D1_AN3_CALIB09",
                        "D1_AN3_CALIB10",
                        "D1_AN3_CALIB11",
                        "D1_LV_MEAS3",
                        "D1_LV2_MEAS3",
                        "D1_ANALOG3_LO_LVL",
                        "D1_ANALOG3_HI_LVL"
                    });
                    }
                    break;
            }
            return variableKeys;
        }

        /// <summary>
        /// This function allows to change the value of a digital or analog input to unused
        /// </summary>
        /// <param name="DisableFunctDefine"></param>
        public void SetInputFunctionsToUnused(string DisableFunctDefine)
        {
            // Merges the digital and CANopen input tables into one dictionary; ToDictionary would
            // throw on a repeated key, and these tables have none. Analog input and output
            // functions are not reset by this method.
            Dictionary<string, DefineDefaultLabel> DictDInAndCANInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>();
            DictDInAndCANInFunctDefinesDefaultLabels = DictDInFunctDefinesDefaultLabels
                .Concat(DictCANopenInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);

            LVarParameter var = this[DisableFunctDefine] as LVarParameter;
            // The value to clear is the Num of the given variable, converted to int. A Num of
            // "1500" sends every input function holding 1500 back to 0. Its label variable goes
            // back to the default, for example D1_INPUT3 to "Input 3" for D1_DIJ3_FUNCTION.
            int value = Convert.ToInt32(var.Num);
            
            foreach (var v in DictDInAndCANInFunctDefinesDefaultLabels)
            {
                if (Convert.ToInt32(this[v.Key].Value) == value)
                {
                    this[v.Key].Value = 0;

                    LVarParameter varLabel = this[v.Value.Define] as LVarParameter;
                    varLabel.Label = v.Value.DefaultLabel;
                }
            }
        }
        
        /// <summary>
        /// This function allows to check if the changed variable is an IO Function Parameter
        /// </summary>
        /// <param name="define">Variable Define</param>
        /// <param name="AddCustomFunction">true=Check if options exist and add a custom function in the option if needed / false=Only check if it is an IO</param>
        /// <param name="functionsList"></param>
        /// <returns></returns>
        public bool IsFunctionIOParameter(string define, bool AddCustomFunction, Dictionary<string, string> functionsList)
        {
            // Builds the union of all five I/O function tables, 84 entries in all, on every call.
            // define is compared against the function keys, not against the label variable names.
            Dictionary<string, DefineDefaultLabel> DictAllFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>();
            DictAllFunctDefinesDefaultLabels = DictDInFunctDefinesDefaultLabels.Concat(DictCANopenInFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);
            DictAllFunctDefinesDefaultLabels = DictAllFunctDefinesDefaultLabels.Concat(DictAnalogInFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);
            DictAllFunctDefinesDefaultLabels = DictAllFunctDefinesDefaultLabels.Concat(DictDOutFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);
            DictAllFunctDefinesDefaultLabels = DictAllFunctDefinesDefaultLabels.Concat(DictCANopenOutFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);

            foreach (var functDefine in DictAllFunctDefinesDefaultLabels)
            {
                if (functDefine.Key == define)
                {
                    // With AddCustomFunction set, a match runs the full CheckIfIOFunctionsExist
                    // pass over every I/O function, not only the changed one. functionsList must
                    // then hold the keys LogicInput, AnalogInput and Output.
                    if (AddCustomFunction)
                    {
                        CheckIfIOFunctionsExist(functionsList);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This function allows to check if an I/O Function doesn't exist into the variables list,
        /// Add a custom function at the right option list (Options)
        /// Adapt the variable value with the right item value corresponding (Labels)
        /// </summary>
        /// <param name="functionsList"></param>
        public void CheckIfIOFunctionsExist(Dictionary<string, string> functionsList)
        {
            // Reads the item values of the three option lists named in functionsList; a missing
            // key throws KeyNotFoundException.
            List<int> itemsValuesOptionDInputs = Constant.getItemsValuesOption(functionsList["LogicInput"]);
            List<int> itemsValuesOptionAInputs = Constant.getItemsValuesOption(functionsList["AnalogInput"]);
            List<int> itemsValuesOptionDOutputs = Constant.getItemsValuesOption(functionsList["Output"]);

            isFunctionsExistandAddCustomItem(itemsValuesOptionDInputs, functionsList["LogicInput"], DictDInFunctDefinesDefaultLabels);
            // CANopen inputs reuse the logic input option values and list name, and CANopen
            // outputs below reuse the output ones, so one list serves both wired and CANopen
            // entries.
            isFunctionsExistandAddCustomItem(itemsValuesOptionDInputs, functionsList["LogicInput"], DictCANopenInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(itemsValuesOptionAInputs, functionsList["AnalogInput"], DictAnalogInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(itemsValuesOptionDOutputs, functionsList["Output"], DictDOutFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(itemsValuesOptionDOutputs, functionsList["Output"], DictCANopenOutFunctDefinesDefaultLabels);
        }

        /// <summary>
        /// Check if functions exist and add a custom function at the right option list if not exist
        /// </summary>
        /// <param name="listItemsValuesOption"></param>
        /// <param name="listOptionName"></param>
        /// <param name="InputOutputData"></param>
        private void isFunctionsExistandAddCustomItem(List<int> listItemsValuesOption, string listOptionName, Dictionary<string, DefineDefaultLabel> InputOutputData)
        {
            // Works through each function variable in the table whose value is not an item of the
            // option list. The value is reset to 0 if no variable has that Num or if it equals
            // Constant.GetMaxVarNum(). Otherwise the referenced variable's label becomes a custom
            // option item if needed and is copied to the input or output label variable.
            foreach (var functDefine in InputOutputData)
            {
                LVarParameter varFunct = new LVarParameter();
                varFunct = this[functDefine.Key] as LVarParameter;
                // Only values the option list does not offer are processed. The function name must
                // exist in _vars, because varFunct is used without a null check.
                if (!listItemsValuesOption.Contains(Convert.ToInt32(varFunct.Value)))
                {
                    LVarParameter var = new LVarParameter();
                    var = GetVarByNum(Convert.ToString(varFunct.Value)) as LVarParameter;
                    // GetMaxVarNum is treated like a missing variable, so a function pointing at
                    // it is cleared to 0 as well.
                    if (var == null || Convert.ToInt32(varFunct.Value) == Constant.GetMaxVarNum())
                    {
                        varFunct.Value = 0;
                    }
                    else
                    {
                        // isExistItemOption keeps the same custom item from being added twice when
                        // several functions hold one value. The item carries the function value as
                        // its item value and the referenced variable's label as its text.
                        if (!Constant.isExistItemOption(listOptionName, Convert.ToInt32(varFunct.Value)))
                        {
                            Constant.AddCustomItemOption(listOptionName, varFunct.Value, var.Label);
                        }

                        varFunct.Value = varFunct.Value;

                        // The input or output label variable takes the same text, so the input or
                        // output is shown under the referenced variable's label.
                        LVarParameter varLabel = this[functDefine.Value.Define] as LVarParameter;
                        varLabel.Label = var.Label;

                        // Analog measure functions also copy the label into D1_INPUT10 to
                        // D1_INPUT12, keeping those variables in step with the D1_AN_MEASURE
                        // labels.
                        switch (functDefine.Key)
                        {
                            case "D1_FCT_MEAS1":
                                this["D1_INPUT10"].Label = var.Label;
                                break;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = var.Label;
                                break;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = var.Label;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes custom item texts in all nine option lists from the current variable labels.
        /// ChangeLang calls it last, so the labels are already translated.
        /// </summary>
        public void ChangeCustomFunctionsLang()
        {
            foreach (string OptionName in LOptionsIOFunctions)
            {
                ChangeCustomOptionLang(OptionName);
            }
        }

        private void ChangeCustomOptionLang(string OptionName)
        {
            List<LItem> itemList = Constant.GetCustomItemOption(OptionName);
            // An option list with no custom items is skipped.
            if (itemList == null) return;

            foreach(LItem item in itemList)
            {
                LVarParameter var = GetVarByNum(Convert.ToString(item.Value)) as LVarParameter;
                // The first item whose value matches no variable's Num ends the pass for this
                // option list; later items keep their old text.
                if (var == null) return;

                Constant.ChangeLangCustomItemOption(OptionName, item.Value, var.Label);
            }
        }

        /// <summary>
        /// Return a List of modified Var
        /// </summary>
        /// <returns></returns>
        public List<LVarModif> GetVarModif()
        {
            // Returns a new list over the _mods values. The list can be changed freely, but its
            // LVarModif objects are the ones held here.
            return new List<LVarModif>(_mods.Values);
        }

        /// <summary>
        /// Rebuilds _varModifModified. Each UserModify entry flagged "Y", or whose name starts with
        /// T, and that exists in _vars is kept only when IsIOVarModifModifiedByUser returns true.
        /// Names that are not I/O label variables always pass that test, so they are kept.
        /// </summary>
        public void SaveVarModif()
        {
            // Cleared first, so the list reflects only the current labels and not an earlier call.
            _varModifModified.Clear();

            foreach (KeyValuePair<string, LVarModif> pair in _mods)
            {
                if (pair.Value.Label == "Y" || pair.Key.StartsWith("T"))
                {
                    LVarParameter var = this[pair.Key] as LVarParameter;
                    if (var != null)
                    {
                        _varModifModified.Add(pair.Key);
                        // The check has side effects. For function value 0 it mirrors analog
                        // labels into D1_INPUT10 to 12, and for value 1 it rewrites the label to
                        // "20mATrans".
                        if (!IsIOVarModifModifiedByUser(pair.Key))
                        {
                            _varModifModified.Remove(pair.Key);
                        }
                    }
                }
            }
            // Inputs are nor modified by the user, A function is modified
            if (!_varModifModified.Contains("D1_AN_MEASURE1"))
            {
                // D1_INPUT10 to 12 follow the analog measure labels, so they count as user-edited
                // only when the matching D1_AN_MEASURE variable does.
                _varModifModified.Remove("D1_INPUT10");
            }
            if (!_varModifModified.Contains("D1_AN_MEASURE2"))
            {
                _varModifModified.Remove("D1_INPUT11");
            }
            if (!_varModifModified.Contains("D1_AN_MEASURE3"))
            {
                _varModifModified.Remove("D1_INPUT12");
            }
        }

        /// <summary>
        /// Allows to check if a "IO Variable modif" is modified by the user
        /// </summary>
        /// <param name="varModifName"></param>
        /// <returns></returns>
        private bool IsIOVarModifModifiedByUser(string varModifName)
        {
            // Returns false when the label variable varModifName still shows the label derived
            // from its function, meaning it was not edited, and true otherwise. A name that is not
            // an I/O label variable also returns true.
            Dictionary<string, DefineDefaultLabel> DictAllFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>();
            DictAllFunctDefinesDefaultLabels = DictDInFunctDefinesDefaultLabels.Concat(DictCANopenInFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);
            DictAllFunctDefinesDefaultLabels = DictAllFunctDefinesDefaultLabels.Concat(DictAnalogInFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);
            DictAllFunctDefinesDefaultLabels = DictAllFunctDefinesDefaultLabels.Concat(DictDOutFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);
            DictAllFunctDefinesDefaultLabels = DictAllFunctDefinesDefaultLabels.Concat(DictCANopenOutFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);

            // Walks all I/O tables looking for the entry whose label variable is varModifName;
            // each label variable name appears in only one entry of these tables.
            foreach (var functDefine in DictAllFunctDefinesDefaultLabels)
            {
                if (varModifName == functDefine.Value.Define)
                {
                    LVarParameter var = new LVarParameter();
                    // The function value is resolved to the variable with that Num. When none
                    // exists the entry is traced and skipped, so the 0 and 1 cases below only run
                    // if some variable has Num "0" or "1".
                    var = GetVarByNum(Convert.ToString(this[functDefine.Key].Value)) as LVarParameter;
                    if (var == null)
                    {
                        Trace.WriteLine("ERROR: IsIOVarModifModifiedByUser=" + functDefine.Key);
                        continue;
                    }

                    // The Function value = 0 : The input Label is not modified by the user
                    if (Convert.ToInt32(this[functDefine.Key].Value) == 0)
                    {
                        // For function 0 the label counts as user-set. Only the analog measure
                        // labels are mirrored to D1_INPUT10 to 12, and the loop goes on, ending in
                        // true.
                        switch (functDefine.Key)
                        {
                            case "D1_FCT_MEAS1":
                                this["D1_INPUT10"].Label = this[functDefine.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = this[functDefine.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = this[functDefine.Value.Define].Label;
                                break;
                        }
                        continue;
                    }

                    if (Convert.ToInt32(this[functDefine.Key].Value) == 1)
                    {
                        // Function 1 forces the label to the fixed text "20mATrans" and mirrors it
                        // for analog measures. The result is true, so the name stays in
                        // _varModifModified.
                        this[functDefine.Value.Define].Label = "20mATrans";

                        switch (functDefine.Key)
                        {
                            case "D1_FCT_MEAS1":
                                this["D1_INPUT10"].Label = this[functDefine.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = this[functDefine.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = this[functDefine.Value.Define].Label;
                                break;
                        }
                        continue;
                    }

                    // For any other function value the label is unedited when it equals the
                    // referenced variable's label. For analog measures D1_INPUT10, 11 or 12 must
                    // match too, otherwise the label counts as edited.
                    switch (functDefine.Key)
                    {
                        case "D1_FCT_MEAS1":
                            if (var.Label == this[varModifName].Label && var.Label == this["D1_INPUT10"].Label)
                            {
                                return false;
                            }
                            break;
                        case "D1_FCT_MEAS2":
                            if (var.Label == this[varModifName].Label && var.Label == this["D1_INPUT11"].Label)
                            {
                                return false;
                            }
                            break;
                        case "D1_FCT_MEAS3":
                            if (var.Label == this[varModifName].Label && var.Label == this["D1_INPUT12"].Label)
                            {
                                return false;
                            }
                            break;
                        default:
                            // An exception while reading the label is swallowed and the entry
                            // counts as edited, leading to true.
                            try
                            {
                                if (var.Label == this[varModifName].Label)
                                {
                                    return false;
                                }
                            }
                            catch (Exception)
                            {

                            }
                            break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Translates the English words Input, Output and Relay in a default label into the current
        /// language. Only the first word found, in that order, is replaced, and languages other
        /// than fr, es and it keep the label. For "fr", "Input 3" becomes "Entree 3" and
        /// "CANopenInput01" becomes "CANopenEntree01".
        /// </summary>
        private string ChangeLangDefaultLabel(string DefaultLabel)
        {
            // The language comes from the static LDeviceGensysCompact._lang, so it reflects that
            // object's setting at call time rather than any argument.
            string sLang = LDeviceGensysCompact._lang.Lang;
            string newDefaultLabel = null;
            switch (sLang)
            {
                case "fr":
                    if (DefaultLabel.Contains("Input"))
                    {
                        newDefaultLabel = DefaultLabel.Replace("Input", "Entree");
                    }
                    else if (DefaultLabel.Contains("Output"))
                    {
                        newDefaultLabel = DefaultLabel.Replace("Output", "Sortie");
                    }
                    else if (DefaultLabel.Contains("Relay"))
                    {
                        newDefaultLabel = DefaultLabel.Replace("Relay", "Relais");
                    }
                    break;
                // The es and it branches test for "Output " with a trailing space, so "Output 2"
                // matches while a label ending in the bare word "Output" would not.
                case "es":
                    if (DefaultLabel.Contains("Input"))
                    {
                        newDefaultLabel = DefaultLabel.Replace("Input", "Entrada");
                    }
                    else if (DefaultLabel.Contains("Output "))
                    {
                        newDefaultLabel = DefaultLabel.Replace("Output", "Salida");
                    }
                    else if (DefaultLabel.Contains("Relay"))
                    {
                        newDefaultLabel = DefaultLabel.Replace("Relay", "Rele");
                    }
                    break;
                // For "it", both Output and Relay map to "Rele", so "Output 2" becomes "Rele 2"
                // and "Relay 1" becomes "Rele 1".
                case "it":
                    if (DefaultLabel.Contains("Input"))
                    {
                        newDefaultLabel = DefaultLabel.Replace("Input", "Ingresso");
                    }
                    else if (DefaultLabel.Contains("Output "))
                    {
                        newDefaultLabel = DefaultLabel.Replace("Output", "Rele");
                    }
                    else if (DefaultLabel.Contains("Relay"))
                    {
                        newDefaultLabel = DefaultLabel.Replace("Relay", "Rele");
                    }
                    break;
            }

            // Null means no rule applied, so the label is returned unchanged.
            return (newDefaultLabel == null ? DefaultLabel : newDefaultLabel);
        }

        /// <summary>
        /// This function allows to restore the old config of variables modifiables
        /// Input/Output labels modifiables by the user
        /// </summary>
        public void RestoreVarModif()
        {
            // Same 84-entry union of I/O tables as in IsFunctionIOParameter, rebuilt on each call.
            Dictionary<string, DefineDefaultLabel> DictAllFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>();
            DictAllFunctDefinesDefaultLabels = DictDInFunctDefinesDefaultLabels.Concat(DictCANopenInFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);
            DictAllFunctDefinesDefaultLabels = DictAllFunctDefinesDefaultLabels.Concat(DictAnalogInFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);
            DictAllFunctDefinesDefaultLabels = DictAllFunctDefinesDefaultLabels.Concat(DictDOutFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);
            DictAllFunctDefinesDefaultLabels = DictAllFunctDefinesDefaultLabels.Concat(DictCANopenOutFunctDefinesDefaultLabels)
                .ToDictionary(x => x.Key, x => x.Value);

            // Rebuilds labels only for editable entries that SaveVarModif did not record as
            // user-edited, so user edits survive. If SaveVarModif has not run, _varModifModified
            // is empty and every editable I/O label is recomputed.
            foreach (var pair in _mods)
            {
                if (pair.Value.Label == "Y" || pair.Key.StartsWith("T"))
                {
                    // I/O VARIABLES MODIF
                    if (!_varModifModified.Contains(pair.Key))
                    {
                        LVarParameter var = this[pair.Key] as LVarParameter;
                        if (var != null)
                        {                            
                            foreach (var functDefine in DictAllFunctDefinesDefaultLabels)
                            {
                                // Function values 0 and 1 are skipped, so labels set for them, the
                                // default or "20mATrans", are left as they are. Any other value
                                // takes the label of the variable whose Num matches.
                                if (var.Name == functDefine.Value.Define
                                    && Convert.ToInt32(this[functDefine.Key].Value) != 0
                                    && Convert.ToInt32(this[functDefine.Key].Value) != 1)
                                {
                                    LVarParameter varFunction = new LVarParameter();
                                    varFunction = GetVarByNum(Convert.ToString(this[functDefine.Key].Value)) as LVarParameter;

                                    if (varFunction != null)
                                    {
                                        var.Label = varFunction.Label;


                                        // Analog measure labels are copied into D1_INPUT10 to 12,
                                        // as in the other label passes.
                                        switch (functDefine.Key)
                                        {
                                            case "D1_FCT_MEAS1":
                                                this["D1_INPUT10"].Label = varFunction.Label; ;
                                                break;
                                            case "D1_FCT_MEAS2":
                                                this["D1_INPUT11"].Label = varFunction.Label;
                                                break;
                                            case "D1_FCT_MEAS3":
                                                this["D1_INPUT12"].Label = varFunction.Label;
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allows to update labels of digital and analog inputs and outputs
        /// </summary>
        /// <returns></returns>
        private void InitInputOutputsLabels()
        {
            // Sets each digital input's label variable from its function. Value 0 gives the
            // table's default label, any other value gives the label of the variable with that
            // Num, and no match leaves the label as it is. For example, D1_DIJ2_FUNCTION = 0 sets
            // D1_INPUT2 to "Input 2".
            foreach (string funcDefine in DictDInFunctDefinesDefaultLabels.Keys)
            {
                // Convert.ToInt16 throws for a function value outside -32768 to 32767. _vars[...]
                // throws KeyNotFoundException if a function or label name is missing from the
                // product's file.
                if (Convert.ToInt16(this._vars[funcDefine].Value) == 0)
                {
                    this._vars[DictDInFunctDefinesDefaultLabels[funcDefine].Define].Label = DictDInFunctDefinesDefaultLabels[funcDefine].DefaultLabel;
                }
                else
                {
                    LVarParameter v = GetVarByNum(this._vars[funcDefine].Value.ToString()) as LVarParameter;
                    
                    if (v != null)
                    {
                        this._vars[DictDInFunctDefinesDefaultLabels[funcDefine].Define].Label = v.Label;
                    }
                }
            }

            // Same rule for the six outputs and two relays; CANopen and analog entries are not
            // covered here.
            foreach (string funcDefine in DictDOutFunctDefinesDefaultLabels.Keys)
            {
                if (Convert.ToInt16(this._vars[funcDefine].Value) == 0)
                {
                    this._vars[DictDOutFunctDefinesDefaultLabels[funcDefine].Define].Label = DictDOutFunctDefinesDefaultLabels[funcDefine].DefaultLabel;
                }
                else
                {
                    LVarParameter v = GetVarByNum(this._vars[funcDefine].Value.ToString()) as LVarParameter;
                    if (v != null)
                    {
                        this._vars[DictDOutFunctDefinesDefaultLabels[funcDefine].Define].Label = v.Label;
                    }
                }
            }
        }
        
        /// <summary>
        /// Public field shared with the EasyFlexLines property; both paths read and replace the
        /// same list.
        /// </summary>
        public List<EasyFlexLine> _easyFlexLines = new List<EasyFlexLine>();
        /// <summary>
        /// Appends EasyFlexNbLine new lines, 50, to the existing list; a second call would append
        /// 50 more rather than start over.
        /// </summary>
        private void InitEasyFlexLines()
        {
            for (int i = 0; i < EasyFlexNbLine; i++)
            {
                EasyFlexLine easyFlexLines = new EasyFlexLine();
                EasyFlexLines.Add(easyFlexLines);
            }
        }
        
        /// <summary>
        /// Enables the listed parameters unless D1_NB_GROUP is 1, and passes the same flag for
        /// seven items of the MASTER option lists. With MAJOnCurrentPageOnly true the flag is
        /// computed but nothing is changed.
        /// </summary>
        public void MAJNbGroup(bool MAJOnCurrentPageOnly)
        {
            bool enable = true;
            int val = GetUInt16Value("D1_NB_GROUP");
            if (val == 1)
            {
                enable = false;
            }
            else
            {
                enable = true;
            }

            if (!MAJOnCurrentPageOnly)
            {
                // When D1_NB_GROUP is 1, D1_LOAD_UNLOAD_MODE is set to 0 before being disabled, so
                // a parameter disabled here holds 0.
                if (!enable)
                    SetDoubleValue("D1_LOAD_UNLOAD_MODE", 0);
                IsEnabledVarParameter("D1_LOAD_UNLOAD_MODE", enable);
                IsEnabledVarParameter("D1_LOAD_RAMP", enable);
                IsEnabledVarParameter("D1_UNLOAD_RAMP", enable);
                IsEnabledVarParameter("D1_VOLTAGE_MATCH_WIN", enable);
                IsEnabledVarParameter("D1_FREQ_MATCH_WIN", enable);
                IsEnabledVarParameter("D1_PHASE_MATCH_WIN", enable);
                IsEnabledVarParameter("D1_TPS_ECHEC_SYNC", enable);
                IsEnabledVarParameter("D1_CT_NON_MAINS_PARALLEL", enable);
                IsEnabledVarParameter("D1_UNEVEN_KW_THRESHOLD", enable);
                IsEnabledVarParameter("D1_UNEVEN_KW_DELAY", enable);
                IsEnabledVarParameter("D1_UNEVEN_KW_CTRL", enable);
                IsEnabledVarParameter("D1_UNEVEN_KVAR_THRESHOLD", enable);
                IsEnabledVarParameter("D1_UNEVEN_KVAR_DELAY", enable);
                IsEnabledVarParameter("D1_UNEVEN_KVAR_CTRL", enable);

                // Only the MASTER lists are updated here; the MASTER_1D and BTB lists keep their
                // state.
                Constant.DisableItemOption("MASTERInputFunctions", "4528", enable); // Load Ramp Rate
                Constant.DisableItemOption("MASTERInputFunctions", "4529", enable); // Unload Ramp Rate
                Constant.DisableItemOption("MASTERAnalogInputFunctions", "4528", enable); // Load Ramp Rate
                Constant.DisableItemOption("MASTERAnalogInputFunctions", "4529", enable); // Unload Ramp Rate
                Constant.DisableItemOption("MASTEROutputFunctions", "4661", enable); // Unused State2 LedOut1
                Constant.DisableItemOption("MASTEROutputFunctions", "4662", enable); // Unused State2 LedOut2
                Constant.DisableItemOption("MASTEROutputFunctions", "600", enable); // Unused State1
            }

        }

        /// <summary>
        /// For each analog input 1 to 3, a D1_ENABLE_DO_ANALOG value of 0 disables its five level,
        /// timer and mode parameters, and any other value enables them. For example,
        /// D1_ENABLE_DO_ANALOG2 = 2 enables the ANALOG2 set.
        /// </summary>
        public void MAJAnalogInputMode()
        {
            bool enable = true;
            if (GetUInt16Value("D1_ENABLE_DO_ANALOG1") == 0)
                enable = false;
            else
                enable = true;

            IsEnabledVarParameter("D1_ANALOG1_LO_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG1_TM_LO_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG1_HI_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG1_TM_HI_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG1_MODE", enable);

            if (GetUInt16Value("D1_ENABLE_DO_ANALOG2") == 0)
                enable = false;
            else
                enable = true;

            IsEnabledVarParameter("D1_ANALOG2_LO_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG2_TM_LO_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG2_HI_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG2_TM_HI_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG2_MODE", enable);

            if (GetUInt16Value("D1_ENABLE_DO_ANALOG3") == 0)
                enable = false;
            else
                enable = true;

            IsEnabledVarParameter("D1_ANALOG3_LO_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG3_TM_LO_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG3_HI_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG3_TM_HI_LVL", enable);
            IsEnabledVarParameter("D1_ANALOG3_MODE", enable);
        }

        /// <summary>
        /// Loops over DI1 to DI8, building names from i. For i = 3 it reads D1_ENABLE_DO_ON_DI3 and
        /// switches D1_TIMER_DO_ON_DI3 and D1_MODE_DO_ON_DI3; zero disables and any other value
        /// enables.
        /// </summary>
        public void MAJDigiInToDigiOut()
        {
            bool enable = true;
            for (int i = 1; i <= 8; i++)
            {
                if (GetUInt16Value("D1_ENABLE_DO_ON_DI" + Convert.ToString(i)) == 0)
                    enable = false;
                else
                    enable = true;

                IsEnabledVarParameter("D1_TIMER_DO_ON_DI" + Convert.ToString(i), enable);
                IsEnabledVarParameter("D1_MODE_DO_ON_DI" + Convert.ToString(i), enable);
            }

        }

        /// <summary>
        /// index is appended as text, so "4" targets D1_ALTERNATIVE_SELECTION_VAR_NUM_4 and its
        /// VAL1, VAL2 and NUM_DI parameters. They are enabled when that VAR_NUM is not 0.
        /// </summary>
        public void MAJALternativeSelection(string index)
        {
            bool enable = true;
            string varname = "D1_ALTERNATIVE_SELECTION_VAR_NUM_" + index;
            if (GetUInt16Value(varname) == 0)
                enable = false;
            else
                enable = true;

            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL1_" + index, enable);
            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL2_" + index, enable);
            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + index, enable);
            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + index, enable);
        }

        /// <summary>
        /// Applies the same rule as MAJALternativeSelection to indexes 1 to 16 in one pass.
        /// </summary>
        public void MAJAllALternativeSelection()
        {
            bool enable = true;
            string varname;
            for (int i = 1; i <= 16; i++)
            {
                varname = "D1_ALTERNATIVE_SELECTION_VAR_NUM_" + i;
                if (GetUInt16Value(varname) == 0)
                    enable = false;
                else
                    enable = true;

                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL1_" + i, enable);
                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL2_" + i, enable);
                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + i, enable);
                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + i, enable);

            }

        }

        /// <summary>
        /// The flag for item 4750 in all three output lists is true when D1_MOD_ID_01 is non-zero
        /// and false when it is 0.
        /// </summary>
        public void MAJComFaultOutputList()
        {
            LVarParameter accuracy = this["D1_MOD_ID_01"] as LVarParameter;
            bool visible = ((Convert.ToInt32(accuracy.Value) == 0) ? false : true);
            Constant.DisableItemOption("MASTEROutputFunctions", "4750", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4750", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4750", visible);
        }
        // Engine Battery Prot
        public void MAJEngineBatteryProtOutputList()
        {
            // Each protection pair gives a flag that is false only when both the CT and the CT2
            // value are 0; D1_CT_MAX_VBATT = 0 with D1_CT2_MAX_VBATT = 1 gives true. The flag goes
            // to the same item in the MASTER, MASTER_1D and BTB output lists.
            LVarParameter sv1 = this["D1_CT_MAX_VBATT"] as LVarParameter;
            LVarParameter sv2 = this["D1_CT2_MAX_VBATT"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0)
                    && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4203", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4203", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4203", visible);

            // Second pair, for item 4202, computed by the same both-zero rule.
            sv1 = this["D1_CT_MIN_VBATT"] as LVarParameter;
            sv2 = this["D1_CT2_MIN_VBATT"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                    && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4202", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4202", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4202", visible);
        }
        // Analog In Prot
        public void MAJEngineAnaInProtOutputList()
        {
            // Three pairs, one per analog measure, drive items 4206, 4207 and 4208 with the same
            // both-zero rule.
            LVarParameter sv1 = this["D1_CT_MEAS1"] as LVarParameter;
            LVarParameter sv2 = this["D1_CT2_MEAS1"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0)
                    && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4206", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4206", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4206", visible);

            sv1 = this["D1_CT_MEAS2"] as LVarParameter;
            sv2 = this["D1_CT2_MEAS2"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                    && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4207", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4207", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4207", visible);

            sv1 = this["D1_CT_MEAS3"] as LVarParameter;
            sv2 = this["D1_CT2_MEAS3"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                    && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4208", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4208", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4208", visible);
        }

        /// <summary>
        /// Overspeed and underspeed pairs drive items 4250 and 4251; the flag is false only when
        /// both values of a pair are 0.
        /// </summary>
        public void MAJGeneratorFrequencyProtOutputList()
        {
            LVarParameter sv1 = this["D1_GEN_CT_OVERSPEED"] as LVarParameter;
            LVarParameter sv2 = this["D1_GEN_CT2_OVERSPEED"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0) 
                    && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4250", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4250", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4250", visible);

            sv1 = this["D1_GEN_CT_UNDERSPEED"] as LVarParameter;
            sv2 = this["D1_GEN_CT2_UNDERSPEED"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                    && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4251", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4251", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4251", visible);
        }

        /// <summary>
        /// Overvoltage and undervoltage pairs drive items 4252 and 4253 with the same both-zero
        /// rule.
        /// </summary>
        public void MAJGeneratorVoltageProtOutputList()
        {
            LVarParameter sv1 = this["D1_GEN_CT_OVERVOLT"] as LVarParameter;
            LVarParameter sv2 = this["D1_GEN_CT2_OVERVOLT"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0) 
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4252", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4252", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4252", visible);

            sv1 = this["D1_GEN_CT_UNDERVOLT"] as LVarParameter;
            sv2 = this["D1_GEN_CT2_UNDERVOLT"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0) 
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4253", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4253", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4253", visible);
        }

        /// <summary>
        /// Bus overspeed and underspeed pairs drive items 4300 and 4301; a pair with either value
        /// non-zero sets the flag true.
        /// </summary>
        public void MAJMainsFrequencyProtOutputList()
        {
            LVarParameter sv1 = this["D1_BUS_CT_OVERSPEED"] as LVarParameter;
            LVarParameter sv2 = this["D1_BUS_CT2_OVERSPEED"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0) 
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4300", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4300", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4300", visible);

            sv1 = this["D1_BUS_CT_UNDERSPEED"] as LVarParameter;
            sv2 = this["D1_BUS_CT2_UNDERSPEED"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0) 
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4301", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4301", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4301", visible);
        }

        /// <summary>
        /// Bus overvoltage and undervoltage pairs drive items 4302 and 4303 by the same rule.
        /// </summary>
        public void MAJMainsVoltageProtOutputList()
        {
            LVarParameter sv1 = this["D1_BUS_CT_OVERVOLT"] as LVarParameter;
            LVarParameter sv2 = this["D1_BUS_CT2_OVERVOLT"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0) 
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4302", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4302", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4302", visible);

            sv1 = this["D1_BUS_CT_UNDERVOLT"] as LVarParameter;
            sv2 = this["D1_BUS_CT2_UNDERVOLT"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0) 
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4303", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4303", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4303", visible);
        }

        /// <summary>
        /// Here the flag is true only when the switch value is exactly 1, whereas
        /// MAJAnalogInputMode treats any non-zero value as on; a value of 2 gives false here. Items
        /// 4710 to 4712 follow analog inputs 1 to 3 in each product's output list.
        /// </summary>
        public void MAJAnalogToDigitalInOutputList()
        {
            Constant.DisableItemOption("MASTEROutputFunctions", "4710", 
                (GetUInt16Value("D1_ENABLE_DO_ANALOG1") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4710",
                (GetUInt16Value("D1_ENABLE_DO_ANALOG1") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4710",
                (GetUInt16Value("D1_ENABLE_DO_ANALOG1") == 1 ? true : false));

            Constant.DisableItemOption("MASTEROutputFunctions", "4711",
                (GetUInt16Value("D1_ENABLE_DO_ANALOG2") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4711",
                (GetUInt16Value("D1_ENABLE_DO_ANALOG2") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4711",
                (GetUInt16Value("D1_ENABLE_DO_ANALOG2") == 1 ? true : false));

            Constant.DisableItemOption("MASTEROutputFunctions", "4712", 
                (GetUInt16Value("D1_ENABLE_DO_ANALOG3") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4712",
                (GetUInt16Value("D1_ENABLE_DO_ANALOG3") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4712",
                (GetUInt16Value("D1_ENABLE_DO_ANALOG3") == 1 ? true : false));
        }

        /// <summary>
        /// For digital input n from 1 to 8, D1_ENABLE_DO_ON_DIn equal to 1 sets the flag of items
        /// 4613+n and 4621+n. These items are in the digital and analog input lists of all three
        /// products, six lists per item. DI1 drives 4614 and 4622, and DI8 drives 4621 and 4629;
        /// the value is read again for each call.
        /// </summary>
        public void MAJDigiInToDigiOutInputList()
        {
            Constant.DisableItemOption("MASTERInputFunctions", "4614", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4614",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4614",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4614",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4614",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4614",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4622", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4622",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4622",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4622",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4622",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4622",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4615", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4615", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4615", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4615",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4615",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4615",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4623", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4623",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4623",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4623",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4623",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4623",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4616", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4616",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4616",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4616",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4616",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4616",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4624", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4624",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4624",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4624",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4624",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4624",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4617", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4617",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4617",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4617",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4617",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4617",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4625", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4625",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4625",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4625",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4625",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4625",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4618", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4618",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4618",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4618",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4618",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4618",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4626", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4626",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4626",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4626",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4626",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4626",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4619", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4619",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4619",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4619",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4619",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4619",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4627", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4627",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4627",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4627",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4627",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4627",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4620", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4620",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4620",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4620",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4620",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4620",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4628",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4628",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4628",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4628",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4628",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4628",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4621", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4621",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4621",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4621",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4621",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4621",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));

            Constant.DisableItemOption("MASTERInputFunctions", "4629", 
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DInputFunctions", "4629",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
            Constant.DisableItemOption("BTBInputFunctions", "4629",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));

            Constant.DisableItemOption("MASTERAnalogInputFunctions", "4629",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DAnalogInputFunctions", "4629",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
            Constant.DisableItemOption("BTBAnalogInputFunctions", "4629",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
        }
        /// <summary>
        /// Item 4712+n in each product's output list follows whether D1_ENABLE_DO_ON_DIn is exactly
        /// 1; DI1 drives 4713 and DI8 drives 4720.
        /// </summary>
        public void MAJDigiInToDigiOutOutputList()
        {
            Constant.DisableItemOption("MASTEROutputFunctions", "4713",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4713",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4713",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1 ? true : false));

            Constant.DisableItemOption("MASTEROutputFunctions", "4714",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4714",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4714",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1 ? true : false));

            Constant.DisableItemOption("MASTEROutputFunctions", "4715",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4715",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4715",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1 ? true : false));

            Constant.DisableItemOption("MASTEROutputFunctions", "4716",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4716",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4716",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1 ? true : false));

            Constant.DisableItemOption("MASTEROutputFunctions", "4717",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4717",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4717",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1 ? true : false));

            Constant.DisableItemOption("MASTEROutputFunctions", "4718",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4718",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4718",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1 ? true : false));

            Constant.DisableItemOption("MASTEROutputFunctions", "4719",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4719",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4719",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1 ? true : false));

            Constant.DisableItemOption("MASTEROutputFunctions", "4720",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4720",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
            Constant.DisableItemOption("BTBOutputFunctions", "4720",
                (GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1 ? true : false));
        }

        /// <summary>
        /// Enables D1_TMR_REMOTE_START when any digital, analog or CANopen input function holds the
        /// Num of D1_REMOTE_START_WITH_TIMER, or when D1_TEST_MODE is 2. Otherwise it is disabled.
        /// </summary>
        public void MAJRemoteStartTimer()
        {
            bool enable = false;
            LVarParameter varRemoteStart = this["D1_REMOTE_START_WITH_TIMER"] as LVarParameter;

            foreach (string strVar in ListDigitalInputsFunctions)
            {
                int value = GetUInt16Value(strVar);
                // The function value is compared as text with Num, so a value of 1234 matches only
                // a Num of exactly "1234", without leading zeros or spaces.
                if (value.ToString().Equals(varRemoteStart.Num))
                {
                    enable = true;
                    // break leaves only the current list; the later lists are still scanned but
                    // can only confirm true.
                    break;
                }
            }

            foreach (string strVar in ListAnalogInputsFunctions)
            {
                int value = GetUInt16Value(strVar);
                if (value.ToString().Equals(varRemoteStart.Num))
                {
                    enable = true;
                    break;
                }
            }

            foreach (string strVar in ListCANOpenInputsFunctions)
            {
                int value = GetUInt16Value(strVar);
                if (value.ToString().Equals(varRemoteStart.Num))
                {
                    enable = true;
                    break;
                }
            }

            // Test mode 2 enables the timer even when no input is set to the remote start
            // function.
            if(GetUInt16Value("D1_TEST_MODE") == 2)
            {
                enable = true;
            }

            IsEnabledVarParameter("D1_TMR_REMOTE_START", enable);
        }

        /// <summary>
        /// Reverse kW and reverse kvar pairs drive items 4256 and 4259; the flag is false only when
        /// both values of a pair are 0.
        /// </summary>
        public void MAJGeneratorReversePowerProtOutputList()
        {
            LVarParameter sv1 = this["D1_GEN_CT_REVKW"] as LVarParameter;
            LVarParameter sv2 = this["D1_GEN_CT2_REVKW"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4256", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4256", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4256", visible);

            sv1 = this["D1_GEN_CT_REVKVAR"] as LVarParameter;
            sv2 = this["D1_GEN_CT2_REVKVAR"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4259", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4259", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4259", visible);
        }

        /// <summary>
        /// Max and min kW pairs drive items 4255 and 4254, in that order, by the same both-zero
        /// rule.
        /// </summary>
        public void MAJGeneratorKwProtOutputList()
        {
            LVarParameter sv1 = this["D1_GEN_CT_MAX_KW"] as LVarParameter;
            LVarParameter sv2 = this["D1_GEN_CT2_MAX_KW"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4255", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4255", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4255", visible);

            sv1 = this["D1_GEN_CT_MIN_KW"] as LVarParameter;
            sv2 = this["D1_GEN_CT2_MIN_KW"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4254", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4254", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4254", visible);
        }

        /// <summary>
        /// Max and min kvar pairs drive items 4258 and 4257 by the same rule.
        /// </summary>
        public void MAJGeneratorKvarProtOutputList()
        {
            LVarParameter sv1 = this["D1_GEN_CT_MAX_KVAR"] as LVarParameter;
            LVarParameter sv2 = this["D1_GEN_CT2_MAX_KVAR"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4258", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4258", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4258", visible);

            sv1 = this["D1_GEN_CT_MIN_KVAR"] as LVarParameter;
            sv2 = this["D1_GEN_CT2_MIN_KVAR"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4257", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4257", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4257", visible);
        }

        /// <summary>
        /// Bus reverse kW and reverse kvar pairs drive items 4306 and 4309 by the same both-zero
        /// rule.
        /// </summary>
        public void MAJMainsReversePowerProtOutputList()
        {
            LVarParameter sv1 = this["D1_BUS_CT_REVKW"] as LVarParameter;
            LVarParameter sv2 = this["D1_BUS_CT2_REVKW"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4306", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4306", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4306", visible);

            sv1 = this["D1_BUS_CT_REVKVAR"] as LVarParameter;
            sv2 = this["D1_BUS_CT2_REVKVAR"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4309", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4309", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4309", visible);
        }

        /// <summary>
        /// Bus max and min kW pairs drive items 4305 and 4304 by the same rule.
        /// </summary>
        public void MAJMainsKwProtOutputList()
        {
            LVarParameter sv1 = this["D1_BUS_CT_MAX_KW"] as LVarParameter;
            LVarParameter sv2 = this["D1_BUS_CT2_MAX_KW"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4305", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4305", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4305", visible);

            sv1 = this["D1_BUS_CT_MIN_KW"] as LVarParameter;
            sv2 = this["D1_BUS_CT2_MIN_KW"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4304", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4304", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4304", visible);
        }

        /// <summary>
        /// Bus max and min kvar pairs drive items 4308 and 4307 by the same rule.
        /// </summary>
        public void MAJMainsKvarProtOutputList()
        {
            LVarParameter sv1 = this["D1_BUS_CT_MAX_KVAR"] as LVarParameter;
            LVarParameter sv2 = this["D1_BUS_CT2_MAX_KVAR"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4308", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4308", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4308", visible);

            sv1 = this["D1_BUS_CT_MIN_KVAR"] as LVarParameter;
            sv2 = this["D1_BUS_CT2_MIN_KVAR"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                && (Convert.ToInt32(sv2.Value) == 0) ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4307", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4307", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4307", visible);
        }

        /// <summary>
        /// Each item here follows a single variable rather than a pair: D1_CT_SAUT_VECT drives 4310
        /// and D1_CT_DF_DT drives 4311, true when non-zero.
        /// </summary>
        public void MAJMainsVectorJumpProtOutputList()
        {
            LVarParameter sv1 = this["D1_CT_SAUT_VECT"] as LVarParameter;
            bool visible = ((Convert.ToInt32(sv1.Value) == 0)
                ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4310", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4310", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4310", visible);

            sv1 = this["D1_CT_DF_DT"] as LVarParameter;
            visible = ((Convert.ToInt32(sv1.Value) == 0)
                ? false : true);

            Constant.DisableItemOption("MASTEROutputFunctions", "4311", visible);
            Constant.DisableItemOption("MASTER_1DOutputFunctions", "4311", visible);
            Constant.DisableItemOption("BTBOutputFunctions", "4311", visible);
        }

        /// <summary>
        /// Overrides Label and Display of the breaker control and pulse variables with fixed texts
        /// per language; "es" and "it" change only D1_GEN_BREAKER_CTRL.
        /// </summary>
        public void UpdateDisplayVars(string currentLang)
        {
            switch (currentLang)
            {
                case "fr":
                    ChangeLabelDisplay(this["D1_GEN_BREAKER_CTRL"], "Ctrl Disj GE", "Contrôle disjoncteur");
                    ChangeLabelDisplay(this["D1_PULSE_LENGHT"], "Longueur pulse", "Longueur du pulse commande disj");
                    break;
                case "es":
                    ChangeLabelDisplay(this["D1_GEN_BREAKER_CTRL"], "Ctrl. Disy.GE", "Control disyuntor");
                    break;
                case "it":
                    ChangeLabelDisplay(this["D1_GEN_BREAKER_CTRL"], "Ctrl. Inter.GE", "Controllo interruttore");
                    break;
                // Any language other than fr, es or it, including an empty string, gets the
                // English texts.
                default:
                    ChangeLabelDisplay(this["D1_GEN_BREAKER_CTRL"], "GCB control", "Circuit breaker control type");
                    ChangeLabelDisplay(this["D1_PULSE_LENGHT"], "GCB Pulse Time", "CB control Pulse length");
                    break;
            }
        }
    }
}
