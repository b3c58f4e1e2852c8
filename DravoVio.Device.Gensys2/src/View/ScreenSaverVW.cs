/*
 * Backs the display properties page. When the view loads, it reads V0997 and shows the four
 * controls whose names end in 4094 only when bits 12 to 15 of that value equal 1; otherwise it
 * collapses them. PageVars lists the parameters that GetPrintView prints under a translated
 * heading, and the list mixes V and T names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for ScreenSaverVW.xaml
    /// </summary>
    public partial class ScreenSaverVW : LViewGensys2
    {
        #region Member
        /// <summary>
        /// Both are set in the Loaded handler; contraste ends up holding only the masked bits of
        /// V0997.
        /// </summary>
        int contraste;
        LDeviceGensys2 dev;
        #endregion

        #region Constructor
        public ScreenSaverVW()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ScreenSaverVW_Loaded);
        }
        #endregion

        #region Methods

        private void ScreenSaverVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;
            // The DataContext must already be an LDeviceGensys2 when Loaded fires, since dev is
            // used without a check.
            contraste = Convert.ToInt32(dev.Data["V0997"].Value);
            // Keeps bits 12 to 15 only: 0x1234 becomes 0x1000 and shows the controls, while 0x2234
            // becomes 0x2000 and collapses them.
            contraste &= 0xF000;

            if (contraste == 0x1000)
            {
                gl4094.Visibility = Visibility.Visible;
                gv4094.Visibility = Visibility.Visible;
                gu4094.Visibility = Visibility.Visible;
                gs4094.Visibility = Visibility.Visible;
            }
            else
            {
                gl4094.Visibility = Visibility.Collapsed;
                gv4094.Visibility = Visibility.Collapsed;
                gu4094.Visibility = Visibility.Collapsed;
                gs4094.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region Properties
        public static List<string> PageVars
        {
            get
            {
                // A new list is built on each read, and its order sets the row order of the
                // printout.
                return new List<string> { "V1266", "V1014", "V4095","T0249","T0250","T0251","T0252" };
            }
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
                return null;

            DataTable tblPrint = new DataTable();

            tblPrint.Columns.Add("Name", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Display", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Value", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Unit", System.Type.GetType("System.String"));

            tblPrint.Rows.Add(new object[] { d.Lang["Display properties"].Value, "h", "" });

            LVarParameter vp;

            foreach (string varName in PageVars)
            {
                // Each name, including the T entries, must resolve to an LVarParameter, since its
                // fields are read without a check.
                vp = d.Data[varName] as LVarParameter;

                tblPrint.Rows.Add(new object[] { vp.Name, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }
            return tblPrint;

        }
        #endregion
    }
}
