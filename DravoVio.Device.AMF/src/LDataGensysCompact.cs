/*
 * Holds the device parameters for one product in a dictionary keyed by name, loaded from an XML
 * resource embedded in the assembly, along with a table of user-modifiable entries read from the
 * same resource. The constructor picks the resource name from the product type and then calls
 * FetchAll and InitEasyFlexLines. Later calls can reload the list for another product while
 * keeping current values, refresh units and limits from an older resource, or swap labels for
 * another language. One group of methods keeps each I/O channel's label in step with the function
 * chosen for that channel, using four fixed define-to-label tables, and writes custom items into
 * the shared Constant option lists. The MAJ methods read current values and then toggle which
 * parameters are enabled and which option items are offered, so they need the variables loaded
 * first and should run after the value they read has changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.IO;

using DravoVio.Comm;
using DravoVio.Util;

namespace DravoVio.Device.AMF
{
	/// <summary>
	/// Enumerating the object yields the LVariableIF values of the dictionary, in its enumeration
	/// order. The string indexer gives access to each value by name.
	/// </summary>
	public class LDataGensysCompact : LDataIF, IEnumerable<LVariableIF>
	{
        /// <summary>
        /// Number of EasyFlexLine objects that InitEasyFlexLines appends when the object is
        /// constructed.
        /// </summary>
        public const int EasyFlexNbLine = 50;
        public const int EasyFlexTimerMinVal = 0;
        public const int EasyFlexTimerMaxVal = 1000;
        public const int EasyFlexTimerAccuracy = 1;

		/// <summary>
		/// Not readonly because ChangeDataListToRightProduct replaces it with a new dictionary. An
		/// enumerator taken before that call keeps walking the old dictionary.
		/// </summary>
		private Dictionary<string, LVariableIF> _vars;
		/// <summary>
		/// Entries from the UserModify section of the resource, keyed by Name. SaveVarModif and
		/// RestoreVarModif read each entry's Label as a flag and only act on entries labelled "Y"
		/// or whose key starts with "T".
		/// </summary>
		private readonly Dictionary<string, LVarModif> _mods;
		/// <summary>
		/// Names whose labels count as set by the user. SaveVarModif rebuilds it, ChangeVarLang
		/// leaves the Label of these names untouched, and RestoreVarModif skips them.
		/// </summary>
		private readonly List<string> _varModifModified;
		/// <summary>
		/// Manifest resource name read by FetchAll, by ChangeDataListToRightProduct and by
		/// UpdateVersioning when it is given an empty version. It is only set when the product type
		/// is 5; for any other type it stays empty.
		/// </summary>
		private string SOURCE = "";
        
		/// <summary>
		/// Each LVarParameter built here gets this same instance. The option lists it holds are
		/// changed in place by the custom-item and MAJ methods, so every variable sees those
		/// changes.
		/// </summary>
		public LConstantGensysCompact Constant { 
			get; set; 
		}
		public LLoggingGensysCompact Logging { 
			get; set; 
		}
		/// <summary>
		/// Maps each digital input's function parameter to the parameter whose Label names that
		/// input, and to the label it falls back to when the function is cleared. Several methods
		/// merge this with the other four tables, so all five must keep disjoint keys or
		/// ToDictionary throws on the duplicate.
		/// </summary>
		private readonly Dictionary<string, DefineDefaultLabel> DictDInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
		{
				{"D1_DIJ1_FUNCTION",new DefineDefaultLabel {Define="D1_INPUT1",DefaultLabel="Input 1"}},
				{"D1_DIJ2_FUNCTION",new DefineDefaultLabel {Define="D1_INPUT2",DefaultLabel="Input 2"}},
				{"D1_DIJ3_FUNCTION",new DefineDefaultLabel {Define="D1_INPUT3",DefaultLabel="Input 3"}},
				{"D1_DIJ4_FUNCTION",new DefineDefaultLabel {Define="D1_INPUT4",DefaultLabel="Input 4"}},
				{"D1_DIJ5_FUNCTION",new DefineDefaultLabel {Define="D1_INPUT5",DefaultLabel="Input 5"}},
				{"D1_DIJ6_FUNCTION",new DefineDefaultLabel {Define="D1_INPUT6",DefaultLabel="Input 6"}},
				{"D1_DIJ7_FUNCTION",new DefineDefaultLabel {Define="D1_INPUT7",DefaultLabel="Input 7"}},
				{"D1_DIJ8_FUNCTION",new DefineDefaultLabel {Define="D1_INPUT8",DefaultLabel="Input 8"}},
				{"D1_DIJ9_FUNCTION",new DefineDefaultLabel {Define="D1_INPUT9",DefaultLabel="Input 9"}}
		};
		/// <summary>
		/// CANopen input channels, 32 entries. In CheckIfIOFunctionsExist they are checked against
		/// the same "LogicInput" option list as the wired digital inputs.
		/// </summary>
		private readonly Dictionary<string, DefineDefaultLabel> DictCANopenInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
		{
				{"D1_FCT_CANOPEN_INPUT01",new DefineDefaultLabel { Define="D1_CANOPEN_DI1",  DefaultLabel="CANopenInput01"}},
				{"D1_FCT_CANOPEN_INPUT02",new DefineDefaultLabel { Define="D1_CANOPEN_DI2",  DefaultLabel="CANopenInput02"}},
				{"D1_FCT_CANOPEN_INPUT03",new DefineDefaultLabel { Define="D1_CANOPEN_DI3",  DefaultLabel="CANopenInput03"}},
				{"D1_FCT_CANOPEN_INPUT04",new DefineDefaultLabel { Define="D1_CANOPEN_DI4",  DefaultLabel="CANopenInput04"}},
				{"D1_FCT_CANOPEN_INPUT05",new DefineDefaultLabel { Define="D1_CANOPEN_DI5",  DefaultLabel="CANopenInput05"}},
				{"D1_FCT_CANOPEN_INPUT06",new DefineDefaultLabel { Define="D1_CANOPEN_DI6",  DefaultLabel="CANopenInput06"}},
				{"D1_FCT_CANOPEN_INPUT07",new DefineDefaultLabel { Define="D1_CANOPEN_DI7",  DefaultLabel="CANopenInput07"}},
				{"D1_FCT_CANOPEN_INPUT08",new DefineDefaultLabel { Define="D1_CANOPEN_DI8",  DefaultLabel="CANopenInput08"}},
				{"D1_FCT_CANOPEN_INPUT09",new DefineDefaultLabel { Define="D1_CANOPEN_DI9",  DefaultLabel="CANopenInput09"}},
				{"D1_FCT_CANOPEN_INPUT10",new DefineDefaultLabel { Define="D1_CANOPEN_DI10", DefaultLabel="CANopenInput10"}},
				{"D1_FCT_CANOPEN_INPUT11",new DefineDefaultLabel { Define="D1_CANOPEN_DI11", DefaultLabel="CANopenInput11"}},
				{"D1_FCT_CANOPEN_INPUT12",new DefineDefaultLabel { Define="D1_CANOPEN_DI12", DefaultLabel="CANopenInput12"}},
				{"D1_FCT_CANOPEN_INPUT13",new DefineDefaultLabel { Define="D1_CANOPEN_DI13", DefaultLabel="CANopenInput13"}},
				{"D1_FCT_CANOPEN_INPUT14",new DefineDefaultLabel { Define="D1_CANOPEN_DI14", DefaultLabel="CANopenInput14"}},
				{"D1_FCT_CANOPEN_INPUT15",new DefineDefaultLabel { Define="D1_CANOPEN_DI15", DefaultLabel="CANopenInput15"}},
				{"D1_FCT_CANOPEN_INPUT16",new DefineDefaultLabel { Define="D1_CANOPEN_DI16", DefaultLabel="CANopenInput16"}},
				{"D1_FCT_CANOPEN_INPUT17",new DefineDefaultLabel { Define="D1_CANOPEN_DI17", DefaultLabel="CANopenInput17"}},
				{"D1_FCT_CANOPEN_INPUT18",new DefineDefaultLabel { Define="D1_CANOPEN_DI18", DefaultLabel="CANopenInput18"}},
				{"D1_FCT_CANOPEN_INPUT19",new DefineDefaultLabel { Define="D1_CANOPEN_DI19", DefaultLabel="CANopenInput19"}},
				{"D1_FCT_CANOPEN_INPUT20",new DefineDefaultLabel { Define="D1_CANOPEN_DI20", DefaultLabel="CANopenInput20"}},
				{"D1_FCT_CANOPEN_INPUT21",new DefineDefaultLabel { Define="D1_CANOPEN_DI21", DefaultLabel="CANopenInput21"}},
				{"D1_FCT_CANOPEN_INPUT22",new DefineDefaultLabel { Define="D1_CANOPEN_DI22", DefaultLabel="CANopenInput22"}},
				{"D1_FCT_CANOPEN_INPUT23",new DefineDefaultLabel { Define="D1_CANOPEN_DI23", DefaultLabel="CANopenInput23"}},
				{"D1_FCT_CANOPEN_INPUT24",new DefineDefaultLabel { Define="D1_CANOPEN_DI24", DefaultLabel="CANopenInput24"}},
				{"D1_FCT_CANOPEN_INPUT25",new DefineDefaultLabel { Define="D1_CANOPEN_DI25", DefaultLabel="CANopenInput25"}},
				{"D1_FCT_CANOPEN_INPUT26",new DefineDefaultLabel { Define="D1_CANOPEN_DI26", DefaultLabel="CANopenInput26"}},
				{"D1_FCT_CANOPEN_INPUT27",new DefineDefaultLabel { Define="D1_CANOPEN_DI27", DefaultLabel="CANopenInput27"}},
				{"D1_FCT_CANOPEN_INPUT28",new DefineDefaultLabel { Define="D1_CANOPEN_DI28", DefaultLabel="CANopenInput28"}},
				{"D1_FCT_CANOPEN_INPUT29",new DefineDefaultLabel { Define="D1_CANOPEN_DI29", DefaultLabel="CANopenInput29"}},
				{"D1_FCT_CANOPEN_INPUT30",new DefineDefaultLabel { Define="D1_CANOPEN_DI30", DefaultLabel="CANopenInput30"}},
				{"D1_FCT_CANOPEN_INPUT31",new DefineDefaultLabel { Define="D1_CANOPEN_DI31", DefaultLabel="CANopenInput31"}},
				{"D1_FCT_CANOPEN_INPUT32",new DefineDefaultLabel { Define="D1_CANOPEN_DI32", DefaultLabel="CANopenInput32"}}
		};
		/// <summary>
		/// The three analog channels. Their function keys also drive the mirror labels D1_INPUT10
		/// to D1_INPUT12 in the label-syncing methods.
		/// </summary>
		private readonly Dictionary<string, DefineDefaultLabel> DictAnalogInFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
		{
				{"D1_FCT_MEAS1",new DefineDefaultLabel { Define="D1_AN_MEASURE1", DefaultLabel="Analog 1"}},
				{"D1_FCT_MEAS2",new DefineDefaultLabel { Define="D1_AN_MEASURE2", DefaultLabel="Analog 2"}},
				{"D1_FCT_MEAS3",new DefineDefaultLabel { Define="D1_AN_MEASURE3", DefaultLabel="Analog 3"}}
		};
		/// <summary>
		/// Wired outputs and the two relays. They are checked against the "Output" option list
		/// together with the CANopen outputs.
		/// </summary>
		private readonly Dictionary<string, DefineDefaultLabel> DictDOutFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
		{
				{"D1_OUTPUT1_FUNCTION",new DefineDefaultLabel {Define="D1_OUTPUT1",DefaultLabel="Output 1"}},
				{"D1_OUTPUT2_FUNCTION",new DefineDefaultLabel {Define="D1_OUTPUT2",DefaultLabel="Output 2"}},
				{"D1_OUTPUT3_FUNCTION",new DefineDefaultLabel {Define="D1_OUTPUT3",DefaultLabel="Output 3"}},
				{"D1_OUTPUT4_FUNCTION",new DefineDefaultLabel {Define="D1_OUTPUT4",DefaultLabel="Output 4"}},
				{"D1_OUTPUT5_FUNCTION",new DefineDefaultLabel {Define="D1_OUTPUT5",DefaultLabel="Output 5"}},
				{"D1_OUTPUT6_FUNCTION",new DefineDefaultLabel {Define="D1_OUTPUT6",DefaultLabel="Output 6"}},
				{"D1_RELAY1_FUNCTION",new DefineDefaultLabel {Define="D1_RELAY1",DefaultLabel="Relay 1"}},
				{"D1_RELAY2_FUNCTION",new DefineDefaultLabel {Define="D1_RELAY2",DefaultLabel="Relay 2"}}
		};
		/// <summary>
		/// CANopen outputs, 32 entries. The Define names here follow a different pattern (D1_DOnn)
		/// from the other tables.
		/// </summary>
		private readonly Dictionary<string, DefineDefaultLabel> DictCANopenOutFunctDefinesDefaultLabels = new Dictionary<string, DefineDefaultLabel>
		{
				{"D1_FCT_CANOPEN_OUTPUT01",new DefineDefaultLabel { Define="D1_DO01",  DefaultLabel="CANopen Out 01"}},
				{"D1_FCT_CANOPEN_OUTPUT02",new DefineDefaultLabel { Define="D1_DO02",  DefaultLabel="CANopen Out 02"}},
				{"D1_FCT_CANOPEN_OUTPUT03",new DefineDefaultLabel { Define="D1_DO03",  DefaultLabel="CANopen Out 03"}},
				{"D1_FCT_CANOPEN_OUTPUT04",new DefineDefaultLabel { Define="D1_DO04",  DefaultLabel="CANopen Out 04"}},
				{"D1_FCT_CANOPEN_OUTPUT05",new DefineDefaultLabel { Define="D1_DO05",  DefaultLabel="CANopen Out 05"}},
				{"D1_FCT_CANOPEN_OUTPUT06",new DefineDefaultLabel { Define="D1_DO06",  DefaultLabel="CANopen Out 06"}},
				{"D1_FCT_CANOPEN_OUTPUT07",new DefineDefaultLabel { Define="D1_DO07",  DefaultLabel="CANopen Out 07"}},
				{"D1_FCT_CANOPEN_OUTPUT08",new DefineDefaultLabel { Define="D1_DO08",  DefaultLabel="CANopen Out 08"}},
				{"D1_FCT_CANOPEN_OUTPUT09",new DefineDefaultLabel { Define="D1_DO09",  DefaultLabel="CANopen Out 09"}},
				{"D1_FCT_CANOPEN_OUTPUT10",new DefineDefaultLabel { Define="D1_DO10", DefaultLabel="CANopen Out 10"}},
				{"D1_FCT_CANOPEN_OUTPUT11",new DefineDefaultLabel { Define="D1_DO11", DefaultLabel="CANopen Out 11"}},
				{"D1_FCT_CANOPEN_OUTPUT12",new DefineDefaultLabel { Define="D1_DO12", DefaultLabel="CANopen Out 12"}},
				{"D1_FCT_CANOPEN_OUTPUT13",new DefineDefaultLabel { Define="D1_DO13", DefaultLabel="CANopen Out 13"}},
				{"D1_FCT_CANOPEN_OUTPUT14",new DefineDefaultLabel { Define="D1_DO14", DefaultLabel="CANopen Out 14"}},
				{"D1_FCT_CANOPEN_OUTPUT15",new DefineDefaultLabel { Define="D1_DO15", DefaultLabel="CANopen Out 15"}},
				{"D1_FCT_CANOPEN_OUTPUT16",new DefineDefaultLabel { Define="D1_DO16", DefaultLabel="CANopen Out 16"}},
				{"D1_FCT_CANOPEN_OUTPUT17",new DefineDefaultLabel { Define="D1_DO17", DefaultLabel="CANopen Out 17"}},
				{"D1_FCT_CANOPEN_OUTPUT18",new DefineDefaultLabel { Define="D1_DO18", DefaultLabel="CANopen Out 18"}},
				{"D1_FCT_CANOPEN_OUTPUT19",new DefineDefaultLabel { Define="D1_DO19", DefaultLabel="CANopen Out 19"}},
				{"D1_FCT_CANOPEN_OUTPUT20",new DefineDefaultLabel { Define="D1_DO20", DefaultLabel="CANopen Out 20"}},
				{"D1_FCT_CANOPEN_OUTPUT21",new DefineDefaultLabel { Define="D1_DO21", DefaultLabel="CANopen Out 21"}},
				{"D1_FCT_CANOPEN_OUTPUT22",new DefineDefaultLabel { Define="D1_DO22", DefaultLabel="CANopen Out 22"}},
				{"D1_FCT_CANOPEN_OUTPUT23",new DefineDefaultLabel { Define="D1_DO23", DefaultLabel="CANopen Out 23"}},
				{"D1_FCT_CANOPEN_OUTPUT24",new DefineDefaultLabel { Define="D1_DO24", DefaultLabel="CANopen Out 24"}},
				{"D1_FCT_CANOPEN_OUTPUT25",new DefineDefaultLabel { Define="D1_DO25", DefaultLabel="CANopen Out 25"}},
				{"D1_FCT_CANOPEN_OUTPUT26",new DefineDefaultLabel { Define="D1_DO26", DefaultLabel="CANopen Out 26"}},
				{"D1_FCT_CANOPEN_OUTPUT27",new DefineDefaultLabel { Define="D1_DO27", DefaultLabel="CANopen Out 27"}},
				{"D1_FCT_CANOPEN_OUTPUT28",new DefineDefaultLabel { Define="D1_DO28", DefaultLabel="CANopen Out 28"}},
				{"D1_FCT_CANOPEN_OUTPUT29",new DefineDefaultLabel { Define="D1_DO29", DefaultLabel="CANopen Out 29"}},
				{"D1_FCT_CANOPEN_OUTPUT30",new DefineDefaultLabel { Define="D1_DO30", DefaultLabel="CANopen Out 30"}},
				{"D1_FCT_CANOPEN_OUTPUT31",new DefineDefaultLabel { Define="D1_DO31", DefaultLabel="CANopen Out 31"}},
				{"D1_FCT_CANOPEN_OUTPUT32",new DefineDefaultLabel { Define="D1_DO32", DefaultLabel="CANopen Out 32"}}
		};
		/// <summary>
		/// Option-list names whose custom items ChangeCustomFunctionsLang relabels after a language
		/// change. These are the same list names that the MAJ methods pass to DisableItemOption.
		/// </summary>
		private readonly List<string> LOptionsIOFunctions = new List<string>
		{
				"AMFInputFunctions",
				"AMFAnalogInputFunctions",
				"AMFOutputFunctions"
		};

		/// <summary>
		/// Set from the VersionName attribute while FetchAll runs. If the resource holds several
		/// Version elements, the last one wins.
		/// </summary>
		public string LastGensysVersion { get; set; }
		public string PathFile { get; set; }
		/// <summary>
		/// Product type given to the constructor or to ChangeDataListToRightProduct.
		/// UpdateVersioning and ChangeLang only build a file name when it is 5.
		/// </summary>
		private int NbProduct = -1;

        /// <summary>
        /// The public field and the property expose the same list. Assigning the property replaces
        /// the list that the constructor filled.
        /// </summary>
        public List<EasyFlexLine> _easyFlexLines = new List<EasyFlexLine>();
        public List<EasyFlexLine> EasyFlexLines { get => _easyFlexLines; set => _easyFlexLines = value; }

        /// <summary>
        /// The order matters. The collections and Constant must exist before FetchAll, because
        /// FetchAll adds into _vars and _mods and hands Constant to every variable. SOURCE must
        /// also be set before FetchAll reads the resource.
        /// </summary>
        public LDataGensysCompact(int productType)
		{
			_vars =     new Dictionary<string, LVariableIF>();
			_mods = new Dictionary<string, LVarModif>();
			Constant = new LConstantGensysCompact();
			Logging = new LLoggingGensysCompact();
			_varModifModified = new List<string>();

            NbProduct = productType;

            PathFile = null;

			if (productType == 5)
				SOURCE = "DravoVio.Device.AMF.GensysCompact_Variable_en_AMF.xml";
            
            // FetchAll uses Add, so calling it again on the same instance would throw on the first
            // name that is already present.
            FetchAll(productType);
            InitEasyFlexLines();
        }

        /// <summary>
        /// Rebuilds the variable list from the resource, then copies the Value of every name found
        /// in both the old and new lists. Names only in the old list are dropped, and names only in
        /// the new list keep their XML default. For example, old X=12 with a new XML holding X
        /// (default 0) and Y gives X=12 and Y at its default. Labels, units and limits come from
        /// the new XML.
        /// </summary>
        public void ChangeDataListToRightProduct(int productType)
        {
            NbProduct = productType;

            if (productType == 5)
                SOURCE = "DravoVio.Device.AMF.GensysCompact_Variable_en_AMF.xml";

            XmlDocument doc = new XmlDocument();
			Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
			Stream stream = assem.GetManifestResourceStream(SOURCE);

			// A load failure is only traced. The XPath query below then works on an empty
			// document, so no Var nodes are found.
			try
			{
				doc.Load(stream);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("error:" + e.Message);
			}

			stream.Close();

			XmlNodeList nodeList = doc.SelectNodes("/DravoVioDevice/Variable/Var");
			Dictionary <string, LVariableIF> varsChanged = new Dictionary<string, LVariableIF>();
			foreach (XmlElement node in nodeList)
			{
				// Value is set from the attribute before Bind reads the rest of the node.
				// Duplicate names in the XML make Add throw ArgumentException.
				LVarParameter var = new LVarParameter();
				var.Constant = Constant;
				var.Value = node.GetAttribute("Value");
				var.Bind(node);
				varsChanged.Add(var.Name, var);
			}

			// The loop writes into varsChanged while walking it, but it only changes the Value of
			// existing entries, not the set of keys.
			foreach(KeyValuePair<string, LVariableIF> ch in varsChanged)
			{
				if(_vars.ContainsKey(ch.Key))
				{
					varsChanged[ch.Key].Value = _vars[ch.Key].Value;
				}
			}
			// The swap happens only after all values have been carried over, so _vars is never
			// seen half-filled.
			_vars = varsChanged;
        }

		/// <summary>
		/// The getter returns null for an unknown name instead of throwing. The typed getters and
		/// most MAJ methods dereference the result at once, so a missing name shows up there as a
		/// NullReferenceException. The setter adds the name or replaces its entry.
		/// </summary>
		public LVariableIF this[string name]
		{
			get 
			{ 
				LVariableIF var; 
				_vars.TryGetValue (name, out var);
				return var;
			}
			set 
			{ 
				_vars[name] = value; 
			}
		}

		/// <summary>
		/// Linear scan that compares each variable's Num string with num and returns the first
		/// match in dictionary order, or null. Function parameters store a Num as their value, so
		/// this is how a function value is turned into the variable whose Label names that
		/// function.
		/// </summary>
		public LVariableIF GetVarByNum(string num)
		{
			foreach (KeyValuePair<string, LVariableIF> kvp in _vars)
			{
				LVarParameter var = kvp.Value as LVarParameter;
				// An entry that is not an LVarParameter makes var null. The dereference then
				// throws, and the catch ends the whole search with null.
				try
				{
					if (var.Num == num)
						return kvp.Value;
				}
				catch
				{
					return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Value may be a string from the XML attribute or a number set later. Convert handles
		/// both, and strings are parsed with the current culture.
		/// </summary>
		public int GetIntValue(string name)
		{
			return Convert.ToInt32(this[name].Value);
		}
		/// <summary>
		/// Goes through UInt16 even though it returns int, so values below 0 or above 65535 throw
		/// OverflowException. For example, "70000" throws. A double value is rounded, so 1.0 stored
		/// by SetDoubleValue reads back as 1.
		/// </summary>
		public int GetUInt16Value(string name)
		{
			return Convert.ToUInt16(this[name].Value);
		}

		/// <summary>
		/// String values are parsed with the current culture, so the decimal separator expected
		/// depends on the machine's settings.
		/// </summary>
		public double GetDoubleValue(string name)
		{
			return Convert.ToDouble(this[name].Value);
		}

		/// <summary>
		/// Sets the double Value of LVariableIF element with the name parameter
		/// before invoke this method we must ensure that corresponding Value is double
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public void SetDoubleValue(string name, double value)
		{
			this[name].Value = value;
		}

		/// <summary>
		/// Throws NullReferenceException if the name is unknown or the entry is not an
		/// LVarParameter. Every MAJ method relies on this, so each name they pass must exist in the
		/// loaded resource.
		/// </summary>
		public void IsEnabledVarParameter(string name,bool IsEnabled)
		{
			LVarParameter var = (this[name]) as LVarParameter;
			var.IsEnabled = IsEnabled;
		}

		#region Manage current frame
		/// <summary>
		/// An iterator over the live dictionary. Adding or removing names while a caller enumerates
		/// makes MoveNext throw.
		/// </summary>
		public IEnumerator<LVariableIF> GetEnumerator()
		{
			foreach(KeyValuePair<string,LVariableIF> kvp in _vars)
			{
				yield return kvp.Value;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

	    /// <summary>
	    /// Fills an empty object from the resource named by SOURCE: the last known version name,
	    /// every Var as an LVarParameter, and the UserModify entries. The variable name is the
	    /// dictionary key, so names must be unique within each section.
	    /// </summary>
	    public void FetchAll(int productType)
	    {
	        XmlDocument doc = new XmlDocument();
		    Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
		    Stream stream = assem.GetManifestResourceStream(SOURCE);

		    try
		    {
		        doc.Load(stream);
		    }
		    catch (Exception e)
		    {
		        System.Diagnostics.Trace.WriteLine("error:" + e.Message);
		    }

		    stream.Close();

		    // Keeps overwriting the value, so only the last Version element's name is kept.
		    XmlNodeList nodeList1 = doc.SelectNodes("/DravoVioDevice/CurrentGensysVersion/Version");
		    foreach (XmlElement node in nodeList1)
		    {
		        LastGensysVersion = node.GetAttribute("VersionName");
		    }

		    XmlNodeList nodeList = doc.SelectNodes("/DravoVioDevice/Variable/Var");
		    foreach (XmlElement node in nodeList)
		    {
		        LVarParameter var = new LVarParameter();
		        var.Constant = Constant;
		        var.Value = node.GetAttribute("Value");
		        var.Bind(node);
		        _vars.Add(var.Name, var);
		    }

		    // Only Name, Label and Unit are read for user-modifiable entries. The Label attribute
		    // is read later as a flag, not as display text.
		    nodeList = doc.SelectNodes("/DravoVioDevice/UserModify/Var");
		    foreach (XmlElement node in nodeList)
		    {
		        LVarModif var = new LVarModif();
		        var.Name = node.GetAttribute("Name");
		        var.Label = node.GetAttribute("Label");
		        var.Unit = node.GetAttribute("Unit");
		        _mods.Add(var.Name, var);
		    }
        }

	    /// <summary>
	    /// Reloads Accuracy, Unit and MinMax from a resource and marks as not sent and disabled
	    /// every current variable the resource does not list. An empty argument means the current
	    /// resource. Otherwise the name is built under PreviousVariableVersion; for example, "_A"
	    /// with product 5 gives "...PreviousVariableVersion.GensysCompact_Variable_en_AMF_A.xml".
	    /// Values are never touched.
	    /// </summary>
	    public void UpdateVersioning(string PreviousVersionToUpdate)
	    {
	        
            //we have to update constants: Unit,minMax and Accuracy
            XmlDocument doc = new XmlDocument();
            Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
            Stream stream = null;

            if (PreviousVersionToUpdate == "")
            {
                 stream = assem.GetManifestResourceStream(SOURCE);

            }else
            {
                string PreviousFilepath = "";
                if (NbProduct == 5)
                {
                    PreviousFilepath = "GensysCompact_Variable_en_AMF" + PreviousVersionToUpdate + ".xml";
                }

                 stream = assem.GetManifestResourceStream("DravoVio.Device.AMF.PreviousVariableVersion."+ PreviousFilepath);

            }

            try
            {
                doc.Load(stream);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("error:" + e.Message);
            }

            // The resource lookup returns null when no resource has that name, hence the
            // null-conditional close.
            stream?.Close();

            List<string> VarNames = new List<string>();//it will contain all the names of variables which will be in the new version of HMI. It would be useful just afterwards.


		    XmlNodeList nodeList = doc.SelectNodes("/DravoVioDevice/Variable/Var");
		    LVarParameter var;
		    foreach (XmlElement node in nodeList)
		    {
		        // For names that are not in _vars, this new object is never stored. The name is
		        // still recorded in VarNames.
		        var = new LVarParameter();
                string varname = node.GetAttribute("Name");
		        var.Name = varname;

                VarNames.Add(varname);
                 if (_vars.ContainsKey(varname))
                {
                     
                    var = _vars[varname] as LVarParameter;
                     //We update all the variables that are not related to Input or Output variables Constants, those which contains test about writing strings 
                    
                    if (!_mods.ContainsKey(varname) || (!varname.StartsWith("T", StringComparison.Ordinal) && !varname.StartsWith("O", StringComparison.Ordinal)))
                        
                    {
                        string tmp;
                        //Accuracy
                        tmp = node.GetAttribute("Accuracy");
                        // An empty attribute or a null Constant keeps the current value.
                        if (tmp.Length > 0 && Constant != null)
                            var.Accuracy = Constant.GetAccuracy(tmp);
                         //Unit
                        tmp = node.GetAttribute("Unit");
                        if (tmp.Length > 0 && Constant != null)
                            var.Unit = Constant.GetUnit(tmp);
                        //MinMax
                        tmp = node.GetAttribute("MinMax");
                        // Accuracy is refreshed above before MinMax. This matters because the
                        // scaling below divides by a power of ten taken from the new
                        // Accuracy.Place.
                        if (tmp.Length > 0 && Constant != null)
                        {
                            var.MinMax = Constant.GetMinMax(tmp);
                            if (var.MinMax == null)
                                var.MinMax = new LMinMax();
                            else
                            {
                                    // The raw limits are integers scaled by 10^Place. For example,
                                    // Place 1 with Min 0 and Max 1000 gives Min 0.0 and Max 100.0.
                                    // Place 0 divides by 1.
                                    int Diviser = (int)Math.Pow(10, var.Accuracy.Place);
                                    var.Min = (double)var.MinMax.Min / Diviser;
                                    var.Max = (double)var.MinMax.Max / Diviser;
                                
                            }
                        }
                    }
                    // Stores the same reference back, since the constants were changed on the
                    // object already in _vars.
                    _vars[varname] = var;

                }
            }
            //END update constants

            ResetAllDoNotSend();

            // ResetAllDoNotSend runs first, so a variable flagged by an earlier update is cleared
            // again if the new resource lists it. Keys are copied to a list before the loop.
            // VarNames.Exists is a linear search for each key.
            List<string> KeysInVars = new List<string>(_vars.Keys);
            LVarParameter oldVar;
            foreach (var key in KeysInVars)
            {
                if (!VarNames.Exists(element => element.Equals(key)))
                {
                    oldVar = new LVarParameter();
                    oldVar = _vars[key] as LVarParameter;
                    oldVar.DoNotSend = true;
                    oldVar.IsEnabled = false;
                }
            }
	    }


	    /// <summary>
	    /// Clears DoNotSend and sets IsEnabled on every variable. It assumes every entry is an
	    /// LVarParameter, since a failed cast would leave oldVar null.
	    /// </summary>
	    private void ResetAllDoNotSend()
	    {
         List<string> KeysInVars = new List<string>(_vars.Keys);
         LVarParameter oldVar;
         foreach (var key in KeysInVars)
         {
             oldVar = new LVarParameter();

             oldVar = _vars[key] as LVarParameter;
             oldVar.DoNotSend = false;
             oldVar.IsEnabled = true;
             
         }
	    }

		/// <summary>
		/// Builds a file name from the language for product 5; for example, "fr" gives
		/// "GensysCompact_Variable_fr_AMF.xml". A file with that name in the application base
		/// directory takes priority over the embedded resource. If neither exists, the document
		/// stays empty and no variable changes. Variable labels are updated before the custom
		/// option items, because ChangeCustomFunctionsLang copies the freshly translated variable
		/// labels.
		/// </summary>
		public void ChangeLang(string lang)
		{
			string FilePath = "";
			if (NbProduct == 5)
			{
				FilePath = "GensysCompact_Variable_" + lang + "_AMF.xml";
			}
            
			XmlDocument doc = new XmlDocument();

			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FilePath);
			if (File.Exists(path))
			{
				TextReader reade = new StreamReader(path);
				doc.Load (reade); 
				reade.Close();
			}
			else
			{
				Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
				Stream stream = assem.GetManifestResourceStream("DravoVio.Device.AMF." + FilePath);

				if (stream != null)
				{
					doc.Load (stream); 
					stream.Close();
				}
			}

			ChangeVarLang(doc);
			Constant.ChangeLang(lang);
			ChangeCustomFunctionsLang();
		}

		/// <summary>
		/// Applies Label and Display from each Var node to the variable of the same name. Unknown
		/// or empty names are ignored. An empty Display attribute falls back to the trimmed Label.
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
				if (node.GetAttribute("Display").Length > 0)
					display = node.GetAttribute("Display");
				else
					display = label.Trim();

				if (name.Length > 0)
				{
					LVarParameter var = this[name] as LVarParameter;
					if (var != null)
					{
						// Labels listed as set by the user are kept, but Display is still
						// replaced.
						if(!_varModifModified.Contains(name))
							var.Label = label;
						var.Display = display;
					}
				}
			}
		}

		/// <summary>
		/// True only for the three analog measure parameters. These are the ones whose accuracy and
		/// unit are passed on to dependent parameters by the two handlers below.
		/// </summary>
		public static bool IsSpecVar (LVariableIF var)
		{
		  if(var.Name == "D1_AN_MEASURE1")
		      return true;
		  else if(var.Name == "D1_AN_MEASURE2")
		    return true;
		  else if(var.Name == "D1_AN_MEASURE3")
		    return true;
		  else
		      return false;
		}

		/// <summary>
		/// Copies the measure's accuracy to each of its dependent parameters. Missing names are
		/// skipped. For a name that is not one of the three measures, the list is empty and nothing
		/// happens.
		/// </summary>
		public void OnSpecVarAccuracyChanged(LVarParameter var)
		{
			List<string> AffectedList = GetSpecVarAffected(var);
			for (int i = 0; i < AffectedList.Count; i++)
			{
				LVarParameter PointVar = this[AffectedList[i]] as LVarParameter;
				if (PointVar != null)
					PointVar.ChangeAccuracy(var.Accuracy);
			}

		}
		/// <summary>
		/// Same fan-out for the unit value. var.Unit must be non-null for any measure that has
		/// dependents.
		/// </summary>
		public void OnSpecVarUnitChanged(LVarParameter var)
		{
			List<string> AffectedList = GetSpecVarAffected(var);
			for (int i = 0; i < AffectedList.Count; i++)
			{
				LVarParameter PointVar = this[AffectedList[i]] as LVarParameter;
				if (PointVar != null)
					PointVar.UnitValue = var.Unit.Value;
			}

		}
		/// <summary>
		/// Each analog measure has 15 dependents: 11 calibration points, two level-measure
		/// parameters, and the low and high thresholds of that channel. A new list is returned on
		/// every call.
		/// </summary>
		protected List<string> GetSpecVarAffected(LVarParameter var)
		{
			List<string> ReturnList = new List<string>();
		    switch(var.Name)
		    {
                case "D1_AN_MEASURE1":
					//we have to add all analog input threshold which use this prefix as unit or which user can cumstomize by editing
					ReturnList.AddRange(new List<string> { "D1_AN1_CALIB01", "D1_AN1_CALIB02", "D1_AN1_CALIB03", "D1_AN1_CALIB04", "D1_AN1_CALIB05",
						"D1_AN1_CALIB06", "D1_AN1_CALIB07", "D1_AN1_CALIB08", "D1_AN1_CALIB09", "D1_AN1_CALIB10", "D1_AN1_CALIB11", "D1_LV_MEAS1",
						"D1_LV2_MEAS1","D1_ANALOG1_LO_LVL", "D1_ANALOG1_HI_LVL"});
		            break;
                case "D1_AN_MEASURE2":
					//we have to add all analog input threshold which use this prefix as unit or which user can cumstomize by editing
					ReturnList.AddRange(new List<string> { "D1_AN2_CALIB01", "D1_AN2_CALIB02", "D1_AN2_CALIB03", "D1_AN2_CALIB04", "D1_AN2_CALIB05",
						"D1_AN2_CALIB06", "D1_AN2_CALIB07", "D1_AN2_CALIB08", "D1_AN2_CALIB09", "D1_AN2_CALIB10", "D1_AN2_CALIB11", "D1_LV_MEAS2",
						"D1_LV2_MEAS2","D1_ANALOG2_LO_LVL", "D1_ANALOG2_HI_LVL"});
		            break;
                case "D1_AN_MEASURE3":
					//we have to add all analog input threshold which use this prefix as unit or which user can cumstomize by editing
					ReturnList.AddRange(new List<string> { "D1_AN3_CALIB01", "D1_AN3_CALIB02", "D1_AN3_CALIB03", "D1_AN3_CALIB04", "D1_AN3_CALIB05",
						"D1_AN3_CALIB06", "D1_AN3_CALIB07", "D1_AN3_CALIB08", "D1_AN3_CALIB09", "D1_AN3_CALIB10", "D1_AN3_CALIB11", "D1_LV_MEAS3",
						"D1_LV2_MEAS3","D1_ANALOG3_LO_LVL", "D1_ANALOG3_HI_LVL"});
		            break;
		        default:
		            break;
		    }
		    return ReturnList;
		}

		/// <summary>
		/// Looks up the Num of the given function parameter. Then every digital or CANopen input
		/// function set to that number is reset to 0, and that channel's label goes back to its
		/// default. For example, with Num "37", D1_DIJ4_FUNCTION=37 becomes 0 and D1_INPUT4 is
		/// relabelled "Input 4".
		/// </summary>
		public void SetInputFunctionsToUnused(string DisableFunctDefine)
		{
			Dictionary<string, DefineDefaultLabel> CustomItemDictionary = new Dictionary<string, DefineDefaultLabel>();
			CustomItemDictionary = DictDInFunctDefinesDefaultLabels
					.Concat(DictCANopenInFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			LVarParameter DisableFunctVar = this[DisableFunctDefine] as LVarParameter;
			// A Num that is not an integer string throws FormatException here, before any channel
			// changes.
			int DisableFunctDefineInt = Convert.ToInt32(DisableFunctVar.Num);

			foreach (KeyValuePair<string, DefineDefaultLabel> item in CustomItemDictionary)
			{
				if(Convert.ToInt32(this[item.Key].Value) == DisableFunctDefineInt)
				{
					this[item.Key].Value = 0;
					LVarParameter LabelVar = this[item.Value.Define] as LVarParameter;
					LabelVar.Label = item.Value.DefaultLabel;
				}
			}
		}

		/// <summary>
		/// Rebuilds the merged five-table dictionary on each call and reports whether define is one
		/// of its function keys. When a match is found and AddCustomFunction is set, every
		/// channel's function is first checked against the option lists.
		/// </summary>
		public bool IsFunctionIOParameter(string define, bool AddCustomFunction, Dictionary<string, string> functionsList)
		{
		  Dictionary<string, DefineDefaultLabel> CustomItemDictionary = new Dictionary<string, DefineDefaultLabel>();

			CustomItemDictionary = DictDInFunctDefinesDefaultLabels
					.Concat(DictCANopenInFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			CustomItemDictionary = CustomItemDictionary
					.Concat(DictAnalogInFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			CustomItemDictionary = CustomItemDictionary
					.Concat(DictDOutFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			CustomItemDictionary = CustomItemDictionary
					.Concat(DictCANopenOutFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

		  foreach(var item in CustomItemDictionary)
		  {
		      if (item.Key == define)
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
		/// functionsList must map the keys "LogicInput", "AnalogInput" and "Output" to option-list
		/// names, or the indexer throws KeyNotFoundException. Inputs share one list, and the wired
		/// outputs and relays share one with the CANopen outputs.
		/// </summary>
		public void CheckIfIOFunctionsExist(Dictionary<string, string> functionsList)
		{
			List<int> resultDIFunct = Constant.getItemsValuesOption(functionsList["LogicInput"]);
			List<int> resultAFunct = Constant.getItemsValuesOption(functionsList["AnalogInput"]);
			List<int> resultOFunct = Constant.getItemsValuesOption(functionsList["Output"]);

			isFunctionsExistandAddCustomItem(resultDIFunct, functionsList["LogicInput"], DictDInFunctDefinesDefaultLabels);
			isFunctionsExistandAddCustomItem(resultDIFunct, functionsList["LogicInput"], DictCANopenInFunctDefinesDefaultLabels);
			isFunctionsExistandAddCustomItem(resultAFunct, functionsList["AnalogInput"], DictAnalogInFunctDefinesDefaultLabels);
			isFunctionsExistandAddCustomItem(resultOFunct, functionsList["Output"], DictDOutFunctDefinesDefaultLabels);
			isFunctionsExistandAddCustomItem(resultOFunct, functionsList["Output"], DictCANopenOutFunctDefinesDefaultLabels);

		}

		/// <summary>
		/// For each channel whose function value is not among the option list's values, it looks
		/// for the variable with that Num. If there is none, or the value equals
		/// Constant.GetMaxVarNum(), the function is reset to 0. Otherwise the variable's Label is
		/// added as a custom option item if it is not already there, and it becomes the channel's
		/// label. Channels whose value is already listed are left alone.
		/// </summary>
		private void isFunctionsExistandAddCustomItem(List<int> listItemsValuesOption, string listOptionName, Dictionary<string, DefineDefaultLabel> InputOutputData)
		{
			foreach (var item in InputOutputData)
			{
				LVarParameter DInFuncDef = new LVarParameter();
				DInFuncDef = this[item.Key] as LVarParameter;
				if (!listItemsValuesOption.Contains(Convert.ToInt32(DInFuncDef.Value)))
				{
					LVarParameter DInFuncinLang = new LVarParameter();
					DInFuncinLang = GetVarByNum(Convert.ToString(DInFuncDef.Value)) as LVarParameter;

					if(DInFuncinLang == null || Convert.ToInt32(DInFuncDef.Value) == Constant.GetMaxVarNum())
					{
						DInFuncDef.Value = 0;
					}
					else
					{
						if (!Constant.isExistItemOption(listOptionName, Convert.ToInt32(DInFuncDef.Value)))
						{
							Constant.AddCustomItemOption(listOptionName, DInFuncDef.Value, DInFuncinLang.Label);
						}
						DInFuncDef.Value = DInFuncDef.Value;

						// The channel keeps its function value but takes the function's label, so
						// the channel and the new custom item show the same text.
						LVarParameter DInLabelDef = this[item.Value.Define] as LVarParameter;
						DInLabelDef.Label = DInFuncinLang.Label;

						// Analog channels also keep their mirror label, D1_INPUT10 to D1_INPUT12,
						// in step.
						switch (item.Key)
						{
							case "D1_FCT_MEAS1":
								this["D1_INPUT10"].Label = DInFuncinLang.Label;
								break;
							case "D1_FCT_MEAS2":
								this["D1_INPUT11"].Label = DInFuncinLang.Label;
								break;
							case "D1_FCT_MEAS3":
								this["D1_INPUT12"].Label = DInFuncinLang.Label;
								break;
							default:
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Relabels the custom items of the three I/O function lists with the labels of the
		/// variables they point to.
		/// </summary>
		public void ChangeCustomFunctionsLang()
		{
			foreach (string optionName in LOptionsIOFunctions)
			{
				ChangeCustomOptionLang(optionName);
			}
		}

		/// <summary>
		/// A list with no custom items returns null and is skipped. The method returns at the first
		/// item whose value matches no variable's Num, so the items after it keep their earlier
		/// label.
		/// </summary>
		private void ChangeCustomOptionLang(string OptionName)
		{
			List<LItem> customFunctionItems = Constant.GetCustomItemOption(OptionName);
			if(customFunctionItems == null)
			{
				return;
			}
			foreach (LItem customFunctionItem in customFunctionItems)
			{
				LVarParameter var = GetVarByNum(Convert.ToString(customFunctionItem.Value)) as LVarParameter;
				if(var == null)
				{
					return;
				}

				Constant.ChangeLangCustomItemOption(OptionName, customFunctionItem.Value, var.Label);
			}
		}

        #endregion

        #region Manage Variable Modification 
        /// <summary>
        /// A new list is returned, but the LVarModif objects in it are the same ones held in _mods.
        /// </summary>
        public List<LVarModif> GetVarModif()
        {
            return new List<LVarModif>(_mods.Values);
        }

		/// <summary>
		/// Rebuilds the set of user-customised labels. Only entries flagged "Y" or whose key starts
		/// with "T", and that exist as LVarParameter, are considered. Each stays only if
		/// IsIOVarModifModifiedByUser says its label no longer matches its function's label. That
		/// call also rewrites some labels.
		/// </summary>
		public void SaveVarModif()
        {
		_varModifModified.Clear();
            foreach (KeyValuePair<string, LVarModif> kvp in _mods)
            {
				if (kvp.Value.Label != "Y" && !kvp.Key.StartsWith("T"))
					continue;

				LVarParameter var = this[kvp.Key] as LVarParameter;
				if (var == null)
					continue;
					
				// Adding before the check and removing after it gives the same result as a
				// conditional add, since the check does not read this list.
				this._varModifModified.Add(kvp.Key);
				if (!IsIOVarModifModifiedByUser(kvp.Key))
				{
					this._varModifModified.Remove(kvp.Key);
				}
            }
			// The mirror labels only stay marked as customised while their analog measure does.
			if(!_varModifModified.Contains("D1_AN_MEASURE1"))
				_varModifModified.Remove("D1_INPUT10");
			if(!_varModifModified.Contains("D1_AN_MEASURE2"))
				_varModifModified.Remove("D1_INPUT11");
			if(!_varModifModified.Contains("D1_AN_MEASURE3"))
				_varModifModified.Remove("D1_INPUT12");
        }

		/// <summary>
		/// Returns false only when a channel's label still equals its function variable's Label.
		/// Names that match no channel, function values 0 and 1, and unresolved values all end in
		/// true. For example, if D1_INPUT3 reads L and D1_DIJ3_FUNCTION points to a variable
		/// labelled L, the result is false.
		/// </summary>
		private bool IsIOVarModifModifiedByUser(string varModifName)
		{
			Dictionary<string, DefineDefaultLabel> CustomItemDictionary = new Dictionary<string, DefineDefaultLabel>();

			CustomItemDictionary = DictDInFunctDefinesDefaultLabels
					.Concat(DictCANopenInFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			CustomItemDictionary = CustomItemDictionary
					.Concat(DictAnalogInFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			CustomItemDictionary = CustomItemDictionary
					.Concat(DictDOutFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			CustomItemDictionary = CustomItemDictionary
					.Concat(DictCANopenOutFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);
			
			foreach(var item in CustomItemDictionary)
			{
				if(varModifName == item.Value.Define)
				{
					// This lookup runs before the checks for 0 and 1. A value with no matching Num
					// is traced and skipped, even when that value is 0 or 1.
					LVarParameter IOFunctInLang = (GetVarByNum(Convert.ToString(this[item.Key].Value))) as LVarParameter;
					if (IOFunctInLang == null)
					{
						System.Diagnostics.Trace.WriteLine("ERROR: IsIOVarModifModifiedByUser="+item.Key);
						continue;
					}

					if (Convert.ToInt32(this[item.Key].Value) == 0)//IO function that activate the varModif is disable
					{
						switch (item.Key)
						{
							case "D1_FCT_MEAS1":
								this["D1_INPUT10"].Label = this[item.Value.Define].Label;
								break;
							case "D1_FCT_MEAS2":
								this["D1_INPUT11"].Label = this[item.Value.Define].Label;
								break;
							case "D1_FCT_MEAS3":
								this["D1_INPUT12"].Label = this[item.Value.Define].Label;
								break;
							default:
								break;
						}
						continue;
					}

					// Value 1 forces the fixed label "20mATrans" on the channel and, for analog
					// channels, on its mirror.
					if (Convert.ToInt32(this[item.Key].Value) == 1)
					{
						this[item.Value.Define].Label = "20mATrans";
						switch (item.Key)
						{
							case "D1_FCT_MEAS1":
								this["D1_INPUT10"].Label = this[item.Value.Define].Label;
								break;
							case "D1_FCT_MEAS2":
								this["D1_INPUT11"].Label = this[item.Value.Define].Label;
								break;
							case "D1_FCT_MEAS3":
								this["D1_INPUT12"].Label = this[item.Value.Define].Label;
								break;
							default:
								break;
						}
						continue;
					}

					// For analog channels both the label and its mirror must match the function's
					// label to return false. A mismatch on either one moves on to the next table
					// entry.
					switch (item.Key)
					{
						case "D1_FCT_MEAS1":
							if (IOFunctInLang.Label != this[varModifName].Label || IOFunctInLang.Label != this["D1_INPUT10"].Label)
								continue;
							return false;
						case "D1_FCT_MEAS2":
							if (IOFunctInLang.Label != this[varModifName].Label || IOFunctInLang.Label != this["D1_INPUT11"].Label)
								continue;
							return false;
						case "D1_FCT_MEAS3":
							if (IOFunctInLang.Label != this[varModifName].Label || IOFunctInLang.Label != this["D1_INPUT12"].Label)
								continue;
							return false;
						default:
							// Any exception from the comparison is swallowed. The loop then
							// continues, and the method can end with true.
							try
							{
								if (IOFunctInLang.Label == this[varModifName].Label)
									return false;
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
		/// Replaces the first English word found among Input, Output and Relay with a fixed word
		/// for the current global language. "en", "ru" and unknown languages return the label
		/// unchanged. For example, "Input 3" in "fr" gives "Entree 3". "CANopen Out 01" contains
		/// none of the words and is returned as is.
		/// </summary>
		private string ChangeLangDefaultLabel (string DefaultLabel)
		{
			// en, fr, es, it, ru

			string lang = LDeviceGensysCompact._lang.Lang;
			// Stays null when no replacement applies, which makes the method return its argument.
			string returnDefaultLabel = null;
			switch (lang)
			{
				case "en":
					break;
				case "fr":
					if(DefaultLabel.Contains("Input"))
						returnDefaultLabel = DefaultLabel.Replace("Input", "Entree");
					else if(DefaultLabel.Contains("Output"))
						returnDefaultLabel = DefaultLabel.Replace("Output", "Sortie");
					else if(DefaultLabel.Contains("Relay"))
						returnDefaultLabel = DefaultLabel.Replace("Relay", "Relais");
					break;
				case "es":
					if(DefaultLabel.Contains("Input"))
						returnDefaultLabel = DefaultLabel.Replace("Input", "Entrada");
					else if(DefaultLabel.Contains("Output "))
						returnDefaultLabel = DefaultLabel.Replace("Output", "Salida");
					else if(DefaultLabel.Contains("Relay"))
						returnDefaultLabel = DefaultLabel.Replace("Relay", "Rele");
					break;
				case "it":
					if(DefaultLabel.Contains("Input"))
						returnDefaultLabel = DefaultLabel.Replace("Input", "Ingresso");
					else if(DefaultLabel.Contains("Output "))
						returnDefaultLabel = DefaultLabel.Replace("Output", "Rele");
					else if(DefaultLabel.Contains("Relay"))
						returnDefaultLabel = DefaultLabel.Replace("Relay", "Rele");
					break;
				case "ru":
					//there is no translation for russian
					break;
				default:
					break;
			}
			return returnDefaultLabel == null ? DefaultLabel : returnDefaultLabel;
		}

        /// <summary>
        /// For every flagged entry not marked as customised, it sets the label of each channel
        /// whose function value is neither 0 nor 1 to that function variable's Label, along with
        /// the analog mirror. Channels set to 0 or 1 and unresolved functions keep their current
        /// label.
        /// </summary>
        public void RestoreVarModif()
        {
			Dictionary<string, DefineDefaultLabel> CustomItemDictionary = new Dictionary<string, DefineDefaultLabel>();
			CustomItemDictionary = DictDInFunctDefinesDefaultLabels
					.Concat(DictCANopenInFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			CustomItemDictionary = CustomItemDictionary
					.Concat(DictAnalogInFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			CustomItemDictionary = CustomItemDictionary
					.Concat(DictDOutFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			CustomItemDictionary = CustomItemDictionary
					.Concat(DictCANopenOutFunctDefinesDefaultLabels)
					.ToDictionary(x => x.Key, x => x.Value);

			foreach (KeyValuePair<string, LVarModif> kvp in _mods)
            {
                // Same filter as SaveVarModif, so both methods act on the same entries.
                if (kvp.Value.Label != "Y" && !kvp.Key.StartsWith("T"))
                    continue;

				if (_varModifModified.Contains(kvp.Key))//varModif labels already modfied before (when it developped from  general settings section)
					continue;

                LVarParameter var = this[kvp.Key] as LVarParameter;
                if (var == null)
                    continue;

				foreach (var item in CustomItemDictionary)
				{
					// Values 0 and 1 are the cases that IsIOVarModifModifiedByUser labels by
					// itself, so they are excluded here.
					if(var.Name == item.Value.Define && Convert.ToInt32(this[item.Key].Value) != 0 && Convert.ToInt32(this[item.Key].Value) != 1)
					{
						LVarParameter IOFunctInLang = new LVarParameter();
						IOFunctInLang = GetVarByNum(Convert.ToString(this[item.Key].Value)) as LVarParameter;
						if (IOFunctInLang == null)
						{
							continue;
						}
						var.Label = IOFunctInLang.Label;

						switch (item.Key)
						{
							case "D1_FCT_MEAS1":
								this["D1_INPUT10"].Label = IOFunctInLang.Label;
								break;
							case "D1_FCT_MEAS2":
								this["D1_INPUT11"].Label = IOFunctInLang.Label;
								break;
							case "D1_FCT_MEAS3":
								this["D1_INPUT12"].Label = IOFunctInLang.Label;
								break;
							default:
								break;
						}

					}
				}
            }
        }

        /// <summary>
        /// Covers only wired digital inputs and outputs. A function of 0 restores the default
        /// label, a function that resolves to a variable takes that variable's Label, and anything
        /// else keeps its label. Convert.ToInt16 throws for values outside the short range.
        /// </summary>
        private void InitInputOutputsLabels()
        {
            foreach(string d in DictDInFunctDefinesDefaultLabels.Keys)
            {
                if(Convert.ToInt16(_vars[d].Value) == 0)
                {
                    _vars[DictDInFunctDefinesDefaultLabels[d].Define].Label = DictDInFunctDefinesDefaultLabels[d].DefaultLabel;
                    continue;
                }
                LVarParameter varPar = GetVarByNum(_vars[d].Value.ToString()) as LVarParameter;
                if(varPar != null)
                    _vars[DictDInFunctDefinesDefaultLabels[d].Define].Label = varPar.Label;
                
            }
            foreach(string d in DictDOutFunctDefinesDefaultLabels.Keys)
            {
                if(Convert.ToInt16(_vars[d].Value) == 0)
                {
                    _vars[DictDOutFunctDefinesDefaultLabels[d].Define].Label = DictDOutFunctDefinesDefaultLabels[d].DefaultLabel;
                    continue;
                }
                LVarParameter varPar = GetVarByNum(_vars[d].Value.ToString()) as LVarParameter;
                if(varPar != null)
                    _vars[DictDOutFunctDefinesDefaultLabels[d].Define].Label = varPar.Label;
                
            }
        }
		#endregion

        /// <summary>
        /// Appends rather than replaces, so the list holds EasyFlexNbLine lines only because the
        /// constructor calls this once on an empty list.
        /// </summary>
        private void InitEasyFlexLines()
        {
            for (int i = 0; i < EasyFlexNbLine; i++)
            {
                EasyFlexLine line = new EasyFlexLine();
                EasyFlexLines.Add(line);
            }
        }

		#region Manage Vars behaviours

        /// <summary>
        /// Enables the load/unload timers and levels for modes 1 to 5. Priority is enabled only in
        /// mode 3, balance hours in modes 4 and 5, and the auxiliary hour only in mode 5. Mode 0
        /// disables all of them, and values above 5 leave the flags as they were. Negative or
        /// oversized values throw in GetUInt16Value.
        /// </summary>
        public void MAJLoadUnloadMode()//called when changing AMF_LOADUNLOAD Value and changing NB_Group (mandatory for parallel mode)
        {
            switch (GetUInt16Value("D1_LOAD_UNLOAD_MODE"))
            {
                case 0://None
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", false);
                    IsEnabledVarParameter("D1_LV_LOAD", false);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", false);
                    IsEnabledVarParameter("D1_LV_UNLOAD", false);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    IsEnabledVarParameter("D1_BALANCE_DELTA_HOURS", false);
					IsEnabledVarParameter("D1_GEN_AUX_LSB_HOUR", false);
                    break;
                case 1://Auto
                case 2://Manual
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    IsEnabledVarParameter("D1_BALANCE_DELTA_HOURS", false);
					IsEnabledVarParameter("D1_GEN_AUX_LSB_HOUR", false);
                    break;
                case 3://PRIORITY & AUTO
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", true);
                    IsEnabledVarParameter("D1_BALANCE_DELTA_HOURS", false);
					IsEnabledVarParameter("D1_GEN_AUX_LSB_HOUR", false);
                    break;
                case 4://EQUAL RUNNING HOURS & AUTO
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    IsEnabledVarParameter("D1_BALANCE_DELTA_HOURS", true);
					IsEnabledVarParameter("D1_GEN_AUX_LSB_HOUR", false);
                    break;
                case 5://EQUAL RUNNING HOURS & PRIORITY & AUTO
                    IsEnabledVarParameter("D1_TPS_AVANT_LOAD", true);
                    IsEnabledVarParameter("D1_LV_LOAD", true);
                    IsEnabledVarParameter("D1_TPS_AVANT_UNLOAD", true);
                    IsEnabledVarParameter("D1_LV_UNLOAD", true);
                    IsEnabledVarParameter("D1_PRIORITY_NUMBER", false);
                    IsEnabledVarParameter("D1_BALANCE_DELTA_HOURS", true);
					IsEnabledVarParameter("D1_GEN_AUX_LSB_HOUR", true);
                    break;
                default:
                    break;
            }

			// The switch above has already run with the mode read before this block forces it to
			// 0, so the per-mode flags match that earlier value.
			if (GetUInt16Value("D1_GPID_MODE") == 1)   //GPID enable
			{
				LVarParameter var = this["D1_LOAD_UNLOAD_MODE"] as LVarParameter;
				var.Value = 0;
				IsEnabledVarParameter("D1_LOAD_UNLOAD_MODE", false);
				IsEnabledVarParameter("D1_GEN_KW_SETPOINT1", true);
				IsEnabledVarParameter("D1_GEN_HIGH_LIM", true);
			}
			else
			{
				IsEnabledVarParameter("D1_LOAD_UNLOAD_MODE", true);
				IsEnabledVarParameter("D1_GEN_KW_SETPOINT1", false);
				IsEnabledVarParameter("D1_GEN_HIGH_LIM", false);
			}

        }

        /// <summary>
        /// A group count of 1 means single running. In that case dead-bus mode is forced to 1 and,
        /// unless only the current page is refreshed, load/unload mode is forced to 0 and the
        /// parallel-operation parameters are disabled. The mode is set before MAJLoadUnloadMode
        /// because that method reads it.
        /// </summary>
        public void MAJNbGroup(bool MAJOnCurrentPageOnly)//called when changing NB_Group Value
        {
            bool IsEnabled = true;//enable to change parameters for Gens parallel operation between each other
            int ParavalueInt = GetUInt16Value("D1_NB_GROUP");
        if (ParavalueInt == 1)
            {//single running mode
                IsEnabled = false;
            }
            else
                IsEnabled = true;

            if (!IsEnabled)
                SetDoubleValue("D1_DEADBUS_MODE", 1);
            IsEnabledVarParameter("D1_DEADBUS_MODE", IsEnabled);

            // With MAJOnCurrentPageOnly set, only the dead-bus parameter is updated, and the
            // option items and parallel parameters keep their state.
            if (!MAJOnCurrentPageOnly)
            {
                //we don't need to call it when only menu items is changed, because alway are presented
                if (!IsEnabled)
                    SetDoubleValue("D1_LOAD_UNLOAD_MODE", 0);
                IsEnabledVarParameter("D1_LOAD_UNLOAD_MODE", IsEnabled);
                MAJLoadUnloadMode(); 
        
                IsEnabledVarParameter("D1_LOAD_RAMP", IsEnabled);
                IsEnabledVarParameter("D1_UNLOAD_RAMP", IsEnabled);
                IsEnabledVarParameter("D1_VOLTAGE_MATCH_WIN", IsEnabled);
                IsEnabledVarParameter("D1_FREQ_MATCH_WIN", IsEnabled);
                IsEnabledVarParameter("D1_PHASE_MATCH_WIN", IsEnabled);
                IsEnabledVarParameter("D1_TPS_ECHEC_SYNC", IsEnabled);
                IsEnabledVarParameter("D1_CT_NON_MAINS_PARALLEL", IsEnabled);
                IsEnabledVarParameter("D1_SPEED_DROOP_G", IsEnabled);
				IsEnabledVarParameter("D1_VOLT_DROOP_G", IsEnabled);
				IsEnabledVarParameter("D1_UNEVEN_KW_THRESHOLD", IsEnabled);
				IsEnabledVarParameter("D1_UNEVEN_KW_DELAY", IsEnabled);
				IsEnabledVarParameter("D1_UNEVEN_KW_CTRL", IsEnabled);
				IsEnabledVarParameter("D1_UNEVEN_KVAR_THRESHOLD", IsEnabled);
				IsEnabledVarParameter("D1_UNEVEN_KVAR_DELAY", IsEnabled);
				IsEnabledVarParameter("D1_UNEVEN_KVAR_CTRL", IsEnabled);

                //Disable Digital Input Functions Load1 and Unload1
                    Constant.DisableItemOption("EngineProtect", "6", IsEnabled);
                    // Items "6" and "7" are switched on three lists, and IsEnabled is passed as
                    // the flag for each.
                    Constant.DisableItemOption("EngineProtect", "7", IsEnabled);

                    Constant.DisableItemOption("CTJ1939", "6", IsEnabled);
                    Constant.DisableItemOption("CTJ1939", "7", IsEnabled);

                    Constant.DisableItemOption("CTCAN1", "6", IsEnabled);
                    Constant.DisableItemOption("CTCAN1", "7", IsEnabled);
            }
        }

        /// <summary>
        /// Value 0 disables the three ignition and gas timers. Any value other than 0 leaves them
        /// enabled, since IsEnabled starts as true.
        /// </summary>
        public void MAJEngineType()//called when changing Engine type Value
        {
            bool IsEnabled = true;
            switch (GetUInt16Value("D1_ENGINE_TYPE"))
            {
                case 0://Diesel
                    IsEnabled = false;
                    break;
                case 1://Gas
                    IsEnabled = true;
                    break;
            }
            IsEnabledVarParameter("D1_TPS_IGNITION_ON", IsEnabled);
            IsEnabledVarParameter("D1_TPS_GAS_ON", IsEnabled);
            IsEnabledVarParameter("D1_TPS_IGNITION_OFF", IsEnabled);
        }

        /// <summary>
        /// Enables the remote start timer when any digital, analog or CANopen input function equals
        /// the Num of D1_REMOTE_START_WITH_TIMER, or when test mode is 2. The comparison is between
        /// strings, using the value's decimal form.
        /// </summary>
        public void MAJRemoteStartTimer()//called when changing Functions Value
        {
            bool IsEnabled = false;

            LVarParameter var = this["D1_REMOTE_START_WITH_TIMER"] as LVarParameter;
            foreach (string functionDIn in ListDigitalInputsFunctions)
            {
                int a = GetUInt16Value(functionDIn);
                if (a.ToString().Equals(var.Num))
                {
                    IsEnabled = true;
                    break;
                }
            }
            foreach (string functionAIn in ListAnalogInputsFunctions)
            {
                int a = GetUInt16Value(functionAIn);
                if (a.ToString().Equals(var.Num))
                {
                    IsEnabled = true;
                    break;
                }
            }

            foreach (string functionCOIn in ListCANOpenInputsFunctions)
            {
                if (GetUInt16Value(functionCOIn).ToString().Equals(var.Num))
                {
                    IsEnabled = true;
                    break;
                }

            }

            if (GetUInt16Value("D1_TEST_MODE") == 2)//if engine is in test mode with remote start, the timer shoud not be disable
                IsEnabled = true;

            IsEnabledVarParameter("D1_TMR_REMOTE_START", IsEnabled);
        }

        public void MAJTestModeTimer()
        {
            bool IsEnabled = true;
            // Only a zero value disables the test timer configuration, so any non-zero value
            // enables it.
            if (GetUInt16Value("D1_ENABLE_TIMER_TEST") == 0)
            {
                IsEnabled = false;
            }
            IsEnabledVarParameter("D1_TIMER_TEST_CONFIG", IsEnabled);
        }

        /// <summary>
        /// Each of the three channels is judged on its own flag. IsEnabled is set again for
        /// channels 2 and 3, so channel 1's result does not carry over.
        /// </summary>
        public void MAJAnalogInputMode()
        {
            bool IsEnabled = true;
            if (GetUInt16Value("D1_ENABLE_DO_ANALOG1") == 0)
            {
                IsEnabled = false;
            }
            IsEnabledVarParameter("D1_ANALOG1_LO_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG1_TM_LO_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG1_HI_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG1_TM_HI_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG1_MODE", IsEnabled);

            if (GetUInt16Value("D1_ENABLE_DO_ANALOG2") == 0)
            {
                IsEnabled = false;
            }
            else
                IsEnabled = true;
            IsEnabledVarParameter("D1_ANALOG2_LO_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG2_TM_LO_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG2_HI_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG2_TM_HI_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG2_MODE", IsEnabled);

            if (GetUInt16Value("D1_ENABLE_DO_ANALOG3") == 0)
            {
                IsEnabled = false;
            }
            else
                IsEnabled = true;
            IsEnabledVarParameter("D1_ANALOG3_LO_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG3_TM_LO_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG3_HI_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG3_TM_HI_LVL", IsEnabled);
            IsEnabledVarParameter("D1_ANALOG3_MODE", IsEnabled);
        }

        /// <summary>
        /// Eight digital inputs, each with its own enable flag driving its timer and mode
        /// parameters.
        /// </summary>
        public void MAJDigiInToDigiOut()
        {
            for(int i = 1; i <= 8; i++)
            {
                bool IsEnabled;
                if (GetUInt16Value("D1_ENABLE_DO_ON_DI" + i) == 0)
                    IsEnabled = false;
                else
                    IsEnabled = true;

                IsEnabledVarParameter("D1_TIMER_DO_ON_DI"+i, IsEnabled);
                IsEnabledVarParameter("D1_MODE_DO_ON_DI" + i, IsEnabled);
            }
        }

        /// <summary>
        /// index is appended to every name; for example, "3" reads
        /// D1_ALTERNATIVE_SELECTION_VAR_NUM_3 and toggles the VAL1_3, VAL2_3 and NUM_DI_3
        /// parameters.
        /// </summary>
        public void MAJALternativeSelection(string index)
        {
			bool IsEnabled;
			string D1_ALTERNATIVE_SELECTION_VAR_NUM_X = "D1_ALTERNATIVE_SELECTION_VAR_NUM_" + index;
			if (GetUInt16Value(D1_ALTERNATIVE_SELECTION_VAR_NUM_X) == 0)
			{
                IsEnabled = false;
			}
			else
				IsEnabled = true;

            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL1_"+ index, IsEnabled);
            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL2_"+ index, IsEnabled);
            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + index, IsEnabled);
            IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + index, IsEnabled);
        }

        /// <summary>
        /// Applies MAJALternativeSelection's rule to selections 1 to 16 in one pass.
        /// </summary>
        public void MAJAllALternativeSelection()
        {
            for (int i = 1; i <= 16; i++)
            {
                bool IsEnabled;
				string D1_ALTERNATIVE_SELECTION_VAR_NUM_X = "D1_ALTERNATIVE_SELECTION_VAR_NUM_" + i;
                if (GetUInt16Value(D1_ALTERNATIVE_SELECTION_VAR_NUM_X) == 0)
                    IsEnabled = false;
                else
                    IsEnabled = true;

                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL1_"+i, IsEnabled);
                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_VAL2_" + i, IsEnabled);
                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + i, IsEnabled);
                IsEnabledVarParameter("D1_ALTERNATIVE_SELECTION_NUM_DI_" + i, IsEnabled);
            }
        }

        /// <summary>
        /// Excitation speed and voltage are disabled only when the synchronisation setting is 0.
        /// </summary>
        public void MAJCheckBeforeStart()
        {
            bool IsEnabled = true;
            if (GetUInt16Value("D1_SYNCHRO_DYN_STATIC") == 0)
            {
                IsEnabled = false;
            }

            IsEnabledVarParameter("D1_EXCIT_SPEED", IsEnabled);
            IsEnabledVarParameter("D1_EXCIT_VOLT", IsEnabled);
        }

		/// <summary>
		/// Only an external start value of exactly 1 enables the fail-to-start timer.
		/// </summary>
		public void MAJTimerFailToStart()
		{
			bool IsEnabled = false;
            if (GetUInt16Value("D1_EXTERNAL_START") == 1)
            {
                IsEnabled = true;
            }

			IsEnabledVarParameter("D1_TM_FAIL_TO_START", IsEnabled);
			IsEnabledVarParameter("D1_TM_FAIL_TO_START", IsEnabled);
		}

        /// <summary>
        /// Each output item is offered only while the parameter it depends on is non-zero. The
        /// module ID drives one item and the J1939 engine model the other.
        /// </summary>
        public void MAJComFaultOutputList()
        {
            LVarParameter D1_MOD_ID_01 = this["D1_MOD_ID_01"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_MOD_ID_01.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4750", IsEnabled);

            LVarParameter D1_J1939_ENGINE_MODEL = this["D1_J1939_ENGINE_MODEL"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "650", IsEnabled);
        }
        /// <summary>
        /// Pattern used by most of the methods below: an output function item is enabled when
        /// either of the paired control parameters (CT or CT2) is non-zero. For example, CT=0 and
        /// CT2=2 enables the item.
        /// </summary>
        public void MAJEngineSpeedProtOutputList()
        {
            LVarParameter D1_CT_OVERSPEED_ENGINE = this["D1_CT_OVERSPEED_ENGINE"] as LVarParameter;
            LVarParameter D1_CT2_OVERSPEED_ENGINE = this["D1_CT2_OVERSPEED_ENGINE"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_CT_OVERSPEED_ENGINE.Value) != 0 || Convert.ToInt32(D1_CT2_OVERSPEED_ENGINE.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4200", IsEnabled);

            LVarParameter D1_CT_UNDERSPEED_ENGINE = this["D1_CT_UNDERSPEED_ENGINE"] as LVarParameter;
            LVarParameter D1_CT2_UNDERSPEED_ENGINE = this["D1_CT2_UNDERSPEED_ENGINE"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_CT_UNDERSPEED_ENGINE.Value) != 0 || Convert.ToInt32(D1_CT2_UNDERSPEED_ENGINE.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4201", IsEnabled);
        }

        /// <summary>
        /// Same rule for the water temperature and oil pressure controls.
        /// </summary>
        public void MAJEngineWaterOilProtOutputList()
        {
            LVarParameter D1_CT_MAX_WATER_TEMP = this["D1_CT_MAX_WATER_TEMP"] as LVarParameter;
            LVarParameter D1_CT2_MAX_WATER_TEMP = this["D1_CT2_MAX_WATER_TEMP"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_CT_MAX_WATER_TEMP.Value) != 0 || Convert.ToInt32(D1_CT2_MAX_WATER_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4205", IsEnabled);

            LVarParameter D1_CT_MIN_OIL_PRESS = this["D1_CT_MIN_OIL_PRESS"] as LVarParameter;
            LVarParameter D1_CT2_MIN_OIL_PRESS = this["D1_CT2_MIN_OIL_PRESS"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_CT_MIN_OIL_PRESS.Value) != 0 || Convert.ToInt32(D1_CT2_MIN_OIL_PRESS.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4204", IsEnabled);
        }

        /// <summary>
        /// Same rule for the high and low battery voltage controls.
        /// </summary>
        public void MAJEngineBatteryProtOutputList()
        {
            LVarParameter D1_CT_MAX_VBATT = this["D1_CT_MAX_VBATT"] as LVarParameter;
            LVarParameter D1_CT2_MAX_VBATT = this["D1_CT2_MAX_VBATT"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_CT_MAX_VBATT.Value) != 0 || Convert.ToInt32(D1_CT2_MAX_VBATT.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4203", IsEnabled);

            LVarParameter D1_CT_MIN_VBATT = this["D1_CT_MIN_VBATT"] as LVarParameter;
            LVarParameter D1_CT2_MIN_VBATT = this["D1_CT2_MIN_VBATT"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_CT_MIN_VBATT.Value) != 0 || Convert.ToInt32(D1_CT2_MIN_VBATT.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4202", IsEnabled);
        }

        /// <summary>
        /// One item per analog channel, each depending on that channel's two control parameters.
        /// </summary>
        public void MAJEngineAnaInProtOutputList()
        {
            LVarParameter D1_CT_MEAS1 = this["D1_CT_MEAS1"] as LVarParameter;
            LVarParameter D1_CT2_MEAS1 = this["D1_CT2_MEAS1"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_CT_MEAS1.Value) != 0 || Convert.ToInt32(D1_CT2_MEAS1.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4206", IsEnabled);

            LVarParameter D1_CT_MEAS2 = this["D1_CT_MEAS2"] as LVarParameter;
            LVarParameter D1_CT2_MEAS2 = this["D1_CT2_MEAS2"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_CT_MEAS2.Value) != 0 || Convert.ToInt32(D1_CT2_MEAS2.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4207", IsEnabled);

            LVarParameter D1_CT_MEAS3 = this["D1_CT_MEAS3"] as LVarParameter;
            LVarParameter D1_CT2_MEAS3 = this["D1_CT2_MEAS3"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_CT_MEAS3.Value) != 0 || Convert.ToInt32(D1_CT2_MEAS3.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4208", IsEnabled);
        }

        /// <summary>
        /// Generator frequency items follow the same either-control rule.
        /// </summary>
        public void MAJGeneratorFrequencyProtOutputList()
        {
            LVarParameter D1_GEN_CT_OVERSPEED = this["D1_GEN_CT_OVERSPEED"] as LVarParameter;
            LVarParameter D1_GEN_CT2_OVERSPEED = this["D1_GEN_CT2_OVERSPEED"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_GEN_CT_OVERSPEED.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_OVERSPEED.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4250", IsEnabled);

            LVarParameter D1_GEN_CT_UNDERSPEED = this["D1_GEN_CT_UNDERSPEED"] as LVarParameter;
            LVarParameter D1_GEN_CT2_UNDERSPEED = this["D1_GEN_CT2_UNDERSPEED"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_GEN_CT_UNDERSPEED.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_UNDERSPEED.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4251", IsEnabled);
        }

        /// <summary>
        /// Generator voltage items, same rule.
        /// </summary>
        public void MAJGeneratorVoltageProtOutputList()
        {
            LVarParameter D1_GEN_CT_OVERVOLT = this["D1_GEN_CT_OVERVOLT"] as LVarParameter;
            LVarParameter D1_GEN_CT2_OVERVOLT = this["D1_GEN_CT2_OVERVOLT"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_GEN_CT_OVERVOLT.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_OVERVOLT.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4252", IsEnabled);

            LVarParameter D1_GEN_CT_UNDERVOLT = this["D1_GEN_CT_UNDERVOLT"] as LVarParameter;
            LVarParameter D1_GEN_CT2_UNDERVOLT = this["D1_GEN_CT2_UNDERVOLT"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_GEN_CT_UNDERVOLT.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_UNDERVOLT.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4253", IsEnabled);
        }

        /// <summary>
        /// Generator current and neutral current items, same rule.
        /// </summary>
        public void MAJGeneratorCurrentProtOutputList()
        {
            LVarParameter D1_GEN_CT_MAX_I = this["D1_GEN_CT_MAX_I"] as LVarParameter;
            LVarParameter D1_GEN_CT2_MAX_I = this["D1_GEN_CT2_MAX_I"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_GEN_CT_MAX_I.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_MAX_I.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4260", IsEnabled);

            LVarParameter D1_GEN_CT_MAX_IN = this["D1_GEN_CT_MAX_IN"] as LVarParameter;
            LVarParameter D1_GEN_CT2_MAX_IN = this["D1_GEN_CT2_MAX_IN"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_GEN_CT_MAX_IN.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_MAX_IN.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4261", IsEnabled);
        }

        /// <summary>
        /// Reverse kW and kvar items, same rule.
        /// </summary>
        public void MAJGeneratorReversePowerProtOutputList()
        {
            LVarParameter D1_GEN_CT_REVKW = this["D1_GEN_CT_REVKW"] as LVarParameter;
            LVarParameter D1_GEN_CT2_REVKW = this["D1_GEN_CT2_REVKW"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_GEN_CT_REVKW.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_REVKW.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4256", IsEnabled);

            LVarParameter D1_GEN_CT_REVKVAR = this["D1_GEN_CT_REVKVAR"] as LVarParameter;
            LVarParameter D1_GEN_CT2_REVKVAR = this["D1_GEN_CT2_REVKVAR"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_GEN_CT_REVKVAR.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_REVKVAR.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4259", IsEnabled);
        }

        /// <summary>
        /// Generator maximum and minimum kW items, same rule.
        /// </summary>
        public void MAJGeneratorKwProtOutputList()
        {
            LVarParameter D1_GEN_CT_MAX_KW = this["D1_GEN_CT_MAX_KW"] as LVarParameter;
            LVarParameter D1_GEN_CT2_MAX_KW = this["D1_GEN_CT2_MAX_KW"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_GEN_CT_MAX_KW.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_MAX_KW.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4255", IsEnabled);

            LVarParameter D1_GEN_CT_MIN_KW = this["D1_GEN_CT_MIN_KW"] as LVarParameter;
            LVarParameter D1_GEN_CT2_MIN_KW = this["D1_GEN_CT2_MIN_KW"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_GEN_CT_MIN_KW.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_MIN_KW.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4254", IsEnabled);
        }

        /// <summary>
        /// Generator maximum and minimum kvar items, same rule.
        /// </summary>
        public void MAJGeneratorKvarProtOutputList()
        {
            LVarParameter D1_GEN_CT_MAX_KVAR = this["D1_GEN_CT_MAX_KVAR"] as LVarParameter;
            LVarParameter D1_GEN_CT2_MAX_KVAR = this["D1_GEN_CT2_MAX_KVAR"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_GEN_CT_MAX_KVAR.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_MAX_KVAR.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4258", IsEnabled);

            LVarParameter D1_GEN_CT_MIN_KVAR = this["D1_GEN_CT_MIN_KVAR"] as LVarParameter;
            LVarParameter D1_GEN_CT2_MIN_KVAR = this["D1_GEN_CT2_MIN_KVAR"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_GEN_CT_MIN_KVAR.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_MIN_KVAR.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4257", IsEnabled);
        }

        /// <summary>
        /// Here a non-zero control is not enough: the mains kW measurement setting must also be
        /// non-zero.
        /// </summary>
        public void MAJEarthFaultProtMainsOutputList()
        {
            LVarParameter D1_GEN_CT_EARTH = this["D1_GEN_CT_EARTH_FAULT"] as LVarParameter;
            LVarParameter D1_GEN_CT2_EARTH = this["D1_GEN_CT2_EARTH_FAULT"] as LVarParameter;
            LVarParameter D1_MAINS_KW_MEAS = this["D1_MAINS_KW_MEAS"] as LVarParameter;

            bool IsEnabled = (Convert.ToInt32(D1_GEN_CT_EARTH.Value) != 0 || Convert.ToInt32(D1_GEN_CT2_EARTH.Value) != 0) && Convert.ToInt32(D1_MAINS_KW_MEAS.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4267", IsEnabled);
        }

        /// <summary>
        /// A single control parameter decides this item.
        /// </summary>
        public void MAJShortCircuitProtOutputList()
        {
            LVarParameter D1_GEN_CT_SHORT_CIRCUIT_VDC = this["D1_GEN_CT_SHORT_CIRCUIT"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_GEN_CT_SHORT_CIRCUIT_VDC.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4262", IsEnabled);
        }

        /// <summary>
        /// Mains frequency items follow the either-control rule.
        /// </summary>
        public void MAJMainsFrequencyProtOutputList()
        {
            LVarParameter D1_BUS_CT_OVERSPEED = this["D1_BUS_CT_OVERSPEED"] as LVarParameter;
            LVarParameter D1_BUS_CT2_OVERSPEED = this["D1_BUS_CT2_OVERSPEED"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_BUS_CT_OVERSPEED.Value) != 0 || Convert.ToInt32(D1_BUS_CT2_OVERSPEED.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4300", IsEnabled);

            LVarParameter D1_BUS_CT_UNDERSPEED = this["D1_BUS_CT_UNDERSPEED"] as LVarParameter;
            LVarParameter D1_BUS_CT2_UNDERSPEED = this["D1_BUS_CT2_UNDERSPEED"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_BUS_CT_UNDERSPEED.Value) != 0 || Convert.ToInt32(D1_BUS_CT2_UNDERSPEED.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4301", IsEnabled);
        }

        /// <summary>
        /// Mains voltage items, same rule.
        /// </summary>
        public void MAJMainsVoltageProtOutputList()
        {
            LVarParameter D1_BUS_CT_OVERVOLT = this["D1_BUS_CT_OVERVOLT"] as LVarParameter;
            LVarParameter D1_BUS_CT2_OVERVOLT = this["D1_BUS_CT2_OVERVOLT"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_BUS_CT_OVERVOLT.Value) != 0 || Convert.ToInt32(D1_BUS_CT2_OVERVOLT.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4302", IsEnabled);

            LVarParameter D1_BUS_CT_UNDERVOLT = this["D1_BUS_CT_UNDERVOLT"] as LVarParameter;
            LVarParameter D1_BUS_CT2_UNDERVOLT = this["D1_BUS_CT2_UNDERVOLT"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_BUS_CT_UNDERVOLT.Value) != 0 || Convert.ToInt32(D1_BUS_CT2_UNDERVOLT.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4303", IsEnabled);
        }

        /// <summary>
        /// Mains reverse power items, same rule.
        /// </summary>
        public void MAJMainsReversePowerProtOutputList()
        {
            LVarParameter D1_BUS_CT_REVKW = this["D1_BUS_CT_REVKW"] as LVarParameter;
            LVarParameter D1_BUS_CT2_REVKW = this["D1_BUS_CT2_REVKW"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_BUS_CT_REVKW.Value) != 0 || Convert.ToInt32(D1_BUS_CT2_REVKW.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4306", IsEnabled);

            LVarParameter D1_BUS_CT_REVKVAR = this["D1_BUS_CT_REVKVAR"] as LVarParameter;
            LVarParameter D1_BUS_CT2_REVKVAR = this["D1_BUS_CT2_REVKVAR"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_BUS_CT_REVKVAR.Value) != 0 || Convert.ToInt32(D1_BUS_CT2_REVKVAR.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4309", IsEnabled);
        }

        /// <summary>
        /// Mains kW items, same rule.
        /// </summary>
        public void MAJMainsKwProtOutputList()
        {
            LVarParameter D1_BUS_CT_MAX_KW = this["D1_BUS_CT_MAX_KW"] as LVarParameter;
            LVarParameter D1_BUS_CT2_MAX_KW = this["D1_BUS_CT2_MAX_KW"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_BUS_CT_MAX_KW.Value) != 0 || Convert.ToInt32(D1_BUS_CT2_MAX_KW.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4305", IsEnabled);

            LVarParameter D1_BUS_CT_MIN_KW = this["D1_BUS_CT_MIN_KW"] as LVarParameter;
            LVarParameter D1_BUS_CT2_MIN_KW = this["D1_BUS_CT2_MIN_KW"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_BUS_CT_MIN_KW.Value) != 0 || Convert.ToInt32(D1_BUS_CT2_MIN_KW.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4304", IsEnabled);
        }

        /// <summary>
        /// Mains kvar items, same rule.
        /// </summary>
        public void MAJMainsKvarProtOutputList()
        {
            LVarParameter D1_BUS_CT_MAX_KVAR = this["D1_BUS_CT_MAX_KVAR"] as LVarParameter;
            LVarParameter D1_BUS_CT2_MAX_KVAR = this["D1_BUS_CT2_MAX_KVAR"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_BUS_CT_MAX_KVAR.Value) != 0 || Convert.ToInt32(D1_BUS_CT2_MAX_KVAR.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4308", IsEnabled);

            LVarParameter D1_BUS_CT_MIN_KVAR = this["D1_BUS_CT_MIN_KVAR"] as LVarParameter;
            LVarParameter D1_BUS_CT2_MIN_KVAR = this["D1_BUS_CT2_MIN_KVAR"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_BUS_CT_MIN_KVAR.Value) != 0 || Convert.ToInt32(D1_BUS_CT2_MIN_KVAR.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4307", IsEnabled);
        }

        /// <summary>
        /// Vector jump and df/dt each have one control, and each decides its own item.
        /// </summary>
        public void MAJMainsVectorJumpProtOutputList()
        {
            LVarParameter D1_CT_SAUT_VECT = this["D1_CT_SAUT_VECT"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_CT_SAUT_VECT.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4310", IsEnabled);

            LVarParameter D1_CT_DF_DT = this["D1_CT_DF_DT"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_CT_DF_DT.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "4311", IsEnabled);
        }

        /// <summary>
        /// Every J1939 item needs a non-zero engine model and its own non-zero control. The same
        /// local variable is reused for each control in turn.
        /// </summary>
        public void MAJJ1939ProtOutputList()
        {
            LVarParameter D1_J1939_ENGINE_MODEL = this["D1_J1939_ENGINE_MODEL"] as LVarParameter;
            LVarParameter D1_J1939_CT_ALARM_HIGH_TEMP = this["D1_J1939_CT_ALARM_HIGH_TEMP"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0 && Convert.ToInt32(D1_J1939_CT_ALARM_HIGH_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "652", IsEnabled);

            D1_J1939_CT_ALARM_HIGH_TEMP = this["D1_J1939_CT_FAULT_HIGH_TEMP"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0 && Convert.ToInt32(D1_J1939_CT_ALARM_HIGH_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "653", IsEnabled);

            D1_J1939_CT_ALARM_HIGH_TEMP = this["D1_J1939_CT_ALARM_LOW_OIL_PRESS"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0 && Convert.ToInt32(D1_J1939_CT_ALARM_HIGH_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "654", IsEnabled);

            D1_J1939_CT_ALARM_HIGH_TEMP = this["D1_J1939_CT_FAULT_LOW_OIL_PRESS"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0 && Convert.ToInt32(D1_J1939_CT_ALARM_HIGH_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "655", IsEnabled);

            D1_J1939_CT_ALARM_HIGH_TEMP = this["D1_J1939_CT_ALARM_OVERSPEED"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0 && Convert.ToInt32(D1_J1939_CT_ALARM_HIGH_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "656", IsEnabled);

            D1_J1939_CT_ALARM_HIGH_TEMP = this["D1_J1939_CT_FAULT_OVERSPEED"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0 && Convert.ToInt32(D1_J1939_CT_ALARM_HIGH_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "657", IsEnabled);

            D1_J1939_CT_ALARM_HIGH_TEMP = this["D1_J1939_CT_PROTECT"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0 && Convert.ToInt32(D1_J1939_CT_ALARM_HIGH_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "658", IsEnabled);

            D1_J1939_CT_ALARM_HIGH_TEMP = this["D1_J1939_CT_AMBER"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0 && Convert.ToInt32(D1_J1939_CT_ALARM_HIGH_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "659", IsEnabled);

            D1_J1939_CT_ALARM_HIGH_TEMP = this["D1_J1939_CT_RED"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0 && Convert.ToInt32(D1_J1939_CT_ALARM_HIGH_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "660", IsEnabled);

            D1_J1939_CT_ALARM_HIGH_TEMP = this["D1_J1939_CT_MALFUNCTION"] as LVarParameter;
            IsEnabled = Convert.ToInt32(D1_J1939_ENGINE_MODEL.Value) != 0 && Convert.ToInt32(D1_J1939_CT_ALARM_HIGH_TEMP.Value) != 0;
            Constant.DisableItemOption("AMFOutputFunctions", "661", IsEnabled);
        }

        /// <summary>
        /// The item is enabled only for engine type 1 with external start at 0.
        /// </summary>
        public void MAJEngineGasOutputList()
        {
            LVarParameter D1_EXTERNAL_START = this["D1_EXTERNAL_START"] as LVarParameter;
            LVarParameter D1_ENGINE_TYPE = this["D1_ENGINE_TYPE"] as LVarParameter;
            bool IsEnabled = Convert.ToInt32(D1_EXTERNAL_START.Value) == 0 && Convert.ToInt32(D1_ENGINE_TYPE.Value) == 1;
            Constant.DisableItemOption("AMFOutputFunctions", "4707", IsEnabled);
        }

		/// <summary>
		/// The same flag is applied to both the digital and analog input function lists, so the
		/// item is offered on both or on neither.
		/// </summary>
		public void MAJExternalMainsMeasureInputList()
		{
			Constant.DisableItemOption("AMFInputFunctions", "4613", GetUInt16Value("D1_MAINS_EXT_LOW_TRESH") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4613", GetUInt16Value("D1_MAINS_EXT_LOW_TRESH") == 1);
		}

		public void MAJAnalogToDigitalInOutputList()
		{
			Constant.DisableItemOption("AMFOutputFunctions", "4710", GetUInt16Value("D1_ENABLE_DO_ANALOG1") == 1);
			Constant.DisableItemOption("AMFOutputFunctions", "4711", GetUInt16Value("D1_ENABLE_DO_ANALOG2") == 1);
			Constant.DisableItemOption("AMFOutputFunctions", "4712", GetUInt16Value("D1_ENABLE_DO_ANALOG3") == 1);
		}

		/// <summary>
		/// Digital input n's enable flag drives items 4613+n and 4621+n in both input lists. For
		/// example, input 1 drives 4614 and 4622, and input 8 drives 4621 and 4629. Only a value of
		/// exactly 1 counts as enabled.
		/// </summary>
		public void MAJDigiInToDigiOutInputList()
		{
			Constant.DisableItemOption("AMFInputFunctions", "4614", GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4614", GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1);
			Constant.DisableItemOption("AMFInputFunctions", "4622", GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4622", GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1);

			Constant.DisableItemOption("AMFInputFunctions", "4615", GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4615", GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1);
			Constant.DisableItemOption("AMFInputFunctions", "4623", GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4623", GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1);

			Constant.DisableItemOption("AMFInputFunctions", "4616", GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4616", GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1);
			Constant.DisableItemOption("AMFInputFunctions", "4624", GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4624", GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1);

			Constant.DisableItemOption("AMFInputFunctions", "4617", GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4617", GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1);
			Constant.DisableItemOption("AMFInputFunctions", "4625", GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4625", GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1);

			Constant.DisableItemOption("AMFInputFunctions", "4618", GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4618", GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1);
			Constant.DisableItemOption("AMFInputFunctions", "4626", GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4626", GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1);

			Constant.DisableItemOption("AMFInputFunctions", "4619", GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4619", GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1);
			Constant.DisableItemOption("AMFInputFunctions", "4627", GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4627", GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1);

			Constant.DisableItemOption("AMFInputFunctions", "4620", GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4620", GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1);
			Constant.DisableItemOption("AMFInputFunctions", "4628", GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4628", GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1);

			Constant.DisableItemOption("AMFInputFunctions", "4621", GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4621", GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1);
			Constant.DisableItemOption("AMFInputFunctions", "4629", GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1);
            Constant.DisableItemOption("AMFAnalogInputFunctions", "4629", GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1);
		}

        /// <summary>
        /// Digital input n's enable flag drives output item 4712+n; for example, input 1 drives
        /// 4713 and input 8 drives 4720.
        /// </summary>
        public void MAJDigiInToDigiOutOutputList()
        {
            Constant.DisableItemOption("AMFOutputFunctions", "4713", GetUInt16Value("D1_ENABLE_DO_ON_DI1") == 1);
            Constant.DisableItemOption("AMFOutputFunctions", "4714", GetUInt16Value("D1_ENABLE_DO_ON_DI2") == 1);
            Constant.DisableItemOption("AMFOutputFunctions", "4715", GetUInt16Value("D1_ENABLE_DO_ON_DI3") == 1);
            Constant.DisableItemOption("AMFOutputFunctions", "4716", GetUInt16Value("D1_ENABLE_DO_ON_DI4") == 1);
            Constant.DisableItemOption("AMFOutputFunctions", "4717", GetUInt16Value("D1_ENABLE_DO_ON_DI5") == 1);
            Constant.DisableItemOption("AMFOutputFunctions", "4718", GetUInt16Value("D1_ENABLE_DO_ON_DI6") == 1);
            Constant.DisableItemOption("AMFOutputFunctions", "4719", GetUInt16Value("D1_ENABLE_DO_ON_DI7") == 1);
            Constant.DisableItemOption("AMFOutputFunctions", "4720", GetUInt16Value("D1_ENABLE_DO_ON_DI8") == 1);
        }

        public void UpdateDisplayForProduct(string lang)
        {
            UpdateDisplayActivePowerRegulation(lang);
        }

		/// <summary>
		/// Replaces "Bus" in the Display text of the mains kW and kvar variables with the word for
		/// the language. A language other than en, fr, es or it throws KeyNotFoundException. Once
		/// replaced, "Bus" is gone, so a later call changes nothing until ChangeVarLang reloads
		/// Display from the XML.
		/// </summary>
		public void UpdateDisplayActivePowerRegulation(string lang)
		{
			string[] varList = { "D1_BUS_KW", "D1_BUS_KVAR" };
			Dictionary<string, string> langs = new Dictionary<string, string> { { "en", "Mains" }, { "fr", "Réseau" }, { "es", "Red" }, { "it", "Rete" } };
			foreach(string v in varList)
			{
				// This reads the dictionary directly rather than through the class indexer, so a
				// missing name throws KeyNotFoundException instead of giving null.
				LVarParameter varPar = _vars[v] as LVarParameter;
				if(varPar != null)
				{
					string result = varPar.Display;
					varPar.Display = result.Replace("Bus", langs[lang]);
				}
			}
		}

        #endregion

		/// <summary>
		/// Public ordered lists of the function parameter names, with the same keys as the private
		/// tables. MAJRemoteStartTimer walks the input lists.
		/// </summary>
		public static readonly List<string> ListOutputsFunctions =
								 new List<string> { "D1_OUTPUT1_FUNCTION",
                                                    "D1_OUTPUT2_FUNCTION",
                                                    "D1_OUTPUT3_FUNCTION",
                                                    "D1_OUTPUT4_FUNCTION",
                                                    "D1_OUTPUT5_FUNCTION",
                                                    "D1_OUTPUT6_FUNCTION",
                                                    "D1_RELAY1_FUNCTION",
                                                    "D1_RELAY2_FUNCTION"};

		public static readonly List<string> ListCANOpenOutputsFunctions =
								 new List<string> { "D1_FCT_CANOPEN_OUTPUT01",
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
													"D1_FCT_CANOPEN_OUTPUT32"};

		/// <summary>
		/// The nine wired digital input function parameters, in channel order.
		/// </summary>
		public static readonly List<string> ListDigitalInputsFunctions =
								 new List<string> { "D1_DIJ1_FUNCTION",
													"D1_DIJ2_FUNCTION",
													"D1_DIJ3_FUNCTION",
													"D1_DIJ4_FUNCTION",
													"D1_DIJ5_FUNCTION",
													"D1_DIJ6_FUNCTION",
													"D1_DIJ7_FUNCTION",
													"D1_DIJ8_FUNCTION",
													"D1_DIJ9_FUNCTION"};

		/// <summary>
		/// The three analog function parameters, in channel order.
		/// </summary>
		public static readonly List<string> ListAnalogInputsFunctions =
								 new List<string> { "D1_FCT_MEAS1",
													"D1_FCT_MEAS2",
													"D1_FCT_MEAS3"};

		/// <summary>
		/// The 32 CANopen input function parameters, in channel order.
		/// </summary>
		public static readonly List<string> ListCANOpenInputsFunctions =
								 new List<string> { "D1_FCT_CANOPEN_INPUT01",
													"D1_FCT_CANOPEN_INPUT02",
													"D1_FCT_CANOPEN_INPUT03",
													"D1_FCT_CANOPEN_INPUT04",
													"D1_FCT_CANOPEN_INPUT05",
													"D1_FCT_CANOPEN_INPUT06",
													"D1_FCT_CANOPEN_INPUT07",
													"D1_FCT_CANOPEN_INPUT08",
													"D1_FCT_CANOPEN_INPUT09",
													"D1_FCT_CANOPEN_INPUT10",
													"D1_FCT_CANOPEN_INPUT11",
													"D1_FCT_CANOPEN_INPUT12",
													"D1_FCT_CANOPEN_INPUT13",
													"D1_FCT_CANOPEN_INPUT14",
													"D1_FCT_CANOPEN_INPUT15",
													"D1_FCT_CANOPEN_INPUT16",
													"D1_FCT_CANOPEN_INPUT17",
													"D1_FCT_CANOPEN_INPUT18",
													"D1_FCT_CANOPEN_INPUT19",
													"D1_FCT_CANOPEN_INPUT20",
													"D1_FCT_CANOPEN_INPUT21",
													"D1_FCT_CANOPEN_INPUT22",
													"D1_FCT_CANOPEN_INPUT23",
													"D1_FCT_CANOPEN_INPUT24",
													"D1_FCT_CANOPEN_INPUT25",
													"D1_FCT_CANOPEN_INPUT26",
													"D1_FCT_CANOPEN_INPUT27",
													"D1_FCT_CANOPEN_INPUT28",
													"D1_FCT_CANOPEN_INPUT29",
													"D1_FCT_CANOPEN_INPUT30",
													"D1_FCT_CANOPEN_INPUT31",
													"D1_FCT_CANOPEN_INPUT32"};
	}
}
