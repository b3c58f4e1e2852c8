/*
 * Holds the device's variable address map and protocol constants, plus four name-keyed
 * dictionaries of units, min/max limits, accuracies and options filled from an embedded XML
 * resource. LoadDefault must run first, because ChangeLang only relabels entries that are already
 * loaded. ChangeLang reads a language file from the application directory, or else from an
 * embedded resource with the same name. Static helpers decide from block offsets and sizes whether
 * a variable index is valid, writable or Modbus-capable, and map hardware type ids to product
 * names and back. LConstantXml is the XmlSerializer shape of those files.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using DravoVio.Util;

namespace DravoVio.Device.Lorrotec
{
	#region Constantes
	class LConstantLorrotec
	{
		// Bloc COMMUN 
		//      OFFSET         NOM     SIZE          COMMENTAIRE
		//       0              MC      118         Mesures communes
		//     1000             PC      229         Parametres communes
		//                      PWD     6           Password for Parametres communes
		//     2000             IC      227         Interruption Communes
		public const int OFFSET_MEAS_COM = 0;
		/// <summary>
		/// Each block covers OFFSET up to OFFSET+BLOC-1, so common measures are indices 0 to 117.
		/// </summary>
		public const int BLOC_MEAS_COM = 118;
		public const int OFFSET_CONF_COM = 1000;
		/// <summary>
		/// The first 6 indices of the common configuration block (1000 to 1005) are password slots,
		/// which IsVarValid and IsVarModif both reject.
		/// </summary>
		public const int PWD_CONF_COM = 6;
		public const int BLOC_CONF_COM = 229;
		public const int OFFSET_INTR_COM = 2000;
		public const int BLOC_INTR_COM = 227;
		#region Bloc Source1
		//      OFFSET         NOM     SIZE          COMMENTAIRE
		//      10000            M1     44          Mesures
		public const int OFFSET_MEAS_S1 = 10000;
		public const int BLOC_MEAS_S1 = 44;
		//      11000            C1     254         Parametres
		public const int OFFSET_CONF_S1 = 11000;
		public const int BLOC_CONF_S1 = 254;
		//      12000            I1     182         Interruptions
		public const int OFFSET_INTR_S1 = 12000;
		public const int BLOC_INTR_S1 = 182;
		#endregion

		#region Bloc Source2
		//      OFFSET         NOM     SIZE          COMMENTAIRE
		//      20000            M2     38          Mesures
		public const int OFFSET_MEAS_S2 = 20000;
		public const int BLOC_MEAS_S2 = 38;
		//      21000            C2     235         Parametres
		public const int OFFSET_CONF_S2 = 21000;
		public const int BLOC_CONF_S2 = 235;
		//      22000            I2     171         Interruptions
		public const int OFFSET_INTR_S2 = 22000;
		public const int BLOC_INTR_S2 = 171;
		#endregion
		public const int UDP_PORT = 7024;
		public const int UDP_TIMEOUT = 5000;	// msec
		/// <summary>
		/// Upper bound on variables per frame; nothing in this class enforces it.
		/// </summary>
		public const int MAX_FRAME_VARS = 50;

		#region PROTOCOL CMD & TYPE DEFINE
		public const byte CMD_GET = 12;
		public const byte CMD_SET = 13;
		public const byte TYPE_VAR = 10;
		public const byte TYPE_FLASH = 11;
		public const byte TYPE_SERIAL = 12;
		public const byte TYPE_VER = 13;
		public const byte TYPE_PASS = 14;
		public const byte TYPE_RESULT = 15;
		public const byte TYPE_MODBUS = 16; 
		#endregion

		#region Lorrotec Web Access Info & Url
		public const string URL_DOWNLOAD_PARAM = "A51_File.txt";
		public const string URL_UPLOAD_PARAM = "m360.htm";
		public const string FIELD_UPLOAD_PARAM = "e";
		public const int SCADA_INTERVAL = 1500;
		#endregion // Lorrotec Web Access Info & Url

		#region Product Hardware Type
		public const string VAR_HW_TYPE = "V00109";

		public const int HW_TYPE_LORROTEC_PLUS = 1;
		public const int HW_TYPE_LORROTEC = 2;
		public const int HW_TYPE_LORROTEC_ILS = 3;

		public const string NAME_LORROTEC_PLUS = "LORROTEC PLUS - A51Z1";
		public const string NAME_LORROTEC = "LORROTEC - A51Z2";
		public const string NAME_LORROTEC_ILS = "LORROTEC ILS - A51Z3";
		#endregion

		/// <summary>
		/// The dictionaries are keyed by the Name of each XML entry and created empty in the
		/// constructor, so lookups before LoadDefault return null rather than throwing.
		/// </summary>
		private Dictionary<string, LUnit> _units;
		private Dictionary<string, LMinMax> _minmaxs;
		private Dictionary<string, LAccuracy> _accuracies;
		private Dictionary<string, LListXmlItem> _options;

		public Dictionary<string, LListXmlItem> Options
		{
			get { return _options; }
		}

		public Dictionary<string, LUnit> Units
		{
			get { return _units; }
		}

		public Dictionary<string, LAccuracy> Accuracies
		{
			get { return _accuracies; }
		}

		public LConstantLorrotec()
		{
			_units = new Dictionary<string, LUnit>();
			_minmaxs = new Dictionary<string, LMinMax>();
			_accuracies = new Dictionary<string, LAccuracy>();
			_options = new Dictionary<string, LListXmlItem>();
		}

		/// <summary>
		/// Returns 0 on success and -1 if opening or deserializing the resource throws. Names must
		/// be unique within each list, since Add throws on a duplicate key and that code is outside
		/// the try.
		/// </summary>
		public int LoadDefault()
		{
			Assembly assy = Assembly.GetExecutingAssembly();
			LConstantXml doc;

			try
			{
				Stream stm = assy.GetManifestResourceStream("DravoVio.Device.Lorrotec.Lorrotec_Constant_en.xml");

				XmlSerializer xs = new XmlSerializer(typeof(LConstantXml));
				doc = xs.Deserialize(stm) as LConstantXml;

				stm.Close();
			}
			catch
			{
				return -1;
			}

			// Clearing happens only after a successful parse, so a failed load keeps whatever was
			// loaded before.
			_units.Clear();
			foreach (LUnit unit in doc.Units)
			{
				_units.Add(unit.Name, unit);
			}

			_minmaxs.Clear();
			foreach (LMinMax minmax in doc.MinMaxs)
			{
				_minmaxs.Add(minmax.Name, minmax);
			}

			_accuracies.Clear();
			foreach (LAccuracy acc in doc.Accuracies)
			{
				_accuracies.Add(acc.Name, acc);
			}

			_options.Clear();
			foreach (LListXmlItem option in doc.Options)
			{
				_options.Add(option.Name, option);
			}

			return 0;
		}

		/// <summary>
		/// A lang of "fr" looks for "Lorrotec_Constant_fr.xml"; if nothing can be read, all labels
		/// stay as they were.
		/// </summary>
		public void ChangeLang(string lang)
		{
			string fileName = "Lorrotec_Constant_" + lang + ".xml";
			LConstantXml doc = GetDataStore(fileName);

			if (doc != null)
			{
				ChangeLang(doc);
			}
		}

		public LUnit GetUnit(string name)
		{
			LUnit unit;

			if (_units.TryGetValue(name, out unit) == true) return unit;
			return null;
		}

		/// <summary>
		/// Linear scan that returns the first unit with a matching Value in dictionary enumeration
		/// order, or null if none matches.
		/// </summary>
		public LUnit GetUnitByValue(int value)
		{
			foreach (KeyValuePair<string, LUnit> kvp in _units)
			{
				if (kvp.Value.Value == value)
				{
					return kvp.Value;
				}
			}

			return null;
		}

		public LMinMax GetMinMax(string name)
		{
			LMinMax minmax;

			if (_minmaxs.TryGetValue(name, out minmax) == true) return minmax;
			return null;
		}

		public LAccuracy GetAccuracy(string name)
		{
			LAccuracy accuracy;

			if (_accuracies.TryGetValue(name, out accuracy) == true) return accuracy;
			return null;
		}

		public LAccuracy GetAccuracyByValue(int value)
		{
			foreach (KeyValuePair<string, LAccuracy> kvp in _accuracies)
			{
				if (kvp.Value.Value == value)
				{
					return kvp.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// A file in the application base directory takes precedence over the embedded resource. If
		/// that file exists but fails to parse, the resource is not tried. Errors are swallowed and
		/// null is returned.
		/// </summary>
		private LConstantXml GetDataStore(string fileName)
		{
			LConstantXml doc = null;

			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);

			if (File.Exists(path) == true)
			{
				TextReader tr = null;
				try
				{
					tr = new StreamReader(path);

					XmlSerializer xs = new XmlSerializer(typeof(LConstantXml));
					doc = xs.Deserialize(tr) as LConstantXml;
				}
				catch
				{
					
				}
				finally
				{
					if (tr != null) tr.Close();
				}
			}
			else
			{
				Assembly assy = Assembly.GetExecutingAssembly();
				Stream stm = null;
				try
				{
					stm = assy.GetManifestResourceStream("DravoVio.Device.Lorrotec." + fileName);

					XmlSerializer xs = new XmlSerializer(typeof(LConstantXml));
					doc = xs.Deserialize(stm) as LConstantXml;
				}
				catch
				{

				}
				finally
				{
					if (stm != null) stm.Close();
				}
			}

			return doc;
		}

		/// <summary>
		/// Changes only the Label of objects already in the dictionaries and never adds entries, so
		/// names missing from the default set are ignored. Callers holding references to these
		/// LUnit or LXmlItem objects see the new labels.
		/// </summary>
		private void ChangeLang(LConstantXml doc)
		{
			LUnit oUnit;
			foreach (LUnit unit in doc.Units)
			{
				if (_units.TryGetValue(unit.Name, out oUnit) == true)
				{
					oUnit.Label = unit.Label;
				}
			}

			LListXmlItem oItem;
			foreach (LListXmlItem opt in doc.Options)
			{
				if (_options.TryGetValue(opt.Name, out oItem) == true)
				{
					foreach (LXmlItem item in opt.Items)
					{
						// Option items are matched by Name inside the option, and only the first
						// match is relabelled.
						foreach (LXmlItem oItem2 in oItem.Items)
						{
							if (oItem2.Name == item.Name)
							{
								oItem2.Label = item.Label;
								break;
							}
						}
					}
				}
			}
		}
		#region VarHalper 
		/// <summary>
		/// The section is chosen by the highest start offset idx reaches, then its blocks are
		/// checked. Example: 21100 is at least 20000 and lies in 21000 to 21234, so it returns
		/// true. 12500 falls in the source 1 range but in none of its blocks (interrupts end at
		/// 12181), so it returns false. Negative indices fail every branch.
		/// </summary>
		public static bool IsVarValid(int idx)
		{
			if (idx >= OFFSET_MEAS_S2)
			{
				if (idx >= OFFSET_INTR_S2 && idx < OFFSET_INTR_S2 + BLOC_INTR_S2) return true;
				if (idx >= OFFSET_CONF_S2 && idx < OFFSET_CONF_S2 + BLOC_CONF_S2) return true;
				// Reached only when idx is at least the measure offset, so this single upper-bound
				// test is enough for the measure block.
				if (idx < OFFSET_MEAS_S2 + BLOC_MEAS_S2) return true;
			}
			else if (idx >= OFFSET_MEAS_S1)
			{
				if (idx >= OFFSET_INTR_S1 && idx < OFFSET_INTR_S1 + BLOC_INTR_S1) return true;
				if (idx >= OFFSET_CONF_S1 && idx < OFFSET_CONF_S1 + BLOC_CONF_S1) return true;
				if (idx < OFFSET_MEAS_S1 + BLOC_MEAS_S1) return true;
			}
			else if (idx >= OFFSET_MEAS_COM)
			{
				if (idx >= OFFSET_INTR_COM && idx < OFFSET_INTR_COM + BLOC_INTR_COM) return true;
				if (idx >= OFFSET_CONF_COM + PWD_CONF_COM && idx < OFFSET_CONF_COM + BLOC_CONF_COM) return true;
				if (idx < OFFSET_MEAS_COM + BLOC_MEAS_COM) return true;
			}

			return false;
		}

		/// <summary>
		/// Only configuration blocks are writable. Example: 1010 returns true, while password slot
		/// 1003 and measure 50 return false.
		/// </summary>
		public static bool IsVarModif(int idx)
		{
			if (idx >= OFFSET_MEAS_S2)
			{
				if (idx >= OFFSET_CONF_S2 && idx < OFFSET_CONF_S2 + BLOC_CONF_S2) return true;
			}
			else if (idx >= OFFSET_MEAS_S1)
			{
				if (idx >= OFFSET_CONF_S1 && idx < OFFSET_CONF_S1 + BLOC_CONF_S1) return true;
			}
			else if (idx >= OFFSET_MEAS_COM)
			{
				if (idx >= OFFSET_CONF_COM + PWD_CONF_COM && idx < OFFSET_CONF_COM + BLOC_CONF_COM) return true;
			}

			return false;
		}

		/// <summary>
		/// Only the two source configuration blocks qualify; common configuration returns false
		/// here even though IsVarModif allows it.
		/// </summary>
		public static bool IsVarModbus(int idx)
		{
			if (idx >= OFFSET_MEAS_S2)
			{
				if (idx >= OFFSET_CONF_S2 && idx < OFFSET_CONF_S2 + BLOC_CONF_S2) return true;
			}
			else if (idx >= OFFSET_MEAS_S1)
			{
				if (idx >= OFFSET_CONF_S1 && idx < OFFSET_CONF_S1 + BLOC_CONF_S1) return true;
			}

			return false;
		}
		#endregion // VarHalper

		/// <summary>
		/// An unknown id returns an empty string rather than throwing.
		/// </summary>
		public static string GetProductName(int id)
		{
			switch (id)
			{	
				case HW_TYPE_LORROTEC_PLUS:
					return NAME_LORROTEC_PLUS;
				case HW_TYPE_LORROTEC:
					return NAME_LORROTEC;
				case HW_TYPE_LORROTEC_ILS:
					return NAME_LORROTEC_ILS;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Unknown or null names fall back to HW_TYPE_LORROTEC. GetProductName returns an empty
		/// string for unknown ids, so the two are not inverse for bad input.
		/// </summary>
		public static int GetProductHwType(string productname)
		{
			switch (productname)
			{
				case NAME_LORROTEC_PLUS:
					return HW_TYPE_LORROTEC_PLUS;
				case NAME_LORROTEC:
					return HW_TYPE_LORROTEC;
				case NAME_LORROTEC_ILS:
					return HW_TYPE_LORROTEC_ILS;
			}

			return HW_TYPE_LORROTEC;
		}
	}
	#endregion // Constant

	// XmlFile
	[XmlRoot("DravoVioDevice", Namespace = "")]
	public class LConstantXml
	{
		/// <summary>
		/// These element names define the file format: a DravoVioDevice root with no namespace,
		/// where each list is a wrapper element (such as Units) holding repeated child items (such
		/// as Unit).
		/// </summary>
		[XmlArray("Units")]
		[XmlArrayItem("Unit", typeof(LUnit))]
		public List<LUnit> Units { get; set; }

		[XmlArray("MinMaxs")]
		[XmlArrayItem("MinMax", typeof(LMinMax))]
		public List<LMinMax> MinMaxs { get; set; }

		[XmlArray("Accuracies")]
		[XmlArrayItem("Acc", typeof(LAccuracy))]
		public List<LAccuracy> Accuracies { get; set; }

		[XmlArray("Options")]
		[XmlArrayItem("Option", typeof(LListXmlItem))]
		public List<LListXmlItem> Options { get; set; }
	}
}
