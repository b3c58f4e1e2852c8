/*
 * Edits the start settings of a device and builds a printable table of them. PageVars lists the
 * ten variables the page uses, while _group1 and _group2 split the same names into the crank
 * section and the check-before-start section of GetPrintView. On Loaded, each of the three crank
 * drop-out rows is shown only when isCrankOutputSet finds some output configured with that row's
 * function code. Changing the D1_EXTERNAL_START selection shows or collapses the crank and check
 * panels as a whole.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.GensysCompactV1.View
{
    public partial class StartSettingVW : LViewGensysCompact
    {
        /// <summary>
        /// Holds exactly the names of _group1 followed by those of _group2, in the same order; a
        /// name added to a group but not here is still printed but is not listed in PageVars.
        /// </summary>
        private static List<string> _pageVars = new List<string> 
        {
            "D1_EXTERNAL_START",
            "D1_NB_TENTATIVE_STARTER",
            "D1_STARTER_CONFIG",
            "D1_1ST_STARTER",
            "D1_CRANK1_DROP_OUT",
            "D1_CRANK2_DROP_OUT",
            "D1_CRANK3_DROP_OUT",
            "D1_LV_WATER_TEMP_PREGLOW",
            "D1_LV_OIL_PRESS_PRELUB",
            "D1_SEUIL_COOLING"
        };
        public static List<string> PageVars
        {
            get { return StartSettingVW._pageVars; }
        }

        /// <summary>
        /// Rows of the "Crank settings" section in GetPrintView.
        /// </summary>
        private static List<string> _group1 = new List<string> 
        {
            "D1_EXTERNAL_START",
            "D1_NB_TENTATIVE_STARTER",
            "D1_STARTER_CONFIG",
            "D1_1ST_STARTER",
            "D1_CRANK1_DROP_OUT",
            "D1_CRANK2_DROP_OUT",
            "D1_CRANK3_DROP_OUT"
        };

        /// <summary>
        /// Rows of the "Check before start" section in GetPrintView.
        /// </summary>
        private static List<string> _group2 = new List<string> 
        {
            "D1_LV_WATER_TEMP_PREGLOW",
            "D1_LV_OIL_PRESS_PRELUB",
            "D1_SEUIL_COOLING"
        };

        /// <summary>
        /// Returns null for a null device. Every name in both groups must resolve to an
        /// LVarParameter with a non-null Unit, since p and p.Unit are dereferenced without a check.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;
            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", typeof(String));
            tbl.Columns.Add("Display", typeof(String));
            tbl.Columns.Add("Value", typeof(String));
            tbl.Columns.Add("Unit", typeof(String));

            // Header rows pass three values to a four-column table, so the Unit column keeps its
            // default; the title row carries "h" in the Display column, and section rows carry an
            // empty string.
            tbl.Rows.Add(d.Lang["Start settings"].Value, "h", "");

            tbl.Rows.Add(d.Lang["Crank settings"].Value, "", "");
            foreach (String str in StartSettingVW._group1)
            {
                LVarParameter p = d.Data[str] as LVarParameter;
                // One row per parameter: number, label, formatted value and unit label.
                tbl.Rows.Add(p.Num, p.Label, p.ValueFormatted, p.Unit.Label);
            }

            tbl.Rows.Add(d.Lang["Check before start"].Value, "", "");
            foreach (String str in StartSettingVW._group2)
            {
                LVarParameter p = d.Data[str] as LVarParameter;
                tbl.Rows.Add(p.Num, p.Label, p.ValueFormatted, p.Unit.Label);
            }
            return tbl;
        }

        /// <summary>
        /// Reassigned from DataContext on each isCrankOutputSet call.
        /// </summary>
        private LDeviceGensysCompact dev;

        public StartSettingVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(StartSettingVW_Loaded);
        }

        /// <summary>
        /// The three checks are independent: for example, if only 4653 is found, only the CRANK2
        /// controls stay visible and the other two rows collapse.
        /// </summary>
        void StartSettingVW_Loaded(object sender, RoutedEventArgs e)
        {
            if (isCrankOutputSet(4652))
                D1_CRANK1_DROP_OUT_Visibility(true);
            else
                D1_CRANK1_DROP_OUT_Visibility(false);

            if (isCrankOutputSet(4653))
                D1_CRANK2_DROP_OUT_Visibility(true);
            else
                D1_CRANK2_DROP_OUT_Visibility(false);

            if (isCrankOutputSet(4654))
                D1_CRANK3_DROP_OUT_Visibility(true);
            else
                D1_CRANK3_DROP_OUT_Visibility(false);
        }

        /// <summary>
        /// Scans 6 outputs, 2 relays and 32 CANopen outputs, at most 40 lookups, and returns true
        /// at the first whose function value equals FunctionValue; every scanned name must exist in
        /// dev.Data.
        /// </summary>
        private bool isCrankOutputSet(int FunctionValue)
        {
            dev = this.DataContext as LDeviceGensysCompact;

            for (int i = 1; i <= 6; i++)
            {
                if (Convert.ToInt16(dev.Data["D1_OUTPUT" + i + "_FUNCTION"].Value) == FunctionValue)
                    return true;
            }

            for (int i = 1; i <= 2; i++)
            {
                if (Convert.ToInt16(dev.Data["D1_RELAY" + i + "_FUNCTION"].Value) == FunctionValue)
                    return true;
            }

            for (int i = 1; i <= 32; i++)
            {
                // CANopen names use a two-digit index: i = 5 gives "D1_FCT_CANOPEN_OUTPUT05" and i
                // = 12 gives "D1_FCT_CANOPEN_OUTPUT12".
                if (i < 10)
                {
                    if (Convert.ToInt16(dev.Data["D1_FCT_CANOPEN_OUTPUT0" + i].Value) == FunctionValue)
                        return true;
                }
                else
                    if (Convert.ToInt16(dev.Data["D1_FCT_CANOPEN_OUTPUT" + i].Value) == FunctionValue)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Ignores a sender that is not a ComboBox and a selection that is not an LItem.
        /// </summary>
        private void D1_EXTERNAL_START_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;

            LItem item = cb.SelectedItem as LItem;
            if (item == null) return;

            // Only 0 and 1 are handled; any other value leaves both panels as they were.
            switch (item.Value)
            {
                case 0:
                    gCrank.Visibility = System.Windows.Visibility.Visible;
                    gCheck.Visibility = System.Windows.Visibility.Visible;
                    break;

                case 1:
                    gCrank.Visibility = System.Windows.Visibility.Collapsed;
                    gCheck.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Switches the four controls of the first crank row together; Collapsed, unlike Hidden,
        /// also frees their layout space.
        /// </summary>
        private void D1_CRANK1_DROP_OUT_Visibility(bool visible)
        {
            if (!visible)
            {
                CRANK1_DSP.Visibility = Visibility.Collapsed;
                CRANK1_NUD.Visibility = Visibility.Collapsed;
                CRANK1_UDSP.Visibility = Visibility.Collapsed;
                CRANK1_SL.Visibility = Visibility.Collapsed;
            }
            else
            {
                CRANK1_DSP.Visibility = Visibility.Visible;
                CRANK1_NUD.Visibility = Visibility.Visible;
                CRANK1_UDSP.Visibility = Visibility.Visible;
                CRANK1_SL.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Same as the first row, for the CRANK2 controls.
        /// </summary>
        private void D1_CRANK2_DROP_OUT_Visibility(bool visible)
        {
            if (!visible)
            {
                CRANK2_DSP.Visibility = Visibility.Collapsed;
                CRANK2_NUD.Visibility = Visibility.Collapsed;
                CRANK2_UDSP.Visibility = Visibility.Collapsed;
                CRANK2_SL.Visibility = Visibility.Collapsed;
            }
            else
            {
                CRANK2_DSP.Visibility = Visibility.Visible;
                CRANK2_NUD.Visibility = Visibility.Visible;
                CRANK2_UDSP.Visibility = Visibility.Visible;
                CRANK2_SL.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Same again, for the CRANK3 controls.
        /// </summary>
        private void D1_CRANK3_DROP_OUT_Visibility(bool visible)
        {
            if (!visible)
            {
                CRANK3_DSP.Visibility = Visibility.Collapsed;
                CRANK3_NUD.Visibility = Visibility.Collapsed;
                CRANK3_UDSP.Visibility = Visibility.Collapsed;
                CRANK3_SL.Visibility = Visibility.Collapsed;
            }
            else
            {
                CRANK3_DSP.Visibility = Visibility.Visible;
                CRANK3_NUD.Visibility = Visibility.Visible;
                CRANK3_UDSP.Visibility = Visibility.Visible;
                CRANK3_SL.Visibility = Visibility.Visible;
            }
        }
    }
}
