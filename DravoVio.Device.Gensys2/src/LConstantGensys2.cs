/*
 * Holds the device's lookup tables of units, min/max ranges, accuracies and options, keyed by item
 * Name and filled once at construction from the embedded English XML resource. FetchAll
 * deserializes that resource into LConstant and copies each list into its dictionary, and the
 * lookups by name or by Value read those dictionaries. ChangeLang later loads another language
 * file and only overwrites labels on the objects already held, so anything bound to them sees the
 * change. DisableItemOption and IsFunctionEnable toggle IsEnabled on option items in place.
 */
namespace DravoVio.Device.Gensys2
{
    using System;
    using System.Windows;
    using System.IO;
    using System.Reflection;
    using System.Xml.Serialization;

    using DravoVio.Widget;
    using System.Collections.Generic;

    public class LConstantGensys2
    {

        /// <summary>
        /// Resource name of the English table read by FetchAll; ChangeLang builds the same pattern
        /// with its own language code.
        /// </summary>
        private const string SOURCE = @"DravoVio.Device.Gensys2.Gensys2_Constant_en.xml";


        public const double SCADA_INTERVAL = 2000.0;

        public const string NAME_G2_STD = "GENSYS 2.0 - A53Z0";
        public const string NAME_G2_CORE = "GENSYS 2.0 CORE - A53Z1";
        public const string NAME_G2_LT = "GENSYS 2.0 LT - A53Z2";
        public const string NAME_G2_MARINE_STD = "GENSYS 2.0 MARINE - A53Z3";
        public const string NAME_G2_MARINE_CORE = "GENSYS 2.0 CORE MARINE - A53Z4";
        public const string NAME_M2_STD = "MASTER 2.0 - A54Zx / A53Cx";


        /// <summary>
        /// Every table is keyed by the Name attribute of its entries, so names must be unique
        /// within each list.
        /// </summary>
        protected Dictionary<string, LUnit> _units;
        protected Dictionary<string, LOption> _options;
        protected Dictionary<string, LAccuracy> _accuracies;
        protected Dictionary<string, LMinMax> _minmaxs;
        protected Dictionary<string, LUserLevel> _userlevels;


        public Dictionary<string, LUnit> Units { get { return _units; } }
        public Dictionary<string, LAccuracy> Accuracies { get { return _accuracies; } }
        public Dictionary<string, LOption> Options { get { return _options; } }

        /// <summary>
        /// The dictionaries are created before FetchAll because it adds into them; if loading fails
        /// they stay empty.
        /// </summary>
        public LConstantGensys2()
        {
            _units = new Dictionary<string, LUnit>();
            _minmaxs = new Dictionary<string, LMinMax>();
            _accuracies = new Dictionary<string, LAccuracy>();
            _userlevels = new Dictionary<string, LUserLevel>();
            _options = new Dictionary<string, LOption>();
            FetchAll();
        }

        public LUnit GetUnit(string name)
        {
            LUnit unit;
            if (_units.TryGetValue(name, out unit))
            {
                return unit;
            }
            return null;
        }
        /// <summary>
        /// Linear scan in dictionary enumeration order that returns the first unit whose Value
        /// matches, or null when none does.
        /// </summary>
        public LUnit GetUnitByValue(int value)
        {
            foreach (var unit in _units)
            {
                if (unit.Value.Value == value)
                {
                    return unit.Value;
                }
            }
            return null;
        }

        public LMinMax GetMinMax(string name)
        {
            LMinMax minmax;
            if (_minmaxs.TryGetValue(name, out minmax))
            {
                return minmax;
            }
            return null;
        }

