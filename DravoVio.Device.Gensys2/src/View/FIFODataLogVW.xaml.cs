/*
 * Code-behind for a ten-slot log page of the device. Each slot variable from V1978 to V1987 holds
 * a number that names another variable, written as V plus four digits, and V1988 is kept beside
 * them. Editing a slot's field updates the label next to it, and the erase button requests a page
 * from the device. The static methods give the keys to load and a print table, and PageVars writes
 * -1 into any slot that names no variable.
 */
namespace DravoVio.Device.Gensys2.View
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Input;
    using DravoVio.Widget;

    /// <summary>
    /// Logique d'interaction pour FIFODataLogVW.xaml
    /// </summary>
    public partial class FIFODataLogVW : LViewGensys2
    {
        public FIFODataLogVW()
        {
            this.InitializeComponent();
        }

        ////
        //// UI events
        ////

        private void Erase_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            if (dev == null)
            {
                return;
            }

            // The wait cursor stays on while DownloadHTTPData runs and is set back to the arrow
            // only once that call returns.
            this.Cursor = Cursors.Wait;       ////// DELAY
            dev.DownloadHTTPData("m3008.html");  // ERASE log
            this.Cursor = Cursors.Arrow;
        }

        private void NUD_LostFocus(object sender, RoutedEventArgs e)
        {
            // dev is not checked here; if DataContext is not a device, the lookup below throws
            // inside the try and the label shows "(?)".
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            LNumericUpDown nud = sender as LNumericUpDown;
            if (nud == null)
            {
                return;
            }

            string label = null;
            try
            {
                // The field value becomes a key padded to four digits, e.g. 25 gives "V0025"; a
                // value that cannot convert to UInt32, or a key with no entry, throws and goes to
                // the catch.
                label = dev.Data[string.Format("V{0:D4}", Convert.ToUInt32(nud.Value))].Label;
            }
            catch
            {
                // Only fields named LOG1 to LOG10 change a label; any other name leaves every
                // label as it was.
                switch (nud.Name)
                {
                    case "LOG1": this.Lbl_LOG1.Content = "1: (?)"; break;
                    case "LOG2": this.Lbl_LOG2.Content = "2: (?)"; break;
                    case "LOG3": this.Lbl_LOG3.Content = "3: (?)"; break;
                    case "LOG4": this.Lbl_LOG4.Content = "4: (?)"; break;
                    case "LOG5": this.Lbl_LOG5.Content = "5: (?)"; break;
                    case "LOG6": this.Lbl_LOG6.Content = "6: (?)"; break;
                    case "LOG7": this.Lbl_LOG7.Content = "7: (?)"; break;
                    case "LOG8": this.Lbl_LOG8.Content = "8: (?)"; break;
                    case "LOG9": this.Lbl_LOG9.Content = "9: (?)"; break;
                    case "LOG10": this.Lbl_LOG10.Content = "10: (?)"; break;
                }

                return;
            }

            switch (nud.Name)
            {
                case "LOG1": this.Lbl_LOG1.Content = "1: " + label; break;
                case "LOG2": this.Lbl_LOG2.Content = "2: " + label; break;
                case "LOG3": this.Lbl_LOG3.Content = "3: " + label; break;
                case "LOG4": this.Lbl_LOG4.Content = "4: " + label; break;
                case "LOG5": this.Lbl_LOG5.Content = "5: " + label; break;
                case "LOG6": this.Lbl_LOG6.Content = "6: " + label; break;
                case "LOG7": this.Lbl_LOG7.Content = "7: " + label; break;
                case "LOG8": this.Lbl_LOG8.Content = "8: " + label; break;
                case "LOG9": this.Lbl_LOG9.Content = "9: " + label; break;
                case "LOG10": this.Lbl_LOG10.Content = "10: " + label; break;
            }
        }

        /// <summary>
        /// Returns the eleven keys V1978 to V1988 in order; for each of the first ten it resolves
        /// the stored number as NUD_LostFocus does, e.g. 12 checks V0012, and sets the slot to -1
        /// if that throws.
        /// </summary>
        public static List<string> PageVars(LDeviceGensys2 d)
        {
            List<string> l = new List<string>();

            for (int i = 0; i < 10; i++)
            {
                string v = "V" + Convert.ToString(1978 + i);
                try
                {
                    string index = d.Data[string.Format("V{0:D4}", Convert.ToUInt32(d.Data[v].Value))].Label;  // Contrôle de valeur
                }
                catch
                {
                    d.Data[v].Value = -1; // Remise à zéro
                }

                l.Add(v);
            }

            l.Add("V1988"); // Fil caracter string
            return l;
        }

        /// <summary>
        /// Builds four string columns; the first row puts the translated title in Name and "h" in
        /// Display, followed by one row per slot and a last row for V1988. Returns null when d is
        /// null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable table = new DataTable();

            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            table.Rows.Add(d.Lang["FIFO data logger"].Value, "h", string.Empty);

            for (int i = 0; i < 10; i++)
            {
                // The as cast gives null if the entry is not an LVarParameter, and reading point
                // on the next line then throws.
                LVarParameter point = d.Data["V" + Convert.ToString(1978 + i)] as LVarParameter;
                table.Rows.Add(point.Name, point.Label, point.ValueFormatted, point.Unit.Label);
            }

            LVarParameter p = d.Data["V1988"] as LVarParameter; // Fil caracter string
            table.Rows.Add(p.Name, p.Label, p.ValueFormatted, p.Unit.Label);

            return table;
        }
    }
}
