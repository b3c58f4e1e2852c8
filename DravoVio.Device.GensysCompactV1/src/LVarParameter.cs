using System;
using System.Globalization;
using System.Xml;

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
    /// One controller variable: its register number (Num), its value in display units, its label,
    /// unit, accuracy (number of decimals) and range. A register holds the value times
    /// 10^Accuracy.Place as a 16-bit word.
    /// </summary>
    public class LVarParameter : LPropertyChanged, LVariableIF
    {
        private object _value;
        private string _label;
        private string _display;
        private LUnit _unit;
        private LAccuracy _accuracy;
        private double _min;
        private double _max;
        private bool _isEnabled = true;

        public LVarParameter()
        {
            _unit = new LUnit();
            _accuracy = new LAccuracy();
            _label = string.Empty;
            _display = string.Empty;
        }

        public string Name { get; set; }

        /// <summary>
        /// Register number, as text without leading zeros.
        /// </summary>
        public string Num { get; set; }

        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("ValueFormatted");
            }
        }

        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        public string Display
        {
            get { return _display; }
            set
            {
                _display = value;
                OnPropertyChanged("Display");
            }
        }

        public LUnit Unit
        {
            get { return _unit; }
            set
            {
                _unit = value ?? new LUnit();
                OnPropertyChanged("Unit");
                OnPropertyChanged("UnitName");
                OnPropertyChanged("UnitValue");
            }
        }

        public string UnitName
        {
            get { return _unit.Name; }
            set
            {
                if (Constant != null && Constant.GetUnit(value) != null)
                    Unit = Constant.GetUnit(value);
            }
        }

        /// <summary>
        /// Unit code, as the device stores it; a code the constant table lacks is ignored.
        /// </summary>
        public int UnitValue
        {
            get { return _unit.Value; }
            set
            {
                if (Constant != null && Constant.GetUnitByValue(value) != null)
                    Unit = Constant.GetUnitByValue(value);
            }
        }

        public LAccuracy Accuracy
        {
            get { return _accuracy; }
            set
            {
                _accuracy = value ?? new LAccuracy();
                OnPropertyChanged("Accuracy");
                OnPropertyChanged("AccuracyValue");
                OnPropertyChanged("ValueFormatted");
            }
        }

        public string AccuracyName
        {
            get { return _accuracy.Name; }
            set
            {
                if (Constant != null && Constant.GetAccuracy(value) != null)
                    ChangeAccuracy(Constant.GetAccuracy(value));
            }
        }

        /// <summary>
        /// Accuracy code, as the device stores it.
        /// </summary>
        public Int16 AccuracyValue
        {
            get { return (Int16)_accuracy.Value; }
            set
            {
                if (Constant != null && Constant.GetAccuracyByValue(value) != null)
                    ChangeAccuracy(Constant.GetAccuracyByValue(value));
            }
        }

        public LMinMax MinMax { get; set; }

        public double Min
        {
            get { return _min; }
            set
            {
                _min = value;
                OnPropertyChanged("Min");
            }
        }

        public double Max
        {
            get { return _max; }
            set
            {
                _max = value;
                OnPropertyChanged("Max");
            }
        }

        /// <summary>
        /// Value with as many decimals as the accuracy gives, '.' as separator. The pages edit the
        /// value through it: a text that is not a number leaves the value as it was.
        /// </summary>
        public string ValueFormatted
        {
            get
            {
                double d;
                if (_value == null || !double.TryParse(Convert.ToString(_value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return Convert.ToString(_value, CultureInfo.InvariantCulture);
                return d.ToString("F" + _accuracy.Place, CultureInfo.InvariantCulture);
            }
            set
            {
                double d;
                if (value != null && double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    Value = d;
                else
                    OnPropertyChanged("ValueFormatted");
            }
        }

        /// <summary>
        /// The variable is not sent to the device (not in the connected version's set).
        /// </summary>
        public bool DoNotSend { get; set; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public LConstantGensysCompact Constant { get; set; }

        /// <summary>
        /// Reads the variable's description from its Var element: Name, Num, Label, Display, and
        /// Unit, Accuracy, MinMax by their names in the constant table. Value, set before, is
        /// taken as display units.
        /// </summary>
        public void Bind(XmlElement e)
        {
            Name = e.GetAttribute("Name");
            Num = e.GetAttribute("Num");
            Label = e.GetAttribute("Label");
            Display = e.GetAttribute("Display").Length > 0 ? e.GetAttribute("Display") : _label.Trim();
            if (Constant != null)
            {
                if (Constant.GetUnit(e.GetAttribute("Unit")) != null)
                    Unit = Constant.GetUnit(e.GetAttribute("Unit"));
                if (Constant.GetAccuracy(e.GetAttribute("Accuracy")) != null)
                    Accuracy = Constant.GetAccuracy(e.GetAttribute("Accuracy"));
                MinMax = Constant.GetMinMax(e.GetAttribute("MinMax"));
            }
            if (MinMax == null)
            {
                MinMax = new LMinMax() { Min = 0, Max = 65535 };
            }
            double scale = Math.Pow(10, _accuracy.Place);
            Min = MinMax.Min / scale;
            Max = MinMax.Max / scale;
            string text = Convert.ToString(_value, CultureInfo.InvariantCulture);
            Value = text.Length == 0 ? 0d : double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the value from the device: a text is a value in display units (a parameter file),
        /// a number is the raw register, scaled down by the accuracy and read as signed when the
        /// range goes below 0.
        /// </summary>
        public void ChangeValue(object value)
        {
            string text = value as string;
            if (text != null)
            {
                Value = double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
                return;
            }
            int raw = Convert.ToInt32(value);
            if (_min < 0 && raw > short.MaxValue)
            {
                raw -= 0x10000;
            }
            if (_accuracy.Place == 0)
            {
                Value = raw;
            }
            else
            {
                Value = raw / Math.Pow(10, _accuracy.Place);
            }
        }

        /// <summary>
        /// Takes the range of another variable (display units): a value that follows it is bounded
        /// like it.
        /// </summary>
        public void ChangeMinMax(double min, double max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Takes the accuracy (found in the table by its number of decimals when acc comes from a
        /// file) and rescales the range to it.
        /// </summary>
        public void ChangeAccuracy(LAccuracy acc)
        {
            if (acc == null)
                return;
            LAccuracy known = null;
            if (Constant != null)
            {
                foreach (LAccuracy a in Constant.Accuracies.Values)
                {
                    if (a.Place == acc.Place)
                    {
                        known = a;
                        break;
                    }
                }
            }
            Accuracy = known ?? acc;
            if (MinMax != null)
            {
                double scale = Math.Pow(10, _accuracy.Place);
                Min = MinMax.Min / scale;
                Max = MinMax.Max / scale;
            }
        }
    }
}
