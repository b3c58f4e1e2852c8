/*
 * Loads the device's catalogue of units, value ranges, accuracies and option lists from an
 * embedded English XML resource and answers lookups over it. The constructor fills the
 * dictionaries through FetchAll, which also trims options for the product type. ChangeLang later
 * reloads a language file, from the program folder or else the embedded copy, and overwrites only
 * the labels of entries already present. Other methods edit option items in place: they enable or
 * disable items, change labels, append custom items that are also tracked per option, and read
 * item values or labels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace DravoVio.Device.Lorrotec2V1
{
    public class LConstantLorrotec2
    {
        /// <summary>
        /// Manifest resource name of the embedded English constants. FetchAll reads this resource
        /// whatever the language.
        /// </summary>
        const string SOURCE = "DravoVio.Device.Lorrotec2V1.Lorrotec2_Constant_en.xml";

        public const double SCADA_INTERVAL = 2000;

        /// <summary>
        /// Custom items added by AddCustomItemOption, keyed by option name. Each list holds the
        /// same LItem objects that were appended to the option, so an edit through either one shows
        /// in both.
        /// </summary>
        Dictionary<string, List<LItem>> LCustomItems;

        /// <summary>
        /// Catalogue tables keyed by each entry's Name attribute. In FetchAll, Dictionary.Add
        /// throws ArgumentException on a duplicate name, outside the try block, so the exception
        /// reaches the constructor's caller.
        /// </summary>
        protected Dictionary<string, LUnit> _units;
        protected Dictionary<string, LMinMax> _minmaxs;
        protected Dictionary<string, LAccuracy> _accuracies;
        protected Dictionary<string, LUserLevel> _userlevels;
        protected Dictionary<string, LOption> _options;

        /// <summary>
        /// Product variant fixed at construction and passed to SetProductsOptions from FetchAll.
        /// </summary>
        private Define.Lorrotec2 productTypeInRange { get; set;}

        /// <summary>
        /// The dictionaries must exist before FetchAll runs, because it adds to them and trims
        /// options.
        /// </summary>
        public LConstantLorrotec2(Define.Lorrotec2 productType)
        {
            _units = new Dictionary<string, LUnit>();
            _minmaxs = new Dictionary<string, LMinMax>();
            _accuracies = new Dictionary<string, LAccuracy>();
            _userlevels = new Dictionary<string, LUserLevel>();
            _options = new Dictionary<string, LOption>();

            productTypeInRange = productType;

            FetchAll();

            LCustomItems = new Dictionary<string, List<LItem>>();
        }

        /// <summary>
        /// Returns null instead of throwing when the name is absent.
        /// </summary>
        public LUnit GetUnit(string name)
        {
            LUnit item;
            if (_units.TryGetValue(name, out item)) return item;
            return null;
        }

        /// <summary>
        /// Linear scan that returns the first unit whose Value matches, in dictionary enumeration
        /// order, or null when none does. If several units share a value, that order decides which
        /// one is returned.
        /// </summary>
        public LUnit GetUnitByValue(int value)
        {
            foreach(KeyValuePair<string, LUnit> p in _units)
            {
                if(p.Value.Value == value)
                {
                    return p.Value;
                }
            }
            return null;
        }

        public LMinMax GetMinMax(string name)
        {
            LMinMax item;
            if (_minmaxs.TryGetValue(name, out item)) return item;
            return null;
        }

        public LAccuracy GetAccuracy(string name)
        {
            LAccuracy item;
            if (_accuracies.TryGetValue(name, out item)) return item;
            return null;
        }

        /// <summary>
        /// Same scan as GetUnitByValue, over accuracies.
        /// </summary>
        public LAccuracy GetAccuracyByValue(int value)
        {
            foreach (KeyValuePair<string, LAccuracy> p in _accuracies)
            {
                if (p.Value.Value == value)
                {
                    return p.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a deep copy of the named option, so callers can change its items without
        /// touching the catalogue. For an unknown name it returns a new LOption whose Items is
        /// null, not null itself.
        /// </summary>
        public LOption GetOptions(string nameOption)
        {
            LOption item = new LOption();
            foreach (KeyValuePair<string, LOption> p in _options)
            {
                if(p.Key == nameOption)
                {
                    item = (LOption)p.Value.Clone();
                }
            }
            return item;
        }

        /// <summary>
        /// Only "fr" and "en" are accepted, so any other code, such as "de", loads the English
        /// file. A file next to the executable takes priority over the embedded resource of the
        /// same name. A parse failure or a null result returns early and leaves the current labels
        /// unchanged.
        /// </summary>
        public void ChangeLang(string lang)
        {
            string FILENAME = "Lorrotec2_Constant_" + lang + ".xml";
            if (!(lang.Equals("fr") || lang.Equals("en")))
            {
                FILENAME = "Lorrotec2_Constant_en.xml" ;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(LConstant));

            LConstant conf;

            // The file name is resolved against the application base directory, not the current
            // working directory.
            string filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FILENAME);

            if (File.Exists(filename))
            {
                TextReader reader = new StreamReader(filename);
                try
                {
                    conf = serializer.Deserialize(reader) as LConstant;
                }
                catch (Exception)
                {
                    return;
                }
            }
            else
            {
                // The resource name is the namespace prefix plus the file name, for example
                // "DravoVio.Device.Lorrotec2V1.Lorrotec2_Constant_fr.xml".
                Assembly asy = Assembly.GetExecutingAssembly();
                Stream fs = asy.GetManifestResourceStream(("DravoVio.Device.Lorrotec2V1." + FILENAME));
                try
                {
                    conf = serializer.Deserialize(fs) as LConstant;
                }
                catch (Exception)
                {
                    return;
                }
            }

            if(conf == null)
            {
                return;
            }

            // Copies only the labels of existing units and option items. Values, ranges and
            // accuracies stay as first loaded.
            ChangeLang(conf);
        }

        /// <summary>
        /// These properties return the live dictionaries, so any change a caller makes alters the
        /// shared catalogue.
        /// </summary>
        public Dictionary<string, LOption> Options { get { return _options; } }

        public Dictionary<string, LUnit> Units { get { return _units; } }

        public Dictionary<string, LAccuracy> Accuracies { get { return _accuracies; } }

        /// <summary>
        /// If deserializing fails or gives null, every table stays empty and the product trimming
        /// step is skipped.
        /// </summary>
        private void FetchAll()
        {
            Assembly asy = Assembly.GetExecutingAssembly();
            Stream source = asy.GetManifestResourceStream(SOURCE);

            XmlSerializer serializer = new XmlSerializer(typeof(LConstant));
            LConstant constants;
            try
            {
                constants = serializer.Deserialize(source) as LConstant;
            }
            catch (Exception)
            {
                return;
            }

            if (constants == null)
            {
                return;
            }

            foreach (LUnit unit in constants.Units)
            {
                _units.Add(unit.Name, unit);
            }

            foreach (LMinMax minmax in constants.MinMaxs)
            {
                _minmaxs.Add(minmax.Name, minmax);
            }

            foreach (LAccuracy acc in constants.Accuracies)
            {
                _accuracies.Add(acc.Name, acc);
            }

            foreach (LOption op in constants.Options)
            {
                _options.Add(op.Name, op);
            }
            // Runs only after the options are filled, because SetProductsOptions indexes
            // _options["EngineProtect"] directly and would otherwise throw KeyNotFoundException.
            SetProductsOptions(productTypeInRange);
        }

        public int GetMaxVarNum()
        {
            // Throws KeyNotFoundException when the catalogue has no "0_TO_MAXVARNUM" entry, for
            // example after FetchAll returned early.
            return _minmaxs["0_TO_MAXVARNUM"].Max;
        }

        /// <summary>
        /// SYNCHRO and ILS remove the item at index 2 of EngineProtect, the third item in file
        /// order, while PMS keeps the full list. Removal is by position, so each further call
        /// removes another item. It throws ArgumentOutOfRangeException when fewer than three items
        /// remain.
        /// </summary>
        public void SetProductsOptions(Define.Lorrotec2 productType)
        {
            switch (productType)
            {
                case Define.Lorrotec2.SYNCHRO:
                    _options["EngineProtect"].Items.RemoveAt(2);
                    break;
                case Define.Lorrotec2.ILS:
                    _options["EngineProtect"].Items.RemoveAt(2);
                    break;
                case Define.Lorrotec2.PMS:
                    break;
            }
        }

        /// <summary>
        /// Matches units by name, and option items by name within the same option. Entries that
        /// exist only in the new file are ignored. The inner break stops at the first item with a
        /// matching name.
        /// </summary>
        private void ChangeLang(LConstant constants)
        {
            LUnit unit;
            foreach (LUnit item in constants.Units)
            {
                if (_units.TryGetValue(item.Name, out unit))
                {
                    unit.Label = item.Label;
                }
            }

            LOption option;
            foreach (LOption option_new in constants.Options)
            {
                if (_options.TryGetValue(option_new.Name, out option))
                {
                    foreach (LItem item_new in option_new.Items)
                    {
                        foreach (LItem item in option.Items)
                        {
                            if (item.Name == item_new.Name)
                            {
                                item.Label = item_new.Label;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets IsEnabled on every item in the option whose Name equals ItemName, not only the
        /// first. The option must exist: on a miss, TryGetValue replaces the placeholder with null
        /// and reading Items throws NullReferenceException.
        /// </summary>
        public void DisableItemOption(string OptionName, string ItemName, bool IsEnabled)
        {
            LOption Option = new LOption();
            Options.TryGetValue(OptionName, out Option);
            List<LItem> Items = new List<LItem>();
            Items = Option.Items;
            foreach (LItem item in Items)
            {
                if (item.Name == ItemName)
                {
                    item.IsEnabled = IsEnabled;
                }
            }
        }
        /// <summary>
        /// Same lookup as DisableItemOption, but it replaces the Label of every item whose Name
        /// matches.
        /// </summary>
        public void ChangeLabelItemOption(string OptionName, string ItemName, string NewLabel)
        {
            LOption Option = new LOption();
            Options.TryGetValue(OptionName, out Option);
            List<LItem> Items = new List<LItem>();
            Items = Option.Items;
            foreach (LItem item in Items)
            {
                if (item.Name == ItemName)
                {
                    item.Label = NewLabel;
                }
            }
        }
        /// <summary>
        /// Applies one enable state to the logic-input and analog-input function lists of PMS, ILS
        /// and SYNCHRO. Each of those six option names must exist in the catalogue.
        /// </summary>
        public void DisableItemInputFunction(string ItemName, bool IsEnabled)
        {
            DisableItemOption(Define.Lorrotec2ConstantFile.PMSFUNCTIONSLIST["LogicInput"], ItemName, IsEnabled);
            DisableItemOption(Define.Lorrotec2ConstantFile.ILSFUNCTIONSLIST["LogicInput"], ItemName, IsEnabled);
            DisableItemOption(Define.Lorrotec2ConstantFile.SYNCHROFUNCTIONSLIST["LogicInput"], ItemName, IsEnabled);
            DisableItemOption(Define.Lorrotec2ConstantFile.PMSFUNCTIONSLIST["AnalogInput"], ItemName, IsEnabled);
            DisableItemOption(Define.Lorrotec2ConstantFile.ILSFUNCTIONSLIST["AnalogInput"], ItemName, IsEnabled);
            DisableItemOption(Define.Lorrotec2ConstantFile.SYNCHROFUNCTIONSLIST["AnalogInput"], ItemName, IsEnabled);
        }
        /// <summary>
        /// Same as DisableItemInputFunction, for the three output function lists.
        /// </summary>
        public void DisableItemOutputFunction(string ItemName, bool IsEnabled)
        {
            DisableItemOption(Define.Lorrotec2ConstantFile.PMSFUNCTIONSLIST["Output"], ItemName, IsEnabled);
            DisableItemOption(Define.Lorrotec2ConstantFile.ILSFUNCTIONSLIST["Output"], ItemName, IsEnabled);
            DisableItemOption(Define.Lorrotec2ConstantFile.SYNCHROFUNCTIONSLIST["Output"], ItemName, IsEnabled);
        }

        /// <summary>
        /// Returns true as soon as any item in the named option has the given Value, including
        /// disabled and custom items.
        /// </summary>
        public bool isExistItemOption(string OptionName, int ItemValue)
        {
            LOption Option = new LOption();
            Options.TryGetValue(OptionName, out Option);
            List<LItem> Items = new List<LItem>();
            Items = Option.Items;
            foreach (LItem item in Items)
            {
                if((int)item.Value == ItemValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns item values in list order, including disabled and custom items.
        /// </summary>
        public List<int> getItemsValuesOption(string OptionName)
        {
            List<int> ItemsValues = new List<int>();
            LOption Option = new LOption();
            Options.TryGetValue(OptionName, out Option);

            List<LItem> Items = new List<LItem>();
            Items = Option.Items;
            foreach (LItem item in Items) 
            {
                ItemsValues.Add(System.Convert.ToInt32(item.Value));
            }

            return ItemsValues;
        }

        /// <summary>
        /// Returns the label of the first item whose Value is 1, or null when no item has that
        /// value. For example, items with values 0, 1 and 2 give the second item's label.
        /// </summary>
        public string getItemLabelOption(string OptionName)
        {
            List<int> ItemsValues = new List<int>();
            LOption Option = new LOption();
            Options.TryGetValue(OptionName, out Option);

            List<LItem> Items = new List<LItem>();
            Items = Option.Items;
            foreach (LItem item in Items)
            {
                int name = System.Convert.ToInt32(item.Value);
                if(name == 1)
                {
                    return item.Label;
                }
            }
            return null;
        }

        /// <summary>
        /// ItemValue becomes both Name, as text, and Value, so it must convert to an int. For
        /// example, "7" or 7 gives Name "7", Value 7 and Label "Custom: " plus the given label. The
        /// same object goes into the option's list and into LCustomItems, and a value already
        /// present is added again.
        /// </summary>
        public void AddCustomItemOption(string OptionName, object ItemValue, string ItemLabel)
        {
            LOption Option = new LOption();
            Options.TryGetValue(OptionName, out Option);
            List<LItem> Items = new List<LItem>();
            Items = Option.Items;
            LItem newItem = new LItem();
            newItem.Name = Convert.ToString(ItemValue);
            newItem.Value = Convert.ToInt32(ItemValue);
            newItem.Label = "Custom: " + ItemLabel;
            Items.Add(newItem);
            // The first custom item for an option creates its list, and later ones are appended to
            // it.
            if (LCustomItems.ContainsKey(OptionName) == false)
            {
                List<LItem> li = new List<LItem>();
                li.Add(newItem);
                LCustomItems.Add(OptionName, li);
            }
            else
            {
                List<LItem> li = new List<LItem>();
                LCustomItems[OptionName].Add(newItem);
            }
        }

        /// <summary>
        /// Returns the live list of custom items for the option, or null if none were added.
        /// </summary>
        public List<LItem> GetCustomItemOption(string OptionName)
        {
            foreach (KeyValuePair<string, List<LItem>> p in LCustomItems)
            {
                if (p.Key == OptionName)
                {
                    return p.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds items by numeric Value, not by Name. Every match gets Name set to the value's text
        /// and a "Custom: " label, which also renames a catalogue item that has the same value.
        /// </summary>
        public void ChangeLangCustomItemOption(string OptionName, object ItemValue, string ItemLabel)
        {
            LOption Option = new LOption();
            Options.TryGetValue(OptionName, out Option);
            List<LItem> Items = new List<LItem>();
            Items = Option.Items;
            foreach (LItem item in Items)
            {
                if (item.Value == System.Convert.ToInt32(ItemValue))
                {
                    item.Name = Convert.ToString(ItemValue);
                    item.Value = Convert.ToInt32(ItemValue);
                    item.Label = "Custom: " + ItemLabel;
                }
            }
        }

        /// <summary>
        /// Returns the same live dictionary as the Options property.
        /// </summary>
        public Dictionary<string, LOption> GetOptions()
        {
            return _options;
        }
    }

    /// <summary>
    /// XML shape shared by the embedded file and the language files. Each list is a wrapper element
    /// holding repeated child elements, for example Units containing Unit elements.
    /// </summary>
    [XmlRoot(ElementName = "DravoVioDevice", Namespace = "")]
    public class LConstant
    {
        [XmlArray("Units"), XmlArrayItem("Unit", typeof(LUnit))]
        public List<LUnit> Units { get; set; }

        [XmlArray("MinMaxs"), XmlArrayItem("MinMax", typeof(LMinMax))]
        public List<LMinMax> MinMaxs { get; set; }

        [XmlArray("Accuracies"), XmlArrayItem("Acc", typeof(LAccuracy))]
        public List<LAccuracy> Accuracies { get; set; }

        [XmlArray("UserLevels"), XmlArrayItem("Level", typeof(LUserLevel))]
        public List<LUserLevel> UserLevels { get; set; }

        [XmlArray("Options"), XmlArrayItem("Option", typeof(LOption))]
        public List<LOption> Options { get; set; }
    }

    /// <summary>
    /// Catalogue entry and display item. Label, IsEnabled and the styling properties raise change
    /// notifications, so bound views update when labels are translated or items are disabled.
    /// </summary>
    public class LItem : DravoVio.Util.LPropertyChanged, ICloneable
    {
        protected string _label;
        protected bool _isEnabled;

        protected string _Foreground;
        protected string _Background;
        protected string _FontStyle;
        protected string _FontWeight;
        protected string _FontSize;
        protected string _FontFamily;
        protected string _HorizontalAlignment;
        protected int _TextOffset;
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int Value { get; set; }

        [XmlAttribute]
        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        [XmlAttribute]
        public string Foreground
        {
            get { return _Foreground; }
            set
            {
                _Foreground = value;
                OnPropertyChanged("Foreground");
            }
        }  

        [XmlAttribute]
        public string Background
        {
            get { return _Background; }
            set
            {
                _Background = value;
                OnPropertyChanged("Background");
            }
        }

        [XmlAttribute]
        public string FontStyle
        {
            get { return _FontStyle; }
            set
            {
                _FontStyle = value;
                OnPropertyChanged("FontStyle");
            }
        }

        [XmlAttribute]
        public string FontWeight
        {
            get { return _FontWeight; }
            set
            {
                _FontWeight = value;
                OnPropertyChanged("FontWeight");
            }
        }

        [XmlAttribute]
        public string FontSize
        {
            get { return _FontSize; }
            set
            {
                _FontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        public string FontFamily
        {
            get { return _FontFamily; }
            set
            {
                _FontFamily = value;
                OnPropertyChanged("FontFamily");
            }
        }

        [XmlAttribute]
        public string HorizontalAlignment
        {
            get { return _HorizontalAlignment; }
            set
            {
                _HorizontalAlignment = value;
                OnPropertyChanged("HorizontalAlignment");
            }
        }

        /// <summary>
        /// Offsets 3 and 5 pad the label with that many spaces when set.
        /// </summary>
        [XmlAttribute]
        public int TextOffset
        {
            get 
            {
                return _TextOffset; }
            // The padding is written into Label, so Label must already hold its text. Setting the
            // offset again pads again: setting 3 twice gives six leading spaces. Values other than
            // 3 and 5 leave Label unchanged.
            set
            {
                _TextOffset = value;
                if (_TextOffset == 3)
                {
                    this.Label = "   " + this.Label;
                }
                else if(_TextOffset == 5)
                {
                    this.Label = "     " + this.Label;
                }
                OnPropertyChanged("TextOffset");
            }
        }

        /// <summary>
        /// Defaults for an item not filled from XML: placeholder name and label, value -1, enabled,
        /// black on white, size "12", left-aligned and no offset.
        /// </summary>
        public LItem()
        {
            this.Name = "__UNKNOWN__";
            this.Value = -1;
            this._label = "__UNKNOWN__";
            this._isEnabled = true;

            this._Foreground = "black";
            this._Background = "white";
            this._FontStyle = "normal";
            this._FontWeight = "normal";
            this._FontSize = "12";
            this._HorizontalAlignment = "left";
            this._TextOffset = 0;
        }

        /// <summary>
        /// TextOffset keeps the field default 0, so the label is not padded.
        /// </summary>
        public LItem(string name, int value, string label)
        {
            this.Name = name;
            this.Value = value;
            this._label = label;
            this._isEnabled = true;

            this._Foreground = "black";
            this._Background = "white";
            this._FontStyle = "normal";
            this._FontWeight = "normal";
            this._FontSize = "12";
            this._HorizontalAlignment = "left";
        }

        /// <summary>
        /// MemberwiseClone copies every field of the runtime type, so a cloned LMinMax or LAccuracy
        /// keeps its Min, Max or Place.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    public class LUnit : LItem { }

    /// <summary>
    /// Range entry. GetMaxVarNum reads the Max of the "0_TO_MAXVARNUM" entry.
    /// </summary>
    public class LMinMax : LItem
    {
        [XmlAttribute]
        public int Min { get; set; }

        [XmlAttribute]
        public int Max { get; set; }

        public LMinMax()
        {
            this.Min = 0;
            this.Max = 0;
        }
    }

    public class LAccuracy : LItem
    {
        [XmlAttribute]
        public int Place { get; set; }

        public LAccuracy()
        {
            this.Place = 0;
        }
    }

    public class LUserLevel : LItem { }

    /// <summary>
    /// Named list of items. Clone copies each item, so the clone's list and items are independent
    /// of the original. Clone throws when Items is null.
    /// </summary>
    public class LOption : ICloneable
    {
        [XmlArray("Items"), XmlArrayItem("Item", typeof(LItem))]
        public List<LItem> Items { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        public object Clone()
        {
            LOption cloneOption = (LOption)MemberwiseClone();
            cloneOption.Items = Items.Select(item => (LItem)item.Clone()).ToList();
            return cloneOption;
        }
    }
}
