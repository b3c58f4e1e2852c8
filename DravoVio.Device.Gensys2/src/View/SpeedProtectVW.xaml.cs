using System.Collections.Generic;
using System.Data;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for SpeedProtectVW.xaml
    /// </summary>
    public partial class SpeedProtectVW : LViewGensys2
    {
        #region Private & Public attributes

        #region Paramètres d'affichage

        /// <summary>
        /// Every variable shown on this page; over-speed and under-speed each have a threshold, a
        /// delay and a logic setting, printed as two groups.
        /// </summary>
        private static List<string> _pageVars = new List<string> { //MODIF V2.48.LT01
                    "V1160", //OverSpeedThreshold
                    "V1161", //OverSpeedTempo
                    "V1162", //OverSpeedLogic
                    "V1163", //UnderSpeedThreshold
                    "V1164", //UnderSpeedTempo
                    "V1165", //UnderSpeedLogic
        };
        private static List<string> _group1 = new List<string> { //MODIF V2.48.LT01
                    "V1160", //OverSpeedThreshold
                    "V1161", //OverSpeedTempo
                    "V1162" //OverSpeedLogic
        };
        private static List<string> _group2 = new List<string> { //MODIF V2.48.LT01
                    "V1163", //UnderSpeedThreshold
                    "V1164", //UnderSpeedTempo
                    "V1165" //UnderSpeedLogic
        };

        /// <summary>
        /// Variables de la page ou de ses sous-groupes
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        #endregion

        #endregion

        public SpeedProtectVW()
        {
            InitializeComponent();
        }

        #region Generate Print View for this page

        /// <summary>
        /// Générer la page printview à partir de la page actuelle de la fenêtre du Contrôle
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensys2 d) //MODIF V2.48.LT01
        {
            if (d == null)
            {
                return null;
            }

            DataTable Pg = new DataTable();
            Pg.Columns.Add("Name", System.Type.GetType("System.String"));
            Pg.Columns.Add("Display", System.Type.GetType("System.String"));
            Pg.Columns.Add("Value", System.Type.GetType("System.String"));
            Pg.Columns.Add("Unit", System.Type.GetType("System.String"));
            
            // Heading row ("h" in Display) with three values for four columns, so Unit is left
            // empty; the section rows below work the same way.
            Pg.Rows.Add(d.Lang["Over/under speed"].Value, "h", "");
            Pg.Rows.Add(d.Lang["Over speed"].Value, "", "");
            foreach (var varname in _group1)
            {
                // Every name in the group must be a parameter, because the cast result is used
                // without a null check.
                var vaributton = d.Data[varname] as LVarParameter;
                Pg.Rows.Add(vaributton.Name, vaributton.Label, vaributton.ValueFormatted, vaributton.Unit.Label);
            }
            Pg.Rows.Add(d.Lang["Under speed"].Value, "", "");
            foreach (var varname in _group2)
            {
                var vaributton = d.Data[varname] as LVarParameter;
                Pg.Rows.Add(vaributton.Name, vaributton.Label, vaributton.ValueFormatted, vaributton.Unit.Label);
            }
            return Pg;
        }
        #endregion
    }
}
