/*
 * Code-behind for the speed-control settings page of a Lorrotec2 device. While the view is shown,
 * the speed-measure combo box switches which of the pole-count and teeth-count inputs can be
 * edited. Two static methods can be used without the view. One reports which of eight speed
 * variables the device defines, and the other lays them out as a printable table split into a
 * speed-measure group and a governor-control group.
 */
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for ControlSettingVW.xaml
    /// </summary>
    public partial class ControlSettingVW : LViewLorrotec2
    {
        public ControlSettingVW()
            : base()
        {
            InitializeComponent();
        }

        #region WPF Events

        /// <summary>
        /// When device.IsSynchro is true, the pole inputs are enabled and the method returns early,
        /// leaving the teeth inputs as they were. Otherwise index 0 enables teeth and disables
        /// pole, and index 1 does the reverse; any other index, such as -1 with nothing selected,
        /// changes nothing.
        /// </summary>
        private void CmbSpeedMeasure_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            if (device.IsSynchro)
            {
                nudPole.IsEnabled = true;
                lblPole.IsEnabled = true;
                return;
            }

            if (CmbSpeedMeasure.SelectedIndex == 0) // Teeth Wheel
            {
                nudPole.IsEnabled = false;
                lblPole.IsEnabled = false;

                nudTeeth.IsEnabled = true;
                lblTeeth.IsEnabled = true;
            }
            else if (CmbSpeedMeasure.SelectedIndex == 1) //Alternator
            {
                nudPole.IsEnabled = true;
                lblPole.IsEnabled = true;

                nudTeeth.IsEnabled = false;
                lblTeeth.IsEnabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Holds _group1 followed by _group2 in the same order; PageVars reads this list and
        /// GetPrintView reads the two groups.
        /// </summary>
        private static List<string> _pageVars = new List<string>
        {
            "D1_TYPE_METER_SPEED",
            "D1_NB_PAIR_POLE",
            "D1_NB_TOOTH",
            "D1_SPEED_SETPOINT1",
            "D1_SPEED_SETPOINT2",
            "D1_SPEED_GAIN",
            "D1_SPEED_OFFSET",
            "D1_SPEED_DROOP_G"
        };

        private static List<string> _group1 = new List<string>()
        {
            "D1_TYPE_METER_SPEED",
            "D1_NB_PAIR_POLE",
            "D1_NB_TOOTH",
            "D1_SPEED_SETPOINT1",
            "D1_SPEED_SETPOINT2"
        };

        private static List<string> _group2 = new List<string>()
        {
            "D1_SPEED_GAIN",
            "D1_SPEED_OFFSET",
            "D1_SPEED_DROOP_G"
        };

        /// <summary>
        /// Returns null for a null device; otherwise it returns the names from _pageVars whose
        /// lookup in the device data is non-null, in list order. For example, if D1_NB_TOOTH is
        /// absent, seven names come back.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> vars = new List<string>();

            if (d == null)
                return null;

            foreach (string var in _pageVars)
            {
                if (d.Data[var] != null)
                    vars.Add(var);
            }

            return vars;
        }

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
                return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // Five empty rows precede the headings, so the table opens with blank lines before the
            // speed-setting title, which is the only row that carries "h" in Display.
            for (int i = 0; i < 5; i++)
            {
                dt.Rows.Add("", "","","");
            }

            dt.Rows.Add(d.Lang["Speed setting"].Value, "h","");
            dt.Rows.Add(d.Lang["Speed measure"].Value, "","");

            foreach (string var in _group1)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                if (v != null)
                    dt.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            // Section headings are added even when none of their variables exist, so a device
            // without these three parameters still prints this heading with nothing under it.
            dt.Rows.Add(d.Lang["Speed governor control"].Value, "", "");

            foreach (string var in _group2)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                if (v != null)
                    dt.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            return dt;
        }
    }
}
