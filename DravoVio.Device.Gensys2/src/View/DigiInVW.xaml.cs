/*
 * Code-behind for a WPF page that edits the function and label of digital inputs 4 to 15 of a
 * Gensys2 device and builds their print table. On load it reads the option set and, unless the
 * advanced level is on, disables function 2850 and locks any input combo already set to it.
 * Dropdown handlers share one remembered value so that the placeholder entry -1 can be undone,
 * while each combo's SelectionChanged handler restores its last value when the selection goes
 * null. A label that is emptied is rebuilt from the input's assigned function. PageVars and
 * GetPrintView lay out the printed rows, five entries per input.
 */
using DravoVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.Gensys2.View
{
    public partial class DigiInVW : LViewGensys2
    {
        /// <summary>
        /// Device taken from DataContext; reassigned in Loaded and again in the dropdown-closed and
        /// label handlers rather than once at construction.
        /// </summary>
        LDeviceGensys2 dev;
        /// <summary>
        /// Value selected when a dropdown opened, shared by every FCT_IO combo, so it is only
        /// meaningful between one combo's DropDownOpened and its DropDownClosed.
        /// </summary>
        private int CBCurrentValue;
        public DigiInVW()
        {
            InitializeComponent();
            // Device setup waits for Loaded, where DataContext is read.
            Loaded += new RoutedEventHandler(DigiInVW_Loaded);
        }

        void DigiInVW_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must be an LDeviceGensys2; the lines below dereference dev and its Data
            // without a null check.
            dev = this.DataContext as LDeviceGensys2;
            (dev.Data as LDataGensys2).Constant.GetOptions();
            // Only a value of exactly true skips the restrictions below.
            if (dev.LevelAdvanced != true)
            {
                (dev.Data as LDataGensys2).Constant.IsFunctionEnable("FunctionRequestLT", "2850", false);
                (dev.Data as LDataGensys2).Constant.IsFunctionEnable("FunctionRequest", "2850", false);

                // Covers inputs 4 to 15; each combo FCT_IO4 to FCT_IO15 must exist by that name,
                // as a missing one makes temp null and the next line throws.
                for (int i = 4; i < 16; i++)
                {
                    ComboBox temp = this.FindName("FCT_IO" + i) as ComboBox;
                    // Convert.ToInt32 turns a null SelectedValue into 0, so a combo with no
                    // selection stays enabled.
                    if (Convert.ToInt32(temp.SelectedValue) == 2850) //if LinkTripCmd
                    {
                        temp.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Captures the current value before the user picks, for FCT_IO_DropDownClosed to compare
        /// against.
        /// </summary>
        void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl == null)
                return;
            // A combo with nothing selected leaves CBCurrentValue at whatever the last opened
            // combo stored.
            LItem item = ctrl.SelectedItem as LItem;
            if (item == null)
                return;
            CBCurrentValue = item.Value;
        }

        void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ComboBox ctrl = sender as ComboBox;
            if (ctrl == null)
                return;
            LItem item = ctrl.SelectedItem as LItem;
            if (item == null)
                return;
            // Closing on the same item changes nothing, so there is nothing to undo.
            if (CBCurrentValue == item.Value)
            {
                return;
            }
            //Don't use "SELECT FUNCTION" value
            if (item.Value == -1)
            {
                // Puts back the value from when the dropdown opened; for example a combo on 5
                // where the user picks the -1 entry returns to 5.
                ctrl.SelectedValue = CBCurrentValue;
                return;
            }
        }

        #region Label Control
        //Update reverse logic name way
        void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;
         
            TextBox ctrl = sender as TextBox;
            // Only TextBox senders are handled; anything else is ignored.
            if (ctrl == null)
                return;

            //Don't allow empty string
            if (ctrl.Text.Length == 0)
            {
                // The control name must be a seven-character prefix followed by the input number,
                // for example prefix plus "12" gives 12; a non-numeric tail makes Convert throw.
                int indexIO = Convert.ToInt16(ctrl.Name.Substring(7));

                // Input 6 gives "V2806", the parameter whose Label is rewritten below.
                string strIndexInput = "V" + Convert.ToString(2800 + indexIO);

                //Find if it relative to a setpoint
                int fctIO = 0;
                // Maps the input to the parameter holding its function: 4 reads V1996, 5 reads
                // V1997, and 6 to 15 read V1267 to V1276, so input 9 reads V1270. Any other number
                // leaves fctIO at 0.
                switch (indexIO)
                {
                    case (4):
                        fctIO = Convert.ToInt32(dev.Data["V1996"].Value);
                        break;
                    case (5):
                        fctIO = Convert.ToInt32(dev.Data["V1997"].Value);
                        break;
                    case (6):
                    case (7):
                    case (8):
                    case (9):
                    case (10):
                    case (11):
                    case (12):
                    case (13):
                    case (14):
                    case (15):
                        fctIO = Convert.ToInt32(dev.Data["V" + (1267 + indexIO - 6)].Value);
                        break;
                    default:
                        break;
                }

                // Functions 0 and 1 get the generic spare-input text from the language table with
                // the input number appended, for example the translated text followed by "7".
                if (fctIO == 0 ||
                    fctIO == 1)
                {
                    dev.Data[strIndexInput].Label = dev.Lang["Spare Input J"].Value + indexIO;
                }
                else
                {
                    // The function code names a four-digit parameter, for example 2850 gives
                    // "V2850" and 123 gives "V0123"; that parameter must be an LVarParameter or
                    // var is null and the next line throws.
                    LVarParameter var = dev.Data[string.Format("V{0:D4}", fctIO)] as LVarParameter;
                    dev.Data[strIndexInput].Label = var.Label;
                }

            }
            //Replace others characters by ?
            else
            {
                // Keeps ASCII letters, digits, space and . ! ? # $ ( ) * + - / : ; = [ ] ^ _, and
                // turns every other character into '?', so "Pompe é" becomes "Pompe ?".
                ctrl.Text = System.Text.RegularExpressions.Regex.Replace(ctrl.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
            }
        }
        #endregion

        #region avoid control change when scroll down the page
        //disable selection change to avoid double update
        int FCT_IO4_oldValue, FCT_IO5_oldValue, FCT_IO6_oldValue, FCT_IO7_oldValue, FCT_IO8_oldValue, FCT_IO9_oldValue, FCT_IO10_oldValue, FCT_IO11_oldValue, FCT_IO12_oldValue, FCT_IO13_oldValue, FCT_IO14_oldValue, FCT_IO15_oldValue;
        /// <summary>
        /// This and the eleven handlers below share one pattern, each with its own field: a
        /// non-null selection is remembered, and a null one is replaced by the remembered value.
        /// Fields start at 0, so a null before any selection sets 0.
        /// </summary>
        private void FCT_IO4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                // Assigning SelectedValue raises SelectionChanged again; with a non-null value
                // that second pass just stores it.
                ctrl.SelectedValue = FCT_IO4_oldValue;
                return;
            }
            // The sender is cast without a check, so these handlers must only be attached to
            // ComboBoxes.
            FCT_IO4_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO5_oldValue;
                return;
            }
            FCT_IO5_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO6_oldValue;
                return;
            }
            FCT_IO6_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO7_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO7_oldValue;
                return;
            }
            FCT_IO7_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO8_oldValue;
                return;
            }
            FCT_IO8_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO9_oldValue;
                return;
            }
            FCT_IO9_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO10_oldValue;
                return;
            }
            FCT_IO10_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO11_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO11_oldValue;
                return;
            }
            FCT_IO11_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO12_oldValue;
                return;
            }
            FCT_IO12_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO13_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO13_oldValue;
                return;
            }
            FCT_IO13_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO14_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO14_oldValue;
                return;
            }
            FCT_IO14_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
        private void FCT_IO15_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ctrl = sender as ComboBox;
            if (ctrl.SelectedValue == null)
            {
                ctrl.SelectedValue = FCT_IO15_oldValue;
                return;
            }
            FCT_IO15_oldValue = Convert.ToInt32(ctrl.SelectedValue);
        }
      

        #endregion

        #region Print
        /// <summary>
        /// Twelve groups of five, inputs 4 to 15 in order: an "L28nn" entry followed by four
        /// parameters. The fourth in each group is the function parameter read in the label
        /// handler, for example V1267 for input 6. A new list is built on each get.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>(){
                   "L2804",
                   "V4035","V1456","V1998","V1996",
                   "L2805",
                   "V4036","V1457","V1999","V1997",
                   "L2806",
                   "V1287","V1297","V1277","V1267",
                   "L2807",
                   "V1288","V1298","V1278","V1268",
                   "L2808",
                   "V1289","V1299","V1279","V1269",
                   "L2809",
                   "V1290","V1300","V1280","V1270",
                   "L2810",
                   "V1291","V1301","V1281","V1271",
                   "L2811",
                   "V1292","V1302","V1282","V1272",
                   "L2812",
                   "V1293","V1303","V1283","V1273",
                   "L2813",
                   "V1294","V1304","V1284","V1274",
                   "L2814",
                   "V1295","V1305","V1285","V1275",
                   "L2815",
                   "V1296","V1306","V1286","V1276"
                };
            }
        }

        /// <summary>
        /// Builds a four-column table of strings for printing; a null device yields null instead of
        /// a table.
        /// </summary>
        public static System.Data.DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
                return null;

            System.Data.DataTable dtable = new DataTable();
            dtable.Columns.Add("Name", System.Type.GetType("System.String"));
            dtable.Columns.Add("Display", System.Type.GetType("System.String"));
            dtable.Columns.Add("Value", System.Type.GetType("System.String"));
            dtable.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Section heading row, marked with "h" in the Display column.
            dtable.Rows.Add(new Object[] { d.Lang["Digital inputs"].Value, "h", "", "" });

            // One block per input, x 0 to 11 giving inputs 4 to 15.
            for (int x = 0; x < 12; x++)
            {
                //Name Cannot be used as LV title is changed by EComLab
                dtable.Rows.Add(new Object[] { "Input " + (x + 4), "", "", "" });
                // Reads the five PageVars entries of this input; x = 2 gives y 10 to 14, which are
                // "L2806", "V1287", "V1297", "V1277" and "V1267".
                for (int y = 5 * x; y < 5 * x + 5; y++)
                {
                    LVarParameter var = d.Data[PageVars[y]] as LVarParameter;
                    // Entries that are not LVarParameter, or not found as one, add no row, so a
                    // block can have fewer than five rows.
                    if (var != null)
                    {
                        // Unit is dereferenced without a check, so every listed parameter that is
                        // found must have a Unit.
                        dtable.Rows.Add(new Object[] { var.Name,
                                                         var.Label, 
                                                         var.ValueFormatted, var.Unit.Label});
                    }
                }
            }

            return dtable;
        }
        #endregion

  
    }
}
