/*
 * Electrical-settings page for the ILS variant. Its static groups list generator, power plan and
 * forward power relay variables, and PageVars returns their union. GetPrintData prints them as
 * three localized sections. Unlike the meter pages, it registers no Loaded handler and starts no
 * polling.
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
    /// Interaction logic for ElectricalSettingsILSVW.xaml
    /// </summary>
    public partial class ElectricalSettingsILSVW : LViewLorrotec
    {
        #region Attribute

        /// <summary>
        /// Union of _GROUP1, _GROUP3 and _GROUP4 in order (7 + 2 + 2 entries). Names such as
        /// "V01033" keep the leading zero that GetVarName produces for index 1033.
        /// </summary>
        static readonly List<string> _pageVars = new List<string>()
        {
            "V11001", "V11002", "V11003", "V11004", "V11007", "V11009", "V11010", 
            
            "V01033", "V01034" ,
            "V01220", "V01221"
        };

        //*** Generators
        static readonly string[] _GROUP1 = new string[]
        {
            "V11001", "V11002", "V11003",   
            "V11004", "V11007", "V11009", "V11010"
        };

        //*** Power plan
        static readonly string[] _GROUP3 = new string[]
        {
            "V01033", "V01034" 
        };

        /// <summary>
        /// Printed under the "Forward power relay" subheader.
        /// </summary>
        static readonly string[] _GROUP4 = new string[]
        {
            "V01220", "V01221"
        };
        #endregion

        #region Constructor
        public ElectricalSettingsILSVW()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Prints three sections in fixed order: generators, power plan, forward power relay. Each
        /// listed variable must be present in dev.Data as an LVarLorrotec with a Unit, or this
        /// throws.
        /// </summary>
        public static void GetPrintData(LDeviceLorrotec dev, LDataTable data)
        {
            // The table follows code order: the header first, then each subheader followed by its
            // rows.
            data.AddHeader(dev.Lang["Electrical Settings"].Value);

            data.AddSubHeader(dev.Lang["Generators"].Value);
            for (int i = 0; i < _GROUP1.Length; i++)
            {
                // Content data
                LVarLorrotec v = dev.Data[_GROUP1[i]] as LVarLorrotec;
                // ValueFormatted applies the variable's Accuracy, so a setting with Place 1 prints
                // one decimal.
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            data.AddSubHeader(dev.Lang["Power Plan"].Value);
            for (int i = 0; i < _GROUP3.Length; i++)
            {
                // Content data
                LVarLorrotec v = dev.Data[_GROUP3[i]] as LVarLorrotec;
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            data.AddSubHeader(dev.Lang["Forward power relay"].Value);
            for (int i = 0; i < _GROUP4.Length; i++)
            {
                // Content data
                LVarLorrotec v = dev.Data[_GROUP4[i]] as LVarLorrotec;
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
