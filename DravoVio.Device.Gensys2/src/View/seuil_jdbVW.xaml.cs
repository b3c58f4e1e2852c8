/*
 * Code-behind for a page of busbar unload thresholds, bound to an LDeviceGensys2 in its
 * DataContext. Changing any of the five threshold values calls the device's Unload_Threshold_1_5.
 * The static GetPrintView turns the page's variables into a four-column printable table, and
 * PageVars lists those same variables for callers.
 */
using System.Windows;
using System.Collections.Generic;
using DravoVio.Widget;
using System.Data;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for seuil_jdbVW.xaml
    /// </summary>
    public partial class seuil_jdbVW : LViewGensys2
    {
        #region Variables de la page ou de ses sous-groupes

        #region Paramètres d'affichage

        /// <summary>
        /// Same eight variables, in the same order, as _group1. Both lists must change together for
        /// the page and its print view to agree.
        /// </summary>
        private static List<string> _pageVars = new List<string>{
                    "V4038", //SelectVoltageDisplay
                    "V4001", //unload_threshold_1
                    "V4002", //unload_threshold_2
                    "V4003", //unload_threshold_3
                    "V4004", //unload_threshold_4
                    "V4005", //unload_threshold_5
                    "V4000", //unload_tempo_threshold     
                    "V1633" //UnloadIsolateOutLogic       
        };
        /// <summary>
        /// Variables printed, in this order, under the page heading of GetPrintView.
        /// </summary>
        private static List<string> _group1 = new List<string> { //MODIF_V2.51.LT01
                    "V4038", //SelectVoltageDisplay
                    "V4001", //unload_threshold_1
                    "V4002", //unload_threshold_2
                    "V4003", //unload_threshold_3
                    "V4004", //unload_threshold_4
                    "V4005", //unload_threshold_5
                    "V4000", //unload_tempo_threshold     
                    "V1633" //UnloadIsolateOutLogic       
        };

        /// <summary>
        /// Variables de la page ou de ses sous-groupes
        /// </summary>
        public static List<string> PageVars
        {
            // Returns the shared static list itself, so changes made by a caller affect every use
            // of it.
            get { return _pageVars; }
        }
        #endregion

        #endregion

        public seuil_jdbVW()
        {
            InitializeComponent();
        }

        #region Recalcul des registres
        /// <summary>
        /// Each of the five threshold handlers makes the same call. A change to any one threshold
        /// goes through Unload_Threshold_1_5 on the whole device, not through a per-threshold
        /// method.
        /// </summary>
        private void Unload_Thres_1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            dev.Unload_Threshold_1_5();
        }

        private void Unload_Thres_2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            dev.Unload_Threshold_1_5();
        }

        private void Unload_Thres_3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            dev.Unload_Threshold_1_5();
        }

        private void Unload_Thres_4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            dev.Unload_Threshold_1_5();
        }
        
        private void Unload_Thres_5_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            dev.Unload_Threshold_1_5();
        }
        #endregion

        #region Generate Print View for this page

        /// <summary>
        /// Générer la page printview à partir de la page actuelle de la fenêtre du Contrôle
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            // Without a device there are no values to read, so null is returned instead of a
            // table.
            if (d == null)
            {
                return null;
            }

            DataTable Pg = new DataTable();
            Pg.Columns.Add("Name", System.Type.GetType("System.String"));
            Pg.Columns.Add("Display", System.Type.GetType("System.String"));
            Pg.Columns.Add("Value", System.Type.GetType("System.String"));
            Pg.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The translated title appears twice: first as the header row marked "h" in Display,
            // then as a plain section heading with empty columns.
            Pg.Rows.Add(d.Lang["Busbar thresholds control"].Value, "h", "", "");
            Pg.Rows.Add(d.Lang["Busbar thresholds control"].Value, "", "", "");
            foreach (var varname in _group1)
            {
                // Each variable is fetched from d.Data and cast to LVarParameter. Its name, label,
                // formatted value and unit label make one row.
                var vaributton = d.Data[varname] as LVarParameter;
                Pg.Rows.Add(vaributton.Name, vaributton.Label, vaributton.ValueFormatted, vaributton.Unit.Label);
            }
            return Pg;
        }
        #endregion
    }
}
