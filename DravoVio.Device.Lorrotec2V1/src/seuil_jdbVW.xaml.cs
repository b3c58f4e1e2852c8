/*
 * Backs the busbar threshold page of a Lorrotec 2 device: it exposes the page's parameter names
 * and builds a printable table of them, with no event logic in the view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    ///<summary>Vue des seuils jeu de barres de l'LORROTEC 2V1.</summary>
    public partial class seuil_jdbVW : LViewLorrotec2
    {
        #region variables
        /// <summary>
        /// PageVars hands out this shared list itself, neither filtered against a device nor
        /// copied, so a caller that changes it changes it for every later call.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            #region Affichage
 
            "V4038",
            "V4001",
            "V4002",
            "V4003",
            "V4004",
            "V4005",
            "V4000","V1633"

            #endregion
        };

        /// <summary>
        /// Print order for GetPrintView; it holds the same names as _pageVars.
        /// </summary>
        private static List<string> _group1 = new List<string>()
        {
            "V4038",
            "V4001",
            "V4002",
            "V4003",
            "V4004",
            "V4005",
            "V4000",
	   "V1633"
        };
        #endregion

        ///<summary>Constructeur principal.</summary>
        public seuil_jdbVW()
        {
            InitializeComponent();
        }

        ///<summary>Retourne la liste des variables de la page.</summary>  
        public static List<String> PageVars
        {
            get { return _pageVars; }
        }

        ///<summary>Retourne la liste des propriétés d'impression de la page.</summary>  
        public static DataTable GetPrintView(LDeviceLorrotec2 d) 
        {
            if (d == null) return null;
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));
            // Heading row marked "h", then a second row with the same label and an empty Display;
            // four values are given here, so Unit is an empty string.
            dt.Rows.Add(new Object[] { d.Lang["Busbar thresh. control"].Value, "h", "", "" });
            dt.Rows.Add(new Object[] { d.Lang["Busbar thresh. control"].Value, "", "", "" });
            foreach (String num in _group1)
            {
                // Names missing from the device or not of type LVarParameter produce no row.
                LVarParameter x = d.Data[num] as LVarParameter;
                if (x != null) dt.Rows.Add(new Object[] { x.Num, x.Label, x.ValueFormatted, x.Unit.Label });
            }
            return dt;
        }
    }
}
