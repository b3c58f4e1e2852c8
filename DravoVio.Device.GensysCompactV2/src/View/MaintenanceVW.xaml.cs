/*
 * Code-behind for a maintenance page with five running-hours counters and five day counters, each
 * with its own reset button. PageVars names the meter values and cycle settings the page reads,
 * and GetPrintView turns the two cycle groups into a four-column print table under translated
 * headings. Every reset handler writes the same three uploads to the device:
 * D1_MODBUS_READ_OR_WRITE set to 1, a one-bit mask in D1_RESET_MAINTENANCE_METER, then the flag
 * back to 0, with 100 ms pauses between them. The LostFocus handlers only rewrite the text typed
 * into the meter boxes.
 */
using DravoVio.Device.GensysCompactV2.Define;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for Maintenance
    /// </summary>
    public partial class MaintenanceVW : LViewGensysCompact
    {
        /// <summary>
        /// Hour-cycle names in the order their rows appear in the print table.
        /// </summary>
        private static List<string> _group1 = new List<string>() { "D1_HOUR_CYCLE1", "D1_HOUR_CYCLE2", "D1_HOUR_CYCLE3", "D1_HOUR_CYCLE4", "D1_HOUR_CYCLE5" };
        /// <summary>
        /// Day-cycle names printed under the days heading in this order; the trailing comma adds no
        /// entry, so there are five.
        /// </summary>
        private static List<string> _group2 = new List<string>() { "D1_DAY_CYCLE1", "D1_DAY_CYCLE2", "D1_DAY_CYCLE3", "D1_DAY_CYCLE4", "D1_DAY_CYCLE5", };
        public static List<string> PageVars
        {
            get
            {
                // A new list of 20 names is built on every read: the ten meter values first, then
                // the ten cycle settings that GetPrintView also uses.
                List<string> list = new List<string>();
                list.Add("D1_METER_1_HOUR");
                list.Add("D1_METER_2_HOUR");
                list.Add("D1_METER_3_HOUR");
                list.Add("D1_METER_4_HOUR");
                list.Add("D1_METER_5_HOUR");

                list.Add("D1_METER_1_DAY");
                list.Add("D1_METER_2_DAY");
                list.Add("D1_METER_3_DAY");
                list.Add("D1_METER_4_DAY");
                list.Add("D1_METER_5_DAY");

                list.Add("D1_HOUR_CYCLE1");
                list.Add("D1_HOUR_CYCLE2");
                list.Add("D1_HOUR_CYCLE3");
                list.Add("D1_HOUR_CYCLE4");
                list.Add("D1_HOUR_CYCLE5");
                list.Add("D1_DAY_CYCLE1");
                list.Add("D1_DAY_CYCLE2");
                list.Add("D1_DAY_CYCLE3");
                list.Add("D1_DAY_CYCLE4");
                list.Add("D1_DAY_CYCLE5");

                return list;
            }
        }
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // Only a null device yields null here; there is no mains check, unlike the vector
            // protection page.
            if (d == null)
            {
                return null;
            }

            // Four string columns: the parameter number goes in Name, then label, formatted value
            // and unit label.
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // Heading rows put translated text in Name and leave the other columns empty, except
            // the first row, which has "h" in Display.
            dt.Rows.Add(d.Lang["Maintenance"].Value, "h", "", "");
            dt.Rows.Add(d.Lang["Running hours meters"].Value, "", "", "");
            LVarParameter v;
            foreach (string s in _group1)
            {
                // Each name must resolve to an LVarParameter in the device data, because Num,
                // Label, ValueFormatted and Unit are read from the result directly.
                v = d.Data[s] as LVarParameter;
                dt.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }
            dt.Rows.Add(d.Lang["Days meters"].Value, "", "", "");
            LVarParameter l;
            foreach (string s in _group2)
            {
                l = d.Data[s] as LVarParameter;
                dt.Rows.Add(l.Num, l.Label, l.ValueFormatted, l.Unit.Label);
            }
            return dt;
        }

        private void D1_METER_1_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            // Any character that is not a letter, digit, space or one of the listed punctuation
            // marks becomes "?", so the length is kept; for example "é1" becomes "?1".
            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void CmdReset_HOUR_CYCLE1_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            // With no device bound as DataContext, the click writes nothing.
            if (d == null) { return; }

            // The reset is framed by D1_MODBUS_READ_OR_WRITE: it is set to 1 and uploaded on its
            // own, since the list passed holds only that one name.
            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
            // Pauses the calling thread 100 ms between uploads; the three writes always go out in
            // this order.
            System.Threading.Thread.Sleep(100);

            // Value 1 is bit 0 of the reset mask. Across the ten handlers the values are 1, 2, 4 …
            // 512, so hour cycles 1–5 map to bits 0–4 and day cycles 1–5 to bits 5–9.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 1;
            // Only the mask variable is uploaded, through the shared ResetMaintenanceMeterVar
            // list.
            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            System.Threading.Thread.Sleep(100);

            // The flag returns to 0 as the final write, with no pause after it.
            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
        }

        private void D1_METER_2_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            // Same character filter as the first hour box; each meter box has its own copy of this
            // handler.
            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void CmdReset_HOUR_CYCLE2_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            if (d == null) { return; }

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
            System.Threading.Thread.Sleep(100);

            // Bit 1 (value 2) selects hour cycle 2; the framing writes and pauses match the first
            // handler.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 2;
            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            System.Threading.Thread.Sleep(100);

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
        }

        private void D1_METER_3_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void CmdReset_HOUR_CYCLE3_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            if (d == null) { return; }

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
            System.Threading.Thread.Sleep(100);

            // Bit 2 (value 4) selects hour cycle 3.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 4;
            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            System.Threading.Thread.Sleep(100);

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
        }

        private void D1_METER_4_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void CmdReset_HOUR_CYCLE4_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            if (d == null) { return; }

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
            System.Threading.Thread.Sleep(100);

            // Bit 3 (value 8) selects hour cycle 4.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 8;
            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            System.Threading.Thread.Sleep(100);

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
        }

        private void D1_METER_5_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void CmdReset_HOUR_CYCLE5_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            if (d == null) { return; }

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
            System.Threading.Thread.Sleep(100);

            // Bit 4 (value 16) selects hour cycle 5, the last of the hour bits.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 16;
            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            System.Threading.Thread.Sleep(100);

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
        }

        private void D1_METER_1_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void CmdReset_DAY_CYCLE1_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            if (d == null) { return; }

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
            System.Threading.Thread.Sleep(100);

            // Bit 5 (value 32) selects day cycle 1; the day bits continue directly after the five
            // hour bits.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 32;
            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            System.Threading.Thread.Sleep(100);

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
        }

        private void D1_METER_2_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void CmdReset_DAY_CYCLE2_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            if (d == null) { return; }

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
            System.Threading.Thread.Sleep(100);

            // Bit 6 (value 64) selects day cycle 2.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 64;
            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            System.Threading.Thread.Sleep(100);

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
        }

        private void D1_METER_3_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void CmdReset_DAY_CYCLE3_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            if (d == null) { return; }

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
            System.Threading.Thread.Sleep(100);

            // Bit 7 (value 128) selects day cycle 3.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 128;
            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            System.Threading.Thread.Sleep(100);

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
        }

        private void D1_METER_4_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void CmdReset_DAY_CYCLE4_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            if (d == null) { return; }

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
            System.Threading.Thread.Sleep(100);

            // Bit 8 (value 256) selects day cycle 4.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 256;
            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            System.Threading.Thread.Sleep(100);

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
        }

        private void D1_METER_5_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            textBox.Text = System.Text.RegularExpressions.Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        private void CmdReset_DAY_CYCLE5_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            if (d == null) { return; }

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
            System.Threading.Thread.Sleep(100);

            // Bit 9 (value 512) selects day cycle 5, the highest bit used on this page.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 512;
            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
            System.Threading.Thread.Sleep(100);

            d.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            d.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });
        }

        /// <summary>
        /// The field initialiser runs before the constructor body, so this list exists before any
        /// reset handler can fire; every reset uploads this same list object.
        /// </summary>
        private List<string> ResetMaintenanceMeterVar = new List<string>() { "D1_RESET_MAINTENANCE_METER" };

        public MaintenanceVW()
        {
            InitializeComponent();
            // Reset buttons are wired here in code. The handlers take EventArgs, which the Click
            // event's RoutedEventHandler accepts through delegate contravariance.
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
    }
}
