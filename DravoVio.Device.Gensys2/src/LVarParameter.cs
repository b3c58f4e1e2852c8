using System;
using System.Globalization;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2
{
    /// <summary>
    /// One controller variable (Vnnnn). Value is the scaled value: the 16-bit cell read from the
    /// device divided by 10 to the power of the accuracy place. The views bind Value, Label and
    /// Unit.Label.
    /// </summary>
    public class LVarParameter : LPropertyChanged, LVariableIF
    {
        private object _value;
        private string _label;
        private LUnit _unit;
        private LAccuracy _accuracy;
        private string _equaModif;

        /// <summary>
        /// Name "Vnnnn"
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Variable number, the nnnn of the name
        /// </summary>
        public int Num
        {
            get { return Convert.ToInt32(Name.Substring(1)); }
        }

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

        public LUnit Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                OnPropertyChanged("Unit");
            }
        }

        public LAccuracy Accuracy
        {
            get { return _accuracy; }
            set
            {
                _accuracy = value;
                OnPropertyChanged("Accuracy");
                OnPropertyChanged("AccuracyValue");
                OnPropertyChanged("ValueFormatted");
            }
        }

        /// <summary>
        /// Accuracy code: place x 0x4000 (0, 0x4000, 0x8000, 0xC000)
        /// </summary>
        public int AccuracyValue
        {
            get { return _accuracy == null ? 0 : _accuracy.Place * 0x4000; }
        }

        public double Min { get; set; }

        public double Max { get; set; }

        /// <summary>
        /// "Y" when the equations may modify the variable, else "N" (written as Wnnnn)
        /// </summary>
        public string EquaModif
        {
            get { return _equaModif; }
            set
            {
                _equaModif = value;
                OnPropertyChanged("EquaModif");
            }
        }

        /// <summary>
        /// Value with as many decimals as the accuracy place
        /// </summary>
        public string ValueFormatted
        {
            get
            {
                double d;
                if (_value == null || !double.TryParse(Convert.ToString(_value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                    return Convert.ToString(_value);
                int place = _accuracy == null ? 0 : _accuracy.Place;
                return d.ToString("F" + place, CultureInfo.InvariantCulture);
            }
        }

        public LVarParameter()
        {
            Name = "V0000";
            _label = "";
            _value = 0;
            _unit = new LUnit() { Name = "", Label = "" };
            _accuracy = new LAccuracy(0);
            _equaModif = "N";
            Min = 0;
            Max = 65535;
        }

        /// <summary>
        /// Scales a raw 16-bit cell: signed when the variable can be negative.
        /// </summary>
        public void SetRaw(ushort raw)
        {
            double d = Min < 0 ? (double)(short)raw : (double)raw;
            int place = _accuracy == null ? 0 : _accuracy.Place;
            Value = d / Math.Pow(10, place);
        }

        /// <summary>
        /// The 16-bit cell sent to the device for the current value.
        /// </summary>
        public ushort GetRaw()
        {
            int place = _accuracy == null ? 0 : _accuracy.Place;
            double d = Convert.ToDouble(_value, CultureInfo.InvariantCulture) * Math.Pow(10, place);
            return (ushort)(short)(int)Math.Round(d);
        }
    }
}
