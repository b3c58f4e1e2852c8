/*
 * Builds a grid of generator-set state indicators bound to the device's D1_MODE_GE variables, and
 * keeps them fresh by downloading those variables on a timer. On load the handler takes the device
 * from DataContext, lays out a six-column grid, reads the set count from D1_NB_GROUP and adds one
 * template widget and one converted label per set. If the count cannot be read, all 32 mode values
 * are zeroed and 32 sets are shown. A System.Timers.Timer started on load downloads PageVars every
 * SCADA_INTERVAL unless the device's bloc_device flag is set, and Unloaded disables it. The static
 * PageVars list and GetPrintView build a printable table of the same variables without a view
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Timers;
using System.Data;




namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for GenStateCodeVW.xaml
    /// </summary>
    public partial class GenStateCodeVW : LViewLorrotec2
    {
        #region private variables
        /// <summary>
        /// Created anew by InitScadaTimer on every load and only disabled, not disposed, on unload;
        /// its Elapsed handler runs on a thread-pool thread, not the UI thread.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Device taken from DataContext on load and shared by RAZGEState and the timer path;
        /// RAZGEState dereferences it, so it must be set before that call.
        /// </summary>
        private LDeviceLorrotec2 dev;
        #endregion

        /// <summary>
        /// GenStateCodeVW constructor
        /// </summary>
        public GenStateCodeVW()
        {
            InitializeComponent();
            
            this.Loaded += new RoutedEventHandler(LViewLorrotec2_Loaded);
            this.Unloaded += new RoutedEventHandler(LViewLorrotec2_Unloaded);

        }

        /// <summary>
        /// Load Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LViewLorrotec2_Loaded(object sender, RoutedEventArgs e)
        {
          
            // The as-cast gives null when DataContext is not an LDeviceLorrotec2, and then no grid
            // is built and no timer is started.
            dev = this.DataContext as LDeviceLorrotec2;
            if (dev == null)
            {
                return;
            }
            
            // A fresh grid replaces ListGE's content on each load, so a repeated Loaded event does
            // not stack a second set of widgets on the first.
            Grid DynGrid = new Grid();
            ListGE.Content = DynGrid;
            CreateGridAndHeader(DynGrid);
            // Default of 32 matches the 32 mode variables GE01 to GE32 in PageVars.
            int NbOfGE = 32;
            List<LVariableIF> NbGEList = new List<LVariableIF>();
            NbGEList = dev.DownloadDataValues(new List <string>{"D1_NB_GROUP"});
            
            // No answer for the set count: every mode value is reset to 0 and all 32 sets are
            // shown.
            if (NbGEList == null || NbGEList.Count == 0)
            {
                NbOfGE = 32;
                RAZGEState();
            }
            else
            {
                LVarParameter l = NbGEList[0] as LVarParameter;
                // The first returned variable's value becomes the set count, e.g. a value of 5
                // shows sets 1 to 5 in rows 1 to 5 of the left half; a count of 0 or less adds no
                // widgets.
                NbOfGE = Convert.ToInt16(l.Value);
            }

            for (int i = 1; i <= NbOfGE; i++)
            {
                AddGEIntoView(DynGrid, i);
            }
            
            if (dev != null)
            {
                //init timer
                InitScadaTimer();
            }
            // This runs after the dev null check has been passed, so a null DataContext has
            // already returned at the top of the handler.
            dev.DownloadDataCurrentValues("D1_NB_GROUP");
        }
        /// <summary>
        /// Reset the unused GE States
        /// </summary>
        public void RAZGEState()
        {
            // Keys are this prefix plus a two-digit set number, the same names listed in PageVars.
            string GEStateVar = "D1_MODE_GE";
            string GENumber = "";
            for (int i = 1; i <=32; i++)
            {
                // Zero-padding below 10 turns 7 into "07" while 12 stays "12", giving D1_MODE_GE07
                // and D1_MODE_GE12.
                if (i<10)
                {
                    GENumber = "0" + Convert.ToString(i);
                }
                else
                {
                    GENumber = Convert.ToString(i);
                }
                // Requires all 32 keys to exist in dev.Data; each one's Value is set to 0.
                dev.Data[GEStateVar + GENumber].Value = 0;
            }
        }
        /// <summary>
        /// Function called to add Indexed GE State Widget into the GridView
        /// </summary>
        /// <param name="DynGrid">GridView on which GE State Widget should be added</param>
        /// <param name="noGE">GE State Index</param>
        public void AddGEIntoView(Grid DynGrid, int noGE)
        {
            
            string GENumber = "";
            
            if (noGE < 10)
            {
                GENumber = "0" + Convert.ToString(noGE);
            }
            else
            {
                GENumber = Convert.ToString(noGE);
            }
            // The widget's look comes from the Lorrotec2DSP resource, and FindResource throws if
            // that key cannot be found up the resource tree.
            Control Gestate = new Control();
            // This path is resolved against the DataContext inherited from the view, the device,
            // so the widget's own DataContext becomes the variable object rather than the device.
            Binding BindStateToGenStateWidget = new Binding("Data["+ "D1_MODE_GE" + GENumber + "]");
            Gestate.SetBinding(Control.DataContextProperty, BindStateToGenStateWidget);
            Gestate.Template = (ControlTemplate)FindResource("Lorrotec2DSP");

            Label StateCode = new Label();
            // The converter receives the raw mode value and the PowerState option items, and the
            // label content is recomputed whenever either source changes.
            MultiBinding mBinding = new MultiBinding();
            Binding binding1 = new Binding("Data[" + "D1_MODE_GE" + GENumber + "].Value");
            Binding binding2 = new Binding("Data.Constant.Options[PowerState].Items");
            mBinding.Bindings.Add(binding1);
            mBinding.Bindings.Add(binding2);
            mBinding.Converter = new LStateCodeConverter();
            
            StateCode.SetBinding(Label.ContentProperty, mBinding);

            // Sets 1 to 16 go in columns 0 and 1, sets 17 to 32 in columns 3 and 4, both starting
            // at row 1; e.g. set 20 lands in row 4, columns 3 and 4, so row 0 and columns 2 and 5
            // receive nothing here.
            if (noGE > 16)
            {
                Grid.SetRow(Gestate, noGE - 16);
                Grid.SetColumn(Gestate, 3);

                Grid.SetRow(StateCode, noGE - 16);
                Grid.SetColumn(StateCode, 4);
            }
            else
            {
                Grid.SetRow(Gestate, noGE);
                Grid.SetColumn(Gestate, 0);

                Grid.SetRow(StateCode, noGE);
                Grid.SetColumn(StateCode, 1);
            }

            DynGrid.Children.Add(Gestate);
            DynGrid.Children.Add(StateCode);
        }

        /// <summary>
        /// Function called to create the GridView columns and rows
        /// </summary>
        /// <param name="DynGrid">GridView Object</param>
        public void CreateGridAndHeader(Grid DynGrid)
        {
            // Each half is weighted 2:1:1, so columns 0 and 3 each take a quarter of the width and
            // the other four columns an eighth each.
            ColumnDefinition col1 = new ColumnDefinition();
            col1.Width = new GridLength(2, GridUnitType.Star);
            ColumnDefinition col11 = new ColumnDefinition();
            col11.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition col12 = new ColumnDefinition();
            col12.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition col2 = new ColumnDefinition();
            col2.Width = new GridLength(2, GridUnitType.Star);
            ColumnDefinition col21 = new ColumnDefinition();
            col21.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition col22 = new ColumnDefinition();
            col22.Width = new GridLength(1, GridUnitType.Star);
           
            DynGrid.ColumnDefinitions.Add(col1);
            DynGrid.ColumnDefinitions.Add(col11);
            DynGrid.ColumnDefinitions.Add(col12);
            DynGrid.ColumnDefinitions.Add(col2);
            DynGrid.ColumnDefinitions.Add(col21);
            DynGrid.ColumnDefinitions.Add(col22);

            // 33 rows, 0 to 32, all with the default star height, so they share the height
            // equally; AddGEIntoView only fills rows 1 to 16 for counts up to 32.
            RowDefinition row0 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row0);
            RowDefinition row1 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row1);
            RowDefinition row2 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row2);
            RowDefinition row3 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row3);
            RowDefinition row4 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row4);
            RowDefinition row5 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row5);
            RowDefinition row6 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row6);
            RowDefinition row7 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row7);
            RowDefinition row8 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row8);
            RowDefinition row9 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row9);
            RowDefinition row10 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row10);
            RowDefinition row11 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row11);
            RowDefinition row12 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row12);
            RowDefinition row13 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row13);
            RowDefinition row14 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row14);
            RowDefinition row15 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row15);
            RowDefinition row16 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row16);
            RowDefinition row17 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row17);
            RowDefinition row18 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row18);
            RowDefinition row19 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row19);
            RowDefinition row20 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row20);
            RowDefinition row21 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row21);
            RowDefinition row22 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row22);
            RowDefinition row23 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row23);
            RowDefinition row24 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row24);
            RowDefinition row25 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row25);
            RowDefinition row26 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row26);
            RowDefinition row27 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row27);
            RowDefinition row28 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row28);
            RowDefinition row29 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row29);
            RowDefinition row30 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row30);
            RowDefinition row31 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row31);
            RowDefinition row32 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row32);
            
            
        }
       

        /// <summary>
        /// Unloaded Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LViewLorrotec2_Unloaded(object sender, RoutedEventArgs e)
        {
            // Null when the load handler returned before starting a timer.
            if (tmrScadaUnit != null)
            {
                // Disabling stops further Elapsed calls; a later load creates a new timer rather
                // than re-enabling this one.
                tmrScadaUnit.Enabled = false;
            }
        }

        /// <summary>
        /// Create and start the refresh timer
        /// </summary>
        private void InitScadaTimer()
        {
            // A new timer per call, wired to OnTimedEvent before being enabled so that no tick is
            // missed.
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // Interval in milliseconds, taken from the device constants.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Function used to update the timer values of the Genset state window
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Runs on a timer thread each interval while the timer is enabled.
            if (dev != null)
            {
                UpdateScadaData(dev);
            }
        }

        /// <summary>
        /// Download the variables displayed by this view
        /// </summary>
        /// <param name="dev"></param>
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            if (dev != null)
            {
                // While bloc_device is true this tick's download is skipped; the next tick checks
                // again.
                if (!dev.bloc_device)
                {
                    // Requests all 33 PageVars names at once with the SCADA_ONE communication
                    // type, whatever the displayed set count is.
                    dev.DownloadData(DravoVio.Device.Lorrotec2V1.Define.LCommType.SCADA_ONE, PageVars);
                }
            }
        }

        /// <summary>
        /// Variables displayed by this view
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        { 
            "D1_MY_GEN_NUMBER","D1_MODE_GE01","D1_MODE_GE02","D1_MODE_GE03","D1_MODE_GE04","D1_MODE_GE05",
            "D1_MODE_GE06","D1_MODE_GE07","D1_MODE_GE08","D1_MODE_GE09","D1_MODE_GE10","D1_MODE_GE11",
            "D1_MODE_GE12","D1_MODE_GE13","D1_MODE_GE14","D1_MODE_GE15","D1_MODE_GE16","D1_MODE_GE17",
            "D1_MODE_GE18","D1_MODE_GE19","D1_MODE_GE20","D1_MODE_GE21","D1_MODE_GE22","D1_MODE_GE23",
            "D1_MODE_GE24","D1_MODE_GE25","D1_MODE_GE26","D1_MODE_GE27","D1_MODE_GE28","D1_MODE_GE29",
            "D1_MODE_GE30","D1_MODE_GE31","D1_MODE_GE32"
        };

        /// <summary>
        /// Get Variables List
        /// </summary>
        public static List<string> PageVars
        {
            // Returns the same static list instance each time, so a change made by a caller
            // affects every view and every print table; index 0 is D1_MY_GEN_NUMBER and indices 1
            // to 32 are GE01 to GE32, an order GetPrintView relies on.
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// DataTable for printing.
        /// Get data for printing.
        /// </summary>
        /// <param name="d">device data</param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            // A null device yields no table.
            if (d == null)
            {
                return null;
            }

            DataTable dt = new DataTable();

            /* Columns  "NUM, LABEL, VALUE, UNIT" */
            dt.Columns.Add("Name", typeof(string));
            // Every row has four string cells in the order Name, Display, Value, Unit.
            dt.Columns.Add("Display", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            dt.Columns.Add("Unit", typeof(string));
           
            // Only multi-group devices get a table; otherwise null is returned, the same as for a
            // null device.
            if (d.IsMultiGroup())
            {
                // Section row holding the translated title, with "h" in the Display cell and the
                // other cells empty.
                dt.Rows.Add(new object[] { d.Lang["Gensets status"].Value, "h", "", ""});
            }
            else
                return (null);

            // Index 0 is the device's own generator number; a variable that is not an
            // LVarParameter is left out of the table.
            LVarParameter param = d.Data[PageVars[0]] as LVarParameter;
            if (param != null)
            {
                // Uses Unit.Label, so the parameter's Unit must be non-null.
                dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
            }

            // Second section row, with an empty Display cell.
            dt.Rows.Add(new object[] { d.Lang["Generators state"].Value, "", "", "" });
            // result view state
            for (int i = 1; i < 33; i++)
            {
                // Indices 1 to 32 cover exactly the mode variables, always all 32, unlike the
                // view, which shows only as many sets as D1_NB_GROUP gives.
                param = d.Data[_pageVars[i]] as LVarParameter;
                if (param != null)
                {
                    dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
                }
            }
            // Table holds two section rows plus one row per mode variable that cast to
            // LVarParameter.
            return dt;
        }

    }
}
