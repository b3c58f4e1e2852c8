/*
 * Two plain data holders: one with four string properties that each start as the same placeholder
 * text, and one pairing a define with a default label, both null unless the two-argument
 * constructor sets them.
 */
using System.Data.SqlTypes;
using System.Windows.Controls;
using System.Windows.Threading;

using DravoVio.Comm;
using DravoVio.Device;
using DravoVio.Util;
using DravoVio.Widget;

using static System.Windows.Visibility;


namespace DravoVio.Device.GensysCompactV1
{
    public class LVarModif
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Unit { get; set; }
        public string Accu { get; set; }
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
        public DefineDefaultLabel()
        {
            Define = null;
            DefaultLabel = null;
        }
        /// <summary>
        /// The parameters share the fields' names, so the assignments need this. to reach the
        /// fields rather than the parameters.
        /// </summary>
        public DefineDefaultLabel(string Define, string DefaultLabel)
        {
            this.Define = Define;
            this.DefaultLabel = DefaultLabel;
        }
    }
}
