/*
 * Backs the maintenance page: it exposes the maintenance meter and cycle variable names, builds a
 * printable table of hour and day cycles, and sends reset requests to the device. Each of the ten
 * reset buttons wired in the constructor writes one power-of-two value into
 * D1_RESET_MAINTENANCE_METER. It then uploads just that variable with a WRITECONFIG command, so
 * one click maps to one bit. The LostFocus handlers replace characters outside a fixed ASCII set
 * with '?' in their text box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for MaintenanceVW.xaml
    /// </summary>
    public partial class MaintenanceVW : LViewGensysCompact
    {
        #region Properties
        /// <summary>
        /// Builds a fresh list on every read, so a caller may add or remove entries without
        /// affecting other callers or later reads.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>()
                                    { "D1_METER_1_HOUR",
                                      "D1_METER_2_HOUR",
                                      "D1_METER_3_HOUR",
                                      "D1_METER_4_HOUR",
                                      "D1_METER_5_HOUR",
                                      "D1_METER_1_DAY",
                                      "D1_METER_2_DAY",
                                      "D1_METER_3_DAY",
                                      "D1_METER_4_DAY",
                                      "D1_METER_5_DAY",
                                      "D1_HOUR_CYCLE1",
                                      "D1_HOUR_CYCLE2",
                                      "D1_HOUR_CYCLE3",
                                      "D1_HOUR_CYCLE4",
                                      "D1_HOUR_CYCLE5",
                                      "D1_DAY_CYCLE1",
                                      "D1_DAY_CYCLE2",
                                      "D1_DAY_CYCLE3",
                                      "D1_DAY_CYCLE4",
                                      "D1_DAY_CYCLE5"

                };
            }
        }



        #endregion

        #region Private
        /// <summary>
        /// The five hour-based cycles printed under the hours heading, in numeric order.
        /// </summary>
        private static List<string> _group1 = new List<string>() { "D1_HOUR_CYCLE1", "D1_HOUR_CYCLE2", "D1_HOUR_CYCLE3", "D1_HOUR_CYCLE4", "D1_HOUR_CYCLE5"};

        /// <summary>
        /// The five day-based cycles printed under the days heading, in numeric order.
        /// </summary>
        private static List<string> _group2 = new List<string>() { "D1_DAY_CYCLE1", "D1_DAY_CYCLE2", "D1_DAY_CYCLE3", "D1_DAY_CYCLE4", "D1_DAY_CYCLE5"};

        #endregion


        /// <summary>
        /// One-element name list passed to UploadData, so a reset click hands over only the reset
        /// variable.
        /// </summary>
        List<String> ResetMaintenanceMeterVar = new List<string> { "D1_RESET_MAINTENANCE_METER"};
        #region Ctor & Dtor
        /// <summary>
        /// Only the ten reset buttons are hooked here, five for hour cycles and five for day
        /// cycles.
        /// </summary>
        public MaintenanceVW()
        {

            InitializeComponent();

            CmdReset_HOUR_CYCLE1.Click += CmdReset_HOUR_CYCLE1_Click;
            CmdReset_HOUR_CYCLE2.Click += CmdReset_HOUR_CYCLE2_Click;
            CmdReset_HOUR_CYCLE3.Click += CmdReset_HOUR_CYCLE3_Click;
            CmdReset_HOUR_CYCLE4.Click += CmdReset_HOUR_CYCLE4_Click;
            CmdReset_HOUR_CYCLE5.Click += CmdReset_HOUR_CYCLE5_Click;
            CmdReset_DAY_CYCLE1.Click += CmdReset_DAY_CYCLE1_Click;
            CmdReset_DAY_CYCLE2.Click += CmdReset_DAY_CYCLE2_Click;
            CmdReset_DAY_CYCLE3.Click += CmdReset_DAY_CYCLE3_Click;
            CmdReset_DAY_CYCLE4.Click += CmdReset_DAY_CYCLE4_Click;
            CmdReset_DAY_CYCLE5.Click += CmdReset_DAY_CYCLE5_Click;
        }
        #endregion

        #region Print Views
        /// <summary>
        /// Uses four string columns, a title row with "h" in Display, then a heading and five rows
        /// for hours, then the same for days. No presence check is made, so every name in _group1
        /// and _group2 must resolve to an LVarParameter in d.Data.
        /// </summary>
        public static DataTable GetPrintView( LDeviceGensysCompact d )
        {
        if ( d == null ) return null;

        DataTable dt =  new DataTable();
        dt.Columns.Add( "Name", System.Type.GetType( "System.String" ) );
        dt.Columns.Add( "Display", System.Type.GetType( "System.String" ) );
        dt.Columns.Add( "Value", System.Type.GetType( "System.String" ) );
        dt.Columns.Add( "Unit", System.Type.GetType( "System.String" ) );

        // Title row; the "h" in Display sets it apart from the plain heading rows added before
        // each group.
        dt.Rows.Add( d.Lang["Maintenance"].Value,  "h", "", "" );

        dt.Rows.Add( d.Lang["Maintenance cycle in hours"].Value, "", "", "" );
        foreach ( String name in _group1 )
        {
            // Each row holds the parameter number, label, formatted value and unit label as
            // strings.
            LVarParameter p = d.Data [ name ] as LVarParameter;
            dt.Rows.Add( p.Num, p.Label, p.ValueFormatted, p.Unit.Label );
        }

        dt.Rows.Add( d.Lang["Maintenance cycle in days"].Value, "", "", "" );
        foreach ( String name in _group2 )
        {
            LVarParameter p = d.Data [ name ] as LVarParameter;
            dt.Rows.Add( p.Num, p.Label, p.ValueFormatted, p.Unit.Label );
        }
        return dt;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Each character that is not an ASCII letter, digit, space or one of . ! ? # $ ( ) * + - /
        /// : ; = [ ] ^ _ becomes '?', so the length is unchanged. For example, "Pump ñ1" turns into
        /// "Pump ?1", and a comma or tab also becomes '?'.
        /// </summary>
        private void D1_METER_1_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null) return;

            tb.Text = System.Text.RegularExpressions.Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        /// <summary>
        /// Writes 1, bit 0, and uploads it. The other nine handlers differ only in the value, which
        /// doubles per button: hour cycles 1 to 5 use 1, 2, 4, 8, 16 and day cycles 1 to 5 use 32
        /// to 512.
        /// </summary>
        private void CmdReset_HOUR_CYCLE1_Click(object sender, EventArgs e)
        {
            // A null or non-device DataContext makes the click do nothing.
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            if (d == null)
                return;

            // UploadData gets only the variable name, so the value has to be set in d.Data before
            // the call.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 1;

            d.UploadData(LCommType.WRITECONFIG,ResetMaintenanceMeterVar);
        }

        /// <summary>
        /// Same character filter as D1_METER_1_HOUR_LostFocus, written with a pattern match.
        /// </summary>
        private void D1_METER_2_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            tb.Text = System.Text.RegularExpressions.Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        private void CmdReset_HOUR_CYCLE2_Click(object sender, EventArgs e)
        {
            if (!(DataContext is LDeviceGensysCompact d))
                return;

            // Value 2 is bit 1, for hour cycle 2.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 2;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        /// <summary>
        /// Same filter, for the D1_METER_3_HOUR box.
        /// </summary>
        private void D1_METER_3_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            tb.Text = System.Text.RegularExpressions.Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        private void CmdReset_HOUR_CYCLE3_Click(object sender, EventArgs e)
        {
            if (!(DataContext is LDeviceGensysCompact d))
                return;

            // Value 4 is bit 2, for hour cycle 3; no bit is skipped, e.g. hour cycle 4 below uses
            // 8, bit 3.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 4;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        private void D1_METER_4_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            tb.Text = System.Text.RegularExpressions.Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        private void CmdReset_HOUR_CYCLE4_Click(object sender, EventArgs e)
        {
            if (!(DataContext is LDeviceGensysCompact d))
                return;

            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 8;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        /// <summary>
        /// Same filter, for the D1_METER_5_HOUR box.
        /// </summary>
        private void D1_METER_5_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            tb.Text = System.Text.RegularExpressions.Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        private void CmdReset_HOUR_CYCLE5_Click(object sender, EventArgs e)
        {
            if (!(DataContext is LDeviceGensysCompact d))
                return;

            // 16 is bit 4, the last hour-cycle bit.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 16;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        /// <summary>
        /// Same filter, for the first day meter box.
        /// </summary>
        private void D1_METER_1_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            tb.Text = System.Text.RegularExpressions.Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        private void CmdReset_DAY_CYCLE1_Click(object sender, EventArgs e)
        {
            if (!(DataContext is LDeviceGensysCompact d))
                return;

            // Day cycles continue the sequence: 32 is bit 5 for day cycle 1, so hour bits 0 to 4
            // and day bits 5 to 9 never overlap.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 32;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        private void D1_METER_2_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            tb.Text = System.Text.RegularExpressions.Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        private void CmdReset_DAY_CYCLE2_Click(object sender, EventArgs e)
        {
            if (!(DataContext is LDeviceGensysCompact d))
                return;

            // 64 is bit 6, for day cycle 2.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 64;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        private void D1_METER_3_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            tb.Text = System.Text.RegularExpressions.Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        private void CmdReset_DAY_CYCLE3_Click(object sender, EventArgs e)
        {
            if (!(DataContext is LDeviceGensysCompact d))
                return;

            // 128 is bit 7, for day cycle 3.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 128;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        private void D1_METER_4_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            tb.Text = System.Text.RegularExpressions.Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        private void CmdReset_DAY_CYCLE4_Click(object sender, EventArgs e)
        {
            if (!(DataContext is LDeviceGensysCompact d))
                return;

            // 256 is bit 8, for day cycle 4.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 256;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        /// <summary>
        /// Same filter, for the last day meter box.
        /// </summary>
        private void D1_METER_5_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            tb.Text = System.Text.RegularExpressions.Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        private void CmdReset_DAY_CYCLE5_Click(object sender, EventArgs e)
        {
            if (!(DataContext is LDeviceGensysCompact d))
                return;

            // 512 is bit 9, the highest used; the ten values sum to 1023, yet each click writes
            // one bit alone.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 512;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }
        #endregion
    }
}
