/*
 * Describes the uneven kW and kVAR sharing settings page. It gives the subset of its six
 * parameters the device defines and builds a printable table of them. The table has four string
 * columns: Name, Display, Value and Unit. It begins with a section header row and has one labelled
 * group for kW and one for kVAR.
 */
using DravoVio.Device.Lorrotec2V1.ViewModel;
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for DesequilibreRepartVW.xaml
    /// </summary>
    public partial class DesequilibreRepartVW : LViewLorrotec2
    {
        public DesequilibreRepartVW()
        {
            InitializeComponent();
        }

        private static List<string> _pageVars = new List<string>() {            
            "D1_UNEVEN_KW_THRESHOLD",
            "D1_UNEVEN_KW_DELAY",
            "D1_UNEVEN_KW_CTRL",
            "D1_UNEVEN_KVAR_THRESHOLD",
            "D1_UNEVEN_KVAR_DELAY",
            "D1_UNEVEN_KVAR_CTRL"
        };

        /// <summary>
        /// Keeps the names from _pageVars that D.Data resolves to non-null, in list order. Gives
        /// null for a null device.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 D)
        {
            List<string> result = new List<string>();
            if (D == null) return null;
            foreach (string v in _pageVars)
            {
                if (D.Data[v] != null) result.Add(v);
            }
            return result;
        }

        /// <summary>
        /// The kW threshold, delay and control parameters, printed under the "Uneven kW" label row.
        /// </summary>
        private static List<string> _group1 = new List<string>() {
            "D1_UNEVEN_KW_THRESHOLD",
            "D1_UNEVEN_KW_DELAY",
            "D1_UNEVEN_KW_CTRL"
        };

        /// <summary>
        /// The kVAR counterpart of _group1, printed under the "Uneven kVAR" label row.
        /// </summary>
        private static List<string> _group2 = new List<string>() {
            "D1_UNEVEN_KVAR_THRESHOLD",
            "D1_UNEVEN_KVAR_DELAY",
            "D1_UNEVEN_KVAR_CTRL"
        };

        /// <summary>
        /// Gives null for a null device. Label rows put translated text in Name, and parameter rows
        /// fill all four columns. A name that is missing from D.Data, or not an LVarParameter, adds
        /// no row, but its group label row is still added.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 D)
        {
            if (D == null) return null;
            DataTable result = new DataTable();
            result.Columns.Add("Name", Type.GetType("System.String"));
            result.Columns.Add("Display", Type.GetType("System.String"));
            result.Columns.Add("Value", Type.GetType("System.String"));
            result.Columns.Add("Unit", Type.GetType("System.String"));

            // Ajouter l'entête Déséquilibre de charge
            result.Rows.Add(D.Lang["Uneven load sharing"].Value, "h", "", "");
            // The section header row above has "h" in its Display column, while group label rows
            // like this one leave Display empty.
            result.Rows.Add(D.Lang["Uneven kW"].Value, "", "", "");
            foreach (string n in _group1)
            {
                var P = D.Data[n] as LVarParameter;
                if (P != null)
                {
                    result.Rows.Add(P.Num, P.Label, P.ValueFormatted, P.Unit.Label);
                }
            }
            result.Rows.Add(D.Lang["Uneven kVAR"].Value, "", "", "");
            foreach (string n in _group2)
            {
                var P = D.Data[n] as LVarParameter;
                if (P != null)
                {
                    result.Rows.Add(P.Num, P.Label, P.ValueFormatted, P.Unit.Label);
                }
            }
            return result;
        }
    }
}
