using System;
using System.Globalization;
using System.Xml;

using DravoVio.Util;

namespace DravoVio.Device.Lorrotec2V1
{
    /// <summary>
    /// One controller variable of the LORROTEC 2.0 table. Num is its Modbus register number; the
    /// value is kept in display units, Accuracy.Place giving the decimals of the register value and
    /// MinMax holding the raw register limits before that scaling. A value that is no number
    /// (a text) is kept as given.
    /// </summary>
    public class LVarParameter : LPropertyChanged, LVariableIF
    {
        private object _value = 0.0;
        private string _label;
        private string _display;
        private bool _isEnabled = true;
        private LUnit _unit;
        private LAccuracy _accuracy;
        private double _min;
        private double _max;

        public string Name { get; set; }

        /// <summary>
        /// Modbus register number, as written in the variable table.
        /// </summary>
        public string Num { get; set; }

        public LConstantLorrotec2 Constant { get; set; }

        /// <summary>
        /// Variables of an older firmware are kept but not sent.
        /// </summary>
        public bool DoNotSend { get; set; }

        public object Value
        {
            get { return _value; }
            set
            {
                object v = value;
                double d;
                if (value is string)
                {
                    if (double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                        v = d;
                }
                else
                {
                    // Values that are no number are ignored and the old value stays.
                    try
                    {
                        v = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
                _value = v;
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

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public LUnit Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                OnPropertyChanged("Unit");
                OnPropertyChanged("UnitName");
                OnPropertyChanged("UnitValue");
            }
        }

        /// <summary>
        /// Unit by its name in the constant table; an unknown name leaves the unit as it is.
        /// </summary>
        public string UnitName
        {
            get { return _unit == null ? null : _unit.Name; }
            set
            {
                LUnit u = Constant == null ? null : Constant.GetUnit(value);
                if (u != null)
                    Unit = u;
            }
        }

        /// <summary>
        /// Unit by its code in the constant table; an unknown code leaves the unit as it is.
        /// </summary>
        public int UnitValue
        {
            get { return _unit == null ? 0 : _unit.Value; }
            set
            {
                LUnit u = Constant == null ? null : Constant.GetUnitByValue(value);
                if (u != null)
                    Unit = u;
            }
        }

        public LAccuracy Accuracy
        {
            get { return _accuracy; }
            set { ChangeAccuracy(value); }
        }

        /// <summary>
        /// Accuracy by its name in the constant table (the number of decimals, "0" to "3").
        /// </summary>
        public string AccuracyName
        {
            get { return _accuracy == null ? null : _accuracy.Name; }
            set
            {
                LAccuracy a = Constant == null ? null : Constant.GetAccuracy(value);
                if (a != null)
                    ChangeAccuracy(a);
            }
        }

        /// <summary>
        /// Accuracy by its code in the constant table.
        /// </summary>
        public int AccuracyValue
        {
            get { return _accuracy == null ? 0 : _accuracy.Value; }
            set
            {
                LAccuracy a = Constant == null ? null : Constant.GetAccuracyByValue(value);
                if (a != null)
                    ChangeAccuracy(a);
            }
        }

        public LMinMax MinMax { get; set; }

        /// <summary>
        /// Lower limit in display units.
        /// </summary>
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

        public string ValueFormatted
        {
            get
            {
                if (!(_value is double))
                    return Convert.ToString(_value, CultureInfo.InvariantCulture);
                int place = _accuracy == null ? 0 : _accuracy.Place;
                return ((double)_value).ToString("F" + place, CultureInfo.InvariantCulture);
            }
        }

        public LVarParameter()
        {
            Name = "";
            Num = "";
            _label = "";
            _display = "";
        }

        /// <summary>
        /// A new accuracy scales the limits again; the value itself stays in display units.
        /// </summary>
        public void ChangeAccuracy(LAccuracy acc)
        {
            _accuracy = acc;
            if (MinMax != null)
            {
                double based = Math.Pow(10, _accuracy == null ? 0 : _accuracy.Place);
                Min = MinMax.Min / based;
                Max = MinMax.Max / based;
            }
            OnPropertyChanged("Accuracy");
            OnPropertyChanged("AccuracyName");
            OnPropertyChanged("AccuracyValue");
            OnPropertyChanged("ValueFormatted");
        }

        /// <summary>
        /// Value read from the device or a file.
        /// </summary>
        public void ChangeValue(object value)
        {
            Value = value;
        }

        /// <summary>
        /// Register value: the display value times 10^Place, rounded; negative values as their
        /// 16-bit two's complement.
        /// </summary>
        public ushort GetValU16()
        {
            double d = Math.Pow(10, _accuracy == null ? 0 : _accuracy.Place);
            int i = Convert.ToInt32(Convert.ToDouble(_value, CultureInfo.InvariantCulture) * d);
            return (ushort)i;
        }

        /// <summary>
        /// Register value to display value. A negative Min marks a signed register, read back as a
        /// short (65531 gives -5).
        /// </summary>
        public void SetValU16(ushort val)
        {
            double d = Math.Pow(10, _accuracy == null ? 0 : _accuracy.Place);
            if (MinMax != null && MinMax.Min < 0)
                Value = (short)val / d;
            else
                Value = val / d;
        }

        /// <summary>
        /// Reads the variable from its table entry: Name, Num, Label, Display, Unit, Accuracy and
        /// MinMax (named entries of the constant table). The value is set by the caller.
        /// </summary>
        public void Bind(XmlElement e)
        {
            Name = e.GetAttribute("Name");
            Num = e.GetAttribute("Num");
            Label = e.GetAttribute("Label");
            string display = e.GetAttribute("Display");
            Display = display.Length > 0 ? display : Label.Trim();

            if (Constant == null)
                return;

            // Without Unit or Accuracy the variable has none ("NONE") and no decimals ("0").
            string value = e.GetAttribute("Unit");
            Unit = Constant.GetUnit(value.Length > 0 ? value : "NONE");

            value = e.GetAttribute("MinMax");
            if (value.Length > 0)
                MinMax = Constant.GetMinMax(value);

            value = e.GetAttribute("Accuracy");
            ChangeAccuracy(Constant.GetAccuracy(value.Length > 0 ? value : "0"));
        }
    }
}
