/*
 * Shows each generator's nominal reactive power setting in a grid built in code, keeps those
 * values refreshed from the device while the view is loaded, and exports them as a print table. On
 * load the view reads D1_NB_GROUP from the device as the number of generators to show. It then
 * lays out a six-column, 33-row grid and adds two differently templated controls per generator,
 * both bound to that generator's Data entry. A two-second System.Timers.Timer then re-downloads
 * the page variables through the device, and unloading only disables it. The static print method
 * reads the same variables straight from the device, with no view instance.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Timers;
using DravoVio.Comm;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for GenNomKVARVW.xaml
    /// </summary>
    public partial class GenNomKVARVW : LViewGensysCompact
    {
        #region Data members
        /// <summary>
        /// Created afresh on every load that finds a device, and only disabled on unload; its
        /// Elapsed event runs on a thread-pool thread, not the UI thread.
        /// </summary>
        private Timer tmrScadaUnit;
        #endregion
        #region Properties
        /// <summary>
        /// Variables polled on each timer tick and printed by GetPrintView: index 0 is
        /// D1_MY_GEN_NUMBER and indexes 1 to 32 are the per-generator values in order, and
        /// GetPrintView relies on that position layout. A new list is built on every get, so a
        /// caller may change its copy without affecting others.
        /// </summary>
        public static System.Collections.Generic.List<string> PageVars
        {
            get
            {
                return new System.Collections.Generic.List<String> {
                    "D1_MY_GEN_NUMBER","D1_GE01_NOM_KVAR","D1_GE02_NOM_KVAR","D1_GE03_NOM_KVAR","D1_GE04_NOM_KVAR","D1_GE05_NOM_KVAR","D1_GE06_NOM_KVAR","D1_GE07_NOM_KVAR","D1_GE08_NOM_KVAR","D1_GE09_NOM_KVAR",
                    "D1_GE10_NOM_KVAR","D1_GE11_NOM_KVAR","D1_GE12_NOM_KVAR","D1_GE13_NOM_KVAR","D1_GE14_NOM_KVAR","D1_GE15_NOM_KVAR","D1_GE16_NOM_KVAR","D1_GE17_NOM_KVAR","D1_GE18_NOM_KVAR","D1_GE19_NOM_KVAR",
                    "D1_GE20_NOM_KVAR","D1_GE21_NOM_KVAR","D1_GE22_NOM_KVAR","D1_GE23_NOM_KVAR","D1_GE24_NOM_KVAR","D1_GE25_NOM_KVAR","D1_GE26_NOM_KVAR","D1_GE27_NOM_KVAR","D1_GE28_NOM_KVAR","D1_GE29_NOM_KVAR",
                    "D1_GE30_NOM_KVAR","D1_GE31_NOM_KVAR","D1_GE32_NOM_KVAR"
                };
            }
        }
        #endregion

        /// <summary>
        /// Device taken from the DataContext at each load; the timer callback reads this field, so
        /// it holds whatever the latest load set, including null.
        /// </summary>
        LDeviceGensysCompact dev;

        #region Constructor
        public GenNomKVARVW()
        {
            InitializeComponent();

            Loaded += GenNomKVARVW_Loaded;
            Unloaded += GenNomKVARVW_Unloaded;
        }

        #endregion

        /// <summary>
        /// Runs on every load: a fresh Grid replaces ListGE.Content, so a reload does not stack
        /// controls onto the previous layout.
        /// </summary>
        void GenNomKVARVW_Loaded(object sender, RoutedEventArgs e)
        {
            // The DataContext may not be a Gensys device, so dev may be null here; the download
            // below and the timer are then skipped.
            dev = this.DataContext as LDeviceGensysCompact;

            // Dynamic Grid
            Grid DynGrid = new Grid();
            ListGE.Content = DynGrid;

            // 32 is the fallback count, used when there is no device or the download returns
            // nothing.
            int gen_num = 32;
            System.Collections.Generic.List<LVariableIF> vars = new System.Collections.Generic.List<LVariableIF>();
            // The empty list created above is replaced at once; with no device vars becomes null
            // and the fallback of 32 stays.
            vars = dev != null ? dev.DownloadDataValues(new System.Collections.Generic.List<String>() { "D1_NB_GROUP" }) : null;

            if (vars == null || vars.Count==0)
                gen_num = 32;
            else
            {
                // The first returned entry is taken as the generator count; for example a value of
                // 4 gives gen_num 4, and only generators 01 to 04 are added. Convert.ToInt16
                // throws if the value is not numeric or lies outside the Int16 range.
                LVarParameter p = vars[0] as LVarParameter;
                gen_num = Convert.ToInt16(p.Value);
            }
            CreateGridAndHeader(DynGrid);

            for (int i = 1; i <= gen_num; i++)
            {
                AddGEIntoView(DynGrid, i);
            }

            // Polling starts only with a device; without one the grid is still built using the
            // fallback count of 32.
            if (dev != null)
            {
                InitScadaTimer();
            }
        }
        /// <summary>
        /// Adds the two controls for 1-based generator noGE. The number is zero-padded to two
        /// digits so the binding path matches the PageVars names, e.g. noGE 7 gives
        /// "Data[D1_GE07_NOM_KVAR]" and noGE 12 gives "Data[D1_GE12_NOM_KVAR]".
        /// </summary>
        public void AddGEIntoView(Grid DynGrid, int noGE)
        {

            string num="";
            if (noGE < 10)
                num = "0" + Convert.ToString(noGE);
            else
                num = Convert.ToString(noGE);

            Control cName = new Control();
            // One Binding object sets the DataContext of both controls, so both templates see the
            // same Data entry and only the template decides what each shows.
            Binding dataBValue = new Binding("Data[D1_GE" + num + "_NOM_KVAR]");
            cName.SetBinding(FrameworkElement.DataContextProperty, dataBValue);
            // FindResource throws if neither this view, its ancestors nor the application define
            // the key.
            cName.Template = (ControlTemplate)FindResource("GensysCompactDSP");

             Control cValue = new Control();
            cValue.SetBinding(FrameworkElement.DataContextProperty, dataBValue);
            cValue.Template = (ControlTemplate)FindResource("GensysCompactVALF");


               // Generators 1 to 16 fill rows 1 to 16 of columns 0 and 1, and generators 17 to 32
               // fill the same rows in columns 3 and 4; e.g. generator 17 goes to row 1, column 3.
               // Row 0 and columns 2 and 5 receive no control here.
               if (noGE > 16)
               {
                   Grid.SetRow(cName, noGE - 16);

                   Grid.SetColumn(cName, 3);

                   Grid.SetRow(cValue, noGE - 16);

                   Grid.SetColumn(cValue, 4);
               }
               else
               {
                   Grid.SetRow(cName, noGE);

                   Grid.SetColumn(cName, 0);


                   Grid.SetRow(cValue, noGE);

                   Grid.SetColumn(cValue, 1);
               }
                DynGrid.Children.Add(cName);
                DynGrid.Children.Add(cValue);
        }
        /// <summary>
        /// Sets up six columns as two groups, each one Auto column followed by two Star columns,
        /// plus 33 rows. All 33 rows are equal star rows; generators use only rows 1 to 16, so row
        /// 0 and rows 17 to 32 stay empty but still take their share of the height.
        /// </summary>
        public void CreateGridAndHeader(Grid DynGrid)
        {
            ColumnDefinition c1 = new ColumnDefinition();
            c1.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition c2 = new ColumnDefinition();
            c2.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition c3 = new ColumnDefinition();
            c3.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition col1 = new ColumnDefinition();
            col1.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition col2 = new ColumnDefinition();
            col2.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition col3 = new ColumnDefinition();
            col3.Width = new GridLength(1, GridUnitType.Star);

            DynGrid.ColumnDefinitions.Add(c1);
            DynGrid.ColumnDefinitions.Add(c2);
            DynGrid.ColumnDefinitions.Add(c3);

            DynGrid.ColumnDefinitions.Add(col1);
            DynGrid.ColumnDefinitions.Add(col2);
            DynGrid.ColumnDefinitions.Add(col3);
            // Row
            RowDefinition r1 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r1);
            RowDefinition r2 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r2);
            RowDefinition r3 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r3);
            RowDefinition r4 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r4);
            RowDefinition r5 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r5);
            RowDefinition r6 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r6);
            RowDefinition r7 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r7);
            RowDefinition r8 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r8);
            RowDefinition r9 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r9);
            RowDefinition r10 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r10);

            RowDefinition r11 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r11);
            RowDefinition r12 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r12);
            RowDefinition r13 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r13);
            RowDefinition r14 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r14);
            RowDefinition r15 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r15);
            RowDefinition r16 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r16);
            RowDefinition r17 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r17);
            RowDefinition r18 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r18);
            RowDefinition r19 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r19);
            RowDefinition r20 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r20);
            RowDefinition r21 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r21);
            RowDefinition r22 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r22);
            RowDefinition r23 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r23);
            RowDefinition r24 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r24);
            RowDefinition r25 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r25);
            RowDefinition r26 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r26);
            RowDefinition r27 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r27);
            RowDefinition r28 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r28);
            RowDefinition r29 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r29);
            RowDefinition r30 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r30);
            RowDefinition r31 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r31);
            RowDefinition r32 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r32);
            RowDefinition r33 = new RowDefinition();
            DynGrid.RowDefinitions.Add(r33);
        }
        /// <summary>
        /// Only stops polling; the timer is not disposed, and the next load creates a new one.
        /// </summary>
        void GenNomKVARVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }
        #region Timers
        /// <summary>
        /// Raises Elapsed every 2000 ms, repeatedly, because AutoReset keeps its default of true.
        /// </summary>
        private void InitScadaTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        /// <summary>
        /// Skips the poll while the device's bloc_device flag is set; otherwise requests all 33
        /// PageVars through SCADA_ONE. The parameter shadows the field and receives the same value.
        /// </summary>
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if (dev != null && !dev.bloc_device)
                dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars);
        }
        #endregion

        #region Print

        /// <summary>
        /// Print this view
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // Returns null both without a device and when the device is not IsPrime, so callers
            // must treat null as nothing to print.
            if (d == null)
                return null;
            if (!d.IsPrime)
                return null;

            // Four string columns. The title row holds "h" in Display, the subtitle row leaves it
            // empty, and data rows put the variable's label there.
            DataTable t = new DataTable();
            t.Columns.Add("Name", Type.GetType("System.String"));
            t.Columns.Add("Display", Type.GetType("System.String"));
            t.Columns.Add("Value", Type.GetType("System.String"));
            t.Columns.Add("Unit", Type.GetType("System.String"));

            //Title
            t.Rows.Add(new object[] { d.Lang["Generator nominal kVAR"].Value,"h","","" });
            t.Rows.Add(new object[] { d.Lang["Generators nominal reactive power"].Value, "", "", "" });
            // Detail
            LVarParameter p = (d.Data[PageVars[0]] as LVarParameter);
            // First data row is the variable at PageVars[0], followed by one row for each
            // generator 1 to 32 regardless of the device's D1_NB_GROUP count, giving 35 rows in
            // all.
            t.Rows.Add(new object[] { p.Num,p.Label,p.ValueFormatted,p.Unit.Label });

            for (int i = 1; i <= 32; i++)
            {
                p = (d.Data[PageVars[i]] as LVarParameter);
                t.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            return t;

        }

        #endregion
    }

}
