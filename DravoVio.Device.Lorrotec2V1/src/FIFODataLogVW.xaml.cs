/*
 * Lets the user pick up to ten device variables, by number, for the data logger, and prints that
 * selection. Each of ten numeric spinners, LOG1 to LOG10, holds a variable number stored in
 * D1_LOG1 to D1_LOG10. When a spinner loses focus, its label shows the matching variable's label
 * or "(?)". PageVars returns these ten names plus D1_LOGONOFF and, as a side effect, sets to 0 any
 * slot whose number matches no variable. The erase button pulses D1_ERASE_ARCHIVAGE: it writes 1
 * to the device and then sets the local value back to 0.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Threading;
using DravoVio.Widget;
using DravoVio.Util;
using System.Data;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for FIFODataLogVW.xaml
    /// </summary>
    public partial class FIFODataLogVW
    {
        /// <summary>
        /// Reassigned from DataContext in each handler rather than kept from load time.
        /// </summary>
        LDeviceLorrotec2 dev;

        public FIFODataLogVW()
        {
            InitializeComponent();
            CmdEraseLog.Click += new RoutedEventHandler(CmdEraseLog_Click);
        }

        // =====================================================
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> lst = new List<string>();

            // Slots run from 1 to 10 inclusive, and each name is built by appending the number;
            // for example, i = 3 gives "D1_LOG3". d is used without a null check, so it must be a
            // device.
            for (int i = 1; i <= 10; i++)
            {
                lst.Add("D1_LOG" + Convert.ToString(i));
                // The stored value is turned into a string and looked up as a variable number. If
                // the slot holds 999 and no variable has number 999, the slot is reset to 0 in the
                // local data. The name is added before the check, so the slot stays in the list
                // whether or not it was reset.
                LVariableIF v = d.GetVarByNum(Convert.ToString(d.Data["D1_LOG" + Convert.ToString(i)].Value));
                if (v == null)
                    d.Data["D1_LOG" + Convert.ToString(i)].Value = 0;
            }

            // The on/off flag goes last, after the ten slots.
            lst.Add("D1_LOGONOFF");

            return lst;
        }

        // =====================================================
        private void NUD_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
            LVariableIF var;
            // Both switches key on the spinner's Name, so only spinners named LOG1 to LOG10 update
            // a label; any other name changes nothing.
            LNumericUpDown nud = sender as LNumericUpDown;

            if (nud == null)
                return;
            // Any exception from the lookup, including a null device when DataContext is not an
            // LDeviceLorrotec2, ends the handler and leaves the label unchanged.
            try
            {
                var = dev.GetVarByNum(Convert.ToString(nud.Value));
               
                // A number with no matching variable shows "n: (?)" and returns before the second
                // switch, so var is read below only after a successful lookup.
                if (var == null)
                {
                    switch (nud.Name)
                    {
                        case "LOG1":
                            Lbl_LOG1.Content = "1: (?)";
                            break;
                        case "LOG2":
                            Lbl_LOG2.Content = "2: (?)";
                            break;
                        case "LOG3":
                            Lbl_LOG3.Content = "3: (?)";
                            break;
                        case "LOG4":
                            Lbl_LOG4.Content = "4: (?)";
                            break;
                        case "LOG5":
                            Lbl_LOG5.Content = "5: (?)";
                            break;
                        case "LOG6":
                            Lbl_LOG6.Content = "6: (?)";
                            break;
                        case "LOG7":
                            Lbl_LOG7.Content = "7: (?)";
                            break;
                        case "LOG8":
                            Lbl_LOG8.Content = "8: (?)";
                            break;
                        case "LOG9":
                            Lbl_LOG9.Content = "9: (?)";
                            break;
                        case "LOG10":
                            Lbl_LOG10.Content = "10: (?)";
                            break;
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                return;
            }
            
            // A value of 0 is treated as an empty slot and shows "(?)" even if some variable has
            // number 0. Otherwise the label becomes the slot number, a colon and the variable's
            // label, for example "4:" followed by that label.
            switch (nud.Name)
            {
                case "LOG1":
                    if (nud.Value == 0)
                        Lbl_LOG1.Content = "1: (?)";
                    else
                        Lbl_LOG1.Content = "1:" + var.Label;
                    break;
                case "LOG2":
                    if (nud.Value == 0)
                        Lbl_LOG2.Content = "2: (?)";
                    else
                        Lbl_LOG2.Content = "2:" + var.Label;
                    break;
                case "LOG3":
                    if (nud.Value == 0)
                        Lbl_LOG3.Content = "3: (?)";
                    else
                        Lbl_LOG3.Content = "3:" + var.Label;
                    break;
                case "LOG4":
                    if (nud.Value == 0)
                        Lbl_LOG4.Content = "4: (?)";
                    else
                        Lbl_LOG4.Content = "4:" + var.Label;
                    break;
                case "LOG5":
                    if (nud.Value == 0)
                        Lbl_LOG5.Content = "5: (?)";
                    else
                        Lbl_LOG5.Content = "5:" + var.Label;
                    break;
                case "LOG6":
                    if (nud.Value == 0)
                        Lbl_LOG6.Content = "6: (?)";
                    else
                        Lbl_LOG6.Content = "6:" + var.Label;
                    break;
                case "LOG7":
                    if (nud.Value == 0)
                        Lbl_LOG7.Content = "7: (?)";
                    else
                        Lbl_LOG7.Content = "7:" + var.Label;
                    break;
                case "LOG8":
                    if (nud.Value == 0)
                        Lbl_LOG8.Content = "8: (?)";
                    else
                        Lbl_LOG8.Content = "8:" + var.Label;
                    break;
                case "LOG9":
                    if (nud.Value == 0)
                        Lbl_LOG9.Content = "9: (?)";
                    else
                        Lbl_LOG9.Content = "9:" + var.Label;
                    break;
                case "LOG10":
                    if (nud.Value == 0)
                        Lbl_LOG10.Content = "10: (?)";
                    else
                        Lbl_LOG10.Content = "10:" + var.Label;
                    break;


            }
        }

        // =====================================================
        private void CmdEraseLog_Click(object sender, EventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;

            if (dev == null)
                return;

            // The device receives a single write of 1. The local value is then set back to 0
            // without another upload, so the data model does not keep the erase request set.
            // Thread.Sleep blocks the UI thread for the 100 ms pause.
            dev.Data["D1_ERASE_ARCHIVAGE"].Value = 1;
            dev.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_ERASE_ARCHIVAGE" });
            Thread.Sleep(100);
            dev.Data["D1_ERASE_ARCHIVAGE"].Value = 0;
        }



		#region PRINT

		public static DataTable GetPrintView(LDeviceLorrotec2 d)
		{
			if (d == null)
				return null;

			DataTable dt = new DataTable();
			dt.Columns.Add("Name");
			dt.Columns.Add("Display");
			dt.Columns.Add("Value");
			dt.Columns.Add("Unit");

			// Only this title row carries "h" in Display.
			dt.Rows.Add(new object[] { d.Lang["Logger"].Value, "h", "", "" });

			// Same ten slot names as PageVars, followed by D1_LOGONOFF; each prints only if it is
			// an LVarParameter.
			for (int i = 1; i <= 10; i++)
			{
				LVarParameter p = d.Data["D1_LOG" + Convert.ToString(i)] as LVarParameter;
				if (p != null)
					dt.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
			}

			LVarParameter p1 = d.Data["D1_LOGONOFF"] as LVarParameter;
			if (p1 != null)
				dt.Rows.Add(new object[] { p1.Num, p1.Label, p1.ValueFormatted, p1.Unit.Label });

			return dt;
		}
		#endregion
	}
}
