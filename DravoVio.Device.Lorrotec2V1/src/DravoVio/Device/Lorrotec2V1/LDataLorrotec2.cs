//
// name: DravoVio.Device.Lorrotec2V1/LDataLorrotec2.cs
//

using System.Collections.Generic;
using System;
using System.Windows;
using System.Xml;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using DravoVio.Util;


namespace DravoVio.Device.Lorrotec2V1
{
    /// <summary>
    /// Holds the variables of one product variant keyed by name, with the user label changes read
    /// from the same definition file.
    /// </summary>
    public class LDataLorrotec2 : LPropertyChanged, LDataIF, IEnumerable<LVariableIF>
    {
        /// <summary>
        /// Manifest resource name of the embedded variable definition that FetchAll and
        /// ChangeDataListToRightProduct both load. UpdateVersioning and ChangeLang build their own
        /// resource names with the same "DravoVio.Device.Lorrotec2V1." prefix, so this constant
        /// must change whenever the embedded file or its folder is renamed.
        /// </summary>
        private const string SOURCE = "DravoVio.Device.Lorrotec2V1.Lorrotec2_Variable_en.xml";
        /// <summary>
        /// Every variable of the current product, keyed by Name with the default case-sensitive
        /// comparison. FetchAll fills it, ChangeDataListToRightProduct adds and removes entries,
        /// UpdateVersioning edits entries in place, and the indexer setter writes straight into it.
        /// Lookups elsewhere go through the indexer, which yields null for an absent key instead of
        /// throwing.
        /// </summary>
        private Dictionary<string, LVariableIF> _vars;
        /// <summary>
        /// Entries of the UserModify section, keyed by Name. FetchAll loads them once and nothing
        /// in this class changes them afterwards. SaveVarModif and RestoreVarModif walk them, and
        /// UpdateVersioning only checks their keys.
        /// </summary>
        private readonly Dictionary<string, LVarModif> _mods;

        /// <summary>Names of the variables whose label was modified by the user</summary>
        private readonly List<string> _varModifModified;

        /// <summary>
        /// Built in the constructor from the product type and handed to every variable that
        /// FetchAll or ChangeDataListToRightProduct creates. Assigning a new object here later
        /// therefore leaves the existing variables pointing at the old one. It supplies the
        /// accuracy, unit, range and option-list services used throughout this class.
        /// </summary>
        public LConstantLorrotec2 Constant { get; set; }
        public LLoggingLorrotec2 Logging { get; set; }

        /// <summary>Field of LastGensysVersion</summary>
        public string LastGensysVersion { get; set; }

        public string PathFile { get; set; }

        /// <summary>Representation of product type</summary>
        private DravoVio.Device.Lorrotec2V1.Define.Lorrotec2 productTypeInRange { get; set; }

        /// <summary>Minimum value of count groups.</summary>
        private double _D1_NB_GROUP_Min = 2;
        /// <summary>
        /// Lower bound for the group count, exposed to bindings. It starts at 2 from the field
        /// initializer, and every MAJNbGroup call resets it: 2 for ILS, 1 for the other product
        /// types.
        /// </summary>
        public double D1_NB_GROUP_Min
        {
            get { return _D1_NB_GROUP_Min; }
            set
            {
                _D1_NB_GROUP_Min = value;
                // The event name is the property name written as a literal, so renaming the
                // property without this string would stop bound views from seeing updates. The
                // event is raised on every set, even when the value does not change.
                OnPropertyChanged("D1_NB_GROUP_Min");
            }
        }

