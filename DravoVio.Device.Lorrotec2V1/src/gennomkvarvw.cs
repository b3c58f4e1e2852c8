/*
 * Shows each generator's nominal reactive power in a grid built in code, keeps the values fresh by
 * polling the device while the view is loaded, and exports the same values as a printable table.
 * On Loaded the view takes its device from the DataContext and reads D1_NB_GROUP to learn how many
 * generators to show, using 32 when nothing comes back. It then lays out the grid and adds one
 * pair of controls per generator, bound to Data[D1_GEnn_NOM_KVAR]. A System.Timers.Timer asks the
 * device at a fixed interval to download PageVars, and Unloaded disables it. GetPrintView is
 * static and needs only a device, not the view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Device.Lorrotec2V1.View;

namespace DravoVio.Device.Lorrotec2V1.View {
    /// <summary>
    /// Interaction logic for GenNomKVARVW.xaml
    /// </summary>
    public partial class GenNomKVARVW : LViewLorrotec2 {
        /// <summary>
        /// Set on each Loaded from the DataContext; null when the context is not an LDeviceLorrotec2,
        /// and every later use checks for that.
        /// </summary>
        private LDeviceLorrotec2 dev;
        /// <summary>
        /// Content is not built here: the Loaded handler builds it because it needs the device from
        /// DataContext, which it reads there.
        /// </summary>
        public GenNomKVARVW() {
            InitializeComponent();
            Loaded += GenNomKVARVW_Loaded;
            Unloaded += GenNomKVARVW_Unloaded;
        }

        /// <summary>
        /// Runs on every Loaded, so a reloaded view gets a fresh grid in ListGE and a new timer.
        /// </summary>
        private void GenNomKVARVW_Loaded(object sender, RoutedEventArgs e) {
            dev = DataContext as LDeviceLorrotec2;

            Grid dynGrid = new Grid();
            ListGE.Content = dynGrid;

            // This default stays when there is no device or the count download returns nothing.
            int noOfGE = 32;

            List<LVariableIF> lstVars = new List<LVariableIF>();
            // Only the single D1_NB_GROUP variable is requested. With no device the list is null
            // and the default of 32 is kept.
            lstVars = dev != null ? dev.DownloadDataValues(new List<string> { "D1_NB_GROUP" }) : null;

            if (lstVars == null || lstVars.Count == 0) { noOfGE = 32; }
            else {
                // The first returned entry is taken as the count, and its Value goes through
                // Convert.ToInt16. For example, a value of 4 shows generators 1 to 4.
                var GEvar = lstVars[0] as LVarParameter;
                noOfGE = Convert.ToInt16(GEvar.Value);
            }
            // The layout has to exist before AddGEIntoView places children by row and column.
            CreateGridAndHeader(dynGrid);
            for (int i = 1; i <= noOfGE; i++) {
                AddGEIntoView(dynGrid, i);
            }

            // Polling starts only with a device, because UpdateScadaData has nothing to download
            // from otherwise.
            if (dev != null) {
                InitScadaTimer();
            }
        }

        /// <summary>
        /// Builds the variable key from the generator number and adds two controls, both with
        /// DataContext bound to the same Data entry, drawn by the Lorrotec2DSP and Lorrotec2VALF
        /// templates. Generators 1 to 16 fill rows 1 to 16 in columns 0 and 1. Generators 17 to 32
        /// wrap back to rows 1 to 16 in columns 3 and 4, so this code leaves row 0 and columns 2
        /// and 5 empty.
        /// </summary>
        public void AddGEIntoView(Grid DynGrid, int noGE) {
            string strNo = "";
            // Zero-pads to two digits so the key matches PageVars: 7 becomes "07" and binds
            // Data[D1_GE07_NOM_KVAR], while 12 stays "12".
            if (noGE < 10)
                strNo = "0" + Convert.ToString(noGE);
            else
                strNo = Convert.ToString(noGE);

            //Add ge number to left
            Binding binding = new Binding("Data[D1_GE" + strNo + "_NOM_KVAR]");
            Control cntGENO = new Control();
            cntGENO.SetBinding(FrameworkElement.DataContextProperty, binding);
            cntGENO.Template = (ControlTemplate)FindResource("Lorrotec2DSP");

            Control cntGEValue = new Control();
            cntGEValue.SetBinding(FrameworkElement.DataContextProperty, binding);
            cntGEValue.Template = (ControlTemplate)FindResource("Lorrotec2VALF");
            // Example: noGE 20 lands in row 4, columns 3 and 4, beside generator 4 in row 4,
            // columns 0 and 1.
            if (noGE > 16) {
                Grid.SetRow(cntGENO, noGE - 16);
                Grid.SetColumn(cntGENO, 3);
                Grid.SetRow(cntGEValue, noGE - 16);
                Grid.SetColumn(cntGEValue, 4);
            } else {
                Grid.SetRow(cntGENO, noGE);
                Grid.SetColumn(cntGENO, 0);
                Grid.SetRow(cntGEValue, noGE);
                Grid.SetColumn(cntGEValue, 1);
            }
            DynGrid.Children.Add(cntGENO);
            DynGrid.Children.Add(cntGEValue);
        }

        /// <summary>
        /// Adds six columns: auto, star, star, auto, star, star. Each half therefore starts with an
        /// auto-width column for the Lorrotec2DSP control. It also adds 33 default rows (indexes 0
        /// to 32), which covers every row number AddGEIntoView uses.
        /// </summary>
        public void CreateGridAndHeader(Grid DynGrid) {
            ColumnDefinition td = new ColumnDefinition();
            ColumnDefinition td1 = new ColumnDefinition();
            ColumnDefinition td2 = new ColumnDefinition();
            ColumnDefinition td3 = new ColumnDefinition();
            ColumnDefinition td4 = new ColumnDefinition();
            ColumnDefinition td5 = new ColumnDefinition();
            td.Width = new GridLength(1, GridUnitType.Auto);
            td1.Width = new GridLength(1, GridUnitType.Star);
            td2.Width = new GridLength(1, GridUnitType.Star);
            td3.Width = new GridLength(1, GridUnitType.Auto);
            td4.Width = new GridLength(1, GridUnitType.Star);
            td5.Width = new GridLength(1, GridUnitType.Star);

            DynGrid.ColumnDefinitions.Add(td);
            DynGrid.ColumnDefinitions.Add(td1);
            DynGrid.ColumnDefinitions.Add(td2);
            DynGrid.ColumnDefinitions.Add(td3);
            DynGrid.ColumnDefinitions.Add(td4);
            DynGrid.ColumnDefinitions.Add(td5);

            RowDefinition rd = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd);
            RowDefinition rd1 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd1);
            RowDefinition rd2 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd2);
            RowDefinition rd3 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd3);
            RowDefinition rd4 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd4);
            RowDefinition rd5 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd5);
            RowDefinition rd6 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd6);
            RowDefinition rd7 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd7);
            RowDefinition rd8 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd8);
            RowDefinition rd9 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd9);
            RowDefinition rd10 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd10);
            RowDefinition rd11 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd11);
            RowDefinition rd12 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd12);
            RowDefinition rd13 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd13);
            RowDefinition rd14 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd14);
            RowDefinition rd15 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd15);
            RowDefinition rd16 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd16);
            RowDefinition rd17 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd17);
            RowDefinition rd18 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd18);
            RowDefinition rd19 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd19);
            RowDefinition rd20 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd20);
            RowDefinition rd21 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd21);
            RowDefinition rd22 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd22);
            RowDefinition rd23 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd23);
            RowDefinition rd24 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd24);
            RowDefinition rd25 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd25);
            RowDefinition rd26 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd26);
            RowDefinition rd27 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd27);
            RowDefinition rd28 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd28);
            RowDefinition rd29 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd29);
            RowDefinition rd30 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd30);
            RowDefinition rd31 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd31);
            RowDefinition rd32 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rd32);
        }

        /// <summary>
        /// Disabling stops further Elapsed polls. The field is null when no device was present at
        /// load, hence the check.
        /// </summary>
        private void GenNomKVARVW_Unloaded(object sender, RoutedEventArgs e) {
            if (tmrScadaUnit != null) {
                tmrScadaUnit.Enabled = false;
            }
        }

        //scada1 unit
        private System.Timers.Timer tmrScadaUnit;

        /// <summary>
        /// Creates and enables a new timer on each call. Interval is in milliseconds and comes from
        /// LConstantLorrotec2.SCADA_INTERVAL.
        /// </summary>
        private void InitScadaTimer() {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so the download runs off the UI thread and
        /// reads the dev field as it stands at that moment.
        /// </summary>
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e) {
            UpdateScadaData(dev);
        }

        /// <summary>
        /// Skips the poll when there is no device or bloc_device is true. Otherwise it requests a
        /// SCADA_ONE download of all PageVars names. D1_NB_GROUP is not among them, so the
        /// generator count is read only at load.
        /// </summary>
        private void UpdateScadaData(LDeviceLorrotec2 dev) {
            if (dev != null && dev.bloc_device != true) {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }

        /// <summary>
        /// Builds a new list on every read. Index 0 is D1_MY_GEN_NUMBER, and index i from 1 to 32
        /// is generator i's key; GetPrintView's loop depends on that order.
        /// </summary>
        public static List<string> PageVars {
            get {
                return new List<string> {
                     "D1_MY_GEN_NUMBER",
                    "D1_GE01_NOM_KVAR",
                    "D1_GE02_NOM_KVAR",
                    "D1_GE03_NOM_KVAR",
                    "D1_GE04_NOM_KVAR",
                    "D1_GE05_NOM_KVAR",
                    "D1_GE06_NOM_KVAR",
                    "D1_GE07_NOM_KVAR",
                    "D1_GE08_NOM_KVAR",
                    "D1_GE09_NOM_KVAR",
                    "D1_GE10_NOM_KVAR",
                    "D1_GE11_NOM_KVAR",
                    "D1_GE12_NOM_KVAR",
                    "D1_GE13_NOM_KVAR",
                    "D1_GE14_NOM_KVAR",
                    "D1_GE15_NOM_KVAR",
                    "D1_GE16_NOM_KVAR",
                    "D1_GE17_NOM_KVAR",
                    "D1_GE18_NOM_KVAR",
                    "D1_GE19_NOM_KVAR",
                    "D1_GE20_NOM_KVAR",
                    "D1_GE21_NOM_KVAR",
                    "D1_GE22_NOM_KVAR",
                    "D1_GE23_NOM_KVAR",
                    "D1_GE24_NOM_KVAR",
                    "D1_GE25_NOM_KVAR",
                    "D1_GE26_NOM_KVAR",
                    "D1_GE27_NOM_KVAR",
                    "D1_GE28_NOM_KVAR",
                    "D1_GE29_NOM_KVAR",
                    "D1_GE30_NOM_KVAR",
                    "D1_GE31_NOM_KVAR",
                    "D1_GE32_NOM_KVAR"
                };
            }
        }

        /// <summary>
        /// Returns null when there is no device or IsMultiGroup is false. Otherwise the table holds
        /// a heading row with "h" in Display, a section row, the D1_MY_GEN_NUMBER row, then rows
        /// for generators 1 to 32, read from d.Data whatever D1_NB_GROUP says.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d) {
            if (d == null) return null;
            if (!d.IsMultiGroup()) return null;

            DataTable dt = new DataTable();

            // Type.GetType("System.String") yields typeof(string), so all four columns hold text.
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            dt.Rows.Add(new object[] {
            d.Lang["Generator nominal kVAR"].Value,
            "h",
            "",
            ""
        });

            dt.Rows.Add(new object[] {
            d.Lang["Generators nominal reactive power"].Value,
            "",
            "",
            ""
        });

            // Entries that are not an LVarParameter are left out, so the table can have fewer than
            // its full 35 rows.
            var v = d.Data[PageVars[0]] as LVarParameter;
            if (v != null) dt.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });

            // Starts at 1 because PageVars index 0 was already printed above.
            for (int i = 1; i <= 32; i++) {
                v = d.Data[PageVars[i]] as LVarParameter;
                if (v != null) dt.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return dt;
        }
    }
}
