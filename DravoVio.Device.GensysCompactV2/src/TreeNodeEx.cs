/*
 * Two plain data holders with no behaviour: LVarModif carries four string properties that default
 * to a marker text, and DefineDefaultLabel pairs a define with its default label.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV2
{
    public class LVarModif
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Unit { get; set; }
        public string Accu { get; set; }

        /// <summary>
        /// Any property left unassigned reads "__UNKNOWN__" rather than null.
        /// </summary>
        public LVarModif()
        {
            Name   = "__UNKNOWN__";
            Label  = "__UNKNOWN__"; 
            Unit   = "__UNKNOWN__";
            Accu   = "__UNKNOWN__";
        }
    }

    public class DefineDefaultLabel
    {
        public string Define;
        public string DefaultLabel;
        /// <summary>
        /// Unlike LVarModif, both fields start as null here.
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