        public LAccuracy GetAccuracy(string name)
        {
            LAccuracy accuracy;
            if (_accuracies.TryGetValue(name, out accuracy))
            {
                return accuracy;
            }
            return null;
        }
        /// <summary>
        /// Same first-match scan as GetUnitByValue, over the accuracies; null when no Value
        /// matches.
        /// </summary>
        public LAccuracy GetAccuracyByValue(int value)
        {
            foreach (var acc in _accuracies)
            {
                if (acc.Value.Value == value)
                {
                    return acc.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks first for a language file beside the application, so lang "fr" gives
        /// Gensys2_Constant_fr.xml in the base directory, and otherwise for the embedded resource
        /// DravoVio.Device.Gensys2.Gensys2_Constant_fr.xml. Any exception while deserializing
        /// returns early and leaves the current labels as they were.
        /// </summary>
        public void ChangeLang(string lang)
        {
            string path = "Gensys2_Constant_" + lang + ".xml";
            // Désérialisation
            XmlSerializer xs = new XmlSerializer(typeof(LConstant));
            LConstant constants;
            string debugpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            if (File.Exists(debugpath))
            {
                TextReader tr = new StreamReader(debugpath);
                try
                {
                    constants = xs.Deserialize(tr) as LConstant;
                }
                catch (Exception)
                {
                    return;
                }
            }
            else
            {
                // resource constant
                Assembly assembly = Assembly.GetExecutingAssembly();
                Stream tr = assembly.GetManifestResourceStream("DravoVio.Device.Gensys2." + path);
                try
                {
                    constants = xs.Deserialize(tr) as LConstant;
                }
                catch (Exception)
                {
                    return;
                }
            }

            // A null result also leaves every table untouched.
            if (constants == null)
            {
                return;
            }
            ChangeLang(constants);
        }


        /// <summary>
        /// Deserialization errors are traced and leave the tables empty. The Add calls sit outside
        /// the try, so a duplicate Name in any list throws ArgumentException out of the
        /// constructor.
        /// </summary>
        private void FetchAll()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream stream = assembly.GetManifestResourceStream(SOURCE);

            // Désérialisation
            XmlSerializer xs = new XmlSerializer(typeof(LConstant));
            LConstant constants;
            try
            {
                constants = xs.Deserialize(stream) as LConstant;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                return;
            }
            if (constants == null)
            {
                return;
            }

            foreach (var unit in constants.Units)
            {
                _units.Add(unit.Name, unit);
            }
            foreach (var minmax in constants.MinMaxs)
            {
                _minmaxs.Add(minmax.Name, minmax);
            }
            foreach (var acc in constants.Accuracies)
            {
                _accuracies.Add(acc.Name, acc);
            }
            foreach (var opt in constants.Options)
            {
                _options.Add(opt.Name, opt);
            }
        }

        // Change lang
        private void ChangeLang(LConstant constants)
        {
            LUnit unit;
            foreach (var new_unit in constants.Units)
            {
                if (_units.TryGetValue(new_unit.Name, out unit))
                {
                    unit.Label = new_unit.Label;
                }
            }

            LOption opt;
            foreach (var new_option in constants.Options)
            {
                if (_options.TryGetValue(new_option.Name, out opt))
                {
                    foreach (var new_item in new_option.Items)
                    {
                        // The first existing item with the same name takes the label; later
                        // duplicates keep theirs.
                        foreach (var item in opt.Items)
                        {
                            if (item.Name == new_item.Name)
                            {
                                item.Label = new_item.Label;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary, the same one as the Options property, so changes made by
        /// callers affect every later lookup.
        /// </summary>
        public Dictionary<string, LOption> GetOptions()
        {
            return _options;
        }
        /// <summary>
        /// Despite the name, this sets IsEnabled to the given value, so passing true re-enables the
        /// item. Every item with the matching name is changed. OptionName must name a loaded
        /// option, because TryGetValue overwrites the new LOption with null on a miss and Items is
        /// then read from it.
        /// </summary>
        public void DisableItemOption(string OptionName, string ItemName, bool IsEnabled)
        {
            LOption optionname = new LOption();
            Options.TryGetValue(OptionName, out optionname);
            List<LItem> ItemListName = new List<LItem>();
            ItemListName = optionname.Items;
            foreach (var itemname in ItemListName)
            {
                if (itemname.Name == ItemName)
                {
                    itemname.IsEnabled = IsEnabled;
                }
            }
        }
        /// <summary>
        /// Applies the same state to the item in all four function lists, so all four option names
        /// must be present in the loaded table.
        /// </summary>
        public void DisableItemOutputFunction(string ItemName, bool IsEnabled)
        {
            DisableItemOption("Functions", ItemName, IsEnabled);
            DisableItemOption("FunctionsLT", ItemName, IsEnabled);
            DisableItemOption("FunctionsMaster", ItemName, IsEnabled);
            DisableItemOption("FunctionsMarine", ItemName, IsEnabled);
        }

        /// <summary>
        /// Unlike DisableItemOption, an unknown option name does nothing here, and only the first
        /// item with the matching name is changed.
        /// </summary>
        public void IsFunctionEnable(string OptionsName, string ItemName, bool Enabled)
        {
            LOption optionname = new LOption();
            foreach (var optname in Options)
            {
                if (_options.TryGetValue(OptionsName, out optionname))
                {
                    foreach (var itemname in optionname.Items)
                    {
                        if (itemname.Name == ItemName)
                        {
                            itemname.IsEnabled = Enabled;
                            break;
                        }
                    }
                }
            }
        }
    }

    
    // Classes serialisable dédiées a Gensys 2
    [System.Xml.Serialization.XmlRoot("DravoVioDevice", Namespace = "")]
    public class LConstant
    {
        /// <summary>
        /// Maps the root DravoVioDevice element with no namespace: each list is a wrapper element,
        /// such as Units holding Unit children, and each child becomes the given item type.
        /// </summary>
        [XmlArray("Units")]
        [XmlArrayItem("Unit", typeof(LUnit))]
        public List<LUnit> Units
        {
            get;
            set;
        }

        [XmlArray("MinMaxs")]
        [XmlArrayItem("MinMax", typeof(LMinMax))]
        public List<LMinMax> MinMaxs
        {
            get;
            set;
        }

        /// <summary>
        /// Acc elements are built with the LAccuracy parameterless constructor, so Place and Label
        /// start at 0 and "1" until the XML attributes set them.
        /// </summary>
        [XmlArray("Accuracies")]
        [XmlArrayItem("Acc", typeof(LAccuracy))]
        public List<LAccuracy> Accuracies
        {
            get;
            set;
        }

        [XmlArray("UserLevels")]
        [XmlArrayItem("Level", typeof(LUserLevel))]
        public List<LUserLevel> UserLevels
        {
            get;
            set;
        }

        [XmlArray("Options")]
        [XmlArrayItem("Option", typeof(LOption))]
        public List<LOption> Options
        {
            get;
            set;
        }
    }
}
