/*
 * Control-loop page for the ILS variant. Its static lists name the device variables it covers, and
 * PageVars exposes the full list. GetPrintData writes the same variables into a printable table
 * under a header and two localized subheaders, one variable per row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;

namespace DravoVio.Device.Lorrotec.View
{
    /// <summary>
    /// Interaction logic for ControlLoopsILSVW.xaml
    /// </summary>
    public partial class ControlLoopsILSVW : LViewLorrotec
    {
        #region Attribute

        /// <summary>
        /// Holds exactly the variables of _GROUP1 and _GROUP3, and PageVars hands out this same
        /// list instance.
        /// </summary>
        static readonly List<string> _pageVars = new List<string>()
        {
            "V11033", "V11045" 
        };

        //*** Content control loops
        static readonly string[] _GROUP1 = new string[]
        {
            "V11033"
        };

        static readonly string[] _GROUP3 = new string[]
        {
            "V11045"
        };

        #endregion

        #region Constructor
        public ControlLoopsILSVW()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Each listed variable must exist in dev.Data as an LVarLorrotec with a Unit; otherwise this
        /// throws a NullReferenceException.
        /// </summary>
        public static void GetPrintData(LDeviceLorrotec dev, DravoVio.Widget.Printing.LDataTable data)
        {
            // Header and subheader texts come from the device language table, keyed by their
            // English text.
            data.AddHeader(dev.Lang["Control loops"].Value);

            data.AddSubHeader(dev.Lang["Speed/Active power control loops"].Value);
            for (int i = 0; i < _GROUP1.Length; i++)
            {
                // Content data
                LVarLorrotec v = dev.Data[_GROUP1[i]] as LVarLorrotec;
                // Each row holds the variable name, its label, the value formatted with its
                // Accuracy, and the unit label.
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            // These subheader keys are shared with ControlLoopsVW, which prints more variables
            // under them.
            data.AddSubHeader(dev.Lang["Volt/Reactive power control loops"].Value);
            for (int i = 0; i < _GROUP3.Length; i++)
            {
                // Content data
                LVarLorrotec v = dev.Data[_GROUP3[i]] as LVarLorrotec;
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }
        }

        #region LViewIF Member
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        #endregion
    }
}
