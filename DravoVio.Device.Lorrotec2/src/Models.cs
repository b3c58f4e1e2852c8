/*
 * Two small data holders: one for a variable's name, label, unit and accuracy text, one pairing a
 * define with a default label.
 */
namespace DravoVio.Device.Lorrotec2
{
    public class LVarModif
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Unit { get; set; }
        public string Accu { get; set; }

        /// <summary>
        /// Each property starts as the same placeholder, so unset text is never null.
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
            this.Define = null;
            this.DefaultLabel = null;
        }

        public DefineDefaultLabel(string Define, string DefaultLabel)
        {
            this.Define = Define;
            this.DefaultLabel = DefaultLabel;
        }
    }
}
