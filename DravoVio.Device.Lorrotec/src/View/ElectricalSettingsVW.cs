/*
 * Supplies the electrical settings page for a Lorrotec device from fixed lists of variable names.
 * PageVars hands out the whole list for the page, and GetPrintData writes the same names, split
 * into five groups, into an LDataTable. For each group it adds a sub-header text from dev.Lang,
 * then one row per variable with its name, label, formatted value and unit label. The page list
 * and the group arrays are separate literals and must list the same names.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Widget.Printing;
//***********************************************************************************
namespace DravoVio.Device.Lorrotec.View
{
    /// <summary>
    /// Interaction logic for ElectricalSettingsVW.xaml
    /// </summary>
    public partial class ElectricalSettingsVW : LViewLorrotec
    {
        /// <summary>
        /// Holds the seventeen names of the five group arrays, in the same order; PageVars returns
        /// this instance itself, so any change a caller makes is seen by every later caller.
        /// </summary>
        private static readonly List<string> _pageVars = new List<string>()
        {
            "V11001", "V11002", "V11003", "V11004", "V11007", "V11009", "V11010", //  GENERATORS
            "V21001", //  BUS
            "V01033", "V01034", //  POWER PLAN
            "V01040", "V01041", "V01042", //  SYNCHRONISATION
            "V11245", "V11246", "V11247", "V11248", //  LOAD DEPENDANT START/STOP
        };

        /// <summary>
        /// Array order sets row order in the printout, and each array matches one sub-header in
        /// GetPrintData.
        /// </summary>
        private static readonly string[] _GROUP1 = new string[] { "V11001", "V11002", "V11003", "V11004", "V11007", "V11009", "V11010", };
        private static readonly string[] _GROUP2 = new string[] { "V21001", };
        private static readonly string[] _GROUP3 = new string[] { "V01033", "V01034", };
        private static readonly string[] _GROUP4 = new string[] { "V01040", "V01041", "V01042", };
        private static readonly string[] _GROUP5 = new string[] { "V11245", "V11246", "V11247", "V11248", };

        /// <summary>
        /// Constructor
        /// </summary>
        public ElectricalSettingsVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Get the printing data
        /// </summary>
        public static void GetPrintData(LDeviceLorrotec dev, LDataTable data)
        {
            // Every name in the groups must exist in dev.Data as an LVarLorrotec. Otherwise the
            // "as" cast yields null and reading its Name throws.
            LVarLorrotec v;

            // The string passed to dev.Lang is the lookup key, and its Value is the text that gets
            // printed.
            data.AddHeader(dev.Lang["Electrical Settings"].Value);

            data.AddSubHeader(dev.Lang["Generators"].Value);
            foreach (string s in _GROUP1)
            {
                v = dev.Data[s] as LVarLorrotec;
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            data.AddSubHeader(dev.Lang["Bus"].Value);
            foreach (string s in _GROUP2)
            {
                v = dev.Data[s] as LVarLorrotec;
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            data.AddSubHeader(dev.Lang["Power Plan"].Value);
            foreach (string s in _GROUP3)
            {
                v = dev.Data[s] as LVarLorrotec;
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            data.AddSubHeader(dev.Lang["Synchonization"].Value);
            foreach (string s in _GROUP4)
            {
                v = dev.Data[s] as LVarLorrotec;
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            data.AddSubHeader(dev.Lang["Load Dependant Start/Stop"].Value);
            foreach (string s in _GROUP5)
            {
                v = dev.Data[s] as LVarLorrotec;
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }
        }

        /// <summary>
        /// Page variables
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
    }
}
