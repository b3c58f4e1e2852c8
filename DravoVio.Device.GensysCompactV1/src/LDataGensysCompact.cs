/*
 * Keeps the parameter set of a GensysCompact device: it reads variable definitions from an
 * embedded XML resource into a name-keyed dictionary of LVarParameter objects and tracks which
 * labels the user may edit. The constructor fills the dictionary once through FetchAll for the
 * product type. Later calls can reshape it: ChangeDataListToRightProduct for another product,
 * UpdateVersioning for an older variable file, ChangeLang for translated labels. IO function
 * variables, listed in lookup tables, hold a number that points to another variable's Num, and
 * that variable's label is copied onto the IO label. SaveVarModif must run before a reload or
 * language change and RestoreVarModif after it. The MAJ methods recompute which parameters and
 * option items stay enabled from current values.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Diagnostics;
using System.Windows;

namespace DravoVio.Device.GensysCompactV1
{
    /// <summary>
    /// The methods take the product type as a plain int and compare it with casts of these members,
    /// so PRIME is 0, MAINS is 1 and GENSET is 2; GENSET has no case in any switch here, so it gets
    /// no product filtering and no product-specific default values.
    /// </summary>
    public enum ProductType { PRIME, MAINS, GENSET};
    /// <summary>
    /// Enumerating an instance yields the stored variables themselves, and the string indexer gives
    /// access by variable name.
    /// </summary>
    public class LDataGensysCompact : LDataIF, System.Collections.Generic.IEnumerable<LVariableIF>
    {
        /// <summary>
        /// Manifest resource name of the default English variable file; FetchAll,
        /// ChangeDataListToRightProduct and the empty-argument case of UpdateVersioning all read
        /// from it.
        /// </summary>
        private const string SOURCE = "DravoVio.Device.GensysCompactV1.GensysCompact_Variable_en.xml";

        /// <summary>
        /// Holds every loaded variable keyed by its Name attribute; nearly every method casts
        /// entries to LVarParameter, so all values are expected to be of that type.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, LVariableIF> _vars;

        /// <summary>
        /// Entries come from the UserModify section of the XML; the Label field is compared with
        /// "Y" in SaveVarModif and RestoreVarModif, so it works as a flag there rather than as
        /// display text.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, LVarModif> _mods;
        /// <summary>
        /// Names whose labels the user changed, filled by SaveVarModif; ChangeVarLang leaves the
        /// Label of these variables alone and RestoreVarModif skips them.
        /// </summary>
        private readonly System.Collections.Generic.List<string> _varModifModified;

        //Is IO functions define have default label (e.g: "GenCloseRelay" : "Close gen relay") On Gensys
        private readonly Dictionary<string, DefineDefaultLabel> DictDInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
            {
                {"D1_DIJ1_FUNCTION", new DefineDefaultLabel(){Define = "D1_INPUT1",DefaultLabel = "Input 1"}},
                {"D1_DIJ2_FUNCTION", new DefineDefaultLabel(){Define = "D1_INPUT2",DefaultLabel = "Input 2"}},
                {"D1_DIJ3_FUNCTION", new DefineDefaultLabel(){Define = "D1_INPUT3",DefaultLabel = "Input 3"}},
                {"D1_DIJ4_FUNCTION", new DefineDefaultLabel(){Define = "D1_INPUT4",DefaultLabel = "Input 4"}},
                {"D1_DIJ5_FUNCTION", new DefineDefaultLabel(){Define = "D1_INPUT5",DefaultLabel = "Input 5"}},
                {"D1_DIJ6_FUNCTION", new DefineDefaultLabel(){Define = "D1_INPUT6",DefaultLabel = "Input 6"}},
                {"D1_DIJ7_FUNCTION", new DefineDefaultLabel(){Define = "D1_INPUT7",DefaultLabel = "Input 7"}},
                {"D1_DIJ8_FUNCTION", new DefineDefaultLabel(){Define = "D1_INPUT8",DefaultLabel = "Input 8"}},
                {"D1_DIJ9_FUNCTION", new DefineDefaultLabel(){Define = "D1_INPUT9",DefaultLabel = "Input 9"}}
            };

        /// <summary>
        /// Same layout as the digital input table: the key is the variable that selects the
        /// function of a CANopen input, Define is the variable whose Label names that input, and
        /// DefaultLabel is written back when the function is set to unused.
        /// </summary>
        private readonly Dictionary<string, DefineDefaultLabel> DictCANopenInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
            {
                {"D1_FCT_CANOPEN_INPUT01", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI1",DefaultLabel = "CANopenInput01"}},
                {"D1_FCT_CANOPEN_INPUT02", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI2",DefaultLabel = "CANopenInput02"}},
                {"D1_FCT_CANOPEN_INPUT03", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI3",DefaultLabel = "CANopenInput03"}},
                {"D1_FCT_CANOPEN_INPUT04", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI4",DefaultLabel = "CANopenInput04"}},
                {"D1_FCT_CANOPEN_INPUT05", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI5",DefaultLabel = "CANopenInput05"}},
                {"D1_FCT_CANOPEN_INPUT06", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI6",DefaultLabel = "CANopenInput06"}},
                {"D1_FCT_CANOPEN_INPUT07", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI7",DefaultLabel = "CANopenInput07"}},
                {"D1_FCT_CANOPEN_INPUT08", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI8",DefaultLabel = "CANopenInput08"}},
                {"D1_FCT_CANOPEN_INPUT09", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI9",DefaultLabel = "CANopenInput09"}},
                {"D1_FCT_CANOPEN_INPUT10", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI10",DefaultLabel = "CANopenInput10"}},
                {"D1_FCT_CANOPEN_INPUT11", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI11",DefaultLabel = "CANopenInput11"}},
                {"D1_FCT_CANOPEN_INPUT12", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI12",DefaultLabel = "CANopenInput12"}},
                {"D1_FCT_CANOPEN_INPUT13", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI13",DefaultLabel = "CANopenInput13"}},
                {"D1_FCT_CANOPEN_INPUT14", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI14",DefaultLabel = "CANopenInput14"}},
                {"D1_FCT_CANOPEN_INPUT15", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI15",DefaultLabel = "CANopenInput15"}},
                {"D1_FCT_CANOPEN_INPUT16", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI16",DefaultLabel = "CANopenInput16"}},
                {"D1_FCT_CANOPEN_INPUT17", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI17",DefaultLabel = "CANopenInput17"}},
                {"D1_FCT_CANOPEN_INPUT18", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI18",DefaultLabel = "CANopenInput18"}},
                {"D1_FCT_CANOPEN_INPUT19", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI19",DefaultLabel = "CANopenInput19"}},
                {"D1_FCT_CANOPEN_INPUT20", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI20",DefaultLabel = "CANopenInput20"}},
                {"D1_FCT_CANOPEN_INPUT21", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI21",DefaultLabel = "CANopenInput21"}},
                {"D1_FCT_CANOPEN_INPUT22", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI22",DefaultLabel = "CANopenInput22"}},
                {"D1_FCT_CANOPEN_INPUT23", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI23",DefaultLabel = "CANopenInput23"}},
                {"D1_FCT_CANOPEN_INPUT24", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI24",DefaultLabel = "CANopenInput24"}},
                {"D1_FCT_CANOPEN_INPUT25", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI25",DefaultLabel = "CANopenInput25"}},
                {"D1_FCT_CANOPEN_INPUT26", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI26",DefaultLabel = "CANopenInput26"}},
                {"D1_FCT_CANOPEN_INPUT27", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI27",DefaultLabel = "CANopenInput27"}},
                {"D1_FCT_CANOPEN_INPUT28", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI28",DefaultLabel = "CANopenInput28"}},
                {"D1_FCT_CANOPEN_INPUT29", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI29",DefaultLabel = "CANopenInput29"}},
                {"D1_FCT_CANOPEN_INPUT30", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI30",DefaultLabel = "CANopenInput30"}},
                {"D1_FCT_CANOPEN_INPUT31", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI31",DefaultLabel = "CANopenInput31"}},
                {"D1_FCT_CANOPEN_INPUT32", new DefineDefaultLabel(){Define = "D1_CANOPEN_DI32",DefaultLabel = "CANopenInput32"}}
            };

        /// <summary>
        /// Analog inputs take part in the same label copying, but their label is also mirrored onto
        /// D1_INPUT10, D1_INPUT11 and D1_INPUT12 wherever the code handles D1_FCT_MEAS1 to
        /// D1_FCT_MEAS3.
        /// </summary>
        private readonly Dictionary<string, DefineDefaultLabel> DictAnalogInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
            {
                {"D1_FCT_MEAS1", new DefineDefaultLabel(){Define = "D1_AN_MEASURE1",DefaultLabel = "Analog 1"}},
                {"D1_FCT_MEAS2", new DefineDefaultLabel(){Define = "D1_AN_MEASURE2",	DefaultLabel = "Analog 2"}},
                {"D1_FCT_MEAS3", new DefineDefaultLabel(){Define = "D1_AN_MEASURE3",	DefaultLabel = "Analog 3"}}
            };


        /// <summary>
        /// Covers six outputs and two relays; InitInputOutputsLabels walks this table and the
        /// digital input table only, not the CANopen or analog ones.
        /// </summary>
        private readonly Dictionary<string, DefineDefaultLabel> DictDOutFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
            {
                {"D1_OUTPUT1_FUNCTION", new DefineDefaultLabel(){Define = "D1_OUTPUT1",DefaultLabel = "Output 1"}},
                {"D1_OUTPUT2_FUNCTION", new DefineDefaultLabel(){Define = "D1_OUTPUT2",DefaultLabel = "Output 2"}},
                {"D1_OUTPUT3_FUNCTION", new DefineDefaultLabel(){Define = "D1_OUTPUT3",DefaultLabel = "Output 3"}},
                {"D1_OUTPUT4_FUNCTION", new DefineDefaultLabel(){Define = "D1_OUTPUT4",DefaultLabel = "Output 4"}},
                {"D1_OUTPUT5_FUNCTION", new DefineDefaultLabel(){Define = "D1_OUTPUT5",DefaultLabel = "Output 5"}},
                {"D1_OUTPUT6_FUNCTION", new DefineDefaultLabel(){Define = "D1_OUTPUT6",DefaultLabel = "Output 6"}},
                {"D1_RELAY1_FUNCTION", new DefineDefaultLabel(){Define = "D1_RELAY1",DefaultLabel = "Relay 1"}},
                {"D1_RELAY2_FUNCTION", new DefineDefaultLabel(){Define = "D1_RELAY2",DefaultLabel = "Relay 2"}}
            };

        /// <summary>
        /// Holds the same eight names as the keys of DictDOutFunctDefinesDefaultLabels, in the same
        /// order, exposed statically so callers need no instance.
        /// </summary>
        public static readonly List<string> ListOutputsFunctions = new List<string> { "D1_OUTPUT1_FUNCTION", "D1_OUTPUT2_FUNCTION", "D1_OUTPUT3_FUNCTION", "D1_OUTPUT4_FUNCTION", "D1_OUTPUT5_FUNCTION", "D1_OUTPUT6_FUNCTION",
                                                                "D1_RELAY1_FUNCTION", "D1_RELAY2_FUNCTION"};
        
        /// <summary>
        /// Key-to-Define pairs for the 32 CANopen outputs; CheckIfIOFunctionsExist checks them
        /// against the same "Output" option list as the wired outputs.
        /// </summary>
        private readonly Dictionary<string, DefineDefaultLabel> DictCANopenOutFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
            {
                {"D1_FCT_CANOPEN_OUTPUT01", new DefineDefaultLabel(){Define = "D1_DO01",DefaultLabel = "CANopen Out 01"}},
                {"D1_FCT_CANOPEN_OUTPUT02", new DefineDefaultLabel(){Define = "D1_DO02",DefaultLabel = "CANopen Out 02"}},
                {"D1_FCT_CANOPEN_OUTPUT03", new DefineDefaultLabel(){Define = "D1_DO03",DefaultLabel = "CANopen Out 03"}},
                {"D1_FCT_CANOPEN_OUTPUT04", new DefineDefaultLabel(){Define = "D1_DO04",DefaultLabel = "CANopen Out 04"}},
                {"D1_FCT_CANOPEN_OUTPUT05", new DefineDefaultLabel(){Define = "D1_DO05",DefaultLabel = "CANopen Out 05"}},
                {"D1_FCT_CANOPEN_OUTPUT06", new DefineDefaultLabel(){Define = "D1_DO06",DefaultLabel = "CANopen Out 06"}},
                {"D1_FCT_CANOPEN_OUTPUT07", new DefineDefaultLabel(){Define = "D1_DO07",DefaultLabel = "CANopen Out 07"}},
                {"D1_FCT_CANOPEN_OUTPUT08", new DefineDefaultLabel(){Define = "D1_DO08",DefaultLabel = "CANopen Out 08"}},
                {"D1_FCT_CANOPEN_OUTPUT09", new DefineDefaultLabel(){Define = "D1_DO09",DefaultLabel = "CANopen Out 09"}},
                {"D1_FCT_CANOPEN_OUTPUT10", new DefineDefaultLabel(){Define = "D1_DO10",DefaultLabel = "CANopen Out 10"}},
                {"D1_FCT_CANOPEN_OUTPUT11", new DefineDefaultLabel(){Define = "D1_DO11",DefaultLabel = "CANopen Out 11"}},
                {"D1_FCT_CANOPEN_OUTPUT12", new DefineDefaultLabel(){Define = "D1_DO12",DefaultLabel = "CANopen Out 12"}},
                {"D1_FCT_CANOPEN_OUTPUT13", new DefineDefaultLabel(){Define = "D1_DO13",DefaultLabel = "CANopen Out 13"}},
                {"D1_FCT_CANOPEN_OUTPUT14", new DefineDefaultLabel(){Define = "D1_DO14",DefaultLabel = "CANopen Out 14"}},
                {"D1_FCT_CANOPEN_OUTPUT15", new DefineDefaultLabel(){Define = "D1_DO15",DefaultLabel = "CANopen Out 15"}},
                {"D1_FCT_CANOPEN_OUTPUT16", new DefineDefaultLabel(){Define = "D1_DO16",DefaultLabel = "CANopen Out 16"}},
                {"D1_FCT_CANOPEN_OUTPUT17", new DefineDefaultLabel(){Define = "D1_DO17",DefaultLabel = "CANopen Out 17"}},
                {"D1_FCT_CANOPEN_OUTPUT18", new DefineDefaultLabel(){Define = "D1_DO18",DefaultLabel = "CANopen Out 18"}},
                {"D1_FCT_CANOPEN_OUTPUT19", new DefineDefaultLabel(){Define = "D1_DO19",DefaultLabel = "CANopen Out 19"}},
                {"D1_FCT_CANOPEN_OUTPUT20", new DefineDefaultLabel(){Define = "D1_DO20",DefaultLabel = "CANopen Out 20"}},
                {"D1_FCT_CANOPEN_OUTPUT21", new DefineDefaultLabel(){Define = "D1_DO21",DefaultLabel = "CANopen Out 21"}},
                {"D1_FCT_CANOPEN_OUTPUT22", new DefineDefaultLabel(){Define = "D1_DO22",DefaultLabel = "CANopen Out 22"}},
                {"D1_FCT_CANOPEN_OUTPUT23", new DefineDefaultLabel(){Define = "D1_DO23",DefaultLabel = "CANopen Out 23"}},
                {"D1_FCT_CANOPEN_OUTPUT24", new DefineDefaultLabel(){Define = "D1_DO24",DefaultLabel = "CANopen Out 24"}},
                {"D1_FCT_CANOPEN_OUTPUT25", new DefineDefaultLabel(){Define = "D1_DO25",DefaultLabel = "CANopen Out 25"}},
                {"D1_FCT_CANOPEN_OUTPUT26", new DefineDefaultLabel(){Define = "D1_DO26",DefaultLabel = "CANopen Out 26"}},
                {"D1_FCT_CANOPEN_OUTPUT27", new DefineDefaultLabel(){Define = "D1_DO27",DefaultLabel = "CANopen Out 27"}},
                {"D1_FCT_CANOPEN_OUTPUT28", new DefineDefaultLabel(){Define = "D1_DO28",DefaultLabel = "CANopen Out 28"}},
                {"D1_FCT_CANOPEN_OUTPUT29", new DefineDefaultLabel(){Define = "D1_DO29",DefaultLabel = "CANopen Out 29"}},
                {"D1_FCT_CANOPEN_OUTPUT30", new DefineDefaultLabel(){Define = "D1_DO30",DefaultLabel = "CANopen Out 30"}},
                {"D1_FCT_CANOPEN_OUTPUT31", new DefineDefaultLabel(){Define = "D1_DO31",DefaultLabel = "CANopen Out 31"}},
                {"D1_FCT_CANOPEN_OUTPUT32", new DefineDefaultLabel(){Define = "D1_DO32",DefaultLabel = "CANopen Out 32"}}
            };

        /// <summary>
        /// Holds the same 32 names as the keys of DictCANopenOutFunctDefinesDefaultLabels, in the
        /// same order, as a static list.
        /// </summary>
        public static readonly List<string> ListCANOpenOutputsFunctions =
            new List<string>
                {
                    "D1_FCT_CANOPEN_OUTPUT01",
                    "D1_FCT_CANOPEN_OUTPUT02",
                    "D1_FCT_CANOPEN_OUTPUT03",
                    "D1_FCT_CANOPEN_OUTPUT04",
                    "D1_FCT_CANOPEN_OUTPUT05",
                    "D1_FCT_CANOPEN_OUTPUT06",
                    "D1_FCT_CANOPEN_OUTPUT07",
                    "D1_FCT_CANOPEN_OUTPUT08",
                    "D1_FCT_CANOPEN_OUTPUT09",
                    "D1_FCT_CANOPEN_OUTPUT10",
                    "D1_FCT_CANOPEN_OUTPUT11",
                    "D1_FCT_CANOPEN_OUTPUT12",
                    "D1_FCT_CANOPEN_OUTPUT13",
                    "D1_FCT_CANOPEN_OUTPUT14",
                    "D1_FCT_CANOPEN_OUTPUT15",
                    "D1_FCT_CANOPEN_OUTPUT16",
                    "D1_FCT_CANOPEN_OUTPUT17",
                    "D1_FCT_CANOPEN_OUTPUT18",
                    "D1_FCT_CANOPEN_OUTPUT19",
                    "D1_FCT_CANOPEN_OUTPUT20",
                    "D1_FCT_CANOPEN_OUTPUT21",
                    "D1_FCT_CANOPEN_OUTPUT22",
                    "D1_FCT_CANOPEN_OUTPUT23",
                    "D1_FCT_CANOPEN_OUTPUT24",
                    "D1_FCT_CANOPEN_OUTPUT25",
                    "D1_FCT_CANOPEN_OUTPUT26",
                    "D1_FCT_CANOPEN_OUTPUT27",
                    "D1_FCT_CANOPEN_OUTPUT28",
                    "D1_FCT_CANOPEN_OUTPUT29",
                    "D1_FCT_CANOPEN_OUTPUT30",
                    "D1_FCT_CANOPEN_OUTPUT31",
                    "D1_FCT_CANOPEN_OUTPUT32"
                }; 

        /// <summary>
        /// Names of the option lists that may carry custom items added by
        /// isFunctionsExistandAddCustomItem; ChangeCustomFunctionsLang relabels each of these six
        /// after a language switch.
        /// </summary>
        private readonly List<string> LOptionsIOFunctions = new List<string>{"PRIMEInputFunctions","PRIMEAnalogInputFunctions","PRIMEOutputFunctions","MAINSInputFunctions","MAINSAnalogInputFunctions","MAINSOutputFunctions"};

        /// <summary>
        /// Shared with every LVarParameter created here through v.Constant, and used for accuracy,
        /// unit, min/max and option list lookups.
        /// </summary>
        public LConstantGensysCompact Constant { get; set; }

        public LLoggingGensysCompact Logging { get; set; }

        /// <summary>
        /// Set by FetchAll from the last Version node under CurrentGensysVersion; it stays null if
        /// the resource has no such node.
        /// </summary>
        public string LastGensysVersion { get; set; }
        public string PathFile { get; set; }

        /// <summary>
        /// Creates the dictionaries and helper objects first, then loads the variables for the
        /// given product type.
        /// </summary>
        public LDataGensysCompact(int productType)
        {
            _vars = new System.Collections.Generic.Dictionary<string, LVariableIF>();
            _mods = new System.Collections.Generic.Dictionary<string, LVarModif>();
            // Constant must exist before FetchAll, because each new variable is handed this same
            // instance before Bind is called on it.
            Constant = new LConstantGensysCompact();
            Logging = new LLoggingGensysCompact();
            _varModifModified = new List<string>();
            PathFile = null;
            FetchAll(productType);
        }

       /// <summary>
       /// Reloads the embedded definition and merges it into the existing dictionary for another
       /// product type, unlike FetchAll, which expects empty dictionaries. If Load fails, the error
       /// is only traced and the document stays empty, so no Var nodes are found and nothing
       /// changes.
       /// </summary>
       public void ChangeDataListToRightProduct(int productType)
       {
           // charger le fichier xml défaut
           System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
           Assembly Executable = Assembly.GetExecutingAssembly();
           Stream XmlStream = Executable.GetManifestResourceStream(SOURCE);
           try
           {
               doc.Load(XmlStream);
           }
           catch (Exception ex)
           {
               Trace.WriteLine("error:" + ex.Message);
           }
           XmlStream.Close();
           System.Xml.XmlNodeList varNodes = doc.SelectNodes("/DravoVioDevice/Variable/Var");

           foreach (XmlElement varItem in varNodes)
           {
               LVarParameter v = new LVarParameter();
               v.Constant = Constant;

               // Picks the starting value before Bind: the product-specific attribute when the
               // node is flagged for that product and the attribute is not empty, otherwise the
               // generic Value. For example, under MAINS a node with IsMains="Y" and
               // MainsValue="5" starts at "5", while IsMains="N" falls back to Value.
               switch (productType)
               {
                   case (int)ProductType.PRIME:
                       if (varItem.GetAttribute("IsPrime") == "Y")
                       {
                           if (varItem.GetAttribute("PrimeValue") != "")
                           {
                               v.Value = varItem.GetAttribute("PrimeValue");  
                           }
                           else
                           {
                               v.Value = varItem.GetAttribute("Value");  
                           }
                           
                       }
                       else
                       {
                           v.Value = varItem.GetAttribute("Value");  
                       }
                       break;
                   case (int)ProductType.MAINS:
                       if (varItem.GetAttribute("IsMains") == "Y")
                       {
                           if (varItem.GetAttribute("MainsValue") != "")
                           {
                               v.Value = varItem.GetAttribute("MainsValue");
                           }
                           else
                           {
                               v.Value = varItem.GetAttribute("Value"); 
                           }  
                       }
                       else
                       {
                           v.Value = varItem.GetAttribute("Value"); 
                       }
                       
                       break;
               }

               // Bind runs after the value is set, so whatever it reads from the node works on top
               // of the product-specific default chosen above.
               v.Bind(varItem);

               // An already known name is replaced by the new object when flagged for the current
               // product and removed when not, so variables that do not belong to the new product
               // leave the dictionary; for GENSET neither case matches and the old entry stays.
               if (_vars.ContainsKey(v.Name))
               {
                   switch (productType)
                   {
                       case (int)ProductType.PRIME:
                           if (varItem.GetAttribute("IsPrime") != "Y")
                           {
                               _vars.Remove(v.Name);
                           }
                           else
                           {
                               _vars[v.Name] = v;
                           }
                           break;
                       case (int)ProductType.MAINS:
                           if (varItem.GetAttribute("IsMains") != "Y")
                           {
                               _vars.Remove(v.Name);
                           }
                           else
                           {
                               _vars[v.Name] = v;
                           }
                           break;
                   } 
               }
               else
               {
                   // A name not yet present is added unless both IsPrime and IsMains are "N",
                   // whatever the product type, so it is only skipped when the node is flagged for
                   // neither product.
                   if (varItem.GetAttribute("IsPrime") != "N" || varItem.GetAttribute("IsMains") != "N")
                   {
                       _vars.Add(v.Name, v);
                   }
               }
               
           }
       }

       /// <summary>
       /// The getter returns null for an unknown name instead of throwing; most callers here
       /// dereference the result at once, so they need the name to exist.
       /// </summary>
       public LVariableIF this[string name] 
        { 
            get 
            {
                LVariableIF value;
                _vars.TryGetValue(name, out value);
                return value;           
            }
            set
            {
                // Assigning adds a new entry or replaces an existing one, with no check on the
                // variable's own Name.
                _vars[name] = value;
            }
        }

       /// <summary>
       /// Searches linearly for the variable whose Num string equals num, using exact ordinal
       /// string comparison. IO function values are turned into strings and looked up here, so a
       /// value of 1234 matches only Num "1234".
       /// </summary>
       public LVariableIF GetVarByNum(string num)
       {
           foreach (KeyValuePair<string, LVariableIF> v in _vars)
           {
               LVarParameter vp = v.Value as LVarParameter;
               // An entry that is not an LVarParameter leaves vp null, and the exception from
               // reading its Num ends the whole search with null rather than skipping that entry.
               try
               {
                   if (vp.Num == num)
                   {
                       return v.Value;
                   }
               }
               catch
               {
                   return null;
               } 
           }
           return null;
       }

       /// <summary>
       /// Convert.ToInt32 parses a string value such as "12"; a double such as 12.5 is rounded to
       /// even, giving 12, and 13.5 gives 14. An unknown name throws, since the indexer returns
       /// null.
       /// </summary>
       public int GetIntValue(string name)
       {
           return Convert.ToInt32(this[name].Value);
       }

       /// <summary>
       /// Converts through UInt16, so a negative value or one above 65535 throws OverflowException;
       /// the result is then widened back to int.
       /// </summary>
       public int GetUInt16Value(string name)
       {
           return Convert.ToUInt16(this[name].Value);
       }

       /// <summary>
       /// Converts whatever object Value holds, string or number, to double using the current
       /// culture for strings.
       /// </summary>
       public double GetDoubleValue(string name)
       {
           return Convert.ToDouble(this[name].Value);
       }

       /// <summary>
       /// Stores the double itself, not a string, so later conversions on this variable start from
       /// a number.
       /// </summary>
       public void SetDoubleValue(string name, double value)
       {
           this[name].Value = value;
       }

       /// <summary>
       /// Throws if the name is unknown or the entry is not an LVarParameter, since the cast result
       /// is used without a check.
       /// </summary>
       public void IsEnabledVarParameter(string name, bool IsEnabled)
       {
           LVarParameter var = this[name] as LVarParameter;
           var.IsEnabled = IsEnabled;
       }
       /// <summary>
       /// Yields the dictionary values lazily in its enumeration order; changing _vars while a loop
       /// over this enumerator is running makes the enumerator throw InvalidOperationException.
       /// </summary>
       public IEnumerator<LVariableIF> GetEnumerator()
       {
           foreach (KeyValuePair<string, LVariableIF> kvp in _vars)
           {
               yield return kvp.Value;
           }
       }

       /// <summary>
       /// Non-generic form required by IEnumerable; it forwards to the generic enumerator.
       /// </summary>
       IEnumerator IEnumerable.GetEnumerator()
       {
           return GetEnumerator();
       }

       /// <summary>
       /// Fills _vars and _mods from the embedded default file. Both use Dictionary.Add, so a
       /// duplicate name in the file, or a second call on the same instance, throws
       /// ArgumentException.
       /// </summary>
       public void FetchAll(int productType)
       {
           // charger le fichier xml défaut
           System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
           Assembly Executable = Assembly.GetExecutingAssembly();
           Stream XmlStream = Executable.GetManifestResourceStream(SOURCE);
           try
           {
               doc.Load(XmlStream);
           }
           catch (Exception ex)
           {
               Trace.WriteLine("error:" + ex.Message);
           }
           XmlStream.Close();

           // Each Version node overwrites the property, so with several nodes the last one in
           // document order wins.
           XmlNodeList Device_versionNodes = doc.SelectNodes("/DravoVioDevice/CurrentGensysVersion/Version");
           foreach (XmlElement Device_versionItem in Device_versionNodes)
           {
                LastGensysVersion = Device_versionItem.GetAttribute("VersionName"); 
           }

           System.Xml.XmlNodeList varNodes = doc.SelectNodes("/DravoVioDevice/Variable/Var");

           foreach (XmlElement varItem in varNodes)
           {
               LVarParameter v = new LVarParameter();
               v.Constant = Constant;
               // Under PRIME or MAINS, nodes not flagged "Y" for that product are skipped
               // entirely; any other productType keeps every node and leaves Value unset before
               // Bind.
               switch (productType)
               {
                   case (int)ProductType.PRIME:
                       if (varItem.GetAttribute("IsPrime") != "Y")
                       {
                           continue;
                       }
                       if (varItem.GetAttribute("PrimeValue") != "")
                       {
                           v.Value = varItem.GetAttribute("PrimeValue");
                       }
                       else
                       {
                           v.Value = varItem.GetAttribute("Value");
                       }
                       break;
                   case (int)ProductType.MAINS:
                       if (varItem.GetAttribute("IsMains") != "Y")
                       {
                           continue;
                       }
                       if (varItem.GetAttribute("MainsValue") != "")
                       {
                           v.Value = varItem.GetAttribute("MainsValue");
                       }
                       else
                       {
                           v.Value = varItem.GetAttribute("Value");
                       }
                       break;
               }
               
               v.Bind(varItem);
               // Adds after Bind, so the key is the Name that Bind set from the node.
               _vars.Add(v.Name, v);
           }

           // Reads each user-modifiable entry with its Name, Label and Unit attributes as plain
           // strings; nothing here checks that a matching variable exists in _vars.
           XmlNodeList varModifNodes = doc.SelectNodes("/DravoVioDevice/UserModify/Var");
           foreach (XmlElement modifItem in varModifNodes)
           {
               LVarModif vMod = new LVarModif();
               vMod.Name = modifItem.GetAttribute("Name");
               vMod.Label = modifItem.GetAttribute("Label");
               vMod.Unit = modifItem.GetAttribute("Unit");
               _mods.Add(vMod.Name, vMod);
           }
       }

       /// <summary>
       /// This method allow you to use an old Variable xml for update the versioning of an existing Gensys
       /// If a new version is added : variables added to the Gensys and merged with the old values if they already exist
       /// </summary>
       /// <param name="PreviousVersionToUpdate">It is the old Variable xml that os used for the update</param>
       public void UpdateVersioning(string PreviousVersionToUpdate)
       {
           // charger le fichier xml défaut
           System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
           // The variables in _vars, already loaded from the current file, are compared with the
           // Var list of the chosen file, and their accuracy, unit and limits are taken from that
           // file's attributes.
           Assembly Executable = Assembly.GetExecutingAssembly();
           Stream XmlStream;
           // An empty argument reloads the current embedded definition. Any other value selects an
           // embedded resource named after that version.
           if (PreviousVersionToUpdate == "")
           {
               XmlStream = Executable.GetManifestResourceStream(SOURCE);
           }
           else
           {
               // For an argument of "X" the resource looked up is
               // "DravoVio.Device.GensysCompactV1.PreviousVariableVersion.GensysCompact_Variable_en_X.xml";
               // if no such resource exists, GetManifestResourceStream returns null.
               string sourcePrevious = "GensysCompact_Variable_en_"+PreviousVersionToUpdate+".xml";
               XmlStream = Executable.GetManifestResourceStream("DravoVio.Device.GensysCompactV1.PreviousVariableVersion."+ sourcePrevious);
           }
           try
           {
               // A null stream or bad XML makes Load throw; the catch only traces it, the document
               // stays empty, ListPrevious ends up empty, and the loop at the end then marks every
               // variable DoNotSend and disabled.
               doc.Load(XmlStream);
           }
           catch (Exception ex)
           {
               Trace.WriteLine("error:" + ex.Message);
           }
           XmlStream?.Close();

           //We fill a list of all the Variables (Var element) of the previous versions xml
           List<string> ListPrevious = new List<string>();

           // XmlNode of var children associated to Variable
           System.Xml.XmlNodeList varNodes1 = doc.SelectNodes("/DravoVioDevice/Variable/Var");
           // Every name in the chosen file is recorded in ListPrevious whether or not it exists in
           // _vars; the list is then used to decide which current variables are kept.
           foreach (XmlElement VarPrevious in varNodes1)
           {
               LVarParameter v = new LVarParameter();

               string VarPreviousName = VarPrevious.GetAttribute("Name");
               v.Name = VarPreviousName;

               ListPrevious.Add(VarPreviousName);
               //If the variables corresponding to Variables of the previously loaded xml is already loaded in _vars in the new LDataGensysCompact
               // => we update it with the Constant corresponding to the new xml loaded and we put the values of different types properly
               // ------------------------------------------------------------------------
               if (_vars.ContainsKey(VarPreviousName))
               {
                   // From here on v is the existing object in _vars, so the changes below act on
                   // the live variable and the LVarParameter created above is dropped.
                   v = _vars[VarPreviousName] as LVarParameter;
                   // A user-modifiable variable whose name starts with "T" or "O" is not updated.
                   if (!_mods.ContainsKey(VarPreviousName) || VarPreviousName.StartsWith("T", StringComparison.Ordinal) == false && VarPreviousName.StartsWith("O", StringComparison.Ordinal) == false)
                   {
                       // Accuracy is applied before MinMax because the limit scaling below reads
                       // v.Accuracy.Place; an empty attribute leaves the current setting as it is.
                       string acc = VarPrevious.GetAttribute("Accuracy");
                       if (acc.Length > 0)
                       {
                           if (Constant != null)
                           {
                               v.Accuracy = Constant.GetAccuracy(acc);
                           }
                       }

                       // Only a non-empty Unit attribute replaces the current unit, through the
                       // shared Constant lookup.
                       string u = VarPrevious.GetAttribute("Unit");
                       if (u.Length > 0)
                       {
                           if (Constant != null)
                           {
                               v.Unit = Constant.GetUnit(u);
                           }
                       }

                       string mmName = VarPrevious.GetAttribute("MinMax");
                       if (mmName.Length > 0)
                       {
                           if (Constant != null)
                           {
                               // A MinMax name that Constant cannot resolve gives a fresh LMinMax
                               // and leaves Min and Max untouched; a resolved one rescales Min and
                               // Max from the stored integer limits.
                               v.MinMax = Constant.GetMinMax(mmName);
                               if (v.MinMax == null)
                               {
                                   v.MinMax = new LMinMax();
                               }
                               else
                               {
                                   // Turns the stored limits into display units: with
                                   // Accuracy.Place 2 the scale is 10^2 = 100, so a stored minimum
                                   // of 1500 becomes 15. This reads v.Accuracy, so a variable with
                                   // no accuracy set would throw here.
                                   int scale = (int)Math.Pow(10, v.Accuracy.Place);
                                   v.Min = v.MinMax.Min / scale;
                                   v.Max = v.MinMax.Max / scale;
                               }
                           }
                       }
                   }
                   // Writes the same object back under its key; the changes above already act on
                   // it, since v points at the stored entry.
                   _vars[VarPreviousName] = v;
               }
           }

           // v.DoNotSend value is reset to false for all the var element in GensysCompactData 
           ResetAllDoNotSend();

           // For the Var element *not present in the list* of Var contained in the previous versions xml:
           //         v.DoNotSend is set to true and v.IsEnabled is toggled to false, 
           //         then the variable is not displayed in the list and not sent to device.
           List<string> Key_list = new List<string>(_vars.Keys);
           // ResetAllDoNotSend has just enabled everything, so this pass leaves enabled only the
           // names found in the chosen file. A current variable absent from it, for example one
           // added in a later file, becomes DoNotSend and disabled.
           foreach (string element in Key_list)
           {
               // Exists with element.Equals is a linear, case-sensitive ordinal search of
               // ListPrevious for each key.
               if (!ListPrevious.Exists(element.Equals))
               {
                   LVarParameter VarNull = new LVarParameter();
                   VarNull = _vars[element] as LVarParameter;
                   VarNull.DoNotSend = true;
                   VarNull.IsEnabled = false;
               }
           }
       }

       /// <summary>
       /// Sets DoNotSend to false and IsEnabled to true on every variable; the freshly created
       /// object on each iteration is replaced by the stored entry at once.
       /// </summary>
       private void ResetAllDoNotSend()
       {
           List<string> Key_list = new List<string>(_vars.Keys);
           foreach (string element in Key_list)
           {
               LVarParameter var = new LVarParameter();
               var = _vars[element] as LVarParameter;
               var.DoNotSend = false;
               var.IsEnabled = true;
           }
       }

       /// <summary>
       /// Looks for "GensysCompact_Variable_&lt;lang&gt;.xml" first in the application base
       /// directory, then as an embedded resource. If neither exists, the document stays empty and
       /// only the Constant and custom option steps take effect.
       /// </summary>
       public void ChangeLang(string lang)
       {
           string source = "GensysCompact_Variable_" + lang + ".xml";
           System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

           // essayer le fichier de variable en folder courant
           string ident = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, source);
           // A file next to the executable takes precedence over the embedded copy, so labels can
           // be replaced without rebuilding.
           if (File.Exists(ident))
           {
               TextReader XmlStreaming = new StreamReader(ident);
               doc.Load(XmlStreaming);
               XmlStreaming.Close();
           }
           else
           {
               Assembly Executable = Assembly.GetExecutingAssembly();
               Stream XmlStream = Executable.GetManifestResourceStream("DravoVio.Device.GensysCompactV1." + source);
               if (XmlStream != null)
               {
                   doc.Load(XmlStream);
                   XmlStream.Close();
               }
           }

           // Variable labels are translated first, so ChangeCustomFunctionsLang copies the new
           // labels into the custom option items.
           ChangeVarLang(doc);
           Constant.ChangeLang(lang);
            
           ChangeCustomFunctionsLang();
       }

       /// <summary>
       /// Doc is never null when called from ChangeLang, so the check only matters for other
       /// callers; names that are not in _vars are skipped.
       /// </summary>
       private void ChangeVarLang(XmlDocument doc)
       {
           if (doc == null)
               return;
           XmlNodeList varNodes = doc.SelectNodes("/DravoVioDevice/Variable/Var");

           foreach (XmlElement varItem in varNodes)
           {
               string name = varItem.GetAttribute("Name");
               string label = varItem.GetAttribute("Label");

               // The Display attribute wins when present; otherwise the trimmed Label is used. A
               // node with Label " Speed " and no Display gets Display "Speed" while Label keeps
               // its spaces.
               string display = null;
               if (varItem.GetAttribute("Display").Length > 0)
               {
                   display = varItem.GetAttribute("Display");
               }
               else
               {
                   display = label.Trim();
               }
               if (name.Length > 0)
               {
                   // Display is updated even for names in _varModifModified; only their Label is
                   // kept as the user set it.
                   LVarParameter var = this[name] as LVarParameter;
                   if (var != null)
                   {
                      if(!_varModifModified.Contains(name)) //If user modifiy a var label, it keep modification even when change lang
                        var.Label = label;
                      var.Display = display;
                   }
               }
           }
       }

        /// <summary>
        /// Only the three analog measure variables count; their accuracy and unit changes are
        /// passed on to dependent variables by the two methods below.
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
        /// Copies the new accuracy onto every dependent variable listed by GetSpecVarAffected,
        /// skipping names missing from _vars.
        /// </summary>
        public void OnSpecVarAccuracyChanged(LVarParameter var)
        {
            List<string> vars = GetSpecVarAffected(var);
            for (int i = 0; i < vars.Count; i++)
            {
                LVarParameter p = this[vars[i]] as LVarParameter;
                if (p != null)
                {
                    p.ChangeAccuracy(var.Accuracy);
                }
            }
        }

        /// <summary>
        /// Passes the measure's unit value to each dependent variable; a null Unit on the source
        /// variable would throw here.
        /// </summary>
        public void OnSpecVarUnitChanged(LVarParameter var)
        {
            List<string> vars = GetSpecVarAffected(var);
            for (int i = 0; i < vars.Count; i++)
            {
                LVarParameter p = this[vars[i]] as LVarParameter;
                if (p != null)
                    p.UnitValue = var.Unit.Value;
            }
        }

        /// <summary>
        /// Each analog measure maps to its eleven calibration points plus two level variables, 13
        /// names in all; any other name gives an empty list, so the callers do nothing.
        /// </summary>
        protected List<string> GetSpecVarAffected(LVarParameter var)
        {
            List<string> vars = new List<string>();
            switch (var.Name)
            {
                case "D1_AN_MEASURE1":
                    vars.AddRange(new List<string> { "D1_AN1_CALIB01", "D1_AN1_CALIB02", "D1_AN1_CALIB03", "D1_AN1_CALIB04", "D1_AN1_CALIB05", "D1_AN1_CALIB06", "D1_AN1_CALIB07", "D1_AN1_CALIB08", "D1_AN1_CALIB09", "D1_AN1_CALIB10", "D1_AN1_CALIB11", "D1_LV_MEAS1", "D1_LV2_MEAS1" });
                    break;
                case "D1_AN_MEASURE2":
                    vars.AddRange(new List<string> { "D1_AN2_CALIB01", "D1_AN2_CALIB02", "D1_AN2_CALIB03", "D1_AN2_CALIB04", "D1_AN2_CALIB05", "D1_AN2_CALIB06", "D1_AN2_CALIB07", "D1_AN2_CALIB08", "D1_AN2_CALIB09", "D1_AN2_CALIB10", "D1_AN2_CALIB11", "D1_LV_MEAS2", "D1_LV2_MEAS2" });
                    break;
                case "D1_AN_MEASURE3":
                    vars.AddRange(new List<string> { "D1_AN3_CALIB01", "D1_AN3_CALIB02", "D1_AN3_CALIB03", "D1_AN3_CALIB04", "D1_AN3_CALIB05", "D1_AN3_CALIB06", "D1_AN3_CALIB07", "D1_AN3_CALIB08", "D1_AN3_CALIB09", "D1_AN3_CALIB10", "D1_AN3_CALIB11", "D1_LV_MEAS3", "D1_LV2_MEAS3" });
                    break;
            }
            return vars;
        }

        /// <summary>
        /// Set an IO function to unused and change it's label
        /// </summary>
        /// <param name="DisableFunctDefine">IO function we want to disable</param>
        public void SetInputFunctionsToUnused(string DisableFunctDefine)
        {
            // Merges the digital and CANopen input tables; ToDictionary needs unique keys, which
            // holds because the two tables use different prefixes. Only input functions are
            // scanned, not analog or output ones.
            Dictionary<string, DefineDefaultLabel> dictAllDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>();

            dictAllDefinesDefaultLabels =
                DictDInFunctDefinesDefaultLabels.Concat(DictCANopenInFunctDefinesDefaultLabels)
                                              .ToDictionary(x => x.Key, x => x.Value);

            // The function number is the Num of the given variable, so DisableFunctDefine must
            // name a variable with a numeric Num, otherwise Convert.ToInt32 throws.
            LVarParameter v = this[DisableFunctDefine] as LVarParameter;
            int functDefineValue = Convert.ToInt32(v.Num);
            foreach (KeyValuePair<string, DefineDefaultLabel> element in dictAllDefinesDefaultLabels)
            {
                // Every input whose function number equals that Num is reset, not just the first.
                // If D1_DIJ2_FUNCTION holds 1234 and the variable's Num is "1234",
                // D1_DIJ2_FUNCTION becomes 0 and D1_INPUT2 gets back "Input 2".
                if (Convert.ToInt32(this[element.Key].Value) == functDefineValue)
                {
                    this[element.Key].Value = 0;
                    LVarParameter Label_aux = this[element.Value.Define] as LVarParameter;
                    Label_aux.Label = element.Value.DefaultLabel;
                }
            }
        }

        /// <summary>
        /// Check if a define correspond to an Input/Output function
        /// </summary>
        /// <param name="define"> Name of var</param>
        /// <param name="AddCustomFunction"> If true, check if the value var active is on the dictionary function associated : if not push the variable label in function </param>
        /// <param name="functionsList"> Dictionary with ioFunction associated with function type : [LogicInput,AnalogInput,Output] </param>
        /// <returns>
        /// True if the variable correspond to an IoFunctions
        /// </returns>
        public bool IsFunctionIOParameter(string define, bool AddCustomFunction, Dictionary<string, string> functionsList)
        {
            // Combines all five tables into one lookup; the key sets do not overlap, which
            // ToDictionary requires. The same merge is rebuilt on every call, as in
            // IsIOVarModifModifiedByUser and RestoreVarModif.
            Dictionary<string, DefineDefaultLabel> dictAllDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>();

            dictAllDefinesDefaultLabels =
                DictDInFunctDefinesDefaultLabels.Concat(DictCANopenInFunctDefinesDefaultLabels)
                                               .ToDictionary(x => x.Key, x => x.Value);
            dictAllDefinesDefaultLabels =
                dictAllDefinesDefaultLabels.Concat(DictAnalogInFunctDefinesDefaultLabels)
                                          .ToDictionary(x => x.Key, x => x.Value);
            dictAllDefinesDefaultLabels =
                dictAllDefinesDefaultLabels.Concat(DictDOutFunctDefinesDefaultLabels)
                                          .ToDictionary(x => x.Key, x => x.Value);
            dictAllDefinesDefaultLabels =
                dictAllDefinesDefaultLabels.Concat(DictCANopenOutFunctDefinesDefaultLabels)
                                          .ToDictionary(x => x.Key, x => x.Value);

            // Returns true as soon as define is a function key, otherwise false. With
            // AddCustomFunction, the check runs over all IO tables, not only over the matched
            // define.
            foreach (KeyValuePair<string, DefineDefaultLabel> element in dictAllDefinesDefaultLabels)
            {
                if (element.Key == define)
                {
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
        /// functionsList must contain the keys "LogicInput", "AnalogInput" and "Output", otherwise
        /// the lookups throw KeyNotFoundException; each value is the name of an option list in
        /// Constant.
        /// </summary>
        public void CheckIfIOFunctionsExist(Dictionary<string, string> functionsList)
        {
            List<int> LItemsValuesOptionInput = Constant.getItemsValuesOption(functionsList["LogicInput"]);
            List<int> LItemsValuesOptionAnalogInput = Constant.getItemsValuesOption(functionsList["AnalogInput"]);
            List<int> LItemsValuesOptionOutput = Constant.getItemsValuesOption(functionsList["Output"]);

            // Digital and CANopen inputs are checked against the same logic input option values,
            // and wired and CANopen outputs share the output list, so each table is matched with
            // its option list here.
            isFunctionsExistandAddCustomItem(LItemsValuesOptionInput, functionsList["LogicInput"], DictDInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(LItemsValuesOptionInput, functionsList["LogicInput"], DictCANopenInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(LItemsValuesOptionAnalogInput, functionsList["AnalogInput"], DictAnalogInFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(LItemsValuesOptionOutput, functionsList["Output"], DictDOutFunctDefinesDefaultLabels);
            isFunctionsExistandAddCustomItem(LItemsValuesOptionOutput, functionsList["Output"], DictCANopenOutFunctDefinesDefaultLabels);
        }

        /// <summary>
        /// For each IO function whose value is not among the option item values, either resets it
        /// to 0 or registers a custom option item. The custom item is labeled after the variable
        /// whose Num equals that value, and that label is also copied onto the IO's Define
        /// variable.
        /// </summary>
        private void isFunctionsExistandAddCustomItem(List<int> listItemsValuesOption, string listOptionName,Dictionary<string, DefineDefaultLabel> InputOutputData)
        {
            foreach (KeyValuePair<string, DefineDefaultLabel> element in InputOutputData)
            {
                LVarParameter varActive = new LVarParameter();
                varActive = this[element.Key] as LVarParameter;
                //Check if value in var active existe in option values list 
                if (!listItemsValuesOption.Contains(Convert.ToInt32(varActive.Value)))
                {
                    //Check if value exist in GetNumForLabelText on var list
                    LVarParameter varAssociate = new LVarParameter();
                    // The function value is looked up as a variable number: a D1_DIJ3_FUNCTION
                    // value of 2345 looks for a variable with Num "2345".
                    varAssociate = GetVarByNum(Convert.ToString(varActive.Value)) as LVarParameter;
                    // No such variable, or a value equal to Constant.GetMaxVarNum(), resets the
                    // function to 0. Any other value keeps its number and gets a custom option
                    // item.
                    if (varAssociate == null || Convert.ToInt32(varActive.Value) == Constant.GetMaxVarNum())
                    {
                        varActive.Value = 0;
                    }
                    //ADD custom item label
                    else
                    {
                        // The item is added only once per option list and value, so repeated
                        // checks do not duplicate entries.
                        if (!Constant.isExistItemOption(listOptionName, Convert.ToInt32(varActive.Value)))
                        {
                            Constant.AddCustomItemOption(listOptionName,varActive.Value,varAssociate.Label);
                        }
                        
                        // For fix bug with unbind set varActive.Value with it's succedent value
                        varActive.Value = varActive.Value;
 
                        // The IO's own label becomes the label of the variable its value points
                        // to. In the example above D1_INPUT3 would show the label of the variable
                        // numbered 2345.
                        LVarParameter DefineLabel = this[element.Value.Define] as LVarParameter;
                        DefineLabel.Label = varAssociate.Label;

                        //Only copy the label when IO is an analogIn function
                        switch (element.Key)
                        {
                            case "D1_FCT_MEAS1":
                                this["D1_INPUT10"].Label = varAssociate.Label;
                                break;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = varAssociate.Label;
                                break;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = varAssociate.Label;
                                break;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Walks the six option lists named in LOptionsIOFunctions; ChangeLang calls it last, after
        /// the variable labels are translated.
        /// </summary>
        public void ChangeCustomFunctionsLang()
        {
            foreach (string OptionName in LOptionsIOFunctions)
            {
                ChangeCustomOptionLang(OptionName);
            }
        }

        /// <summary>
        /// A null list means the option has no custom items. Each item's value is used as a
        /// variable number to fetch the current, translated label.
        /// </summary>
        private void ChangeCustomOptionLang(string OptionName)
        {
            List<LItem> LCustomOption = Constant.GetCustomItemOption(OptionName);
            if (LCustomOption == null)
            {return;}

            foreach (LItem itemOption in LCustomOption)
            {
                LVarParameter varCurrent = GetVarByNum(Convert.ToString(itemOption.Value)) as LVarParameter;
                
                // The first item with no matching variable ends the method, so later items of that
                // list keep their old labels.
                if(varCurrent == null)
                {return;}

                Constant.ChangeLangCustomItemOption(OptionName, itemOption.Value, varCurrent.Label);
            }

        }

        /// <summary>
        /// Returns a new list, so adding or removing entries does not affect _mods, though the
        /// LVarModif objects themselves are shared.
        /// </summary>
        public List<LVarModif> GetVarModif()
        {
                return new List<LVarModif>(_mods.Values);
        }

        /// <summary>
        /// Save all the variable user have changed
        /// Only usevar of _varModifModified : For restore IO label that have been changed by user when change language
        /// </summary>
        public void SaveVarModif()
        {
            // Rebuilt from scratch on each call. A candidate is added and then removed again
            // unless IsIOVarModifModifiedByUser says its label differs, so only labels judged
            // user-edited remain.
            _varModifModified.Clear();
            foreach (KeyValuePair<string, LVarModif> kvp in _mods)
            {
                // Same selection rule as RestoreVarModif: a Label flag of "Y" or a name starting
                // with "T", compared ordinally.
                if (kvp.Value.Label == "Y" || kvp.Key.StartsWith("T"))
                {
                    LVarParameter var = this[kvp.Key] as LVarParameter;
                    if (var != null)
                    {
                        _varModifModified.Add(kvp.Key);
                        // IsIOVarModifModifiedByUser returns true for names that are no IO Define,
                        // so such label variables are always kept; for IO Define variables it may
                        // also rewrite labels as a side effect.
                        if (!IsIOVarModifModifiedByUser(kvp.Key)) //If user have modified an IO label we dont remove it on _varModifModified
                        {                                         //It will be restore when the variable will be loaded
                            _varModifModified.Remove(kvp.Key);
                        }
                    }
                }
            }
            //Restore default label to Analog in missing : in case D1_AN_MEASURE was modified but it's not restore at this point. 
            if (!_varModifModified.Contains("D1_AN_MEASURE1"))
            {
                // D1_INPUT10 to D1_INPUT12 mirror the three analog measure labels, so they are
                // kept only while the matching D1_AN_MEASURE entry is kept. Removing a missing
                // name from the list does nothing.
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
        /// Check if a specific varModif have been modified by user : if define value by var modif associated is equals to varModif.Label
        /// </summary>
        /// <param name="varModifName">name of varModif (A part of them are associated to IO)</param>
        /// <returns></returns>
        private bool IsIOVarModifModifiedByUser(string varModifName)
        {
            // Decides whether an IO label differs from what its function would give. For each
            // table entry whose Define is this name, the label of the variable the function points
            // to is compared with the current label. Only a match returns false; anything else
            // ends in true.
            Dictionary<string, DefineDefaultLabel> dictAllDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>();

            dictAllDefinesDefaultLabels =
                DictDInFunctDefinesDefaultLabels.Concat(DictCANopenInFunctDefinesDefaultLabels)
                                               .ToDictionary(x => x.Key, x => x.Value);
            dictAllDefinesDefaultLabels =
                dictAllDefinesDefaultLabels.Concat(DictAnalogInFunctDefinesDefaultLabels)
                                          .ToDictionary(x => x.Key, x => x.Value);
            dictAllDefinesDefaultLabels =
                dictAllDefinesDefaultLabels.Concat(DictDOutFunctDefinesDefaultLabels)
                                          .ToDictionary(x => x.Key, x => x.Value);
            dictAllDefinesDefaultLabels =
                dictAllDefinesDefaultLabels.Concat(DictCANopenOutFunctDefinesDefaultLabels)
                                          .ToDictionary(x => x.Key, x => x.Value);
            foreach (KeyValuePair<string, DefineDefaultLabel> element in dictAllDefinesDefaultLabels)
            {
                // Only entries whose Define is this name are checked; for a name that is no
                // Define, the loop finds nothing and the method returns true.
                if (varModifName == element.Value.Define)
                {
                    LVarParameter VarAssociate = new LVarParameter();
                    // This lookup and its null check run before the 0 and 1 checks below, so those
                    // branches are reached only when some variable has a Num equal to that value.
                    VarAssociate = GetVarByNum(Convert.ToString(this[element.Key].Value)) as LVarParameter;
                    if (VarAssociate == null)
                    {
                        Trace.WriteLine(String.Format("ERROR: IsIOVarModifModifiedByUser={0}", element.Key));
                        continue;
                    }

                    // An unused function, value 0, is treated as user-modified. For analog
                    // functions the measure label is copied to its D1_INPUT1x mirror first, so
                    // both stay the same.
                    if (Convert.ToInt32(this[element.Key].Value) == 0)
                    {
                        switch (element.Key)
                        {
                            case "D1_FCT_MEAS1":
                                this["D1_INPUT10"].Label = this[element.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = this[element.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = this[element.Value.Define].Label;
                                break;
                        }
                        continue;
                    }

                    // Value 1 forces the fixed label "20mATrans" on the Define variable and its
                    // analog mirror, then counts as modified like value 0.
                    if (Convert.ToInt32(this[element.Key].Value) == 1)
                    {
                        this[element.Value.Define].Label = "20mATrans";
                        switch (element.Key)
                        {
                            case "D1_FCT_MEAS1":
                                this["D1_INPUT10"].Label = this[element.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS2":
                                this["D1_INPUT11"].Label = this[element.Value.Define].Label;
                                break;
                            case "D1_FCT_MEAS3":
                                this["D1_INPUT12"].Label = this[element.Value.Define].Label;
                                break;
                        }
                        continue;
                    }
                    // Analog functions need the associated label to equal both the measure label
                    // and its D1_INPUT1x mirror to count as unchanged. The continue statements
                    // skip the general check below.
                    switch (element.Key)
                    {
                        case "D1_FCT_MEAS1":
                            if (VarAssociate.Label == this[varModifName].Label && VarAssociate.Label == this["D1_INPUT10"].Label) 
                            {
                                return false;
                            }
                            continue;
                        case "D1_FCT_MEAS2":
                            if (VarAssociate.Label == this[varModifName].Label && VarAssociate.Label == this["D1_INPUT11"].Label)
                            {
                                return false;
                            }
                            continue;
                        case "D1_FCT_MEAS3":
                            if (VarAssociate.Label == this[varModifName].Label && VarAssociate.Label == this["D1_INPUT12"].Label)
                            {
                                return false;
                            }
                            continue;
                    }
                    // Any exception in the comparison, such as a missing variable, is ignored, and
                    // the loop moves on as if the labels differed.
                    try
                    {
                        if (VarAssociate.Label == this[varModifName].Label)
                        {
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// this method changes the  default label( only for ioFunction : Analog Input..) to the specified language
        /// </summary>
        /// <param name="DefaultLabel">Initial label</param>
        /// <returns>
        /// Returns default label with differents sintax if it is contains some of these words : Input,Output or Relay
        /// </returns>
        private string ChangeLangDefaultLabel(string DefaultLabel)
        {
            // Reads the language from a static field on LDeviceGensysCompact. Any language other
            // than fr, es or it returns the label unchanged.
            string Lang = LDeviceGensysCompact._lang.Lang;
            string LangDefaultLabel = null;

            // Only the first of Input, Output and Relay found in the label is replaced. In "fr",
            // "Input 3" becomes "Entree 3" and "Relay 2" becomes "Relais 2".
            switch (Lang)
            {
                case "fr":
                    if (DefaultLabel.Contains("Input"))
                    {
                        LangDefaultLabel = DefaultLabel.Replace("Input", "Entree");
                    }
                    else if (DefaultLabel.Contains("Output"))
                    {
                        LangDefaultLabel = DefaultLabel.Replace("Output", "Sortie");
                    }
                    else if (DefaultLabel.Contains("Relay"))
                    {
                        LangDefaultLabel = DefaultLabel.Replace("Relay", "Relais");
                    }
                    break;
                case "es":
                    if (DefaultLabel.Contains("Input"))
                    {
                        LangDefaultLabel = DefaultLabel.Replace("Input", "Entrada");
                    }
                    else if (DefaultLabel.Contains("Output "))
                    {
                        LangDefaultLabel = DefaultLabel.Replace("Output", "Salida");
                    }
                    else if (DefaultLabel.Contains("Relay"))
                    {
                        LangDefaultLabel = DefaultLabel.Replace("Relay", "Rele");
                    }
                    break;
                case "it":
                    if (DefaultLabel.Contains("Input"))
                    {
                        LangDefaultLabel = DefaultLabel.Replace("Input", "Ingresso");
                    }
                    else if (DefaultLabel.Contains("Output "))
                    {
                        LangDefaultLabel = DefaultLabel.Replace("Output", "Rele");
                    }
                    else if (DefaultLabel.Contains("Relay"))
                    {
                        LangDefaultLabel = DefaultLabel.Replace("Relay", "Rele"); 
                    }
                    break;
                default:
                    return DefaultLabel;
            }

            // A label with none of the three words leaves LangDefaultLabel null, and the original
            // text is returned.
            if (LangDefaultLabel != null)
            {
                return LangDefaultLabel;
            }
            return DefaultLabel;
        }

        /// <summary>
        /// Rstore variables labels that have been modified by user
        /// </summary>
        public void RestoreVarModif()
        {
            // Merges all five IO tables again, so an edited name can be matched with the function
            // key whose Define it is.
            Dictionary<string, DefineDefaultLabel> dictAllDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>();

            dictAllDefinesDefaultLabels =
                DictDInFunctDefinesDefaultLabels.Concat(DictCANopenInFunctDefinesDefaultLabels)
                                               .ToDictionary(x => x.Key, x => x.Value);
            dictAllDefinesDefaultLabels =
                dictAllDefinesDefaultLabels.Concat(DictAnalogInFunctDefinesDefaultLabels)
                                          .ToDictionary(x => x.Key, x => x.Value);
            dictAllDefinesDefaultLabels =
                dictAllDefinesDefaultLabels.Concat(DictDOutFunctDefinesDefaultLabels)
                                          .ToDictionary(x => x.Key, x => x.Value);
            dictAllDefinesDefaultLabels =
                dictAllDefinesDefaultLabels.Concat(DictCANopenOutFunctDefinesDefaultLabels)
                                          .ToDictionary(x => x.Key, x => x.Value);


            // changer les labels 'variables de type label' modifiés par user dans fichier xml aux nouvelles valeurs
            #region COMMENT
            foreach (KeyValuePair<string, LVarModif> kvp in _mods)
            {
                // Restores only the candidates that SaveVarModif did not keep; labels kept there
                // stay as the user set them.
                if (kvp.Value.Label == "Y" || kvp.Key.StartsWith("T"))
                {
                    if (!_varModifModified.Contains(kvp.Key))
                    {
                        LVarParameter var = this[kvp.Key] as LVarParameter;
                        if (var != null)
                        {
                            foreach (KeyValuePair<string, DefineDefaultLabel> element in dictAllDefinesDefaultLabels)
                            {
                                // Functions at 0 or 1 are skipped, so those labels stay as they
                                // are. For any other value the label is taken from the variable
                                // whose Num matches, and analog measures also update their
                                // D1_INPUT1x mirror.
                                if (var.Name == element.Value.Define && ((Convert.ToInt32(this[element.Key].Value)) != 0) &&
                                    ((Convert.ToInt32(this[element.Key].Value)) != 1))
                                {
                                    LVarParameter VarAssociate = new LVarParameter();
                                    VarAssociate = GetVarByNum(Convert.ToString(this[element.Key].Value)) as LVarParameter;
                                    if(VarAssociate != null)
                                    {
                                        var.Label = VarAssociate.Label;
                                        switch (element.Key)
                                        {
                                            case "D1_FCT_MEAS1":
                                                this["D1_INPUT10"].Label = VarAssociate.Label;
                                                break;
                                            case "D1_FCT_MEAS2":
                                                this["D1_INPUT11"].Label = VarAssociate.Label;
                                                break;
                                            case "D1_FCT_MEAS3":
                                                this["D1_INPUT12"].Label = VarAssociate.Label;
                                                break;
                                        }
                                    }
                                    
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Recomputes digital input and wired output labels only. An unused function gets the
        /// English default from the table, and any other value gets the label of the variable it
        /// points to.
        /// </summary>
        private void InitInputOutputsLabels()
        {
            //change input labels to the ones coming from the  default label constants .
            foreach (string element in DictDInFunctDefinesDefaultLabels.Keys)
            {
                // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767, and
                // a function name missing from _vars throws KeyNotFoundException, since the
                // dictionary is indexed directly.
                if (Convert.ToInt16(_vars[element].Value) == 0)
                {
                    _vars[DictDInFunctDefinesDefaultLabels[element].Define].Label = DictDInFunctDefinesDefaultLabels[element].DefaultLabel;
                }
                else
                {
                    // If no variable has the matching Num, the current label is left as it is
                    // rather than reset to the default.
                    LVarParameter v = this.GetVarByNum(_vars[element].Value.ToString()) as LVarParameter;
                    if (v != null)
                    {
                        _vars[DictDInFunctDefinesDefaultLabels[element].Define].Label = v.Label;
                    }
                }
            }

            //change output labels to the ones coming from the  default label constants .
            foreach (string element in DictDOutFunctDefinesDefaultLabels.Keys)
            {
                // Same rule for outputs and relays: 0 restores labels such as "Relay 1", any other
                // value copies the label of the variable it points to.
                if (Convert.ToInt16(_vars[element].Value) == 0)
                {
                    _vars[DictDOutFunctDefinesDefaultLabels[element].Define].Label = DictDOutFunctDefinesDefaultLabels[element].DefaultLabel;
                }
                else
                {
                    LVarParameter v = this.GetVarByNum(_vars[element].Value.ToString()) as LVarParameter;
                    if (v != null)
                    {
                        _vars[DictDOutFunctDefinesDefaultLabels[element].Define].Label = v.Label;
                    }
                }
            }
        }

        /// <summary>
        /// Enables the timing, level and priority parameters according to the load/unload mode.
        /// MAJNbGroup calls this after it may have forced the mode to 0.
        /// </summary>
        public void MAJLoadUnloadMode()
        {
            // The value goes through UInt16, so a negative or too large mode throws before any
            // case is chosen.
            switch (GetUInt16Value("D1_LOAD_UNLOAD_MODE"))
            {
                // Any mode other than 0 to 3 leaves the five parameters as they were.
                default:
                    break;
                case 0:
                    //mode disable : parameters must be disabled
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", false);
                    IsEnabledVarParameter("D1_LV_LOAD", false);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", false);
                    IsEnabledVarParameter("D1_LV_UNLOAD", false);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    break;
                // Modes 1 and 2 enable the four load/unload timing and level parameters but keep
                // the priority number disabled.
                case 1:
                case 2:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    break;
                // Only mode 3 also enables D1_PRIORITY_NUMBER.
                case 3:
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", true);
                    break;
            }
        }

        /// <summary>
        /// A group count of exactly 1 counts as single; any other value, including 0, counts as
        /// several groups and enables the parameters below.
        /// </summary>
        public void MAJNbGroup(bool MAJOnCurrentPageOnly)
        {
            bool IsMultiGroup = true;
            int nbGroup = GetUInt16Value("D1_NB_GROUP");

            // Example: D1_NB_GROUP 1 makes IsMultiGroup false, so D1_DEADBUS_MODE is forced to 1
            // and disabled; D1_NB_GROUP 3 enables it and keeps its value.
            if (nbGroup == 1)
            {
                IsMultiGroup = false;
            }
            else
            {
                IsMultiGroup = true;
            }

            //if group number is 1
            if (!IsMultiGroup)
            {
                //DeadBusMode value must be 1
                SetDoubleValue("D1_DEADBUS_MODE", 1);
            }
            // The value is forced before the parameter is disabled, so the disabled field always
            // holds 1 in the single-group case.
            IsEnabledVarParameter("D1_DEADBUS_MODE", IsMultiGroup);

            // With MAJOnCurrentPageOnly true, only the dead bus setting is handled and the rest of
            // the group-dependent state is left untouched.
            if (!MAJOnCurrentPageOnly)
            {
                if (!IsMultiGroup)
                {
                    //LoadUnload Mode value must be 0
                    SetDoubleValue("D1_LOAD_UNLOAD_MODE", 0);
                }
                // Forcing the mode to 0 before calling MAJLoadUnloadMode makes that call disable
                // the five mode-dependent parameters; in the reverse order they would follow the
                // old mode.
                IsEnabledVarParameter("D1_LOAD_UNLOAD_MODE", IsMultiGroup);

                MAJLoadUnloadMode();

                // These synchronisation, sharing and uneven-load parameters all follow the group
                // count with the same flag.
                IsEnabledVarParameter("D1_LOAD_RAMP", IsMultiGroup);
                IsEnabledVarParameter("D1_UNLOAD_RAMP", IsMultiGroup);
                IsEnabledVarParameter("D1_VOLTAGE_MATCH_WIN", IsMultiGroup);
                IsEnabledVarParameter("D1_FREQ_MATCH_WIN", IsMultiGroup);
                IsEnabledVarParameter("D1_PHASE_MATCH_WIN", IsMultiGroup);
                IsEnabledVarParameter("D1_TPS_ECHEC_SYNC", IsMultiGroup);
                IsEnabledVarParameter("D1_CT_NON_MAINS_PARALLEL", IsMultiGroup);
                IsEnabledVarParameter("D1_FREQ_P", IsMultiGroup);
                IsEnabledVarParameter("D1_FREQ_I", IsMultiGroup);
                IsEnabledVarParameter("D1_PHASE_P", IsMultiGroup);
                IsEnabledVarParameter("D1_PHASE_I", IsMultiGroup);
                IsEnabledVarParameter("D1_INT_KW_GOV_P", IsMultiGroup);
                IsEnabledVarParameter("D1_ILS_P", IsMultiGroup);
                IsEnabledVarParameter("D1_ILS_I", IsMultiGroup);
                IsEnabledVarParameter("D1_FCENTER_G", IsMultiGroup);
                IsEnabledVarParameter("D1_RAMP_KVAR_P", IsMultiGroup);
                IsEnabledVarParameter("D1_SHARE_Q_P", IsMultiGroup);
                IsEnabledVarParameter("D1_SHARE_Q_I", IsMultiGroup);
                IsEnabledVarParameter("D1_SPEED_DROOP_G", IsMultiGroup);
                IsEnabledVarParameter("D1_VOLT_DROOP_G", IsMultiGroup);

                IsEnabledVarParameter("D1_UNEVEN_KW_THRESHOLD", IsMultiGroup);
                IsEnabledVarParameter("D1_UNEVEN_KW_DELAY", IsMultiGroup);
                IsEnabledVarParameter("D1_UNEVEN_KW_CTRL", IsMultiGroup);
                IsEnabledVarParameter("D1_UNEVEN_KVAR_THRESHOLD", IsMultiGroup);
                IsEnabledVarParameter("D1_UNEVEN_KVAR_DELAY", IsMultiGroup);
                IsEnabledVarParameter("D1_UNEVEN_KVAR_CTRL", IsMultiGroup);

                // The same flag is passed for each listed item value, so these option items follow
                // the group count the same way the parameters above do.
                Constant.DisableItemOption("EngineProtect", "6", IsMultiGroup);
                Constant.DisableItemOption("EngineProtect", "7", IsMultiGroup);
                Constant.DisableItemOption("CTJ1939", "6", IsMultiGroup);
                Constant.DisableItemOption("CTJ1939", "7", IsMultiGroup);
                Constant.DisableItemOption("CTCAN1", "6", IsMultiGroup);
                Constant.DisableItemOption("CTCAN1", "7", IsMultiGroup);
                // Set all variables dependeng on bus closed to unused
                Constant.DisableItemOption("PRIMEInputFunctions", "4528", IsMultiGroup);
                Constant.DisableItemOption("PRIMEInputFunctions", "4529", IsMultiGroup);
                Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4528", IsMultiGroup);
                Constant.DisableItemOption("PRIMEAnalogInputFunctions", "4529", IsMultiGroup);
                // CANopen outputs
                Constant.DisableItemOption("PRIMEOutputFunctions", "4661", IsMultiGroup);
                Constant.DisableItemOption("PRIMEOutputFunctions", "4662", IsMultiGroup);
                // COMM Fault
                Constant.DisableItemOption("PRIMEOutputFunctions", "600", IsMultiGroup);
            }
        }
       
        /// <summary>
        /// D1_MAINS_PARALLEL_MODE 0 gives false; any other value gives true, both for the return
        /// parameter and for the option item below.
        /// </summary>
        public void MAJChangeOver()
        {
            bool SetEnabled = true;
            if (GetUInt16Value("D1_MAINS_PARALLEL_MODE") == 0)
            {
                SetEnabled = false;
            }
            IsEnabledVarParameter("D1_MAIN_RETURN_ACTIVATED", SetEnabled);

            // The item is handled in both the input and the analog input function lists with the
            // same flag.
            Constant.DisableItemOption("MAINSInputFunctions", "4555", SetEnabled);
            Constant.DisableItemOption("MAINSAnalogInputFunctions", "4555", SetEnabled);
        }

        /// <summary>
        /// Each flag is true when its configuration variable is not 0, and the PRIME and MAINS
        /// output lists get the same flag.
        /// </summary>
        public void MAJComFaultOutputList()
        {
            // CANopen
            LVarParameter lvar = this["D1_CANOPEN_CONFIG_TYPE"] as LVarParameter;
            // 4750 = Com fault value for PRIME and MAINS
            Constant.DisableItemOption("PRIMEOutputFunctions", "4750", !(Convert.ToInt32(lvar.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4750", !(Convert.ToInt32(lvar.Value) == 0));

            // J1939
            lvar = this["D1_J1939_ENGINE_MODEL"] as LVarParameter;
            // 650 = Com fault value
            Constant.DisableItemOption("PRIMEOutputFunctions", "650", !(Convert.ToInt32(lvar.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "650", !(Convert.ToInt32(lvar.Value) == 0));
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJEngineSpeedProtOutputList()
        {
            // Like the methods below, the flag is computed once per pair and passed to both the
            // PRIME and MAINS output lists. With D1_CT_OVERSPEED_ENGINE 0 and
            // D1_CT2_OVERSPEED_ENGINE 2 the flag is true.
            LVarParameter lvar = this["D1_CT_OVERSPEED_ENGINE"] as LVarParameter;
            LVarParameter lvar2 = this["D1_CT2_OVERSPEED_ENGINE"] as LVarParameter;
            // 4200 = Speed engin warning value		
            Constant.DisableItemOption("PRIMEOutputFunctions", "4200", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4200", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_CT_UNDERSPEED_ENGINE"] as LVarParameter;
            lvar2 = this["D1_CT2_UNDERSPEED_ENGINE"] as LVarParameter;
            // 4201 = Speed engin fault value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4201", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4201", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJEngineWaterOilProtOutputList()
        {
            // Water temperature and oil pressure pairs use the same either-nonzero rule; both
            // names of a pair must exist in _vars, otherwise the cast result is null and reading
            // Value throws.
            LVarParameter lvar = this["D1_CT_MAX_WATER_TEMP"] as LVarParameter;
            LVarParameter lvar2 = this["D1_CT2_MAX_WATER_TEMP"] as LVarParameter;
            // 4205 = Water temp engine warning value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4205", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4205", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_CT_MIN_OIL_PRESS"] as LVarParameter;
            lvar2 = this["D1_CT2_MIN_OIL_PRESS"] as LVarParameter;
            // 4204 = Oil press eng warning value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4204", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4204", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJEngineBatteryProtOutputList()
        {
            // Battery voltage high and low thresholds are handled as two separate pairs, each one
            // setting its own item value in both output lists.
            LVarParameter lvar = this["D1_CT_MAX_VBATT"] as LVarParameter;
            LVarParameter lvar2 = this["D1_CT2_MAX_VBATT"] as LVarParameter;
            // 4203 = Battery voltage high value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4203", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4203", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_CT_MIN_VBATT"] as LVarParameter;
            lvar2 = this["D1_CT2_MIN_VBATT"] as LVarParameter;
            // 4202 = Battery voltage low value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4202", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4202", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJEngineAnaInProtOutputList()
        {
            // One pair per analog measure; the three pairs follow the same rule and fill three
            // separate item values.
            LVarParameter lvar = this["D1_CT_MEAS1"] as LVarParameter;
            LVarParameter lvar2 = this["D1_CT2_MEAS1"] as LVarParameter;
            // 4206 = Measure 1 status
            // Value: Temporary
            // Label: EngProtMeas1
            Constant.DisableItemOption("PRIMEOutputFunctions", "4206", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4206", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            lvar = this["D1_CT_MEAS2"] as LVarParameter;
            lvar2 = this["D1_CT2_MEAS2"] as LVarParameter;
            // 4207 = Measure 2 status
            // Value: Temporary
            // Label: EngProtMeas2
            Constant.DisableItemOption("PRIMEOutputFunctions", "4207", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4207", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            lvar = this["D1_CT_MEAS3"] as LVarParameter;
            lvar2 = this["D1_CT2_MEAS3"] as LVarParameter;
            // 4208 = Measure 3 status
            // Value: Temporary
            // Label: EngProtMeas3
            Constant.DisableItemOption("PRIMEOutputFunctions", "4208", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4208", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJGeneratorFrequencyProtOutputList()
        {
            // Generator frequency pairs: over and under limits each set their own item in both
            // output lists.
            LVarParameter lvar = this["D1_GEN_CT_OVERSPEED"] as LVarParameter;
            LVarParameter lvar2 = this["D1_GEN_CT2_OVERSPEED"] as LVarParameter;
            // 4250 = Overfreq value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4250", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4250", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_GEN_CT_UNDERSPEED"] as LVarParameter;
            lvar2 = this["D1_GEN_CT2_UNDERSPEED"] as LVarParameter;
            // 4251 = Underfreq value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4251", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4251", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJGeneratorVoltageProtOutputList()
        {
            // Generator voltage pairs work the same way as the frequency ones, one item value per
            // direction.
            LVarParameter lvar = this["D1_GEN_CT_OVERVOLT"] as LVarParameter;
            LVarParameter lvar2 = this["D1_GEN_CT2_OVERVOLT"] as LVarParameter;
            // 4252 = Overvolt value	
            Constant.DisableItemOption("PRIMEOutputFunctions", "4252", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4252", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_GEN_CT_UNDERVOLT"] as LVarParameter;
            lvar2 = this["D1_GEN_CT2_UNDERVOLT"] as LVarParameter;
            // 4253 = Undervolt value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4253", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4253", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJGeneratorCurrentProtOutputList()
        {
            // Current and neutral current pairs, each deciding its own item value in both output
            // lists.
            LVarParameter lvar = this["D1_GEN_CT_MAX_I"] as LVarParameter;
            LVarParameter lvar2 = this["D1_GEN_CT2_MAX_I"] as LVarParameter;
            // 4260 = Overcurrent value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4260", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4260", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_GEN_CT_MAX_IN"] as LVarParameter;
            lvar2 = this["D1_GEN_CT2_MAX_IN"] as LVarParameter;
            // 4261 = Phase unbalance value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4261", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4261", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJGeneratorReversePowerProtOutputList()
        {
            // Reverse active and reactive power pairs, each setting one item value in both output
            // lists.
            LVarParameter lvar = this["D1_GEN_CT_REVKW"] as LVarParameter;
            LVarParameter lvar2 = this["D1_GEN_CT2_REVKW"] as LVarParameter;
            // 4256 = Inverse power warning value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4256", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4256", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_GEN_CT_REVKVAR"] as LVarParameter;
            lvar2 = this["D1_GEN_CT2_REVKVAR"] as LVarParameter;
            // 4259 = Inverse reac power warning value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4259", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4259", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJGeneratorKwProtOutputList()
        {
            // Maximum and minimum kW pairs; the flag is false only when both thresholds of that
            // pair read 0.
            LVarParameter lvar = this["D1_GEN_CT_MAX_KW"] as LVarParameter;
            LVarParameter lvar2 = this["D1_GEN_CT2_MAX_KW"] as LVarParameter;
            // 4255 = High power value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4255", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4255", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_GEN_CT_MIN_KW"] as LVarParameter;
            lvar2 = this["D1_GEN_CT2_MIN_KW"] as LVarParameter;
            // 4254 = Low power value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4254", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4254", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJGeneratorKvarProtOutputList()
        {
            // Maximum and minimum kvar pairs, handled the same way as the kW pairs above.
            LVarParameter lvar = this["D1_GEN_CT_MAX_KVAR"] as LVarParameter;
            LVarParameter lvar2 = this["D1_GEN_CT2_MAX_KVAR"] as LVarParameter;
            // 4258 = Leading reactif power value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4258", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4258", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_GEN_CT_MIN_KVAR"] as LVarParameter;
            lvar2 = this["D1_GEN_CT2_MIN_KVAR"] as LVarParameter;
            // 4257 = Lagging reac power value
            Constant.DisableItemOption("PRIMEOutputFunctions", "4257", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            Constant.DisableItemOption("MAINSOutputFunctions", "4257", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJEarthFaultProtOutputList() 
        {
            // Only the PRIME output list is set here; MAJEarthFaultProtMainsOutputList handles the
            // MAINS list with an extra condition.
            LVarParameter lvar = this["D1_GEN_CT_EARTH_FAULT"] as LVarParameter;
            LVarParameter lvar2 = this["D1_GEN_CT2_EARTH_FAULT"] as LVarParameter;
            // 4267 = Earth fault status value
            // Value: Temporary
            // Label: GenEarthFault
            Constant.DisableItemOption("PRIMEOutputFunctions", "4267", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both earth fault variables = 0 or the mains kW measure variable = 0
        /// </summary>
        public void MAJEarthFaultProtMainsOutputList() 
        {
            // The flag needs an earth fault control and a nonzero mains kW measure: for 0/3/1 it
            // is true, for 0/3/0 it is false.
            LVarParameter lvar = this["D1_GEN_CT_EARTH_FAULT"] as LVarParameter;
            LVarParameter lvar2 = this["D1_GEN_CT2_EARTH_FAULT"] as LVarParameter;
            LVarParameter lvar3 = this["D1_MAINS_KW_MEAS"] as LVarParameter;
            // 4267 = Earth fault status value
            // Value: Temporary
            // Label: GenEarthFault
            Constant.DisableItemOption("MAINSOutputFunctions", "4267", (Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0) &&
                                                                                Convert.ToInt32(lvar3.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if the 'GenShortCircuitCT' variable = 0
        /// </summary>
        public void MAJShortCircuitProtOutputList()
        {
            // A single control variable decides the flag: any nonzero value gives true.
            LVarParameter lvar = this["D1_GEN_CT_SHORT_CIRCUIT"] as LVarParameter;
            // 4262 = Short circuit detected
            // Value: Temporary
            // Label: GenShortCircuit
            Constant.DisableItemOption("PRIMEOutputFunctions", "4262", !(Convert.ToInt32(lvar.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "4262", !(Convert.ToInt32(lvar.Value) == 0));
        }

        /// <summary>
        /// Each control must be disabled if its variable = 0
        /// </summary>
        public void MAJUnevenLoadSharingProtOutputList()
        {
            // Both items are set in the PRIME output list only, each from its own control
            // variable.
            LVarParameter lvar = this["D1_UNEVEN_KW_CTRL"] as LVarParameter;
            //4263 = Uneven load sharing KW
            Constant.DisableItemOption("PRIMEOutputFunctions", "4263", !(Convert.ToInt32(lvar.Value) == 0));

            lvar = this["D1_UNEVEN_KVAR_CTRL"] as LVarParameter;
            //4264 = Uneven load sharing KVAR
            Constant.DisableItemOption("PRIMEOutputFunctions", "4264", !(Convert.ToInt32(lvar.Value) == 0));
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJLoadSheddingProtOutputList()
        {
            // Seven load shedding items in the PRIME list share one flag, true when either the
            // underfrequency or the maximum kW control is not 0.
            LVarParameter lvar = this["D1_CT_UNDERFREQ_MAR"] as LVarParameter;
            LVarParameter lvar2 = this["D1_CT_MAX_KW_MAR"] as LVarParameter;
            //4108 = Load down 1 command
            Constant.DisableItemOption("PRIMEOutputFunctions", "4108", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            // 4693 = Load down shed 1 command
            Constant.DisableItemOption("PRIMEOutputFunctions", "4693", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            // 4694 = Load down shed 2 command
            Constant.DisableItemOption("PRIMEOutputFunctions", "4694", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            // 4695 = Load down shed 3 command
            Constant.DisableItemOption("PRIMEOutputFunctions", "4695", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            // 4696 = Load up shed 1 command
            Constant.DisableItemOption("PRIMEOutputFunctions", "4696", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            // 4697 = Load up shed 2 command
            Constant.DisableItemOption("PRIMEOutputFunctions", "4697", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
            // 4698 = Load up shed 3 command
            Constant.DisableItemOption("PRIMEOutputFunctions", "4698", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJMainsFrequencyProtOutputList()
        {
            // Only the MAINS output list is affected by the bus frequency pairs, with the same
            // either-nonzero rule as the generator ones.
            LVarParameter lvar = this["D1_BUS_CT_OVERSPEED"] as LVarParameter;
            LVarParameter lvar2 = this["D1_BUS_CT2_OVERSPEED"] as LVarParameter;
            // 4300 = overfreq mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4300", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_BUS_CT_UNDERSPEED"] as LVarParameter;
            lvar2 = this["D1_BUS_CT2_UNDERSPEED"] as LVarParameter;
            // 4301 = underfreq	mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4301", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJMainsVoltageProtOutputList()
        {
            // Bus voltage pairs, MAINS list only, one item value per direction.
            LVarParameter lvar = this["D1_BUS_CT_OVERVOLT"] as LVarParameter;
            LVarParameter lvar2 = this["D1_BUS_CT2_OVERVOLT"] as LVarParameter;
            // 4302 = overvolt	mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4302", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_BUS_CT_UNDERVOLT"] as LVarParameter;
            lvar2 = this["D1_BUS_CT2_UNDERVOLT"] as LVarParameter;
            // 4303 = undervolt	mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4303", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJMainsReversePowerProtOutputList()
        {
            // Bus reverse power pairs, MAINS list only, one item value per pair.
            LVarParameter lvar = this["D1_BUS_CT_REVKW"] as LVarParameter;
            LVarParameter lvar2 = this["D1_BUS_CT2_REVKW"] as LVarParameter;
            // 4306 = inv power mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4306", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_BUS_CT_REVKVAR"] as LVarParameter;
            lvar2 = this["D1_BUS_CT2_REVKVAR"] as LVarParameter;
            // 4309 = inv reac power mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4309", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJMainsKwProtOutputList()
        {
            // Bus kW pairs, MAINS list only; false only when both thresholds of a pair are 0.
            LVarParameter lvar = this["D1_BUS_CT_MAX_KW"] as LVarParameter;
            LVarParameter lvar2 = this["D1_BUS_CT2_MAX_KW"] as LVarParameter;
            // 4305 = high power mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4305", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_BUS_CT_MIN_KW"] as LVarParameter;
            lvar2 = this["D1_BUS_CT2_MIN_KW"] as LVarParameter;
            // 4304 = low power mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4304", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// The control must be disabled if both variables = 0
        /// </summary>
        public void MAJMainsKvarProtOutputList()
        {
            // Bus kvar pairs, MAINS list only, handled like the kW pairs.
            LVarParameter lvar = this["D1_BUS_CT_MAX_KVAR"] as LVarParameter;
            LVarParameter lvar2 = this["D1_BUS_CT2_MAX_KVAR"] as LVarParameter;
            // 4308 = leading reac power mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4308", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);

            lvar = this["D1_BUS_CT_MIN_KVAR"] as LVarParameter;
            lvar2 = this["D1_BUS_CT2_MIN_KVAR"] as LVarParameter;
            // 4307 = lagging reac power mains
            Constant.DisableItemOption("MAINSOutputFunctions", "4307", Convert.ToInt32(lvar.Value) != 0 || Convert.ToInt32(lvar2.Value) != 0);
        }

        /// <summary>
        /// Each control must be disabled if its variable = 0
        /// </summary>
        public void MAJMainsVectorJumpProtOutputList()
        {
            // Vector jump and ROCOF each depend on one variable; a nonzero value gives true for
            // that item alone.
            LVarParameter lvar = this["D1_CT_SAUT_VECT"] as LVarParameter;
            //4310 = Vector jump mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4310", !(Convert.ToInt32(lvar.Value) == 0));

            lvar = this["D1_CT_DF_DT"] as LVarParameter;
            //4311 = ROCOF Mains value
            Constant.DisableItemOption("MAINSOutputFunctions", "4311", !(Convert.ToInt32(lvar.Value) == 0));
        }

        /// <summary>
        /// The control must be disabled if any of the two variables = 0
        /// </summary>
        public void MAJJ1939ProtOutputList()
        {
            // Unlike the other pairs, both values must be nonzero here: the flag is false as soon
            // as the engine model or that control is 0. The engine model stays in lvar for all the
            // checks below, while lvar2 moves to each control in turn.
            LVarParameter lvar = this["D1_J1939_ENGINE_MODEL"] as LVarParameter;
            LVarParameter lvar2 = this["D1_J1939_CT_ALARM_HIGH_TEMP"] as LVarParameter;
            //652 = EngAlarmCoolTemp value
            Constant.DisableItemOption("PRIMEOutputFunctions", "652", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "652", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));

            // For example, an engine model of 3 with this control at 0 gives false; with the
            // control at 1 it gives true.
            lvar2 = this["D1_J1939_CT_FAULT_HIGH_TEMP"] as LVarParameter;
            // 653 = eng fault cool temp value
            Constant.DisableItemOption("PRIMEOutputFunctions", "653", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "653", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));

            lvar2 = this["D1_J1939_CT_ALARM_LOW_OIL_PRESS"] as LVarParameter;
            // 654 = EngAlarmOilPress value
            Constant.DisableItemOption("PRIMEOutputFunctions", "654", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "654", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));

            lvar2 = this["D1_J1939_CT_FAULT_LOW_OIL_PRESS"] as LVarParameter;
            // 655 = eng fault oil press value
            Constant.DisableItemOption("PRIMEOutputFunctions", "655", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "655", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));

            lvar2 = this["D1_J1939_CT_ALARM_OVERSPEED"] as LVarParameter;
            // 656 = eng overspeed warning value
            Constant.DisableItemOption("PRIMEOutputFunctions", "656", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "656", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));

            lvar2 = this["D1_J1939_CT_FAULT_OVERSPEED"] as LVarParameter;
            // 657 = engspeed value
            Constant.DisableItemOption("PRIMEOutputFunctions", "657", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "657", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));

            lvar2 = this["D1_J1939_CT_PROTECT"] as LVarParameter;
            // 658 = EcmProtect value
            Constant.DisableItemOption("PRIMEOutputFunctions", "658", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "658", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));

            lvar2 = this["D1_J1939_CT_AMBER"] as LVarParameter;
            // 659 = EcmAmberWarning value
            Constant.DisableItemOption("PRIMEOutputFunctions", "659", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "659", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));

            lvar2 = this["D1_J1939_CT_RED"] as LVarParameter;
            // 660 = RedStop value
            Constant.DisableItemOption("PRIMEOutputFunctions", "660", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "660", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));

            lvar2 = this["D1_J1939_CT_MALFUNCTION"] as LVarParameter;
            // 661 = MalfunctionIndicator value
            Constant.DisableItemOption("PRIMEOutputFunctions", "661", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
            Constant.DisableItemOption("MAINSOutputFunctions", "661", !(Convert.ToInt32(lvar.Value) == 0 || Convert.ToInt32(lvar2.Value) == 0));
        }

        /// <summary>
        ///     change label within product specificities 
        ///     actually change labels for KW,KVAR WITH MAINS IN Active power regulation and Voltage and Reactive power regulation tabs
        /// </summary>
        /// <param name="lang">language</param>
        public void UpdateDisplayForProduct(string lang)
        {
            // Only the active power display update is applied for now, passing the language
            // through unchanged.
            UpdateDisplayActivePowerRegulation(lang);
        }

        /// <summary>
        /// change labels for KW,KVAR WITH MAINS IN Active power regulation and Voltage and Reactive power regulation tabs
        /// </summary>
        /// <param name="lang">language</param>
        public void UpdateDisplayActivePowerRegulation(string lang)
        {
            // The kvar display names are cut down to their last word. The _vars indexer throws
            // KeyNotFoundException for a missing name, so the null check only catches entries that
            // are not LVarParameter.
            string[] varKVarLabelList = new string[]{"D1_RAMP_KVAR_P", "D1_RAMP_KVAR_I", "D1_INT_KW_GOV_P", "D1_INT_KW_GOV_I"};
            string[] varKWLabelList = new string[]{"D1_BUS_KW", "D1_BUS_KVAR"};
            // Only en, fr, es and it have a replacement word; any other language makes the lookup
            // at the Replace call throw KeyNotFoundException.
            Dictionary<string, string> varLangModel = new Dictionary<string, string>{{ "en", "Mains" },{ "fr", "Réseau" },{ "es", "Red" },{ "it", "Rete" }};
            // change kvar titles
            foreach (string varKVarLabel in varKVarLabelList)
            {
                LVarParameter lvar = this._vars[varKVarLabel] as LVarParameter;
                if (lvar != null)
                {
                    string tmpDisplay = lvar.Display;
                    // LastIndexOf returns -1 when there is no space, so Substring(0) keeps the
                    // whole text. "Ramp kvar" gives "kvar", then "Kvar"; a display ending in a
                    // space leaves an empty string and First() throws.
                    int FinalUpperCaseChar = tmpDisplay.LastIndexOf(" ");
                    tmpDisplay = tmpDisplay.Substring((FinalUpperCaseChar) + 1);
                    // Only the first character is upper-cased; the rest of the word keeps its
                    // case.
                    lvar.Display = tmpDisplay.First().ToString().ToUpper() + tmpDisplay.Substring(1);
                }
            }

            // change KW and KVAR title 
            foreach (string varKWLabel in varKWLabelList)
            {
                // Replace is case-sensitive, so only "Bus" is changed: in "en", "Bus kW" becomes
                // "Mains kW", while "bus kW" stays as it is.
                LVarParameter lvar = this._vars[varKWLabel] as LVarParameter;
                if (lvar != null)
                {
                    string display = lvar.Display;
                    // replace bus with mains 
                    lvar.Display = display.Replace("Bus", varLangModel[lang]);
                }
            }
        }
    }
}