        /// <summary>
        /// Dictionnary contenant les c#define D1_INPUTx
        /// </summary>
        readonly Dictionary<string, DefineDefaultLabel> DictDInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>()
        {
            { "D1_DIJ1_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_INPUT1",
                    DefaultLabel = "Input 1"
                }
            },
            { "D1_DIJ2_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_INPUT2",
                    DefaultLabel = "Input 2"
                }
            },
            { "D1_DIJ3_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_INPUT3",
                    DefaultLabel = "Input 3"
                }
            },
            { "D1_DIJ4_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_INPUT4",
                    DefaultLabel = "Input 4"
                }
            },
            { "D1_DIJ5_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_INPUT5",
                    DefaultLabel = "Input 5"
                }
            },
            { "D1_DIJ6_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_INPUT6",
                    DefaultLabel = "Input 6"
                }
            },
            { "D1_DIJ7_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_INPUT7",
                    DefaultLabel = "Input 7"
                }
            },
            { "D1_DIJ8_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_INPUT8",
                    DefaultLabel = "Input 8"
                }
            },
            { "D1_DIJ9_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_INPUT9",
                    DefaultLabel = "Input 9"
                }
            }
        };

        /// <summary>
        /// Dictionnary contenant les c#define D1_CANOPEN_DIx
        /// </summary>
        readonly Dictionary<string, DefineDefaultLabel> DictCANopenInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>()
        {
            { "D1_FCT_CANOPEN_INPUT01", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI1",
                    DefaultLabel = "CANopenInput01"
                }
            },
            { "D1_FCT_CANOPEN_INPUT02", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI2",
                    DefaultLabel = "CANopenInput02"
                }
            },
            { "D1_FCT_CANOPEN_INPUT03", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI3",
                    DefaultLabel = "CANopenInput03"
                }
            },
            { "D1_FCT_CANOPEN_INPUT04", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI4",
                    DefaultLabel = "CANopenInput04"
                }
            },
            { "D1_FCT_CANOPEN_INPUT05", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI5",
                    DefaultLabel = "CANopenInput05"
                }
            },
            { "D1_FCT_CANOPEN_INPUT06", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI6",
                    DefaultLabel = "CANopenInput06"
                }
            },
            { "D1_FCT_CANOPEN_INPUT07", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI7",
                    DefaultLabel = "CANopenInput07"
                }
            },
            { "D1_FCT_CANOPEN_INPUT08", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI8",
                    DefaultLabel = "CANopenInput08"
                }
            },
            { "D1_FCT_CANOPEN_INPUT09", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI9",
                    DefaultLabel = "CANopenInput09"
                }
            },
            { "D1_FCT_CANOPEN_INPUT10", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI10",
                    DefaultLabel = "CANopenInput10"
                }
            },
            { "D1_FCT_CANOPEN_INPUT11", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI11",
                    DefaultLabel = "CANopenInput11"
                }
            },
            { "D1_FCT_CANOPEN_INPUT12", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI12",
                    DefaultLabel = "CANopenInput12"
                }
            },
            { "D1_FCT_CANOPEN_INPUT13", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI13",
                    DefaultLabel = "CANopenInput13"
                }
            },
            { "D1_FCT_CANOPEN_INPUT14", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI14",
                    DefaultLabel = "CANopenInput14"
                }
            },
            { "D1_FCT_CANOPEN_INPUT15", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI15",
                    DefaultLabel = "CANopenInput15"
                }
            },
            { "D1_FCT_CANOPEN_INPUT16", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI16",
                    DefaultLabel = "CANopenInput16"
                }
            },
            { "D1_FCT_CANOPEN_INPUT17", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI17",
                    DefaultLabel = "CANopenInput17"
                }
            },
            { "D1_FCT_CANOPEN_INPUT18", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI18",
                    DefaultLabel = "CANopenInput18"
                }
            },
            { "D1_FCT_CANOPEN_INPUT19", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI19",
                    DefaultLabel = "CANopenInput19"
                }
            },
            { "D1_FCT_CANOPEN_INPUT20", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI20",
                    DefaultLabel = "CANopenInput20"
                }
            },
            { "D1_FCT_CANOPEN_INPUT21", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI21",
                    DefaultLabel = "CANopenInput21"
                }
            },
            { "D1_FCT_CANOPEN_INPUT22", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI22",
                    DefaultLabel = "CANopenInput22"
                }
            },
            { "D1_FCT_CANOPEN_INPUT23", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI23",
                    DefaultLabel = "CANopenInput23"
                }
            },
            { "D1_FCT_CANOPEN_INPUT24", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI24",
                    DefaultLabel = "CANopenInput24"
                }
            },
            { "D1_FCT_CANOPEN_INPUT25", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI25",
                    DefaultLabel = "CANopenInput25"
                }
            },
            { "D1_FCT_CANOPEN_INPUT26", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI26",
                    DefaultLabel = "CANopenInput26"
                }
            },
            { "D1_FCT_CANOPEN_INPUT27", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI27",
                    DefaultLabel = "CANopenInput27"
                }
            },
            { "D1_FCT_CANOPEN_INPUT28", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI28",
                    DefaultLabel = "CANopenInput28"
                }
            },
            { "D1_FCT_CANOPEN_INPUT29", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI29",
                    DefaultLabel = "CANopenInput29"
                }
            },
            { "D1_FCT_CANOPEN_INPUT30", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI30",
                    DefaultLabel = "CANopenInput30"
                }
            },
            { "D1_FCT_CANOPEN_INPUT31", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI31",
                    DefaultLabel = "CANopenInput31"
                }
            },
            { "D1_FCT_CANOPEN_INPUT32", new DefineDefaultLabel()
                {
                    Define = "D1_CANOPEN_DI32",
                    DefaultLabel = "CANopenInput32"
                }
            }
        };

        /// <summary>
        /// Dictionnary contenant les c#define D1_FCT_MEASx
        /// </summary>
        readonly Dictionary<string, DefineDefaultLabel> DictAnalogInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>()
        {
            { "D1_FCT_MEAS1", new DefineDefaultLabel()
                {
                    Define = "D1_AN_MEASURE1",
                    DefaultLabel = "Analog 1"
                }
            },
            { "D1_FCT_MEAS2", new DefineDefaultLabel()
                {
                    Define = "D1_AN_MEASURE2",
                    DefaultLabel = "Analog 2"
                }
            },
            { "D1_FCT_MEAS3", new DefineDefaultLabel()
                {
                    Define = "D1_AN_MEASURE3",
                    DefaultLabel = "Analog 3"
                }
            }
        };

        /// <summary>
        /// Dictionnary contenant les c#define D1_OUTPUTx
        /// </summary>
        readonly Dictionary<string, DefineDefaultLabel> DictDOutFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>()
        {
            { "D1_OUTPUT1_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_OUTPUT1",
                    DefaultLabel = "Output 1"
                }
            },
            { "D1_OUTPUT2_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_OUTPUT2",
                    DefaultLabel = "Output 2"
                }
            },
            { "D1_OUTPUT3_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_OUTPUT3",
                    DefaultLabel = "Output 3"
                }
            },
            { "D1_OUTPUT4_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_OUTPUT4",
                    DefaultLabel = "Output 4"
                }
            },
            { "D1_OUTPUT5_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_OUTPUT5",
                    DefaultLabel = "Output 5"
                }
            },
            { "D1_OUTPUT6_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_OUTPUT6",
                    DefaultLabel = "Output 6"
                }
            },
            { "D1_RELAY1_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_RELAY1",
                    DefaultLabel = "Relay 1"
                }
            },
            { "D1_RELAY2_FUNCTION", new DefineDefaultLabel()
                {
                    Define = "D1_RELAY2",
                    DefaultLabel = "Relay 2"
                }
            }
        };

        /// <summary>
        /// Dictionnary contenant les c#define D1_FCT_CANOPEN_OUTPUTx
        /// </summary>
        readonly Dictionary<string, DefineDefaultLabel> DictCANopenOutFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>()
        {
            { "D1_FCT_CANOPEN_OUTPUT01", new DefineDefaultLabel()
                {
                    Define = "D1_DO01",
                    DefaultLabel = "CANopen Out 01"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT02", new DefineDefaultLabel()
                {
                    Define = "D1_DO02",
                    DefaultLabel = "CANopen Out 02"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT03", new DefineDefaultLabel()
                {
                    Define = "D1_DO03",
                    DefaultLabel = "CANopen Out 03"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT04", new DefineDefaultLabel()
                {
                    Define = "D1_DO04",
                    DefaultLabel = "CANopen Out 04"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT05", new DefineDefaultLabel()
                {
                    Define = "D1_DO05",
                    DefaultLabel = "CANopen Out 05"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT06", new DefineDefaultLabel()
                {
                    Define = "D1_DO06",
                    DefaultLabel = "CANopen Out 06"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT07", new DefineDefaultLabel()
                {
                    Define = "D1_DO07",
                    DefaultLabel = "CANopen Out 07"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT08", new DefineDefaultLabel()
                {
                    Define = "D1_DO08",
                    DefaultLabel = "CANopen Out 08"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT09", new DefineDefaultLabel()
                {
                    Define = "D1_DO09",
                    DefaultLabel = "CANopen Out 09"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT10", new DefineDefaultLabel()
                {
                    Define = "D1_DO10",
                    DefaultLabel = "CANopen Out 10"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT11", new DefineDefaultLabel()
                {
                    Define = "D1_DO11",
                    DefaultLabel = "CANopen Out 11"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT12", new DefineDefaultLabel()
                {
                    Define = "D1_DO12",
                    DefaultLabel = "CANopen Out 12"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT13", new DefineDefaultLabel()
                {
                    Define = "D1_DO13",
                    DefaultLabel = "CANopen Out 13"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT14", new DefineDefaultLabel()
                {
                    Define = "D1_DO14",
                    DefaultLabel = "CANopen Out 14"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT15", new DefineDefaultLabel()
                {
                    Define = "D1_DO15",
                    DefaultLabel = "CANopen Out 15"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT16", new DefineDefaultLabel()
                {
                    Define = "D1_DO16",
                    DefaultLabel = "CANopen Out 16"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT17", new DefineDefaultLabel()
                {
                    Define = "D1_DO17",
                    DefaultLabel = "CANopen Out 17"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT18", new DefineDefaultLabel()
                {
                    Define = "D1_DO18",
                    DefaultLabel = "CANopen Out 18"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT19", new DefineDefaultLabel()
                {
                    Define = "D1_DO19",
                    DefaultLabel = "CANopen Out 19"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT20", new DefineDefaultLabel()
                {
                    Define = "D1_DO20",
                    DefaultLabel = "CANopen Out 20"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT21", new DefineDefaultLabel()
                {
                    Define = "D1_DO21",
                    DefaultLabel = "CANopen Out 21"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT22", new DefineDefaultLabel()
                {
                    Define = "D1_DO22",
                    DefaultLabel = "CANopen Out 22"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT23", new DefineDefaultLabel()
                {
                    Define = "D1_DO23",
                    DefaultLabel = "CANopen Out 23"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT24", new DefineDefaultLabel()
                {
                    Define = "D1_DO24",
                    DefaultLabel = "CANopen Out 24"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT25", new DefineDefaultLabel()
                {
                    Define = "D1_DO25",
                    DefaultLabel = "CANopen Out 25"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT26", new DefineDefaultLabel()
                {
                    Define = "D1_DO26",
                    DefaultLabel = "CANopen Out 26"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT27", new DefineDefaultLabel()
                {
                    Define = "D1_DO27",
                    DefaultLabel = "CANopen Out 27"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT28", new DefineDefaultLabel()
                {
                    Define = "D1_DO28",
                    DefaultLabel = "CANopen Out 28"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT29", new DefineDefaultLabel()
                {
                    Define = "D1_DO29",
                    DefaultLabel = "CANopen Out 29"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT30", new DefineDefaultLabel()
                {
                    Define = "D1_DO30",
                    DefaultLabel = "CANopen Out 30"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT31", new DefineDefaultLabel()
                {
                    Define = "D1_DO31",
                    DefaultLabel = "CANopen Out 31"
                }
            },
            { "D1_FCT_CANOPEN_OUTPUT32", new DefineDefaultLabel()
                {
                    Define = "D1_DO32",
                    DefaultLabel = "CANopen Out 32"
                }
            }
        };

        /// <summary>
        /// Liste contenant le nom de la liste de l'item rajouté
        /// </summary>
        readonly List<string> LOptionsIOFunctions = new List<string>()
        {
            #region SYNCHRO
            "SYNCHROInputFunctions",
            "SYNCHROAnalogInputFunctions",
            "SYNCHROOutputFunctions",
            #endregion

            #region ILS
            "ILSInputFunctions",
            "ILSAnalogInputFunctions",
            "ILSOutputFunctions",
            #endregion

            #region PMS
            "PMSInputFunctions",
            "PMSAnalogInputFunctions",
            "PMSOutputFunctions",
            #endregion
        };

        /// <summary>
        /// FetchAll runs last because it reads productTypeInRange and Constant, which must already
        /// be set.
        /// </summary>
        public LDataLorrotec2(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2 productType)
        {
            // Both dictionaries must exist before FetchAll runs at the end of the constructor,
            // because it adds to them directly.
            _vars = new Dictionary<string, LVariableIF>();
            _mods = new Dictionary<string, LVarModif>();
            productTypeInRange = productType;
            // Constant is built from productTypeInRange, so the product field has to be assigned
            // on the line before.
            Constant = new LConstantLorrotec2(productTypeInRange);
            Logging = new LLoggingLorrotec2();
            // The modified-label list starts empty, so ChangeVarLang overwrites every label until
            // SaveVarModif has filled this list.
            _varModifModified = new List<string>();
            PathFile = null;

            // FetchAll returns the same _vars instance it filled, so its result needs no storing
            // here.
            FetchAll();
        }

        // Indexer
        public LVariableIF this[string name]
        {
            get
            {
                // Absent names give null rather than a KeyNotFoundException.
                // IsEnabledVarParameter, SetDisplay and the value helpers rely on this to skip
                // variables the current product lacks. A null name still throws
                // ArgumentNullException from TryGetValue.
                LVariableIF ret;
                _vars.TryGetValue(name, out ret);
                return ret;
            }
            set
            {
                // Adds the entry when the name is new and replaces it otherwise. Nothing checks
                // that the stored variable's own Name equals the key.
                _vars[name] = value;
            }
        }

        /// <summary>
        /// Method used to get varaible with number (is a string into XML data).
        /// </summary>
        /// <param name="num"></param>
        public LVariableIF GetVarByNum(string num)
        {
            // Every entry is assumed to be an LVarParameter; any other type makes the cast null,
            // and the catch then stops the search and returns null even if a later entry matches.
            foreach (var v in _vars)
            {
                var varParam = v.Value as LVarParameter;
                try
                {
                    // Num is compared as a string with ordinal equality, so "7" does not match
                    // "07" or " 7". Callers holding an integer function value convert it with
                    // Convert.ToString before calling.
                    if (varParam.Num == num)
                    {
                        return v.Value;
                    }
                }
                catch
                {
                    Trace.WriteLine("GetVarByNum == null");
                    return null;
                }
            }
            // Reaching here means no variable carried that number. Each call scans the whole
            // dictionary, so loops that call this once per I/O entry cost the number of entries
            // times the number of variables.
            return null;
        }

        /// <summary>
        /// Method used to get int value 
        /// </summary>
        /// <param name="name"></param>
        public int GetIntValue(string name)
        {
            // Missing variables and values that cannot be converted both read as 0, so callers
            // cannot tell them apart from a real zero.
            if (this[name] == null)
                return 0;

            try
            {
                // Convert.ToInt32 accepts whatever type Value holds. For example, a string "12"
                // gives 12 and a double 12.6 rounds to 13, while 2.5 rounds to 2 by banker's
                // rounding. A string "12.5" throws FormatException, so it lands in the catch and
                // reads as 0.
                return Convert.ToInt32(this[name].Value);
            }
            catch (Exception e)
            {
                Trace.WriteLine("GetIntValue: Exception=" + e);
                return 0;
            }
        }

        /// <summary>
        /// Method used to get UInt16 value
        /// </summary>
        /// <param name="name"></param>
        public int GetUInt16Value(string name)
        {
            // The UInt16 result widens to int on return, so callers compare it with plain
            // integers, e.g. "4705" gives 4705. A missing variable also returns 0, so every mode
            // switch below treats an absent variable exactly like the value 0.
            if (this[name] == null)
                return 0;

            try
            {
                // Values outside 0..65535 fail conversion and read as 0.
                return Convert.ToUInt16(this[name].Value);
            }
            catch (Exception e)
            {
                Trace.WriteLine("GetUInt16Value: Exception=" +  e + " - Varname=" + name);
                return 0;
            }
        }

        /// <summary>
        /// Method used to get double value 
        /// </summary>
        /// <param name="name"></param>
        public double GetDoubleValue(string name)
        {
            if (this[name] == null)
                return 0;

            try
            {
                // Strings are parsed with the current culture's number format, so the same decimal
                // text can read differently under other regional settings. A failed parse reads as
                // 0, like a missing variable.
                return Convert.ToDouble(this[name].Value);
            }
            catch (Exception e)
            {
                Trace.WriteLine("GetDoubleValue: Exception=" + e);
                return 0;
            }
        }

        /// <summary>
        /// Method used to set double value 
        /// </summary>
        /// <param name="name"></param>
        public void SetDoubleValue(string name, double value)
        {
            // A missing name is ignored silently. Forced values, such as those set by MAJNbGroup
            // and MAJNbrOfBreaker, therefore have no effect for variables the current product does
            // not define.
            if (this[name] == null)
                return;

            try
            {
                // The boxed double replaces whatever Value held, which may have been a string from
                // the definition file. Later GetIntValue reads of it round as
                // Convert.ToInt32(double) does.
                this[name].Value = value;
            }
            catch (Exception e)
            {
                Trace.WriteLine("SetDoubleValue: Exception=" + e);
            }
        }

        /// <summary>
        /// Method used to set display 
        /// </summary>
        /// <param name="name"></param>
        public void SetDisplay(string name, string display)
        {
            if (this[name] == null)
                return;

            try
            {
                // A variable that is not an LVarParameter makes dbgvar null. The exception that
                // follows is only traced, so the display text stays as it was.
                LVarParameter dbgvar = this[name] as LVarParameter;
                dbgvar.Display = display;
            }
            catch (Exception e)
            {
                Trace.WriteLine("SetDisplay: Exception=" + e);
            }
        }

        /// <summary>
        /// Method used to change label's item in an option
        /// </summary>
        /// <param name="OptionName"></param>
        /// <param name="ItemName"></param>
        /// <param name="NewLabel"></param>
        public void ChangeLabelItemOption(string OptionName, string ItemName, string NewLabel)
        {
            // Forwards unchanged, because the option lists and their items live in Constant rather
            // than in this class.
            Constant.ChangeLabelItemOption(OptionName, ItemName, NewLabel);
        }

        /// <summary>
        /// Method used to enable/disable variable parameter
        /// </summary>
        /// <param name="name"></param>
        /// <param name="IsEnabled">parameter state</param>
        public void IsEnabledVarParameter(string name, bool IsEnabled)
        {
            // Missing names and variables of another type are skipped without any trace. This lets
            // the MAJ methods list names that only some product types define.
            LVarParameter parameter = this[name] as LVarParameter;
            if (parameter == null)
                return;
            parameter.IsEnabled = IsEnabled;
        }

        /// <summary>
        /// Method is used to know if parameter is activated
        /// </summary>
        /// <param name="name"></param>
        /// <returns>parameter state</returns>
        public bool IsVarParameterActivated(string name)
        {
            // Missing or unconvertible values count as not activated.
            if (GetIntValue(name) == 0)
                return false;	// Parameter not activated
            // Any non-zero value counts, negatives included. For example, a variable holding 3 is
            // activated, while one holding 0, or a missing one, is not.
            return true;	    // Parameter activated
        }

        // Method to enumerate item
        public IEnumerator<LVariableIF> GetEnumerator()
        {
            // Yields the stored variables lazily, so _vars must not change while a caller is still
            // enumerating. Dictionary would throw InvalidOperationException on the next step.
            foreach (var kvp in _vars)
                yield return kvp.Value;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic form simply reuses the generic iterator, so both enumerate the same
            // variables in the same order.
            return GetEnumerator();
        }

        // Method used to fetch xml file and load variable data and onglet data !!!
        public Dictionary<string, LVariableIF> FetchAll()
        {
            // If loading fails, the exception is only traced and the document stays empty. The
            // node queries below then find nothing, and _vars gets no entries.
            XmlDocument doc = new XmlDocument();

            // read variable DravoVio xml.
            Assembly a = Assembly.GetExecutingAssembly();
            Stream xmlStream = a.GetManifestResourceStream(SOURCE);
            try
            {
                doc.Load(xmlStream);
            }
            catch (Exception ex)
            {
                Trace.WriteLine ("error:" + ex.Message);
            }
            // If the resource is missing, xmlStream is null and this Close throws, so the resource
            // name in SOURCE must match the embedded file.
            xmlStream.Close();

            #region versioning
            // When several Version nodes exist, the last one read wins.
            XmlNodeList xnl3 = doc.SelectNodes("/DravoVioDevice/CurrentGensysVersion/Version");
            foreach (XmlElement itg in xnl3)
            {
                // GetAttribute returns an empty string for a missing attribute, so a Version node
                // without VersionName sets LastGensysVersion to an empty string.
                LastGensysVersion = itg.GetAttribute("VersionName");
            }
            #endregion

            #region Read Variables data

            // Only Var elements directly under Variable under the root are read. UpdateVersioning,
            // ChangeDataListToRightProduct and ChangeVarLang query the same path, so the
            // definition files must share this layout.
            XmlNodeList xnl = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            foreach (XmlElement it in xnl)
            {
                LVarParameter var = new LVarParameter();
                // Constant is attached before Value and Bind, so the variable already holds it
                // when Bind processes the element.
                var.Constant = Constant;
                // Variables not flagged "Y" for the current product are skipped entirely; a
                // product-specific value, when non-empty, overrides the shared default Value.
                switch (productTypeInRange)
                {
                    // Flags are compared exactly against "Y", so "y", "yes" or a missing attribute
                    // all exclude the variable. The switch has no default, so a product type
                    // outside these three cases keeps every element, with no Value assigned before
                    // Bind. Example under ILS: IsILS="Y", ILSValue="" and Value="50" give Value
                    // "50".
                    case DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.SYNCHRO:
                        if (!it.GetAttribute("IsSynchro").Equals("Y"))
                            continue;
                        else
                        {
                            if (!it.GetAttribute("SynchroValue").Equals(""))
                                var.Value = it.GetAttribute("SynchroValue");
                            else
                                var.Value = it.GetAttribute("Value");
                        }
                        break;
                    case DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS:
                        if (!it.GetAttribute("IsILS").Equals("Y"))
                            continue;
                        else
                        {

                            if (!it.GetAttribute("ILSValue").Equals(""))
                                var.Value = it.GetAttribute("ILSValue");
                            else
                                var.Value = it.GetAttribute("Value");
                        }
                        break;
                    case DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.PMS:
                        if (!it.GetAttribute("IsPMS").Equals("Y"))
                            continue;
                        else
                        {

                            if (!it.GetAttribute("PMSValue").Equals(""))
                                var.Value = it.GetAttribute("PMSValue");
                            else
                                var.Value = it.GetAttribute("Value");
                        }
                        break;
                }
                
                // Bind runs after Value is set, so whatever Bind reads from the element is applied
                // on top of the product value.
                var.Bind(it);           // Bind data...
                // Add throws on a duplicate name, so each Name must appear once per product in the
                // definition file.
                _vars.Add(var.Name, var);
            }
            #endregion

            #region Read Modif Variables data

            XmlNodeList xnlMod = doc.SelectNodes("/DravoVioDevice/UserModify/Var");
            foreach (XmlElement it in xnlMod)
            {
                LVarModif var = new LVarModif();
                // Missing attributes come back as empty strings. All entries without a Name
                // therefore share one key, and a second such entry makes Add throw.
                var.Name = it.GetAttribute("Name");
                var.Label = it.GetAttribute("Label");
                var.Unit = it.GetAttribute("Unit");
                // Add throws on a duplicate name, so each UserModify entry must be unique.
                _mods.Add(var.Name, var);   // xml file load...
            }
            #endregion
            // Returns the live dictionary rather than a copy, so changes a caller makes to it
            // alter this object's variables directly.
            return _vars;
        }

        /// <summary>
        /// This method is used to add new variables to LDataLorrotec2
        /// </summary>
        /// <param name="PreviousVersionToUpdate"></param>
        public void UpdateVersioning(string PreviousVersionToUpdate)
        {
            // Refreshes the metadata of current variables from an older embedded definition. It
            // then marks the current variables that the older definition does not list.
            XmlDocument doc = new XmlDocument();

            // read variable DravoVio xml.
            Assembly a = Assembly.GetExecutingAssembly();
            // Example: passing "abc" looks for the resource
            // "DravoVio.Device.Lorrotec2V1.PreviousVariableVersion.Lorrotec2_Variable_en_abc.xml".
            string docVersioningPath = "Lorrotec2_Variable_en_" + PreviousVersionToUpdate + ".xml";
            // The older definition is looked up by version name, so PreviousVersionToUpdate must
            // match an embedded file suffix exactly.
            Stream xmlStream = a.GetManifestResourceStream("DravoVio.Device.Lorrotec2V1.PreviousVariableVersion." + docVersioningPath);
            // Unlike FetchAll, a missing resource returns here before anything in _vars changes.
            if (xmlStream == null)
            {
                Trace.WriteLine("error: resource not found " + docVersioningPath);
                return;
            }
            try
            {
                // A parse failure is only traced. The empty document then yields no names, so the
                // second loop below marks every current variable DoNotSend and disabled.
                doc.Load(xmlStream);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.Message);
            }
            xmlStream.Close();

            // Collects every name of the older definition, including names the current product
            // lacks. This list is the reference for the second loop, which marks whatever it does
            // not contain.
            List<string> defines = new List<string>();
            XmlNodeList xnl = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            foreach (XmlElement it in xnl)
            {
                LVarParameter var = new LVarParameter();
                string name = it.GetAttribute("Name");
                var.Name = name;
                defines.Add(name);
                if (_vars.ContainsKey(name))
                {
                    var = _vars[name] as LVarParameter;
                    // This test passes for every name, since no name starts with both "T" and "O";
                    // so accuracy, unit and range are refreshed for every variable present in both
                    // documents, user-modified or not.
                    if (!_mods.ContainsKey(name) || !name.StartsWith("T", StringComparison.Ordinal) || !name.StartsWith("O", StringComparison.Ordinal))
                    {
                        // Accuracy is refreshed before MinMax because the range scaling below
                        // divides by a power of ten taken from var.Accuracy.Place. An empty
                        // attribute, or a null Constant, leaves the existing accuracy, unit or
                        // range untouched.
                        string value = it.GetAttribute("Accuracy");
                        if (value.Length > 0 && Constant != null)
                        {
                            var.Accuracy = Constant.GetAccuracy(value);
                        }

                        value = it.GetAttribute("Unit");
                        if (value.Length > 0 && Constant != null)
                        {
                            var.Unit = Constant.GetUnit(value);
                        }

                        value = it.GetAttribute("MinMax");
                        if (value.Length > 0 && Constant != null)
                        {
                            var.MinMax = Constant.GetMinMax(value);
                            // When GetMinMax finds nothing, an empty LMinMax replaces the range,
                            // while Min and Max keep their earlier values.
                            if (var.MinMax == null)
                                var.MinMax = new LMinMax();
                            else
                            {
                                // Raw range limits are scaled by the accuracy's decimal places,
                                // e.g. Place 2 gives a divisor of 100, so a stored 1500 becomes
                                // 15.00.
                                int based = (int)Math.Pow(10, var.Accuracy.Place);
                                var.Min = (double)var.MinMax.Min / based;
                                var.Max = (double)var.MinMax.Max / based;
                            }
                        }
                    }
                    _vars[name] = var;
                }
            }

            // Variables missing from the older definition are kept but marked DoNotSend and
            // disabled, so the dictionary keeps the same keys while those values are not sent.
            List<string> oldnameLst = new List<string>(_vars.Keys);
            foreach (string define in oldnameLst)
            {
                // Exists walks the whole name list for each key with an ordinal, case-sensitive
                // match, so differently cased names count as absent.
                if (!defines.Exists(element => element.Equals(define)))
                {
                    LVarParameter var;
                    var = new LVarParameter();
                    var = _vars[define] as LVarParameter;
                    // Nothing in this method ever clears DoNotSend or re-enables a variable. A
                    // second call with another version can only add to the set of marked
                    // variables.
                    var.DoNotSend = true;
                    var.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// This method is used to create a list which contains variables of the right product.
        /// </summary>
        /// <param name="productType">Choose the product you want</param>
        public void ChangeDataListToRightProduct(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2 productType)
        {
            // Assigned first because SetProductsOptions, both switches below and later MAJ calls
            // all read the new product type.
            productTypeInRange = productType;

            // The option lists are switched to the new product before any variable is rebuilt
            // below.
            Constant.SetProductsOptions(productTypeInRange);

            XmlDocument doc = new XmlDocument();

            // read variable DravoVio xml.
            Assembly a = Assembly.GetExecutingAssembly();
            // Loads the same embedded definition as FetchAll, with the same failure handling. A
            // failed load leaves _vars exactly as it was.
            Stream xmlStream = a.GetManifestResourceStream(SOURCE);
            try
            {
                doc.Load(xmlStream);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.Message);
            }
            xmlStream.Close();

            #region Read Variables data

            XmlNodeList xnl = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            foreach (XmlElement it in xnl)
            {
                // A fresh variable is built for every element, even when one already exists under
                // that name. In that case it is discarded below and the existing object stays.
                LVarParameter var = new LVarParameter();
                var.Constant = Constant;
                // Unlike FetchAll, variables not flagged for this product still get the plain
                // Value, because they may be added below if another product uses them.
                switch (productTypeInRange)
                {
                    case DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.SYNCHRO:
                        if (it.GetAttribute("IsSynchro").Equals("Y"))
                        {
                            if (!it.GetAttribute("SynchroValue").Equals(""))
                                var.Value = it.GetAttribute("SynchroValue");
                            else
                                var.Value = it.GetAttribute("Value");
                        }
                        else
                            var.Value = it.GetAttribute("Value");
                        break;
                    case DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS:
                        if (it.GetAttribute("IsILS").Equals("Y"))
                        {

                            if (!it.GetAttribute("ILSValue").Equals(""))
                                var.Value = it.GetAttribute("ILSValue");
                            else
                                var.Value = it.GetAttribute("Value");
                        }
                        else
                            var.Value = it.GetAttribute("Value");
                        break;
                    // Example after switching to PMS: an element flagged IsSynchro="Y", IsILS="N",
                    // IsPMS="N" that is not yet in _vars passes the all-"N" test further down. It
                    // is added with its plain Value even though the new product does not flag it.
                    case DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.PMS:
                        if (it.GetAttribute("IsPMS").Equals("Y"))
                        {

                            if (!it.GetAttribute("PMSValue").Equals(""))
                                var.Value = it.GetAttribute("PMSValue");
                            else
                                var.Value = it.GetAttribute("Value");
                        }
                        else
                            var.Value = it.GetAttribute("Value");
                        break;
                }

                // var.Name is not set anywhere before the lookups below, so the name used for
                // ContainsKey, Remove and Add comes from Bind. Bind therefore runs even for
                // variables that end up discarded.
                var.Bind(it);           // Bind data...
                // A variable already present is never replaced, so its current value survives the
                // product change; it is only dropped when the new product does not flag it "Y".
                if (_vars.ContainsKey(var.Name))
                {
                    // Example after switching to PMS: an existing variable flagged IsPMS="Y" keeps
                    // its object and current value. One flagged "N", or lacking the attribute, is
                    // removed. A product type outside these cases keeps every existing variable.
                    switch (productTypeInRange)
                    {
                        case DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.SYNCHRO:
                            if (it.GetAttribute("IsSynchro").Equals("Y"))
                                continue;
                            _vars.Remove(var.Name);
                            continue;
                        case DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS:
                            if (it.GetAttribute("IsILS").Equals("Y"))
                                continue;
                            _vars.Remove(var.Name);
                            continue;
                        case DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.PMS:
                            if (it.GetAttribute("IsPMS").Equals("Y"))
                                continue;
                            _vars.Remove(var.Name);
                            continue;
                        default:
                            continue;
                    }
                }
                // New variables are added only when at least one product flags them other than
                // "N", so definitions marked "N" for all three products never enter the
                // dictionary.
                if (!(it.GetAttribute("IsSynchro").Equals("N") && it.GetAttribute("IsILS").Equals("N") && it.GetAttribute("IsPMS").Equals("N")))
                    _vars.Add(var.Name, var);
            }

            #endregion
        }

        /// <summary>
        /// Change language of each variable's data
        /// </summary>
        public void ChangeLang(string lang)
        {
            // Example: "fr" looks for "Lorrotec2_Variable_fr.xml" beside the executable first. It
            // then falls back to the embedded resource with the "DravoVio.Device.Lorrotec2V1."
            // prefix.
            string docName = "Lorrotec2_Variable_" + lang + ".xml";
            XmlDocument doc = new XmlDocument();
            string DocPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, docName);
            // A language file beside the executable takes priority over the embedded one; when
            // neither exists the document stays empty and no label changes.
            if (File.Exists(DocPath))
            {
                // Neither load in this method is wrapped in try/catch. A malformed language file
                // therefore throws to the caller before any label or option text changes.
                TextReader tr = new StreamReader(DocPath);
                doc.Load(tr);
                tr.Close();
            }
            else
            {
                // read variable DravoVio xml.
                Assembly a = Assembly.GetExecutingAssembly();
                Stream xmlStream = a.GetManifestResourceStream("DravoVio.Device.Lorrotec2V1." + docName);
                if (xmlStream != null)
                {
                    doc.Load(xmlStream);
                    xmlStream.Close();
                }
            }

            // Variable labels are changed first so the custom function items below can take the
            // already-translated labels of the variables they point to.
            ChangeVarLang(doc);
            // Constant translates its own option texts for the same language code. It runs between
            // the variable step and the custom-item step.
            Constant.ChangeLang(lang);
            ChangeCustomFunctionsLang();
        }

        /// <summary>
        /// Change language of variables' label. 
        /// </summary>
        /// <param name="doc">XML document with new label to apply</param>
        private void ChangeVarLang(XmlDocument doc)
        {
            // ChangeLang always passes a document, possibly an empty one. An empty document
            // selects no nodes, so nothing changes.
            if (doc == null) return;
            XmlNodeList xnl = doc.SelectNodes("/DravoVioDevice/Variable/Var");
            foreach (XmlElement it in xnl)
            {
                string name = it.GetAttribute("Name");
                string label = it.GetAttribute("Label");
                string display = null;
                // An empty Display attribute counts as missing, so the trimmed label is used
                // instead.
                if (it.GetAttribute("Display").Length > 0)
                {
                    display = it.GetAttribute("Display");
                }
                else
                {
                    // Without a Display attribute, the trimmed label is used as the display text.
                    display = label.Trim();
                }
                // Elements without a Name are skipped. Names the current product does not hold
                // return null from the indexer and are skipped as well.
                if (name.Length > 0)
                {
                    LVarParameter var = this[name] as LVarParameter;
                    if (var != null)
                    {
                        // Labels the user changed are kept across language changes, while Display
                        // is always replaced.
                        if (!_varModifModified.Contains(name))
                            var.Label = label;
                        var.Display = display;
                    }
                }
            }
        }

        #region Spec Var

        /// <summary>
        /// Is var contains info for spec var.
        /// </summary>
        public static bool IsSpecVar(LVariableIF var)
        {
            // Only the three analog measures drive the accuracy and unit of other variables.
            if (var.Name == "D1_AN_MEASURE1" || var.Name == "D1_AN_MEASURE2" || var.Name == "D1_AN_MEASURE3")
            {
                return true;
            }
            // Names are compared exactly, so different casing returns false. A null argument
            // throws when var.Name is read.
            return false;
        }

        /// <summary>
        /// Must be call on each changed accuracy of var.
        /// </summary>
        /// <param name="var"></param>
        public void OnSpecVarAccuracyChanged(LVarParameter var)
        {
            // Each dependent found in _vars receives the measure's accuracy through
            // ChangeAccuracy, and absent dependents are skipped. A variable that is not one of the
            // three measures gives an empty list, so nothing changes.
            List<string> keys = GetSpecVarAffected(var);
            for (int i = 0; i < keys.Count; i++)
            {
                LVarParameter theVar = this[keys[i]] as LVarParameter;
                if (theVar != null)
                {
                    theVar.ChangeAccuracy(var.Accuracy);
                }
            }
        }

        /// <summary>
        /// Must be call on each changed unit of var.
        /// </summary>
        /// <param name="var"></param>
        public void OnSpecVarUnitChanged(LVarParameter var)
        {
            List<string> keys = GetSpecVarAffected(var);
            for (int i = 0; i < keys.Count; i++)
            {
                LVarParameter theVar = this[keys[i]] as LVarParameter;
                if (theVar != null)
                {
                    // Only UnitValue is copied from the measure's Unit. The measure's Unit must
                    // therefore be non-null, or this line throws for the first dependent found.
                    theVar.UnitValue = var.Unit.Value;
                }
            }
        }

        /// <summary>
        /// Get a list of change affected by the var.
        /// </summary>
        protected List<string> GetSpecVarAffected(LVarParameter var)
        {
            // Each analog measure drives its eleven calibration points and its two threshold
            // levels; other names return an empty list.
            List<string> keys = new List<string>();
            switch (var.Name)
            {
                case "D1_AN_MEASURE1":
                    keys.AddRange(new List<string>() { "D1_AN1_CALIB01", "D1_AN1_CALIB02", "D1_AN1_CALIB03", "D1_AN1_CALIB04", "D1_AN1_CALIB05", "D1_AN1_CALIB06", "D1_AN1_CALIB07", "D1_AN1_CALIB08", "D1_AN1_CALIB09", "D1_AN1_CALIB10", "D1_AN1_CALIB11", "D1_LV_MEAS1", "D1_LV2_MEAS1" });
                    break;
                case "D1_AN_MEASURE2":
                    keys.AddRange(new List<string>() { "D1_AN2_CALIB01", "D1_AN2_CALIB02", "D1_AN2_CALIB03", "D1_AN2_CALIB04", "D1_AN2_CALIB05", "D1_AN2_CALIB06", "D1_AN2_CALIB07", "D1_AN2_CALIB08", "D1_AN2_CALIB09", "D1_AN2_CALIB10", "D1_AN2_CALIB11", "D1_LV_MEAS2", "D1_LV2_MEAS2" });
                    break;
                case "D1_AN_MEASURE3":
                    keys.AddRange(new List<string>() { "D1_AN3_CALIB01", "D1_AN3_CALIB02", "D1_AN3_CALIB03", "D1_AN3_CALIB04", "D1_AN3_CALIB05", "D1_AN3_CALIB06", "D1_AN3_CALIB07", "D1_AN3_CALIB08", "D1_AN3_CALIB09", "D1_AN3_CALIB10", "D1_AN3_CALIB11", "D1_LV_MEAS3", "D1_LV2_MEAS3"  });
                    break;
            }
            // A new list is built on every call, so callers may change it freely. Example:
            // "D1_AN_MEASURE2" yields D1_AN2_CALIB01 through D1_AN2_CALIB11, then D1_LV_MEAS2 and
            // D1_LV2_MEAS2, thirteen names in all.
            return keys;
        }

        #endregion

        #region InputOutput functions

        /// <summary>
        /// Method is used to reseting input functions to unused
        /// </summary>
        public void SetInputFunctionsToUnused(string DisableFunctDefine)
        {
            // Define the input dictionary
            Dictionary<string, DefineDefaultLabel> InputOutputData = new Dictionary<string, DefineDefaultLabel>();
            // Copying through ToDictionary throws if two source dictionaries share a key, so the
            // keys must stay distinct across all I/O dictionaries.
            InputOutputData = InputOutputData.Concat(DictDInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            // Only digital and CANopen input tables are merged, so analog inputs and outputs are
            // never reset by this method.
            InputOutputData = InputOutputData.Concat(DictCANopenInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);

            // Get the enable function's variable
            LVarParameter var = this[DisableFunctDefine] as LVarParameter;
            // An unknown define returns before anything is reset. A Num that is not numeric makes
            // the Convert.ToInt32 below throw FormatException out of the method.
            if (var == null)
                return;
            // A function variable's Num is the same code stored in input function values, so
            // inputs holding this code are reset to 0 (unused) and get their default label back.
            int numVarToReset = Convert.ToInt32(var.Num);

            // Reset input functions to unused if there are the same than enable function
            foreach (KeyValuePair<string, DefineDefaultLabel> entry in InputOutputData)
            {
                // Every key of both input dictionaries must exist in the variables; a missing one
                // throws here.
                if (Convert.ToInt32(this[entry.Key].Value) == numVarToReset)
                {
                    // Example: the function variable has Num "25" and D1_DIJ3_FUNCTION holds 25,
                    // so D1_DIJ3_FUNCTION becomes 0 and D1_INPUT3 gets "Input 3". The labels are
                    // the English literals of the tables, whatever the current language.
                    this[entry.Key].Value = 0;
                    LVarParameter InputVar = this[entry.Value.Define] as LVarParameter;
                    InputVar.Label = entry.Value.DefaultLabel;
                }
            }
        }

        /// <summary>
        /// Method is used to know if parameter is an input/output function parameter
        /// </summary>
        /// <param name="define">Parameter's define</param>
        /// <param name="AddCustomFunction">Add custom item function to options list</param>
        /// <param name="functionsList">functions parameter list with options name</param>
        /// <returns>if it's an IO functions</returns>
        public bool IsFunctionIOParameter(string define, bool AddCustomFunction, Dictionary<string, string> functionsList)
        {
            // Define the input/output dictionary
            Dictionary<string, DefineDefaultLabel> InputOutputData = new Dictionary<string, DefineDefaultLabel>();
            InputOutputData = InputOutputData.Concat(DictDInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictCANopenInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictAnalogInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictDOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            // The five tables hold 84 function keys in all. The merged table is rebuilt on every
            // call.
            InputOutputData = InputOutputData.Concat(DictCANopenOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);

            foreach (KeyValuePair<string, DefineDefaultLabel> entry in InputOutputData)
            {
                // Matching is on function keys, not on their Define names, so "D1_FCT_MEAS2"
                // returns true while "D1_AN_MEASURE2" returns false. The loop gives the same
                // answer as ContainsKey on the merged table.
                if (entry.Key == define)
                {
                    // functionsList is read only when AddCustomFunction is true, so a caller
                    // passing false never reaches its keys.
                    if(AddCustomFunction)
                        CheckIfIOFunctionsExist(functionsList);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Method is used to add custom input/output functions if it isn't into list
        /// </summary>
        public void CheckIfIOFunctionsExist(Dictionary<string, string> functionsList)
        {
            // functionsList must map the keys "LogicInput", "AnalogInput" and "Output" to option
            // names, or the dictionary indexer throws KeyNotFoundException.
            List<int> listInputItemsValuesOption = Constant.getItemsValuesOption(functionsList["LogicInput"]);
            List<int> listAnalogInputItemsValuesOption = Constant.getItemsValuesOption(functionsList["AnalogInput"]);
            List<int> listOutputItemsValuesOption = Constant.getItemsValuesOption(functionsList["Output"]);
            // Digital and CANopen inputs share the logic input option, and both output tables
            // share the output option. Custom items from either table land in the same list. Each
            // item value list is fetched once here and reused for both passes on its option.
            isFunctionsExistandAddCustomItem(listInputItemsValuesOption, functionsList["LogicInput"], DictDInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(listInputItemsValuesOption, functionsList["LogicInput"], DictCANopenInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(listAnalogInputItemsValuesOption, functionsList["AnalogInput"], DictAnalogInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(listOutputItemsValuesOption, functionsList["Output"], DictDOutFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(listOutputItemsValuesOption, functionsList["Output"], DictCANopenOutFunctDefinesDefaultLabels);
        }

        /// <summary>
        /// Method is used to check if items exist in the option.
        /// If its not a custom function create a new custom item.
        /// </summary>
        /// <param name="listItemsValuesOption">List of items values in the option</param>
        /// <param name="listOptionName">Name of the option</param>
        /// <param name="InputOutputData">Data of input/out variables</param>
        private void isFunctionsExistandAddCustomItem(List<int> listItemsValuesOption, string listOptionName, Dictionary<string, DefineDefaultLabel> InputOutputData)
        {
            #region Check if items exist
            // Example: D1_OUTPUT2_FUNCTION holds 37, the output option has no item 37, and a
            // variable with Num "37" is labelled "L37". Item 37 "L37" is added if absent, and
            // D1_OUTPUT2 takes the label "L37". Values already in the option list are left alone.
            foreach (var item in InputOutputData)
            {
                LVarParameter var = new LVarParameter();
                var = this[item.Key] as LVarParameter;
                // The first function variable missing for this product stops the whole check for
                // the remaining entries of this dictionary.
                if (var == null)
                    return;
                // Convert.ToInt32 throws for a non-numeric Value, and nothing in this method
                // catches it.
                if (!listItemsValuesOption.Contains(Convert.ToInt32(var.Value)))
                {
                    LVarParameter varParameterCustomLabel = new LVarParameter();
                    varParameterCustomLabel = GetVarByNum(Convert.ToString(var.Value)) as LVarParameter;
                    // A value that names no variable, or equals the highest variable number,
                    // cannot be shown as a custom item, so the function is reset to unused.
                    if (varParameterCustomLabel == null || Convert.ToInt32(var.Value) == Constant.GetMaxVarNum())
                    {
                        // Resetting to 0 changes the stored function value itself, not only what
                        // is shown, so the I/O goes back to unused.
                        var.Value = 0;
                        continue;
                    }
                    if (!Constant.isExistItemOption(listOptionName, Convert.ToInt32(var.Value)))
                        Constant.AddCustomItemOption(listOptionName, var.Value, varParameterCustomLabel.Label);

                    // Change parameter's value in the cache (needed to switch IO functions)
                    var.Value = var.Value;

                    // Apply custom function label into the main data with the default label (for loading datalogging file)
                    LVarParameter mainData = this[item.Value.Define] as LVarParameter;
                    // The Define variable of the entry must exist, or setting its label throws.
                    mainData.Label = varParameterCustomLabel.Label;

                    // The three analog measures also carry their label on D1_INPUT10 to
                    // D1_INPUT12, which must stay in step with D1_AN_MEASUREx.
                    switch (item.Key)
                    {
                        case "D1_FCT_MEAS1":
                            this["D1_INPUT10"].Label = varParameterCustomLabel.Label;
                            break;
                        case "D1_FCT_MEAS2":
                            this["D1_INPUT11"].Label = varParameterCustomLabel.Label;
                            break;
                        case "D1_FCT_MEAS3":
                            this["D1_INPUT12"].Label = varParameterCustomLabel.Label;
                            break;
                        default:
                            break;
                    }
                }
            }
            #endregion
        }

        #region Custom function

        /// <summary>
        /// Method is used to change label custom functions
        /// </summary>
        public void ChangeCustomFunctionsLang()
        {
            // Walks all nine option names of LOptionsIOFunctions whatever the product type.
            // Options without custom items return early in ChangeCustomOptionLang.
            foreach (string option in LOptionsIOFunctions)
            {
                ChangeCustomOptionLang(option);
            }
        }

        /// <summary>
        /// Method is used to change label of custom item functions in an optionName
        /// </summary>
        /// <param name="OptionName">Name of option</param>
        private void ChangeCustomOptionLang(string OptionName)
        {
            List<LItem> CustomList = Constant.GetCustomItemOption(OptionName);
            if (CustomList == null)
                return;
            foreach (LItem item in CustomList)
            {
                // Each custom item takes the label of the variable whose Num equals the item
                // value. ChangeLang translates those labels beforehand, so the items come out in
                // the new language. Items whose value matches no variable keep their old label.
                LVarParameter varParameterCustomLabel = GetVarByNum(Convert.ToString(item.Value)) as LVarParameter;
                if (varParameterCustomLabel != null)
                    Constant.ChangeLangCustomItemOption(OptionName, item.Value, varParameterCustomLabel.Label);
            }
        }

        #endregion

        #endregion

        #region Save Restore Varmodif

        /// <summary>
        /// method get the list VarModif
        /// </summary>
        /// <returns></returns>
        public List<LVarModif> GetVarModif()
        {
            // A new list over the same LVarModif items, so adding or removing items in it leaves
            // _mods unchanged.
            return new List<LVarModif>(_mods.Values);
        }

        /// <summary>
        /// Save all var modified.
        /// </summary>
        public void SaveVarModif()
        {
            // Cleared first, so the list reflects only the current labels and not those of an
            // earlier save.
            _varModifModified.Clear();
            foreach (var vm in _mods)
            {
                // Only entries whose Label is "Y", or whose name starts with "T", are candidates;
                // a candidate stays in the list only when its label differs from its function's
                // label.
                if (vm.Value.Label == "Y" || vm.Key.StartsWith("T"))
                {
                    LVarParameter var = this[vm.Key] as LVarParameter;
                    if (var != null)
                    {
                        // The name is added before the check and removed on a false result, so it
                        // stays only when IsIOVarModifModifiedByUser sees a user change. Example:
                        // D1_INPUT3 flagged "Y", D1_DIJ3_FUNCTION holds 25 and the variable with
                        // Num "25" is labelled "L25". A D1_INPUT3 label of "L25" drops out; any
                        // other label stays listed.
                        _varModifModified.Add(vm.Key);
                        if (!IsIOVarModifModifiedByUser(vm.Key))
                            _varModifModified.Remove(vm.Key);
                    }
                }
            }
            // The mirrored analog input labels count as modified only while their D1_AN_MEASUREx
            // does.
            if (!_varModifModified.Contains("D1_AN_MEASURE1"))
            {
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
        /// Method is used to know if an varmodif (of I/O function) is modified by user or is the label of the function
        /// If it's 'true' the varmodif is modified by the user; else the varmodif is the name of the function
        /// </summary>
        /// <param name="varModifName">VarModif's name</param>
        /// <returns></returns>
        private bool IsIOVarModifModifiedByUser(string varModifName)
        {
            // Define the input/output dictionary
            Dictionary<string, DefineDefaultLabel> InputOutputData = new Dictionary<string, DefineDefaultLabel>();
            InputOutputData = InputOutputData.Concat(DictDInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictCANopenInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictAnalogInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictDOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictCANopenOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);

            foreach (KeyValuePair<string, DefineDefaultLabel> entry in InputOutputData)
            {
                // Matching is on the Define name, e.g. "D1_INPUT3", and the function key of the
                // same entry supplies the value. Each Define appears once across the tables, so at
                // most one entry matches.
                if (varModifName == entry.Value.Define)
                {
                    LVarParameter varFunction = new LVarParameter();
                    // The function value is looked up as a variable number. When no variable
                    // carries it, the entry is skipped and the method ends by returning true.
                    varFunction = GetVarByNum(Convert.ToString(this[entry.Key].Value)) as LVarParameter;
                    if (varFunction == null)
                    {
                        Trace.WriteLine("ERROR: IsIOVarModifModifiedByUser=" + entry.Key);
                        continue;
                    }
                    // If the varmodif contain the function label's return false
                    if (Convert.ToInt32(this[entry.Key].Value) == 0)
                    {
                        switch (entry.Key)
                        {
                            case "D1_FCT_MEAS1":
                                this["D1_INPUT10"].Label = this[entry.Value.Define].Label;
                                continue;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = this[entry.Value.Define].Label;
                                continue;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = this[entry.Value.Define].Label;
                                continue;
                            default:
                                continue;
                        }
                    }

                    // if varmodif contain the default custom label (in varparameter too) return true
                    if (Convert.ToInt32(this[entry.Key].Value) == 1)
                    {
                        // This query also writes: value 1 overwrites the Define's label with this
                        // fixed text and, for analog measures, copies it onto the mirrored input.
                        // Calling SaveVarModif therefore changes labels.
                        this[entry.Value.Define].Label = "20mATrans" ;
                        switch (entry.Key)
                        {
                            case "D1_FCT_MEAS1":
                                this["D1_INPUT10"].Label = this[entry.Value.Define].Label;
                                continue;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = this[entry.Value.Define].Label;
                                continue;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = this[entry.Value.Define].Label;
                                continue;
                            default:
                                continue;
                        }
                    }
                    // For analog measures the label counts as unmodified only when both the
                    // measure and its mirrored input equal the function label.
                    switch (entry.Key)
                    {
                        case "D1_FCT_MEAS1":
                            if (varFunction.Label == this[varModifName].Label && varFunction.Label == this["D1_INPUT10"].Label)
                                return false;
                            continue;
                        case "D1_FCT_MEAS2":
                            if (varFunction.Label == this[varModifName].Label && varFunction.Label == this["D1_INPUT11"].Label)
                                return false;
                            continue;
                        case "D1_FCT_MEAS3":
                            if (varFunction.Label == this[varModifName].Label && varFunction.Label == this["D1_INPUT12"].Label)
                                return false;
                            continue;
                    }
                    
                    // Example: D1_OUTPUT2_FUNCTION holds 37 and the variable with Num "37" is
                    // labelled "L37". A D1_OUTPUT2 label of "L37" returns false; any other label
                    // falls through to true.
                    if (varFunction.Label == this[varModifName].Label)
                        return false;
                }
            }
            // True is returned when no entry shows the label equal to its function label, which
            // includes names that are not I/O variables at all.
            return true;
        }

        /// <summary>
        /// Replaces the English words Input, Output and Relay in a default label with a word for
        /// the current language. Only fr, es and it are handled.
        /// </summary>
        private string ChangeLangDefaultLabel(string DefaultLabel)
        {
            // The language comes from a static field on LDeviceLorrotec2, not from a parameter, so
            // the result follows whatever language that field holds at call time.
            string _lang = LDeviceLorrotec2._lang.Lang;
            string theDefaultLabel = null;
            switch (_lang)
            {
                case "fr":
                    // Only the first matching word is replaced; for an unknown language, or no
                    // match, the label is returned unchanged.
                    if(DefaultLabel.Contains("Input"))
                    {
                        // Replace changes every occurrence of the word. For example, "Input 3"
                        // becomes "Entree 3", and "CANopenInput01" becomes "CANopenEntree01".
                        theDefaultLabel = DefaultLabel.Replace("Input", "Entree");
                    }
                    else if (DefaultLabel.Contains("Output"))
                    {
                        theDefaultLabel = DefaultLabel.Replace("Output", "Sortie");
                    }
                    else if (DefaultLabel.Contains("Relay"))
                    {
                        theDefaultLabel = DefaultLabel.Replace("Relay", "Relais");
                    }
                    break;
                case "es":
                    if (DefaultLabel.Contains("Input"))
                    {
                        theDefaultLabel = DefaultLabel.Replace("Input", "Entrada");
                    }
                    else if (DefaultLabel.Contains("Output"))
                    {
                        theDefaultLabel = DefaultLabel.Replace("Output", "Salida");
                    }
                    else if (DefaultLabel.Contains("Relay"))
                    {
                        theDefaultLabel = DefaultLabel.Replace("Relay", "Rele");
                    }
                    break;
                case "it":
                    if (DefaultLabel.Contains("Input"))
                    {
                        theDefaultLabel = DefaultLabel.Replace("Input", "Ingresso");
                    }
                    else if (DefaultLabel.Contains("Output"))
                    {
                        theDefaultLabel = DefaultLabel.Replace("Output", "Rele");
                    }
                    else if (DefaultLabel.Contains("Relay"))
                    {
                        theDefaultLabel = DefaultLabel.Replace("Relay", "Rele");
                    }
                    break;
                default:
                    break;
            }
            
            // Null here means no branch matched, so the label comes back exactly as passed in.
            if (theDefaultLabel == null)
                return DefaultLabel;
            else
                return theDefaultLabel;
        }


        /// <summary>
        /// Restore var modif from VarModif.
        /// </summary>
        public void RestoreVarModif()
        {
            // Define the input/output dictionary
            Dictionary<string, DefineDefaultLabel> InputOutputData = new Dictionary<string, DefineDefaultLabel>();
            InputOutputData = InputOutputData.Concat(DictDInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictCANopenInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictAnalogInFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictDOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            InputOutputData = InputOutputData.Concat(DictCANopenOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);

            // Rebuilds labels only for flagged entries the user did not change, so it depends on
            // SaveVarModif having filled _varModifModified first. With an empty list, every
            // flagged I/O label is reset to its function's label.
            foreach (KeyValuePair<string, LVarModif> vm in _mods)
            {
                if (vm.Value.Label == "Y" || vm.Key.StartsWith("T"))
                {
                    if (!_varModifModified.Contains(vm.Key))
                    {
                        LVarParameter var = this[vm.Key] as LVarParameter;
                        if (var != null)
                        {
                            // The inner loop scans all 84 merged entries for every flagged entry,
                            // although at most one Define can match.
                            foreach (KeyValuePair<string, DefineDefaultLabel> entry in InputOutputData)
                            {
                                // Example: D1_OUTPUT2_FUNCTION holds 37 and the variable with Num
                                // "37" is labelled "L37", so D1_OUTPUT2 gets "L37". Values 0 and
                                // 1, and values naming no variable, leave the label alone.
                                if (var.Name == entry.Value.Define)
                                {
                                    // Values 0 and 1 are skipped: 0 keeps the default label and 1
                                    // the fixed one set elsewhere.
                                    if (Convert.ToInt32(this[entry.Key].Value) != 0 && Convert.ToInt32(this[entry.Key].Value) != 1)
                                    {
                                        LVarParameter varParameterFunction = new LVarParameter();
                                        varParameterFunction = GetVarByNum(Convert.ToString(this[entry.Key].Value)) as LVarParameter;
                                        if (varParameterFunction == null)
                                            continue;
                                        var.Label = varParameterFunction.Label;

                                        switch (entry.Key)
                                        {
                                            case "D1_FCT_MEAS1":
                                                this["D1_INPUT10"].Label = varParameterFunction.Label;
                                                break;
                                            case "D1_FCT_MEAS2":
                                                this["D1_INPUT11"].Label = varParameterFunction.Label;
                                                break;
                                            case "D1_FCT_MEAS3":
                                                this["D1_INPUT12"].Label = varParameterFunction.Label;
                                                break;
                                            default:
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
        /// Method is used to init all IO labels with the good function
        /// </summary>
        private void InitInputOutputsLabels()
        {
            // Only the digital input and output tables are covered; CANopen and analog labels stay
            // as they are. Example: D1_OUTPUT3_FUNCTION holding 0 relabels D1_OUTPUT3 as "Output
            // 3".
            foreach(string theKey in DictDInFunctDefinesDefaultLabels.Keys)
            {
                // Every digital input and output function key must exist in the variables, or the
                // indexer throws.
                if(Convert.ToInt16(_vars[theKey].Value) == 0)
                {
                    _vars[DictDInFunctDefinesDefaultLabels[theKey].Define].Label = DictDInFunctDefinesDefaultLabels[theKey].DefaultLabel;
                }
                else
                {
                    // Convert.ToInt16 above throws for values beyond 32767. A non-zero value
                    // relabels the Define with the function variable's label. A value naming no
                    // variable leaves the label unchanged.
                    LVarParameter varParameter = GetVarByNum(_vars[theKey].Value.ToString()) as LVarParameter;
                    if (varParameter != null)
                        _vars[DictDInFunctDefinesDefaultLabels[theKey].Define].Label = varParameter.Label;
                }
            }

            foreach (string theKey in DictDOutFunctDefinesDefaultLabels.Keys)
            {
                if (Convert.ToInt16(_vars[theKey].Value) == 0)
                {
                    _vars[DictDOutFunctDefinesDefaultLabels[theKey].Define].Label = DictDOutFunctDefinesDefaultLabels[theKey].DefaultLabel;
                }
                else
                {
                    LVarParameter varParameter = GetVarByNum(_vars[theKey].Value.ToString()) as LVarParameter;
                    if (varParameter != null)
                        _vars[DictDOutFunctDefinesDefaultLabels[theKey].Define].Label = varParameter.Label;
                }
            }
        }
        #endregion

        #region Upadte Variables

        /// <summary>
        /// Method used to change enabled and backgroud color when LoadUnload Mode is changed
        /// </summary>
        public void MAJLoadUnloadMode()
        {
            // A missing D1_LOAD_UNLOAD_MODE reads as 0 and takes the first branch. Values above 3
            // hit default and leave every flag as it was.
            switch (GetUInt16Value("D1_LOAD_UNLOAD_MODE"))
            {
                #region D1_LOAD_UNLOAD_MODE = 0
                case 0:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", false);
                    IsEnabledVarParameter("D1_LV_LOAD", false);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", false);
                    IsEnabledVarParameter("D1_LV_UNLOAD", false);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    if (productTypeInRange == DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS)
                    {
                        // Under ILS, mode 0 forces the activation config to 0 before disabling it.
                        // The input item tied to that config follows only when MAJLorrotecControl
                        // runs again.
                        SetDoubleValue("D1_LORROTEC_ACTIVATION_CONFIG", 0);
                        IsEnabledVarParameter("D1_LORROTEC_ACTIVATION_CONFIG", false);
                    }
                    break;
                #endregion

                #region D1_LOAD_UNLOAD_MODE = 1
                // Modes 1 and 2 set identical flags. Mode 3 differs only by also enabling
                // D1_PRIORITY_NUMBER.
                case 1:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    if (productTypeInRange == DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS)
                    {
                        IsEnabledVarParameter("D1_LORROTEC_ACTIVATION_CONFIG", true);
                    }
                    break;
                #endregion

                #region D1_LOAD_UNLOAD_MODE = 2
                case 2:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    if (productTypeInRange == DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS)
                    {
                        IsEnabledVarParameter("D1_LORROTEC_ACTIVATION_CONFIG", true);
                    }
                    break;
                #endregion

                #region D1_LOAD_UNLOAD_MODE = 3
                case 3:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", true);
                    if (productTypeInRange == DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS)
                    {
                        IsEnabledVarParameter("D1_LORROTEC_ACTIVATION_CONFIG", true);
                    }
                    break;
                #endregion
                default:
                    break;
            }
        }

        /// <summary>
        /// Method used to change enabled and backgroud color when nbGroup is changed
        /// </summary>
        public void MAJNbGroup()
        {
            // A single group (nbGroup 1) enables the mains-side settings and disables the
            // group-sharing ones; each call below uses either the flag or its negation.
            bool BackColorAvailable = true;
            // A missing D1_NB_GROUP reads as 0 and is treated like several groups, since only
            // exactly 1 selects the single-group settings.
            int nbGroup = GetUInt16Value("D1_NB_GROUP");
            if (nbGroup == 1)
            {
                BackColorAvailable = false;
            }
            else
            {
                BackColorAvailable = true;
            }
            if (productTypeInRange == DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS)
            {
                // ILS needs at least two groups. The new minimum reaches bound views through the
                // property setter's change notification.
                D1_NB_GROUP_Min = 2;
            }
            else
            {
                D1_NB_GROUP_Min = 1;
            }
            // Example with 3 groups: D1_DEADBUS_MODE is enabled and D1_MAINS_PARALLEL_MODE is
            // disabled here. If D1_NBR_OF_BREAKER is not 1, MAJNbrOfBreaker at the end enables
            // D1_MAINS_PARALLEL_MODE again, so its final state comes from that call.
            IsEnabledVarParameter("D1_DEADBUS_MODE", BackColorAvailable);
            IsEnabledVarParameter("D1_MAINS_PARALLEL_MODE", !BackColorAvailable);
            IsEnabledVarParameter("D1_SYNCHRO_DYN_STATIC", BackColorAvailable);
            // With one group the dynamic/static choice is forced back to 0 as it gets disabled.
            if(!BackColorAvailable)
                SetDoubleValue("D1_SYNCHRO_DYN_STATIC", 0);
            IsEnabledVarParameter("D1_PF_SETPOINT", !BackColorAvailable);
            IsEnabledVarParameter("D1_TM_RETOUR_SECTEUR", !BackColorAvailable);
            IsEnabledVarParameter("D1_LOAD_UNLOAD_MODE", BackColorAvailable);
            IsEnabledVarParameter("D1_VOLT_DROOP_G", BackColorAvailable);
            IsEnabledVarParameter("D1_TM_NORMAL_EMERG", !BackColorAvailable);
            IsEnabledVarParameter("D1_MAINS_KW_MEAS", !BackColorAvailable);
            IsEnabledVarParameter("D1_BUS_CT_RATIO", !BackColorAvailable);
            IsEnabledVarParameter("D1_MAINS_NOMINAL_FREQUENCY", !BackColorAvailable);
            IsEnabledVarParameter("D1_BREAK_MAINS_FAULT", !BackColorAvailable);
            IsEnabledVarParameter("D1_CT_MAINS_BREAKER_OPENING", !BackColorAvailable);
            IsEnabledVarParameter("D1_TM_MAINS_BREAKER_OPENING", !BackColorAvailable);
            IsEnabledVarParameter("D1_ILS_P", BackColorAvailable);
            IsEnabledVarParameter("D1_ILS_I", BackColorAvailable);
            IsEnabledVarParameter("D1_SHARE_Q_P", BackColorAvailable);
            IsEnabledVarParameter("D1_SHARE_Q_I", BackColorAvailable);
            IsEnabledVarParameter("D1_FCENTER_G", BackColorAvailable);
            if (productTypeInRange == DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.PMS)
            {
                // Item "2" of EngineProtect changes only for PMS. The PMSOutputFunctions item
                // below is set for every product type.
                Constant.DisableItemOption("EngineProtect", "2", !BackColorAvailable);
            }
            
            // PMSOutputFunctions
            Constant.DisableItemOption("PMSOutputFunctions", "4707", !BackColorAvailable);

            IsEnabledVarParameter("D1_CAN1_FAULT_MODE", BackColorAvailable);
            // Sets all eight pulse timers to the several-group flag. MAJBreakersFunctOutTimer
            // refines them per output, and it returns early when there is one group.
            IsEnabledFunctOutTimer(BackColorAvailable);

            // Mains parallel and breaker dependencies are recomputed last, since they read
            // D1_NB_GROUP and may override D1_MAINS_PARALLEL_MODE enabling set above.
            MAJMainsParallelMode();

            // The breaker count is editable only with one group. MAJNbrOfBreaker still acts on its
            // current value in either case.
            IsEnabledVarParameter("D1_NBR_OF_BREAKER", !BackColorAvailable);
            MAJNbrOfBreaker();
        }

        /// <summary>
        /// Method used to change enabled and backgroud color when D1_MAINS_PARALLEL_MODE is changed
        /// </summary>
        public void MAJMainsParallelMode()
        {
            bool BackColorAvailable = false;
            int MainsParallelMode = GetUInt16Value("D1_MAINS_PARALLEL_MODE");
            if (MainsParallelMode == 2)
            {
                BackColorAvailable = true;
            }
            else
            {
                BackColorAvailable = false;
            }

            // varEnabled is true for several groups, and then it forces every setting below off.
            // Example: one group with mode 2 enables all six; one group with mode 0, or two groups
            // with any mode, disables them.
            bool varEnabled = true;
            int nbGroup = GetUInt16Value("D1_NB_GROUP");
            if (nbGroup == 1)
            {
                varEnabled = false;
            }
            else
            {
                varEnabled = true;
            }

            // These settings are enabled only with one group and mains parallel mode 2.
            IsEnabledVarParameter("D1_MAINS_REGUL_MODE", varEnabled ? false : BackColorAvailable);
            IsEnabledVarParameter("D1_GEN_HIGH_LIM", varEnabled ? false : BackColorAvailable);
            IsEnabledVarParameter("D1_BUS_KW_SETPOINT1", varEnabled ? false : BackColorAvailable);
            IsEnabledVarParameter("D1_BUS_KW_SETPOINT2", varEnabled ? false : BackColorAvailable);
            IsEnabledVarParameter("D1_GEN_KW_SETPOINT1", varEnabled ? false : BackColorAvailable);
            IsEnabledVarParameter("D1_GEN_KW_SETPOINT2", varEnabled ? false : BackColorAvailable);
        }

        /// <summary>
        /// Method used to change enabled and backgroud color when D1_SYNCHRO_DYN_STATIC is changed
        /// </summary>
        public void MAJSynchroDynStatic()
        {
            bool BackColorAvailable = false;
            int SynchroDynStatic = GetUInt16Value("D1_SYNCHRO_DYN_STATIC");
            if (SynchroDynStatic == 1)
            {
                BackColorAvailable = true;
                // Value 1 forces D1_CONTROL_BREAKER to 1, and the line below then disables it.
                // MAJBreakerControl is not called here, so the output items tied to breaker
                // control update only when it runs.
                SetDoubleValue("D1_CONTROL_BREAKER", 1);
            }
            else
            {
                BackColorAvailable = false;
            }

            IsEnabledVarParameter("D1_TPS_VOLT_STAB", BackColorAvailable);
            IsEnabledVarParameter("D1_CONTROL_BREAKER", !BackColorAvailable);
        }

        /// <summary>
        /// Method used to change enabled and backgroud color when number of breaker is changed
        /// </summary>
        public void MAJNbrOfBreaker()
        {
            // Case of 1 breaker
            if (GetUInt16Value("D1_NBR_OF_BREAKER") == 1)
            {
                // With one breaker, mains parallel mode is forced to 2 and the mains fault break
                // to 1, and both are locked.
                SetDoubleValue("D1_MAINS_PARALLEL_MODE", 2);
                // Forcing the mode here does not rerun MAJMainsParallelMode. Within MAJNbGroup,
                // that method has already run with the earlier mode value.
                IsEnabledVarParameter("D1_MAINS_PARALLEL_MODE", false);
                SetDoubleValue("D1_BREAK_MAINS_FAULT", 1);
                IsEnabledVarParameter("D1_BREAK_MAINS_FAULT", false);
            }
            else
            {
                // With any other breaker count, both settings are unlocked but keep whatever value
                // they held, including values forced earlier.
                IsEnabledVarParameter("D1_MAINS_PARALLEL_MODE", true);
                IsEnabledVarParameter("D1_BREAK_MAINS_FAULT", true);                
            }

            // Update panel
            if (GetUInt16Value("D1_NBR_OF_BREAKER") == 1)
            {
                // The two input items always receive opposite flags. One breaker passes true for
                // "4604" and false for "4500"; any other count, a missing variable included,
                // passes the reverse.
                Constant.DisableItemInputFunction("4604", true);
                Constant.DisableItemInputFunction("4500", false);
            }
            else
            {
                Constant.DisableItemInputFunction("4604", false);
                Constant.DisableItemInputFunction("4500", true);
            }
        }

        /// <summary>
        /// Method used to change enabled and backgroud color when D1_AVR_CONTROL_SIG is changed
        /// </summary>
        public void MAJAVRControl()
        {
            // DOutFunctDefines
            Dictionary<string, DefineDefaultLabel> OutData = new Dictionary<string, DefineDefaultLabel>();
            OutData = OutData.Concat(DictDOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            OutData = OutData.Concat(DictCANopenOutFunctDefinesDefaultLabels).ToDictionary(x => x.Key, x => x.Value);
            // Scans eight digital and thirty-two CANopen output functions, and missing ones read
            // as 0. Example: D1_RELAY2_FUNCTION holding 4705 disables gain and offset and enables
            // both pulse settings.
            foreach (KeyValuePair<string, DefineDefaultLabel> entry in OutData)
            {
                // If any output carries function 4705 or 4706, gain and offset give way to the
                // pulse settings; the first match decides.
                if (GetUInt16Value(entry.Key) == 4705 || GetUInt16Value(entry.Key) == 4706)
                {
                    IsEnabledVarParameter("D1_AVR_GAIN", false);
                    IsEnabledVarParameter("D1_AVR_OFFSET", false);
                    
                    IsEnabledVarParameter("D1_WIN_NONACT_PLUS_MINUS_U", true);
                    IsEnabledVarParameter("D1_TM_PULSE_PLUS_MINUS_U", true);
                    return;
                }
            }
            // Reached only when no output holds either code, so gain and offset are enabled and
            // the pulse settings disabled.
            IsEnabledVarParameter("D1_AVR_GAIN", true);
            IsEnabledVarParameter("D1_AVR_OFFSET", true);

            IsEnabledVarParameter("D1_WIN_NONACT_PLUS_MINUS_U", false);
            IsEnabledVarParameter("D1_TM_PULSE_PLUS_MINUS_U", false);
        }

        /// <summary>
        /// Method used to change enabled and backgroud color when D1_MAINS_KW_MEAS is changed
        /// </summary>
        public void MAJkWMesure()
        {
            bool BackColorAvailable = false;
            int MainsKwMeas = GetUInt16Value("D1_MAINS_KW_MEAS");
            // Value 0, or a missing variable, enables the eight settings below. Any other value
            // disables them.
            if (MainsKwMeas == 0)
            {
                BackColorAvailable = true;
            }
            else
            {
                BackColorAvailable = false;
            }

            // This name lacks the D1_ prefix used elsewhere; if no such variable exists the call
            // does nothing.
            IsEnabledVarParameter("BUS_CT_RATIO", BackColorAvailable);
            IsEnabledVarParameter("D1_TPS_SPEED_STAB", BackColorAvailable);
            IsEnabledVarParameter("D1_BUS_LV_REVKVAR", BackColorAvailable);
            IsEnabledVarParameter("D1_BUS_TM_REVKVAR", BackColorAvailable);
            IsEnabledVarParameter("D1_BUS_CT_REVKVAR", BackColorAvailable);
            IsEnabledVarParameter("D1_BUS_LV2_REVKVAR", BackColorAvailable);
            IsEnabledVarParameter("D1_BUS_TM2_REVKVAR", BackColorAvailable);
            IsEnabledVarParameter("D1_BUS_CT2_REVKVAR", BackColorAvailable);
        }

        /// <summary>
        /// Method used to change enabled and backgroud color when functionOut timer depend of nbGroup
        /// </summary>
        /// <param name="noIO">Output's number</param>
        public void MAJBreakersFunctOutTimer(int noIO)
        {
            // Same output-to-timer pairs as IsEnabledFunctOutTimer, rebuilt on every call. The
            // order of the entries is what noIO indexes into.
            Dictionary<string, string> funcOutTimer = new Dictionary<string, string>()
            {
                { "D1_OUTPUT1_FUNCTION", "D1_OUTPUT1_PULSE_TIMER" },
                { "D1_OUTPUT2_FUNCTION", "D1_OUTPUT2_PULSE_TIMER" },
                { "D1_OUTPUT3_FUNCTION", "D1_OUTPUT3_PULSE_TIMER" },
                { "D1_OUTPUT4_FUNCTION", "D1_OUTPUT4_PULSE_TIMER" },
                { "D1_OUTPUT5_FUNCTION", "D1_OUTPUT5_PULSE_TIMER" },
                { "D1_OUTPUT6_FUNCTION", "D1_OUTPUT6_PULSE_TIMER" },
                { "D1_RELAY1_FUNCTION", "D1_RELAY1_PULSE_TIMER" },
                { "D1_RELAY2_FUNCTION", "D1_RELAY2_PULSE_TIMER" }
            };
            int nbGroup = GetUInt16Value("D1_NB_GROUP");
            // With one group the pulse timers stay as IsEnabledFunctOutTimer left them.
            if (nbGroup == 1)
            {
                return;
            }

            // noIO 0 refreshes all eight outputs; 1 to 8 pick one by position in insertion order,
            // e.g. noIO 7 is D1_RELAY1_FUNCTION.
            switch (noIO)
            {
                case 0:
                    foreach (var item in funcOutTimer)
                    {
                        // A timer is disabled when its output holds any of six function codes and
                        // enabled otherwise. Example: D1_OUTPUT3_FUNCTION holding 4675 disables
                        // D1_OUTPUT3_PULSE_TIMER, while holding 0 enables it.
                        if (GetUInt16Value(item.Key) == 4650 || GetUInt16Value(item.Key) == 4675 || GetUInt16Value(item.Key) == 4677 ||
                            GetUInt16Value(item.Key) == 4651 || GetUInt16Value(item.Key) == 4676 || GetUInt16Value(item.Key) == 4678)
                        {
                            IsEnabledVarParameter(item.Value, false);
                        }
                        else
                        {
                            IsEnabledVarParameter(item.Value, true);
                        }
                    }
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    // Check all others when one changed
                    if (GetUInt16Value((funcOutTimer.ElementAt(noIO - 1)).Key) == 4650 || GetUInt16Value((funcOutTimer.ElementAt(noIO - 1)).Key) == 4675 || GetUInt16Value((funcOutTimer.ElementAt(noIO - 1)).Key) == 4677 ||
                            GetUInt16Value((funcOutTimer.ElementAt(noIO - 1)).Key) == 4651 || GetUInt16Value((funcOutTimer.ElementAt(noIO - 1)).Key) == 4676 || GetUInt16Value((funcOutTimer.ElementAt(noIO - 1)).Key) == 4678)
                    {
                        // Example: noIO 3 checks D1_OUTPUT3_FUNCTION and sets only
                        // D1_OUTPUT3_PULSE_TIMER. The other seven timers keep their current state.
                        IsEnabledVarParameter((funcOutTimer.ElementAt(noIO - 1)).Value, false);

                    }
                    else
                    {
                        IsEnabledVarParameter((funcOutTimer.ElementAt(noIO - 1)).Value, true);
                    }
                    break;
                default:
                    // Values below 0 or above 8 only write a trace line, and no timer changes.
                    Trace.WriteLine("MAJBreakersFunctOutTimer default: noIO=" + noIO);
                    break;
            }
        }

        /// <summary>
        /// Method used to change enabled for functionOut timer depend of nbGroup
        /// </summary>
        /// <param name="IsEnabled">Timers state</param>
        public void IsEnabledFunctOutTimer(bool IsEnabled)
        {
            Dictionary<string, string> funcOutTimer = new Dictionary<string, string>()
            {
                { "D1_OUTPUT1_FUNCTION", "D1_OUTPUT1_PULSE_TIMER" },
                { "D1_OUTPUT2_FUNCTION", "D1_OUTPUT2_PULSE_TIMER" },
                { "D1_OUTPUT3_FUNCTION", "D1_OUTPUT3_PULSE_TIMER" },
                { "D1_OUTPUT4_FUNCTION", "D1_OUTPUT4_PULSE_TIMER" },
                { "D1_OUTPUT5_FUNCTION", "D1_OUTPUT5_PULSE_TIMER" },
                { "D1_OUTPUT6_FUNCTION", "D1_OUTPUT6_PULSE_TIMER" },
                { "D1_RELAY1_FUNCTION", "D1_RELAY1_PULSE_TIMER" },
                { "D1_RELAY2_FUNCTION", "D1_RELAY2_PULSE_TIMER" }
            };
            // All eight timers get the same flag; the output function values are not consulted
            // here.
            foreach (var item in funcOutTimer)
            {
                IsEnabledVarParameter(item.Value, IsEnabled);
            }
        }

        /// <summary>
        /// Method used to change enabled and backgroud color when EngineProtect is changed
        /// </summary>
        public List<string> MAJAIEngineProtect(int noAI)
        {
            // Returns the names it enabled, so a caller can act on them. An analog input whose
            // function value is above 1 has its eight settings disabled and contributes no names.
            List<string> varModifList = new List<string>();

            bool varEnabled = true;
            bool varEnabled2 = true;
            bool varEnabled3 = true;
            switch (noAI)
            {
                // Case 0 does the work of cases 1, 2 and 3 in one call. Example: FCT_MEAS1 0,
                // FCT_MEAS2 5 and FCT_MEAS3 1 enable the MEAS1 and MEAS3 groups, disable the MEAS2
                // group, and return sixteen names.
                case 0:
                    //--1---------------------------------------
                    if (GetUInt16Value("D1_FCT_MEAS1") > 1)
                    {
                        // Function values 0 and 1, and a missing variable, keep the group enabled.
                        // Only values above 1 disable it.
                        varEnabled = false;
                    }
                    IsEnabledVarParameter("D1_MIN_MAX_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_LV_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_TM_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_CT_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_LV2_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_TM2_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_CT2_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_SS_MEAS1", varEnabled);
                    if (varEnabled)
                    {
                        varModifList.AddRange(new List<string>() { "D1_MIN_MAX_MEAS1", "D1_LV_MEAS1", "D1_TM_MEAS1", "D1_CT_MEAS1", "D1_LV2_MEAS1", "D1_TM2_MEAS1", "D1_CT2_MEAS1", "D1_SS_MEAS1" });
                    }
                    //--2---------------------------------------
                    if (GetUInt16Value("D1_FCT_MEAS2") > 1)
                    {
                        varEnabled2 = false;
                    }

                    IsEnabledVarParameter("D1_MIN_MAX_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_LV_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_TM_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_CT_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_LV2_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_TM2_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_CT2_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_SS_MEAS2", varEnabled2);
                    if (varEnabled2)
                    {
                        varModifList.AddRange(new List<string>() { "D1_MIN_MAX_MEAS2", "D1_LV_MEAS2", "D1_TM_MEAS2", "D1_CT_MEAS2", "D1_LV2_MEAS2", "D1_TM2_MEAS2", "D1_CT2_MEAS2", "D1_SS_MEAS2" });
                    }
                    //--3---------------------------------------
                    if (GetUInt16Value("D1_FCT_MEAS3") > 1)
                    {
                        varEnabled3 = false;
                    }

                    IsEnabledVarParameter("D1_MIN_MAX_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_LV_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_TM_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_CT_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_LV2_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_TM2_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_CT2_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_SS_MEAS3", varEnabled3);
                    if (varEnabled3)
                    {
                        varModifList.AddRange(new List<string>() { "D1_MIN_MAX_MEAS3", "D1_LV_MEAS3", "D1_TM_MEAS3", "D1_CT_MEAS3", "D1_LV2_MEAS3", "D1_TM2_MEAS3", "D1_CT2_MEAS3", "D1_SS_MEAS3" });
                    }
                    return varModifList;
                case 1:
                    if (GetUInt16Value("D1_FCT_MEAS1") > 1)
                    {
                        varEnabled = false;
                    }
                    IsEnabledVarParameter("D1_MIN_MAX_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_LV_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_TM_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_CT_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_LV2_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_TM2_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_CT2_MEAS1", varEnabled);
                    IsEnabledVarParameter("D1_SS_MEAS1", varEnabled);
                    if (varEnabled)
                    {
                        varModifList.AddRange(new List<string>() { "D1_MIN_MAX_MEAS1", "D1_LV_MEAS1", "D1_TM_MEAS1", "D1_CT_MEAS1", "D1_LV2_MEAS1", "D1_TM2_MEAS1", "D1_CT2_MEAS1", "D1_SS_MEAS1" });
                    }
                    return varModifList;
                case 2:
                    if (GetUInt16Value("D1_FCT_MEAS2") > 1)
                    {
                        varEnabled2 = false;
                    }

                    IsEnabledVarParameter("D1_MIN_MAX_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_LV_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_TM_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_CT_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_LV2_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_TM2_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_CT2_MEAS2", varEnabled2);
                    IsEnabledVarParameter("D1_SS_MEAS2", varEnabled2);
                    if (varEnabled2)
                    {
                        varModifList.AddRange(new List<string>() { "D1_MIN_MAX_MEAS2", "D1_LV_MEAS2", "D1_TM_MEAS2", "D1_CT_MEAS2", "D1_LV2_MEAS2", "D1_TM2_MEAS2", "D1_CT2_MEAS2", "D1_SS_MEAS2" });
                    }
                    return varModifList;
                case 3:
                    if (GetUInt16Value("D1_FCT_MEAS3") > 1)
                    {
                        varEnabled3 = false;
                    }

                    IsEnabledVarParameter("D1_MIN_MAX_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_LV_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_TM_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_CT_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_LV2_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_TM2_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_CT2_MEAS3", varEnabled3);
                    IsEnabledVarParameter("D1_SS_MEAS3", varEnabled3);
                    if (varEnabled3)
                    {
                        varModifList.AddRange(new List<string>() { "D1_MIN_MAX_MEAS3", "D1_LV_MEAS3", "D1_TM_MEAS3", "D1_CT_MEAS3", "D1_LV2_MEAS3", "D1_TM2_MEAS3", "D1_CT2_MEAS3", "D1_SS_MEAS3" });
                    }
                    return varModifList;
                // An unknown input number returns null, not an empty list.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Method used to enabled/disable IO functions when check boxs changed
        /// </summary>
        public void MAJLorrotecControl()
        {
            // activation config
            if (GetUInt16Value("D1_LORROTEC_ACTIVATION_CONFIG") == 1)
            {
                // Each config passes true to its input item when it equals 1 and false otherwise,
                // a missing variable counting as 0. Items "4601", "4602" and "4603" follow
                // D1_LORROTEC_ACTIVATION_CONFIG, D1_LESTAGE_CONFIG and
                // D1_CTRL_MAINS_BREAKER_CONFIG, in that order.
                Constant.DisableItemInputFunction("4601", true);
            }
            else
            {
                Constant.DisableItemInputFunction("4601", false);
            }

            // lestage config
            if (GetUInt16Value("D1_LESTAGE_CONFIG") == 1)
            {
                Constant.DisableItemInputFunction("4602", true);
            }
            else
            {
                Constant.DisableItemInputFunction("4602", false);
            }

            // controle mains breaker
            if (GetUInt16Value("D1_CTRL_MAINS_BREAKER_CONFIG") == 1)
            {
                Constant.DisableItemInputFunction("4603", true);
            }
            else
            {
                Constant.DisableItemInputFunction("4603", false);
            }
        }

        /// <summary>
        /// Method used to enable/disable output functions of protections depending on the activated protections
        /// </summary>
        public void MAJOutputFunctionsProtections()
        {
            // Vbatt
            Constant.DisableItemOutputFunction("4202", IsVarParameterActivated("D1_CT_MIN_VBATT") || IsVarParameterActivated("D1_CT2_MIN_VBATT"));
            // Each output item receives true when either of its two variables is non-zero, and
            // false when both are 0 or missing.
            Constant.DisableItemOutputFunction("4203", IsVarParameterActivated("D1_CT_MAX_VBATT") || IsVarParameterActivated("D1_CT2_MAX_VBATT"));
            // AI
            Constant.DisableItemOutputFunction("4206", IsVarParameterActivated("D1_CT_MEAS1") || IsVarParameterActivated("D1_CT2_MEAS1"));
            // Example: D1_CT_MEAS2 at 0 and D1_CT2_MEAS2 at 3 pass true for "4207"; both at 0 pass
            // false.
            Constant.DisableItemOutputFunction("4207", IsVarParameterActivated("D1_CT_MEAS2") || IsVarParameterActivated("D1_CT2_MEAS2"));
            Constant.DisableItemOutputFunction("4208", IsVarParameterActivated("D1_CT_MEAS3") || IsVarParameterActivated("D1_CT2_MEAS3"));
            // Gen
            Constant.DisableItemOutputFunction("4250", IsVarParameterActivated("D1_GEN_CT_OVERSPEED") || IsVarParameterActivated("D1_GEN_CT2_OVERSPEED"));
            Constant.DisableItemOutputFunction("4251", IsVarParameterActivated("D1_GEN_CT_UNDERSPEED") || IsVarParameterActivated("D1_GEN_CT2_UNDERSPEED"));
            Constant.DisableItemOutputFunction("4252", IsVarParameterActivated("D1_GEN_CT_OVERVOLT") || IsVarParameterActivated("D1_GEN_CT2_OVERVOLT"));
            Constant.DisableItemOutputFunction("4253", IsVarParameterActivated("D1_GEN_CT_UNDERVOLT") || IsVarParameterActivated("D1_GEN_CT2_UNDERVOLT"));
            Constant.DisableItemOutputFunction("4254", IsVarParameterActivated("D1_GEN_CT_MIN_KW") || IsVarParameterActivated("D1_GEN_CT2_MIN_KW"));
            Constant.DisableItemOutputFunction("4255", IsVarParameterActivated("D1_GEN_CT_MAX_KW") || IsVarParameterActivated("D1_GEN_CT2_MAX_KW"));
            Constant.DisableItemOutputFunction("4256", IsVarParameterActivated("D1_GEN_CT_REVKW") || IsVarParameterActivated("D1_GEN_CT2_REVKW"));
            Constant.DisableItemOutputFunction("4257", IsVarParameterActivated("D1_GEN_CT_MIN_KVAR") || IsVarParameterActivated("D1_GEN_CT2_MIN_KVAR"));
            Constant.DisableItemOutputFunction("4258", IsVarParameterActivated("D1_GEN_CT_MAX_KVAR") || IsVarParameterActivated("D1_GEN_CT2_MAX_KVAR"));
            Constant.DisableItemOutputFunction("4259", IsVarParameterActivated("D1_GEN_CT_REVKVAR") || IsVarParameterActivated("D1_GEN_CT2_REVKVAR"));
            Constant.DisableItemOutputFunction("4260", IsVarParameterActivated("D1_GEN_CT_MAX_I") || IsVarParameterActivated("D1_GEN_CT2_MAX_I"));
            Constant.DisableItemOutputFunction("4261", IsVarParameterActivated("D1_GEN_CT_MAX_IN") || IsVarParameterActivated("D1_GEN_CT2_MAX_IN"));
            // This item, like "4310" and "4311" below, follows a single variable rather than a
            // pair.
            Constant.DisableItemOutputFunction("4262", IsVarParameterActivated("D1_GEN_CT_SHORT_CIRCUIT"));

            // Bus
            Constant.DisableItemOutputFunction("4300", IsVarParameterActivated("D1_BUS_CT_OVERSPEED") || IsVarParameterActivated("D1_BUS_CT2_OVERSPEED"));
            Constant.DisableItemOutputFunction("4301", IsVarParameterActivated("D1_BUS_CT_UNDERSPEED") || IsVarParameterActivated("D1_BUS_CT2_UNDERSPEED"));
            Constant.DisableItemOutputFunction("4302", IsVarParameterActivated("D1_BUS_CT_OVERVOLT") || IsVarParameterActivated("D1_BUS_CT2_OVERVOLT"));
            Constant.DisableItemOutputFunction("4303", IsVarParameterActivated("D1_BUS_CT_UNDERVOLT") || IsVarParameterActivated("D1_BUS_CT2_UNDERVOLT"));
            Constant.DisableItemOutputFunction("4304", IsVarParameterActivated("D1_BUS_CT_MIN_KW") || IsVarParameterActivated("D1_BUS_CT2_MIN_KW"));
            Constant.DisableItemOutputFunction("4305", IsVarParameterActivated("D1_BUS_CT_MAX_KW") || IsVarParameterActivated("D1_BUS_CT2_MAX_KW"));
            Constant.DisableItemOutputFunction("4306", IsVarParameterActivated("D1_BUS_CT_REVKW") || IsVarParameterActivated("D1_BUS_CT2_REVKW"));
            Constant.DisableItemOutputFunction("4307", IsVarParameterActivated("D1_BUS_CT_MIN_KVAR") || IsVarParameterActivated("D1_BUS_CT2_MIN_KVAR"));
            Constant.DisableItemOutputFunction("4308", IsVarParameterActivated("D1_BUS_CT_MAX_KVAR") || IsVarParameterActivated("D1_BUS_CT2_MAX_KVAR"));
            Constant.DisableItemOutputFunction("4309", IsVarParameterActivated("D1_BUS_CT_REVKVAR") || IsVarParameterActivated("D1_BUS_CT2_REVKVAR"));
            // As with "4262", only one variable decides "4310" and "4311", so a non-zero value in
            // it is enough.
            Constant.DisableItemOutputFunction("4310", IsVarParameterActivated("D1_CT_SAUT_VECT"));
            Constant.DisableItemOutputFunction("4311", IsVarParameterActivated("D1_CT_DF_DT"));
        }

        /// <summary>
        /// Method used to change active power regulation display with good language
        /// </summary>
        /// <param name="lang"></param>
        public void UpdateDisplayActivePowerRegulation(string lang)
        {
            bool BackColorAvailable = true;
            // A missing D1_NB_GROUP reads as 0 and selects the several-group wording. Only Display
            // texts change here; labels stay as they are.
            int nbGroup = GetUInt16Value("D1_NB_GROUP");
            if (nbGroup == 1)
            {
                BackColorAvailable = false;
            }
            else
            {
                BackColorAvailable = true;
            }
            // A single group shows mains wording, several groups show bus and ramp wording;
            // unknown languages leave the display unchanged.
            if (BackColorAvailable == false)
            {
                // The recognised codes are "en", "fr", "es" and "it"; any other code leaves these
                // displays as they were.
                switch (lang)
                {
                    case "en":
                        SetDisplay("D1_RAMP_KVAR_P", "Proportionnal");
                        SetDisplay("D1_RAMP_KVAR_I", "Integral");
                        SetDisplay("D1_INT_KW_GOV_P", "Proportionnal");
                        SetDisplay("D1_INT_KW_GOV_I", "Integral");
                        SetDisplay("D1_BUS_KW", "Mains global active power");
                        SetDisplay("D1_BUS_KVAR", "Mains global reactive power");
                        break;
                    case "fr":
                        SetDisplay("D1_RAMP_KVAR_P", "Proportionnel");
                        SetDisplay("D1_RAMP_KVAR_I", "Intégrale");
                        SetDisplay("D1_INT_KW_GOV_P", "Proportionnel");
                        SetDisplay("D1_INT_KW_GOV_I", "Intégrale");
                        SetDisplay("D1_BUS_KW", "Réseau kW");
                        SetDisplay("D1_BUS_KVAR", "Réseau kVAR");
                        break;
                    case "es":
                        SetDisplay("D1_RAMP_KVAR_P", "Proporcional");
                        SetDisplay("D1_RAMP_KVAR_I", "Integral");
                        SetDisplay("D1_INT_KW_GOV_P", "Proporcional");
                        SetDisplay("D1_INT_KW_GOV_I", "Integral");
                        SetDisplay("D1_BUS_KW", "Red kW");
                        SetDisplay("D1_BUS_KVAR", "Red kVAR");
                        break;
                    case "it":
                        SetDisplay("D1_RAMP_KVAR_P", "Proporzionale");
                        SetDisplay("D1_RAMP_KVAR_I", "Integrale");
                        SetDisplay("D1_INT_KW_GOV_P", "Proporzionale");
                        SetDisplay("D1_INT_KW_GOV_I", "Integrale");
                        SetDisplay("D1_BUS_KW", "Rete kW");
                        SetDisplay("D1_BUS_KVAR", "Rete kVAR");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (lang)
                {
                    case "en":
                        SetDisplay("D1_RAMP_KVAR_P", "Ramp proportionnal");
                        SetDisplay("D1_RAMP_KVAR_I", "Ramp integral");
                        SetDisplay("D1_INT_KW_GOV_P", "Ramp proportionnal");
                        SetDisplay("D1_INT_KW_GOV_I", "Ramp integral");
                        SetDisplay("D1_BUS_KW", "Bus global active power");
                        SetDisplay("D1_BUS_KVAR", "Bus global reactive power");
                        break;
                    case "fr":
                        SetDisplay("D1_RAMP_KVAR_P", "Rampe  proportionnel");
                        SetDisplay("D1_RAMP_KVAR_I", "Rampe  intégrale");
                        SetDisplay("D1_INT_KW_GOV_P", "Rampe  proportionnel");
                        SetDisplay("D1_INT_KW_GOV_I", "Rampe intégrale");
                        SetDisplay("D1_BUS_KW", "Bus kW");
                        SetDisplay("D1_BUS_KVAR", "Bus kVAR");
                        break;
                    case "es":
                        SetDisplay("D1_RAMP_KVAR_P", "Rampe  Proporcional");
                        SetDisplay("D1_RAMP_KVAR_I", "Rampe  Integral");
                        SetDisplay("D1_INT_KW_GOV_P", "Rampe  Proporcional");
                        SetDisplay("D1_INT_KW_GOV_I", "Rampe  Integral");
                        SetDisplay("D1_BUS_KW", "Bus kW");
                        SetDisplay("D1_BUS_KVAR", "Bus kVAR");
                        break;
                    case "it":
                        SetDisplay("D1_RAMP_KVAR_P", "Rampe Proporzionale");
                        SetDisplay("D1_RAMP_KVAR_I", "Rampe Integrale");
                        SetDisplay("D1_INT_KW_GOV_P", "Rampe Proporzionale");
                        SetDisplay("D1_INT_KW_GOV_I", "Rampe Integrale");
                        SetDisplay("D1_BUS_KW", "Bus kW");
                        SetDisplay("D1_BUS_KVAR", "Bus kVAR");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Method used to change prime mover ( as well as Engine speed ) for synchro
        /// </summary>
        /// <param name="IsSynchro">Is product running with synchro software</param>
        /// <param name="lang">Language of the panel</param>
        public void MAJPrimeMoverForSynchro(bool IsSynchro, string lang)
        {
            if (IsSynchro)
            {
                // All four languages receive the same English text. Language codes outside them
                // leave the display unchanged.
                switch (lang)
                {
                    case "en":
                        SetDisplay("D1_ENGINE_RPM", "Prime mover speed");
                        break;
                    case "fr":
                        SetDisplay("D1_ENGINE_RPM", "Prime mover speed");
                        break;
                    case "es":
                        SetDisplay("D1_ENGINE_RPM", "Prime mover speed");
                        break;
                    case "it":
                        SetDisplay("D1_ENGINE_RPM", "Prime mover speed");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (lang)
                {
                    case "en":
                        SetDisplay("D1_ENGINE_RPM", "Engine speed");
                        break;
                    case "fr":
                        SetDisplay("D1_ENGINE_RPM", "Engine speed");
                        break;
                    case "es":
                        SetDisplay("D1_ENGINE_RPM", "Engine speed");
                        break;
                    case "it":
                        SetDisplay("D1_ENGINE_RPM", "Engine speed");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Method used to change enabled and backgroud color when BreakerControl is changed
        /// </summary>
        public void MAJBreakerControl()
        {
            // Breaker control 1 enables output items 4677 and 4678; any other value disables them.
            if (GetUInt16Value("D1_CONTROL_BREAKER") == 1)
            {
                // MAJSynchroDynStatic can force D1_CONTROL_BREAKER to 1 without calling this
                // method. This method must run after it for these two items to match the forced
                // value.
                Constant.DisableItemOption("PMSOutputFunctions", "4677", false);
                Constant.DisableItemOption("PMSOutputFunctions", "4678", false);
            }
            else
            {
                Constant.DisableItemOption("PMSOutputFunctions", "4677", true);
                Constant.DisableItemOption("PMSOutputFunctions", "4678", true);
            }
        }

        #endregion
    }
}
