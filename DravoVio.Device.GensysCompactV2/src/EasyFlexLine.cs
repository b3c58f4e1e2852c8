using System;

namespace DravoVio.Device.GensysCompactV2
{
    /// <summary>
    /// One line of an EasyFlex equation: a bit field, two variable numbers (or constants), the
    /// operator, the condition and the variable that takes the result. LDataGensysCompact keeps
    /// EasyFlexNbLine of them. Each field is a parameter of the data (line nn: D1_EASYFLEXnn_BITFIELD,
    /// _VAR1, _VAR2, _OPERATOR, _CONDITION, _RESULT), so what the equation page sets is written to
    /// the device and read back with the other parameters.
    /// </summary>
    public class EasyFlexLine
    {
        private readonly LDataGensysCompact _data;
        private readonly string _prefix;

        public EasyFlexLine(LDataGensysCompact data, int line)
        {
            _data = data;
            _prefix = "D1_EASYFLEX" + line.ToString("00") + "_";
        }

        public int Bitfield { get { return Get("BITFIELD"); } set { Set("BITFIELD", value); } }
        public int Variable1 { get { return Get("VAR1"); } set { Set("VAR1", value); } }
        public int Variable2 { get { return Get("VAR2"); } set { Set("VAR2", value); } }
        public int Operator { get { return Get("OPERATOR"); } set { Set("OPERATOR", value); } }
        public int Condition { get { return Get("CONDITION"); } set { Set("CONDITION", value); } }
        public int Result { get { return Get("RESULT"); } set { Set("RESULT", value); } }

        private int Get(string field)
        {
            return Convert.ToInt32(_data[_prefix + field].Value);
        }

        private void Set(string field, int value)
        {
            _data[_prefix + field].Value = value;
        }
    }
}
