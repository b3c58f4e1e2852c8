/*
 * Drives a load-shedding settings page bound to an LDeviceGensysCompact. When the view loads, it
 * reads two device values and enables or disables a shared block of controls: the TMLV1, TMLV2,
 * TMTO and LTO rows. Two combo-box handlers then keep that block in step as the user changes
 * either setting. The shared int KeepEnable counts how many of the two settings are on, and the
 * block stays enabled while that count is above zero. Loaded must run before Unloaded, because
 * Unloaded reads the dev field that Loaded sets. Static members list the page's ten variable names
 * and build a printable table from them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Widget;
using System.Data;

namespace DravoVio.Device.GensysCompactV1.View
{
	public partial class ConsummerFuncVW : LViewGensysCompact
	{
        // POINTER //
        private LDeviceGensysCompact dev;

        /// <summary>
        /// Number of the two controlling settings that are currently on. Loaded sets it to 0, 1 or
        /// 2. After that, each 0 selection in the two combo handlers decrements it and each 1
        /// selection increments it. The shared block is disabled only when a decrement leaves it at
        /// exactly 0.
        /// </summary>
        private int KeepEnable;
        /// <summary>
        /// Last non-null selection of the D1_LAST_TRIP_OUT combo, used to put it back when the
        /// selection becomes null. It starts at 0.
        /// </summary>
        private int D1_LAST_TRIP_OUT_oldValue;
        
		public ConsummerFuncVW()
		{
			// Required to initialize variables
			InitializeComponent();
            // Device-dependent setup waits for Loaded, because the handlers need DataContext and
            // read it through dev.
            Loaded += ConsummerFuncVW_Loaded;
			Unloaded += ConsummerFuncVW_Unloaded;

		}

        private void ConsummerFuncVW_Loaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is not an LDeviceGensysCompact, dev is null and the dev.Data access
            // below throws.
            dev = (DataContext as LDeviceGensysCompact);

            // IF ENABLES ARE 0 - ABOVE VIEWS DISABLED
                                                                                                // Controller: Inputs - Gen. Underfrequency Alarm
            if (Convert.ToInt16(dev.Data["D1_CT_UNDERFREQ_MAR"].Value) == 0
                && Convert.ToInt16(dev.Data["D1_CT_MAX_KW_MAR"].Value) == 0)
            {
                // Both values convert to 0 through Convert.ToInt16, so the count is zero. The
                // shared block is greyed out and the enabling code below is skipped.
                KeepEnable = 0;

                glTMLV1.IsEnabled = false;
                gvTMLV1.IsEnabled = false;
                guTMLV1.IsEnabled = false;
                gsTMLV1.IsEnabled = false;
                gtTMLV1.IsEnabled = false;

                glTMLV2.IsEnabled = false;
                gvTMLV2.IsEnabled = false;
                guTMLV2.IsEnabled = false;
                gsTMLV2.IsEnabled = false;
                gtTMLV2.IsEnabled = false;

                glTMTO.IsEnabled = false;
                gvTMTO.IsEnabled = false;
                guTMTO.IsEnabled = false;
                gsTMTO.IsEnabled = false;
                gtTMTO.IsEnabled = false;

                glLTO.IsEnabled = false;
                gvLTO.IsEnabled = false;

                // Returning here keeps the shared block disabled. The per-function rows are left
                // in their XAML state.
                return;
            }

            // IF ANY ENABLE, KEEPENABLE >= 1 - ABOVE VIEWS ENABLED

                                                                                                // Controller: Inputs - Gen. Underfrequency Alarm
            if (Convert.ToInt16(dev.Data["D1_CT_UNDERFREQ_MAR"].Value) != 0
                && Convert.ToInt16(dev.Data["D1_CT_MAX_KW_MAR"].Value) != 0)
            {
                // Example: an underfrequency value of 5 and a max-kW value of 10 give KeepEnable =
                // 2. Both combos must then be set to 0 before the shared block is disabled.
                KeepEnable = 2; // 1905 AND 1908 ARE ENABLED
            }
                                                                                                // IF ONLY ONE ENABLE != 0
            else if (Convert.ToInt16(dev.Data["D1_CT_UNDERFREQ_MAR"].Value) != 0
                    || Convert.ToInt16(dev.Data["D1_CT_MAX_KW_MAR"].Value) != 0)
            {
                // Only reached when exactly one value is non-zero, because the both-zero case
                // returned above. For example, values of 5 and 0 give 1.
                KeepEnable = 1; // ONE IS ENABLED
            }

            // A count of 1 or 2 enables the shared block. The per-function rows (1903/1904 and
            // 1906/1907) are not touched here; they keep their XAML state until a combo handler
            // runs.
            glTMLV1.IsEnabled = true;
            gvTMLV1.IsEnabled = true;
            guTMLV1.IsEnabled = true;
            gsTMLV1.IsEnabled = true;
            gtTMLV1.IsEnabled = true;

            glTMLV2.IsEnabled = true;
            gvTMLV2.IsEnabled = true;
            guTMLV2.IsEnabled = true;
            gsTMLV2.IsEnabled = true;
            gtTMLV2.IsEnabled = true;

            glTMTO.IsEnabled = true;
            gvTMTO.IsEnabled = true;
            guTMTO.IsEnabled = true;
            gsTMTO.IsEnabled = true;
            gtTMTO.IsEnabled = true;

            glLTO.IsEnabled = true;
            gvLTO.IsEnabled = true;
        }

        private void ConsummerFuncVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Runs a data-layer update when the page is left, after the user has finished editing.
            // It depends on dev having been set by Loaded.
            LDataGensysCompact data = (dev.Data as LDataGensysCompact);
            data.MAJLoadSheddingProtOutputList();
        }

        public static List<string> PageVars
        {
            // Builds a new list on every get, so a caller can change the returned list without
            // affecting later calls or the print view. It holds the same ten names, in the same
            // order, as _page2.
            get { return new List<string>{
                    "D1_CT_UNDERFREQ_MAR",
                    "D1_LV1_UNDERFREQ_MAR",
                    "D1_LV2_UNDERFREQ_MAR",
                    "D1_CT_MAX_KW_MAR",
                    "D1_LV1_MAX_KW_MAR",
                    "D1_LV2_MAX_KW_MAR",
                    "D1_TM_LV1_MAR",
                    "D1_TM_LV2_MAR",
                    "D1_TM_TRIP_OUT",
                    "D1_LAST_TRIP_OUT"};
            }
        }

        private static List<string> _page2
        {
            // Private copy of the page's names, used by GetPrintView. The data rows of the printed
            // table follow this order.
            get { return new List<string>{
                    "D1_CT_UNDERFREQ_MAR",
                    "D1_LV1_UNDERFREQ_MAR",
                    "D1_LV2_UNDERFREQ_MAR",
                    "D1_CT_MAX_KW_MAR",
                    "D1_LV1_MAX_KW_MAR",
                    "D1_LV2_MAX_KW_MAR",
                    "D1_TM_LV1_MAR",
                    "D1_TM_LV2_MAR",
                    "D1_TM_TRIP_OUT",
                    "D1_LAST_TRIP_OUT"};
            }
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // Returns null for a missing device, or for one whose IsPrime is false. Otherwise it
            // builds four string columns (Name, Display, Value, Unit). It adds a title row with
            // "h" in Display, a "Load shedding" section row, and then ten variable rows, twelve
            // rows in total.
            if (d == null || !d.IsPrime) return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            dt.Rows.Add(new object[] { d.Lang["Consumer functions"].Value, "h", "", "" });

            dt.Rows.Add(new object[] { d.Lang["Load shedding"].Value, "", "", "" });

            LVarParameter v;
            foreach (string varName in _page2) {
                // Each name is looked up in d.Data and cast to LVarParameter. Its Num, Label,
                // formatted value and unit label fill the four columns.
                v = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return dt;
        }

        /// <summary>
        /// Handles the combo for the first controlling setting. An LItem with Value 1 counts the
        /// setting as on and enables its own 1903/1904 rows plus the shared block. Value 0 counts
        /// it as off, greys out its rows, and greys out the shared block only if the count reaches
        /// 0. Any other value, a non-ComboBox sender or a selection that is not an LItem changes
        /// nothing.
        /// </summary>
        private void CAN_SelectionChanged1905(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = sender as ComboBox;
            if (cbb == null) return;

            LItem item = cbb.SelectedItem as LItem;
            if (item == null) return;

            switch (item.Value)
            {
                default: return;

                case 0:
                    // Example: loaded with both settings on (count 2), choosing 0 here gives 1, so
                    // the shared block stays enabled. Choosing 0 on the other combo then gives 0
                    // and disables it.
                    KeepEnable--;

                    gl1903.IsEnabled = false;
                    gv1903.IsEnabled = false;
                    gu1903.IsEnabled = false;
                    gs1903.IsEnabled = false;

                    gl1904.IsEnabled = false;
                    gv1904.IsEnabled = false;
                    gu1904.IsEnabled = false;
                    gs1904.IsEnabled = false;

                    // IF BOTH FUNCTIONS DISABLE, DISABLE ADITIONAL
                    if (KeepEnable == 0) // ENABLE = 1 | DONT ENABLE = 0
                    {
                        glTMLV1.IsEnabled = false;
                        gvTMLV1.IsEnabled = false;
                        guTMLV1.IsEnabled = false;
                        gsTMLV1.IsEnabled = false;
                        gtTMLV1.IsEnabled = false;

                        glTMLV2.IsEnabled = false;
                        gvTMLV2.IsEnabled = false;
                        guTMLV2.IsEnabled = false;
                        gsTMLV2.IsEnabled = false;
                        gtTMLV2.IsEnabled = false;

                        glTMTO.IsEnabled = false;
                        gvTMTO.IsEnabled = false;
                        guTMTO.IsEnabled = false;
                        gsTMTO.IsEnabled = false;
                        gtTMTO.IsEnabled = false;

                        glLTO.IsEnabled = false;
                        gvLTO.IsEnabled = false;
                    }

                    break;

                case 1:
                    // Enabling the shared block is unconditional here, because at least one
                    // setting is now on.
                    KeepEnable++;
             
                    gl1903.IsEnabled = true;
                    gv1903.IsEnabled = true;
                    gu1903.IsEnabled = true;
                    gs1903.IsEnabled = true;

                    gl1904.IsEnabled = true;
                    gv1904.IsEnabled = true;
                    gu1904.IsEnabled = true;
                    gs1904.IsEnabled = true;

                    glTMLV1.IsEnabled = true;
                    gvTMLV1.IsEnabled = true;
                    guTMLV1.IsEnabled = true;
                    gsTMLV1.IsEnabled = true;
                    gtTMLV1.IsEnabled = true;

                    glTMLV2.IsEnabled = true;
                    gvTMLV2.IsEnabled = true;
                    guTMLV2.IsEnabled = true;
                    gsTMLV2.IsEnabled = true;
                    gtTMLV2.IsEnabled = true;

                    glTMTO.IsEnabled = true;
                    gvTMTO.IsEnabled = true;
                    guTMTO.IsEnabled = true;
                    gsTMTO.IsEnabled = true;
                    gtTMTO.IsEnabled = true;

                    glLTO.IsEnabled = true;
                    gvLTO.IsEnabled = true;

                    break;
            }
        }

        /// <summary>
        /// Same logic as the 1905 handler, but for the second setting and its 1906/1907 rows. Both
        /// handlers share KeepEnable, which lets one combo keep the shared block enabled while the
        /// other is at 0.
        /// </summary>
        private void CAN_SelectionChanged1908(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = sender as ComboBox;
            if (cbb == null) return;

            LItem item = cbb.SelectedItem as LItem;
            if (item == null) return;

            switch (item.Value)
            {
                default: return;

                case 0:
                    KeepEnable--;

                    gl1906.IsEnabled = false;
                    gv1906.IsEnabled = false;
                    gu1906.IsEnabled = false;
                    gs1906.IsEnabled = false;

                    gl1907.IsEnabled = false;
                    gv1907.IsEnabled = false;
                    gu1907.IsEnabled = false;
                    gs1907.IsEnabled = false;

                    if (KeepEnable == 0) // ENABLE = 1 | DONT ENABLE = 0
                    {
                        glTMLV1.IsEnabled = false;
                        gvTMLV1.IsEnabled = false;
                        guTMLV1.IsEnabled = false;
                        gsTMLV1.IsEnabled = false;
                        gtTMLV1.IsEnabled = false;

                        glTMLV2.IsEnabled = false;
                        gvTMLV2.IsEnabled = false;
                        guTMLV2.IsEnabled = false;
                        gsTMLV2.IsEnabled = false;
                        gtTMLV2.IsEnabled = false;

                        glTMTO.IsEnabled = false;
                        gvTMTO.IsEnabled = false;
                        guTMTO.IsEnabled = false;
                        gsTMTO.IsEnabled = false;
                        gtTMTO.IsEnabled = false;

                        glLTO.IsEnabled = false;
                        gvLTO.IsEnabled = false;
                    }

                    break;

                case 1:
                    KeepEnable++;

                    gl1906.IsEnabled = true;
                    gv1906.IsEnabled = true;
                    gu1906.IsEnabled = true;
                    gs1906.IsEnabled = true;

                    gl1907.IsEnabled = true;
                    gv1907.IsEnabled = true;
                    gu1907.IsEnabled = true;
                    gs1907.IsEnabled = true;

                    glTMLV1.IsEnabled = true;
                    gvTMLV1.IsEnabled = true;
                    guTMLV1.IsEnabled = true;
                    gsTMLV1.IsEnabled = true;
                    gtTMLV1.IsEnabled = true;

                    glTMLV2.IsEnabled = true;
                    gvTMLV2.IsEnabled = true;
                    guTMLV2.IsEnabled = true;
                    gsTMLV2.IsEnabled = true;
                    gtTMLV2.IsEnabled = true;

                    glTMTO.IsEnabled = true;
                    gvTMTO.IsEnabled = true;
                    guTMTO.IsEnabled = true;
                    gsTMTO.IsEnabled = true;
                    gtTMTO.IsEnabled = true;

                    glLTO.IsEnabled = true;
                    gvLTO.IsEnabled = true;

                    break;
            }
        }

        private void D1_LAST_TRIP_OUT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender is cast without a null check, so this handler must only be attached to a
            // ComboBox.
            ComboBox cbb = sender as ComboBox;

            if (cbb.SelectedValue == null)
            {
                // Puts back the last recorded value instead of accepting an empty selection.
                // Before any value has been recorded, this restores 0.
                cbb.SelectedValue = D1_LAST_TRIP_OUT_oldValue;
                return;
            }

            // Convert.ToInt32 throws if the selected value cannot be converted to an int.
            D1_LAST_TRIP_OUT_oldValue = Convert.ToInt32(cbb.SelectedValue);
        }
	}
}
