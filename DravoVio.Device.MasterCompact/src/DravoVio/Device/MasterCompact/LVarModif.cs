/*
 * Two plain data holders: one keeps a variable's name, label, unit and accuracy as text with a
 * placeholder default, the other pairs a define with its default label.
 */
using DravoVio.Comm;
using DravoVio.Device;

namespace DravoVio.Device.MasterCompact
{
    public class LVarModif
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Unit { get; set; }
        public string Accu { get; set; }

        /// <summary>
        /// Each property starts as the same placeholder string rather than null, so an unset field
        /// still reads as non-null text.
        /// </summary>
        public LVarModif()
        {
            Name = "__UNKNOWN__";
            Label = "__UNKNOWN__";
            Unit = "__UNKNOWN__";
            Accu = "__UNKNOWN__";
        }
    }

    public class DefineDefaultLabel
    {
        public string Define;
        public string DefaultLabel;

        /// <summary>
        /// Unlike LVarModif, both fields stay null until assigned.
        /// </summary>
        public DefineDefaultLabel()
        {
            Define = null;
            DefaultLabel = null;
        }

        public DefineDefaultLabel(string Define, string DefaultLabel)
        {
            this.Define = Define;
            this.DefaultLabel = DefaultLabel;
        }
    }
}
