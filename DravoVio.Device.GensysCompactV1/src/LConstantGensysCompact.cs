using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

using DravoVio.Util;

#if AMF
namespace DravoVio.Device.AMF
#elif GENSYSCOMPACTV2
namespace DravoVio.Device.GensysCompactV2
#elif MASTERCOMPACT
namespace DravoVio.Device.MasterCompact
#else
namespace DravoVio.Device.GensysCompactV1
#endif
{
    /// <summary>
    /// Unit, range, accuracy and option tables of the controller, loaded once from the embedded
    /// English table and relabelled in place by ChangeLang.
    /// </summary>
    public class LConstantGensysCompact
    {
        /// <summary>
        /// Manifest name of the embedded English table; every other language only replaces labels.
        /// </summary>
        const string SOURCE = LDeviceGensysCompact.NAMESPACE + ".GensysCompact_Constant_en.xml";

        private Dictionary<string, List<LItem>> _customItems;
        private Dictionary<string, LUnit> _units;
        private Dictionary<string, LMinMax> _minmaxs;
        private Dictionary<string, LAccuracy> _accuracies;
        private Dictionary<string, LOption> _options;

        public LConstantGensysCompact()
        {
            _units = new Dictionary<string, LUnit>();
            _minmaxs = new Dictionary<string, LMinMax>();
            _accuracies = new Dictionary<string, LAccuracy>();
            _options = new Dictionary<string, LOption>();
            _customItems = new Dictionary<string, List<LItem>>();
            FetchAll();
        }

        public Dictionary<string, LOption> Options { get { return _options; } }

        public Dictionary<string, LUnit> Units { get { return _units; } }

        public Dictionary<string, LAccuracy> Accuracies { get { return _accuracies; } }

        public Dictionary<string, LOption> GetOptions()
        {
            return _options;
        }

        public LUnit GetUnit(string name)
        {
            LUnit item;
            if (name != null && _units.TryGetValue(name, out item)) return item;
            return null;
        }

        /// <summary>
        /// Unit whose code is value, null when no unit has it.
        /// </summary>
        public LUnit GetUnitByValue(int value)
        {
            foreach (LUnit u in _units.Values)
            {
                if (u.Value == value)
                    return u;
            }
            return null;
        }

        public LMinMax GetMinMax(string name)
        {
            LMinMax item;
            if (name != null && _minmaxs.TryGetValue(name, out item)) return item;
            return null;
        }

        public LAccuracy GetAccuracy(string name)
        {
            LAccuracy item;
            if (name != null && _accuracies.TryGetValue(name, out item)) return item;
            return null;
        }

        /// <summary>
        /// Accuracy whose code is value, null when no accuracy has it.
        /// </summary>
        public LAccuracy GetAccuracyByValue(int value)
        {
            foreach (LAccuracy a in _accuracies.Values)
            {
                if (a.Value == value)
                    return a;
            }
            return null;
        }

        /// <summary>
        /// Highest variable number: a function value equal to it means no variable.
        /// </summary>
        public int GetMaxVarNum()
        {
            return (int)_minmaxs["0_TO_MAXVARNUM"].Max;
        }

        /// <summary>
        /// A file beside the executable takes precedence over the embedded table of the same
        /// name; a language without a table keeps the current labels.
        /// </summary>
        public void ChangeLang(string lang)
        {
            string fileName = "GensysCompact_Constant_" + lang + ".xml";
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            LConstant conf = null;
            try
            {
                if (File.Exists(path))
                {
                    using (Stream stm = File.OpenRead(path))
                    {
                        conf = new XmlSerializer(typeof(LConstant)).Deserialize(stm) as LConstant;
                    }
                }
                else
                {
                    Stream stm = Assembly.GetExecutingAssembly().GetManifestResourceStream(LDeviceGensysCompact.NAMESPACE + "." + fileName);
                    if (stm == null)
                        return;
                    using (stm)
                    {
                        conf = new XmlSerializer(typeof(LConstant)).Deserialize(stm) as LConstant;
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
            if (conf == null)
                return;

            LUnit unit;
            foreach (LUnit item in conf.Units)
            {
                if (_units.TryGetValue(item.Name, out unit))
                    unit.Label = item.Label;
            }
            LOption option;
            foreach (LOption newOption in conf.Options)
            {
                if (!_options.TryGetValue(newOption.Name, out option))
                    continue;
                foreach (LItem newItem in newOption.Items)
                {
                    foreach (LItem item in option.Items)
                    {
                        if (item.Name == newItem.Name)
                        {
                            item.Label = newItem.Label;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Greys out (or back in) the item named itemName of an option list.
        /// </summary>
        public void DisableItemOption(string optionName, string itemName, bool isEnabled)
        {
            foreach (LItem item in _options[optionName].Items)
            {
                if (item.Name == itemName)
                    item.IsEnabled = isEnabled;
            }
        }

        public bool isExistItemOption(string optionName, int itemValue)
        {
            foreach (LItem item in _options[optionName].Items)
            {
                if (item.Value == itemValue)
                    return true;
            }
            return false;
        }

        public List<int> getItemsValuesOption(string optionName)
        {
            List<int> values = new List<int>();
            foreach (LItem item in _options[optionName].Items)
            {
                values.Add(item.Value);
            }
            return values;
        }

        /// <summary>
        /// Adds an item for a function value that the list does not hold (a variable chosen on the
        /// device); it is kept apart so that its label can follow the variable's label.
        /// </summary>
        public void AddCustomItemOption(string optionName, object itemValue, string itemLabel)
        {
            LItem newItem = new LItem();
            newItem.Name = Convert.ToString(itemValue);
            newItem.Value = Convert.ToInt32(itemValue);
            newItem.Label = "Custom: " + itemLabel;
            _options[optionName].Items.Add(newItem);

            List<LItem> items;
            if (!_customItems.TryGetValue(optionName, out items))
            {
                items = new List<LItem>();
                _customItems.Add(optionName, items);
            }
            items.Add(newItem);
        }

        /// <summary>
        /// Custom items of an option list, null when it has none.
        /// </summary>
        public List<LItem> GetCustomItemOption(string optionName)
        {
            List<LItem> items;
            _customItems.TryGetValue(optionName, out items);
            return items;
        }

        public void ChangeLangCustomItemOption(string optionName, object itemValue, string itemLabel)
        {
            int value = Convert.ToInt32(itemValue);
            foreach (LItem item in _options[optionName].Items)
            {
                if (item.Value == value)
                    item.Label = "Custom: " + itemLabel;
            }
        }

        /// <summary>
        /// A table that can't be read leaves the dictionaries empty.
        /// </summary>
        private void FetchAll()
        {
            Stream source = Assembly.GetExecutingAssembly().GetManifestResourceStream(SOURCE);
            if (source == null)
                return;
            LConstant constants;
            using (source)
            {
                constants = new XmlSerializer(typeof(LConstant)).Deserialize(source) as LConstant;
            }
            if (constants == null)
                return;

            foreach (LUnit unit in constants.Units)
                _units.Add(unit.Name, unit);
            foreach (LMinMax minmax in constants.MinMaxs)
                _minmaxs.Add(minmax.Name, minmax);
            foreach (LAccuracy acc in constants.Accuracies)
                _accuracies.Add(acc.Name, acc);
            foreach (LOption op in constants.Options)
                _options.Add(op.Name, op);
        }
    }

    /// <summary>
    /// Root of the constant file.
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

        [XmlArray("Options"), XmlArrayItem("Option", typeof(LOption))]
        public List<LOption> Options { get; set; }

        public LConstant()
        {
            Units = new List<LUnit>();
            MinMaxs = new List<LMinMax>();
            Accuracies = new List<LAccuracy>();
            Options = new List<LOption>();
        }
    }

    /// <summary>
    /// Named option list (the choices of a combo box).
    /// </summary>
    public class LOption
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("Item")]
        public List<LItem> Items { get; set; }

        public LOption()
        {
            Items = new List<LItem>();
        }
    }

    /// <summary>
    /// One choice of an option list: the value sent to the device and the text shown.
    /// </summary>
    public class LItem : LPropertyChanged
    {
        private string _label;
        private bool _isEnabled = true;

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

        /// <summary>
        /// A disabled choice is shown greyed out.
        /// </summary>
        [XmlIgnore]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
    }
}
