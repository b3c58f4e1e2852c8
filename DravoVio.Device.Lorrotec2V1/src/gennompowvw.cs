/*
 * Shows each generator's nominal active power in a grid built in code, refreshes the values by
 * polling the device while the view is loaded, and exports them as a printable table. Loaded takes
 * the device from the DataContext and lays out the grid. It reads D1_NB_GROUP for the generator
 * count (32 by default) and adds one pair of controls per generator, bound to
 * Data[D1_GEnn_NOM_KW]. A System.Timers.Timer downloads PageVars at a fixed interval until
 * Unloaded disables it. The static GetPrintView builds the printout from a device alone.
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
    /// Interaction logic for GenNomPowVW.xaml
    /// </summary>
    public partial class GenNomPowVW : LViewLorrotec2 {
        /// <summary>
        /// Content is built in the Loaded handler, which needs the device from DataContext.
        /// </summary>
        public GenNomPowVW() {
            InitializeComponent();
            Loaded += GenNomPowVW_Loaded;
            Unloaded += GenNomPowVW_Unloaded;
        }

        private LDeviceLorrotec2 dev;
        /// <summary>
        /// Set on each Loaded from the DataContext; null when the context is not an LDeviceLorrotec2.
        /// </summary>
        private void GenNomPowVW_Loaded(object sender, RoutedEventArgs e) {
            // Runs on every Loaded, replacing ListGE's content with a new grid and starting
            // another timer.
            dev = DataContext as LDeviceLorrotec2;

            Grid dynGrid = new Grid();
            ListGE.Content = dynGrid;

            // Here the layout is built before the count is read; both must come before
            // AddGEIntoView.
            CreateGridAndHeader(dynGrid);
            // Used when there is no device or the D1_NB_GROUP download returns an empty list.
            int noOfGE = 32;
            List<LVariableIF> lstVars = new List<LVariableIF>();
            lstVars = dev != null ? dev.DownloadDataValues(new List<string> { "D1_NB_GROUP" }) : null;

            if (lstVars == null || lstVars.Count == 0) { noOfGE = 32; }
            else {
                var GEvar = lstVars[0] as LVarParameter;
                // The first returned entry's Value is converted with Convert.ToInt16. For example,
                // 6 shows generators 1 to 6.
                noOfGE = Convert.ToInt16(GEvar.Value);
            }

            for (int i = 1; i <= noOfGE; i++) {
                AddGEIntoView(dynGrid, i);
            }

            // Without a device there is nothing to poll, so no timer is created.
            if (dev != null) {
                InitScadaTimer();
            }
        }

        /// <summary>
        /// Adds two controls for one generator, both with DataContext bound to the same
        /// Data[D1_GEnn_NOM_KW] entry, drawn by the Lorrotec2DSP and Lorrotec2VALF templates.
        /// </summary>
        public void AddGEIntoView(Grid DynGrid, int noGE) {
            string strNo = "";
            // Two-digit padding keeps keys in line with PageVars: 3 becomes "03" and binds
            // Data[D1_GE03_NOM_KW].
            if (noGE < 10)
                strNo = "0" + Convert.ToString(noGE);
            else
                strNo = Convert.ToString(noGE);

            //Add ge number to left
            Binding binding = new Binding("Data[D1_GE" + strNo + "_NOM_KW]");
            Control cntGENO = new Control();
            cntGENO.SetBinding(FrameworkElement.DataContextProperty, binding);
            cntGENO.Template = (ControlTemplate)FindResource("Lorrotec2DSP");

            Control cntGEValue = new Control();
            cntGEValue.SetBinding(FrameworkElement.DataContextProperty, binding);
            cntGEValue.Template = (ControlTemplate)FindResource("Lorrotec2VALF");

            // Generators 1 to 16 go in rows 1 to 16, columns 0 and 1. Generators 17 to 32 wrap
            // into rows 1 to 16, columns 3 and 4; for example, 25 lands in row 9. This code places
            // nothing in row 0.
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
        /// Six columns (auto, star, star, auto, star, star) give two side-by-side halves. The 33
        /// rows (indexes 0 to 32) cover every row AddGEIntoView assigns.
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
        /// Only stops the timer. The check covers loads without a device, where no timer was
        /// created.
        /// </summary>
        private void GenNomPowVW_Unloaded(object sender, RoutedEventArgs e) {
            if (tmrScadaUnit != null) {
                tmrScadaUnit.Enabled = false;
            }
        }

        //scada1 unit
        private System.Timers.Timer tmrScadaUnit;

        /// <summary>
        /// A new timer is made on each call. SCADA_INTERVAL sets Interval in milliseconds.
        /// </summary>
        private void InitScadaTimer() {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread and passes the current dev field to the update.
        /// </summary>
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e) {
            UpdateScadaData(dev);
        }

        /// <summary>
        /// No download happens without a device or while bloc_device is true. Otherwise the whole
        /// PageVars list is requested as SCADA_ONE. The count variable is not in it, so the count
        /// is read only at load.
        /// </summary>
        private void UpdateScadaData(LDeviceLorrotec2 dev) {
            if (dev != null && dev.bloc_device != true) {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }

        /// <summary>
        /// Returns a new list on every read. Index 0 is D1_MY_GEN_NUMBER, and indexes 1 to 32 are
        /// generators 1 to 32 in order; GetPrintView indexes by that position.
        /// </summary>
        public static List<string> PageVars {
            get {
                return new List<string> {
                    "D1_MY_GEN_NUMBER",
                    "D1_GE01_NOM_KW",
                    "D1_GE02_NOM_KW",
                    "D1_GE03_NOM_KW",
                    "D1_GE04_NOM_KW",
                    "D1_GE05_NOM_KW",
                    "D1_GE06_NOM_KW",
                    "D1_GE07_NOM_KW",
                    "D1_GE08_NOM_KW",
                    "D1_GE09_NOM_KW",
                    "D1_GE10_NOM_KW",
                    "D1_GE11_NOM_KW",
                    "D1_GE12_NOM_KW",
                    "D1_GE13_NOM_KW",
                    "D1_GE14_NOM_KW",
                    "D1_GE15_NOM_KW",
                    "D1_GE16_NOM_KW",
                    "D1_GE17_NOM_KW",
                    "D1_GE18_NOM_KW",
                    "D1_GE19_NOM_KW",
                    "D1_GE20_NOM_KW",
                    "D1_GE21_NOM_KW",
                    "D1_GE22_NOM_KW",
                    "D1_GE23_NOM_KW",
                    "D1_GE24_NOM_KW",
                    "D1_GE25_NOM_KW",
                    "D1_GE26_NOM_KW",
                    "D1_GE27_NOM_KW",
                    "D1_GE28_NOM_KW",
                    "D1_GE29_NOM_KW",
                    "D1_GE30_NOM_KW",
                    "D1_GE31_NOM_KW",
                    "D1_GE32_NOM_KW"
                };
            }
        }

        /// <summary>
        /// Returns null for a missing device or when IsMultiGroup is false. Otherwise it fills four
        /// text columns from d.Data for all 32 generators, regardless of D1_NB_GROUP.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d) {
            if (d == null) return null;
            if (!d.IsMultiGroup()) return null;

            DataTable dt = new DataTable();

            // Type.GetType("System.String") resolves to typeof(string).
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            dt.Rows.Add(new object[] {
            d.Lang["Generator nominal kW"].Value,
            "h",
            "",
            ""
        });
            // Here the D1_MY_GEN_NUMBER row comes right after the heading and before the section
            // row; the reactive-power print view places it after the section row instead. The row
            // is omitted when the entry is not an LVarParameter.
            var v = d.Data[PageVars[0]] as LVarParameter;
            if (v != null) dt.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });

            dt.Rows.Add(new object[] {
            d.Lang["Generators nominal active power"].Value,
            "",
            "",
            ""
        });

            // Index 0 was handled above, so the loop covers keys 1 to 32 and skips any entry that
            // is not an LVarParameter.
            for (int i = 1; i <= 32; i++) {
                v = d.Data[PageVars[i]] as LVarParameter;
                if (v != null) dt.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return dt;
        }
    }
}
