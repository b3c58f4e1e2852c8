/*
 * Full control-loop page with three static groups for speed/active power, volt/reactive power and
 * super droop. PageVars returns the union of these groups. GetPrintData emits one header, then one
 * localized subheader per group followed by one row per variable.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;
using DravoVio.Widget.Printing;

namespace DravoVio.Device.Lorrotec.View
{
    /// <summary>
    /// Interaction logic for ControlLoopsVW.xaml
    /// </summary>
    public partial class ControlLoopsVW : LViewLorrotec
    {
        #region Attribute

        /// <summary>
        /// Contains the same 17 variables as _GROUP1, _GROUP2 and _GROUP3 together, in the same
        /// order (7 + 5 + 5). A variable added to a group but not here is printed yet missing from
        /// PageVars.
        /// </summary>
        static readonly List<string> _pageVars = new List<string>()
        {
           "V11021", "V11023", "V11025","V11027", "V11029", "V11031",
           "V11033", "V11037", "V11039","V11041", "V11043", "V11045",
           "V11235", "V11236","V11237", "V11239", "V11017"
        };

        //*** Content control loops
        static readonly string[] _GROUP1 = new string[]
        {
            "V11021", "V11023", "V11025", "V11027", "V11029", "V11031", "V11033"
        };

        static readonly string[] _GROUP2 = new string[]
        {
            "V11037", "V11039", "V11041", "V11043", "V11045"
        };

        static readonly string[] _GROUP3 = new string[]
        {
            "V11235", "V11236", "V11237", "V11239", "V11017"
        };

        #endregion

        #region Constructor
        public ControlLoopsVW()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Prints three sections in fixed order. Every listed variable needs an LVarLorrotec entry
        /// with a Unit, or this throws.
        /// </summary>
        public static void GetPrintData(LDeviceLorrotec dev, DravoVio.Widget.Printing.LDataTable data)
        {
            data.AddHeader(dev.Lang["Control loops"].Value);

            // Subheader keys match the ILS page, which prints only V11033 and V11045 under them.
            data.AddSubHeader(dev.Lang["Speed/Active power control loops"].Value);
            for (int i = 0; i < _GROUP1.Length; i++)
            {
                // Content data
                LVarLorrotec v = dev.Data[_GROUP1[i]] as LVarLorrotec;
                // Rows are written in array order, so reordering a group reorders the printout.
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            data.AddSubHeader(dev.Lang["Volt/Reactive power control loops"].Value);
            for (int i = 0; i < _GROUP2.Length; i++)
            {
                // Content data
                LVarLorrotec v = dev.Data[_GROUP2[i]] as LVarLorrotec;
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            // The Super Droop section has no counterpart on the ILS page.
            data.AddSubHeader(dev.Lang["Super Droop"].Value);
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
