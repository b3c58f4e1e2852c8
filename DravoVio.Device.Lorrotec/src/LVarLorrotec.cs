/*
 * Wraps one device variable as a double with property-change notification, and converts between
 * that double and a 16-bit raw word scaled by 10 to the power Accuracy.Place. SetValU16 decodes a
 * raw word, clamps it to the raw limits and stores it in Value. GetValU16 encodes Value back into
 * a raw word. Min, Max and ValueFormatted apply the same scaling or precision for display. The
 * static pair GetVarName and GetVarIndex map between an index and its "V" name with five digits.
 */
using System;
using System.Linq;

using DravoVio.Util;
using System.Globalization;

namespace DravoVio.Device.Lorrotec
{
    class LVarLorrotec : LPropertyChanged, LVariableIF
    {
        private double _value;
        private string _label;
        private string _display;
        private int _changedByModbus = 0;

        public string Name
        {
            get;
            set;
        }

        public object Value
        {
            get { return _value; }
            set
            {
                double d;

                try
                {
                    d = Convert.ToDouble(value);
                }
                catch (Exception)
                {
                    return;
                }

                // Notifications fire only on a real change of the number. ValueFormatted is raised
                // as well because it is computed from _value.
                if (d != _value)
                {
                    _value = d;
                    OnPropertyChanged("Value");
                    OnPropertyChanged("ValueFormatted");
                }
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

        public LAccuracy Accuracy { get; set; }
        public LUnit Unit { get; set; }
        public LMinMax MinMax { get; set; }

        /// <summary>
        /// MinMax holds raw limits, which are divided by 10^Place: a raw Max of 500 with Place 1
        /// gives 50. Without MinMax or Accuracy the limit reads as 0; Max below does the same.
        /// </summary>
        public double Min
        {
            get
            {
                if (MinMax == null || Accuracy == null)
                {
                    return 0;
                }

                double d;

                d = Math.Pow(10, Accuracy.Place);

                return (MinMax.Min / d);
            }
        }

        public double Max
        {
            get
            {
                if (MinMax == null || Accuracy == null)
                {
                    return 0;
                }

                double d;

                d = Math.Pow(10, Accuracy.Place);

                return (MinMax.Max / d);
            }
        }

        public string ValueFormatted
        {
            get
            {
                if (Accuracy == null)
                {
                    return _value.ToString();
                }

                // Place 2 gives the format "F2", so 3.14159 prints as "3.14" with a dot in every
                // culture. Without Accuracy the current culture's default format is used instead.
                string s = "F" + Accuracy.Place.ToString();

                return _value.ToString(s, CultureInfo.InvariantCulture);
            }
        }

        public int ChangedByModbus
        {
            get { return _changedByModbus; }
            set { _changedByModbus = value; }
        }

        /// <summary>
        /// Scales Value up to the raw integer: 12.34 with Place 2 gives 1234. Convert.ToInt32
        /// rounds to nearest, and the ushort cast keeps the low 16 bits, so -5 becomes 65531.
        /// SetValU16 reads that back as -5 when Min is negative.
        /// </summary>
        public ushort GetValU16()
        {
            double d;

            if (Accuracy == null)
                d = 1;
            else
                d = Math.Pow(10, Accuracy.Place);

            int i = Convert.ToInt32(_value * d);

            return (ushort)i;
        }

        public void SetValU16(ushort val)
        {
            // Without scaling information the raw word is stored unscaled and unclamped.
            if (Accuracy == null || MinMax == null)
            {
                Value = val;
                return;
            }

            double d = Math.Pow(10, Accuracy.Place);

            // A negative Min marks a signed variable, so the word is reinterpreted as a short. For
            // example, 65531 becomes -5, and with Place 1 the stored Value is -0.5 once it is
            // inside the raw limits.
            if (MinMax.Min < 0)
            {
                short s = (short)val;

                if (s > MinMax.Max)
                {
                    s = Convert.ToInt16(MinMax.Max);
                }
                else if (s < MinMax.Min)
                {
                    s = Convert.ToInt16(MinMax.Min);
                }

                Value = (double)s / d;

                return;
            }
            
            // In the unsigned case the raw word is clamped to the raw limits before scaling.
            if (val > MinMax.Max)
            {
                val = Convert.ToUInt16(MinMax.Max);
            }
            else if (val < MinMax.Min)
            {
                val = Convert.ToUInt16(MinMax.Min);
            }

            Value = (double)val / d;
        }

        public static ushort GetVarIndex(string name)
        {
            // Leading V and zero characters are trimmed, so "V01033" gives 1033. A name that does
            // not parse as a ushort yields 0.
            name = name.TrimStart('V','0');
            ushort i;

            try
            {
                i = Convert.ToUInt16(name);
            }
            catch (Exception)
            {
                return 0;
            }

            return i;
        }

        /// <summary>
        /// Inverse of GetVarIndex: 1033 gives "V01033", and D5 pads to at least five digits.
        /// </summary>
        public static string GetVarName(int idx)
        {
            return "V" + string.Format("{0:D5}", idx);
        }
    }
}
