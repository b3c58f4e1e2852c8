/*
 * Builds a live panel of CANopen digital inputs and outputs when the view loads, sized by the
 * device's CANopen configuration, then polls the device on a timer so the bound indicators
 * refresh. The Loaded handler reads the configuration values once, fills two Grids through
 * CreateGridAndHeader and the AddINIntoView/AddOUTIntoView pair, and only then starts the timer;
 * Unloaded stops it. The fields dev and tmrScadaUnit carry the device and the timer from Loaded to
 * the timer callback and to Unloaded. GetPrintView is static and needs no view instance; it turns
 * the same variable groups into a four-column table for printing.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DravoVio.Comm;
using DravoVio.Device;
using DravoVio.Util;
using DravoVio.Widget;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Threading;
using System.Timers;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Form for device IO Digital
    /// </summary>
    public partial class DigitalIOVW : LViewLorrotec2
    {
        /// <summary>
        /// Null until a Loaded event finds a device. Each such Loaded replaces it with a new timer,
        /// and Unloaded only sets Enabled to false.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Set from DataContext on every Loaded and read by the timer callback. It is null when the
        /// DataContext is not an LDeviceLorrotec2, and then no polling starts.
        /// </summary>
        private LDeviceLorrotec2 dev;

        /// <summary>
        /// Layout and polling are deferred to the Loaded handler, because the device is taken from
        /// the DataContext there.
        /// </summary>
        public DigitalIOVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DigitalIOVW_Loaded);
            this.Unloaded += new RoutedEventHandler(DigitalIOVW_Unloaded);
        }

        /// <summary>
        /// Chooses the row count from D1_CANOPEN_CONFIG_TYPE. 0 shows the no-input/no-output
        /// placeholders; 1, 2 and 3 give 8, 16 and 32 rows on both sides; 4 uses the summed
        /// per-module counts, so the two sides can differ. Example: config 4 with input counts 8,
        /// 8, 0, 0 and output counts 4, 0, 0, 0 gives 16 input rows and 4 output rows. A value
        /// outside 0–4 matches no case, so both content areas keep what the XAML set.
        /// </summary>
        void DigitalIOVW_Loaded(object sender, RoutedEventArgs e)
        {
            int DI_Num = 0;
            int DI_CAN = 0;
            int DO_CAN = 0;

            Grid gridIN = new Grid();
            Grid gridOUT = new Grid();

            dev = this.DataContext as LDeviceLorrotec2;
            // 3 is the fallback when there is no device or no values come back, so the view still
            // lays out 32 input and 32 output rows even though no timer will run.
            int config_can = 3;
            int can_IN_Num = 0;
            int can_OUT_Num = 0;
            // lay CONFIG_CAN
            List<LVariableIF> V_CAN = new List<LVariableIF>();
            // The request order fixes the indexes read below: index 0 is the configuration type,
            // 1–4 are the input counts of modules 01–04, and 5–8 are their output counts. With no
            // device, V_CAN is simply null.
            V_CAN = dev == null ? null : dev.DownloadDataValues(new List<string>() { "D1_CANOPEN_CONFIG_TYPE", "D1_MOD01_NB_DIGITAL_INPUT", "D1_MOD02_NB_DIGITAL_INPUT", "D1_MOD03_NB_DIGITAL_INPUT", "D1_MOD04_NB_DIGITAL_INPUT", "D1_MOD01_NB_DIGITAL_OUTPUT", "D1_MOD02_NB_DIGITAL_OUTPUT", "D1_MOD03_NB_DIGITAL_OUTPUT", "D1_MOD04_NB_DIGITAL_OUTPUT" });
            if (V_CAN == null || V_CAN.Count == 0)
            {
                config_can = 3;
            }
            else
            {
                // All nine entries are read by index, so a non-empty result must hold every
                // requested value in order, each an LVarParameter. Convert.ToInt16 throws on
                // values it cannot convert or that exceed the Int16 range.
                LVarParameter P_CONFIG_CAN = V_CAN[0] as LVarParameter;
                config_can = System.Convert.ToInt16(P_CONFIG_CAN.Value);

                LVarParameter p1 = V_CAN[1] as LVarParameter;
                LVarParameter p2 = V_CAN[2] as LVarParameter;
                LVarParameter p3 = V_CAN[3] as LVarParameter;
                LVarParameter p4 = V_CAN[4] as LVarParameter;
                // Summed over the four modules, e.g. 8 + 8 + 0 + 0 = 16. These sums are used only
                // when config_can is 4.
                can_IN_Num = System.Convert.ToInt16(p1.Value) + System.Convert.ToInt16(p2.Value) + System.Convert.ToInt16(p3.Value) + System.Convert.ToInt16(p4.Value);

                LVarParameter p5 = V_CAN[5] as LVarParameter;
                LVarParameter p6 = V_CAN[6] as LVarParameter;
                LVarParameter p7 = V_CAN[7] as LVarParameter;
                LVarParameter p8 = V_CAN[8] as LVarParameter;
                can_OUT_Num = System.Convert.ToInt16(p5.Value) + System.Convert.ToInt16(p6.Value) + System.Convert.ToInt16(p7.Value) + System.Convert.ToInt16(p8.Value);
            }

            switch (config_can)
            {
                case 0: //NO INTERNAL IO
                    DICANopen.Content = InfoNOInput;
                    DOCANopen.Content = InfoNOOutput;
                    break;
                case 4: // CUSTOM MEMBER MODULE IO

                    // Rows are numbered from 1 in both grids. A sum of 0 or less shows the
                    // placeholder instead of a grid.
                    DI_CAN = can_IN_Num;
                    DO_CAN = can_OUT_Num;

                    // INPUT
                    if (DI_CAN > 0)
                    {
                        DICANopen.Content = gridIN;
                        CreateGridAndHeader(gridIN);
                        for (int i = 1; i <= DI_CAN; i++)
                        {
                            AddINIntoView(gridIN, i);
                        }
                    }
                    else
                    {
                        DICANopen.Content = InfoNOInput;
                    }

                    // OUTPUT
                    if (DO_CAN > 0)
                    {
                        DOCANopen.Content = gridOUT;
                        CreateGridAndHeader(gridOUT);
                        for (int i = 1; i <= DO_CAN; i++)
                        {
                            AddOUTIntoView(gridOUT, i);
                        }
                    }
                    else
                    {
                        DOCANopen.Content = InfoNOOutput;
                    }

                    break;
                case 1: // 8 input + 8 output
                    DICANopen.Content = gridIN;
                    DOCANopen.Content = gridOUT;

                    CreateGridAndHeader(gridIN);
                    CreateGridAndHeader(gridOUT);

                    DI_Num = 8;
                    // One loop fills both grids, so in the fixed layouts input n and output n sit
                    // on the same row.
                    for (int i = 1; i <= DI_Num; i++)
                    {
                        AddINIntoView(gridIN, i);
                        AddOUTIntoView(gridOUT, i);
                    }

                    break;

                case 2: // 16 input + 16 output
                    DICANopen.Content = gridIN;
                    DOCANopen.Content = gridOUT;

                    CreateGridAndHeader(gridIN);
                    CreateGridAndHeader(gridOUT);

                    DI_Num = 16;
                    for (int i = 1; i <= DI_Num; i++)
                    {
                        AddINIntoView(gridIN, i);
                        AddOUTIntoView(gridOUT, i);
                    }
                    break;

                case 3: // 32 input + 32 output
                    DICANopen.Content = gridIN;
                    DOCANopen.Content = gridOUT;

                    CreateGridAndHeader(gridIN);
                    CreateGridAndHeader(gridOUT);

                    DI_Num = 32;
                    for (int i = 1; i <= DI_Num; i++)
                    {
                        AddINIntoView(gridIN, i);
                        AddOUTIntoView(gridOUT, i);
                    }
                    break;
            }

            // The polling timer starts only with a device.
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        /// <summary>
        /// Adds one input row at grid row noIO. Column 0 holds a Control templated by Lorrotec2LBL
        /// whose DataContext is the variable D1_CANOPEN_DI&lt;noIO&gt;. Column 1 holds a 16×16
        /// image that LStateDIOImageConverter picks from that variable's Value, with parameter
        /// "ON". Input names are not zero-padded, so noIO 5 binds D1_CANOPEN_DI5. The bindings name
        /// no source, so they resolve through the device DataContext inherited from the view.
        /// </summary>
        public void AddINIntoView(Grid DynGrid_IN, int noIO)
        {
            Control T = new Control();
            Binding b = new Binding("Data[D1_CANOPEN_DI" + System.Convert.ToString(noIO) + "]");
            T.SetBinding(Control.DataContextProperty, b);

            // FindResource searches upward from this view and throws if Lorrotec2LBL is not found,
            // so that key must stay defined.
            T.Template = (ControlTemplate)FindResource("Lorrotec2LBL");
            System.Windows.Controls.Grid.SetRow(T, noIO);
            System.Windows.Controls.Grid.SetColumn(T, 0);

            Image I = new Image();
            I.Width = 16;
            I.Height = 16;
            LStateDIOImageConverter myConverter = new LStateDIOImageConverter();
            Binding b1 = new Binding("Data[D1_CANOPEN_DI" + System.Convert.ToString(noIO) + "].Value");
            b1.Converter = myConverter;
            b1.ConverterParameter = "ON";

            I.SetBinding(Image.SourceProperty, b1);

            System.Windows.Controls.Grid.SetRow(I, noIO);
            System.Windows.Controls.Grid.SetColumn(I, 1);

            DynGrid_IN.Children.Add(T);
            DynGrid_IN.Children.Add(I);
        }
        /// <summary>
        /// Same layout as AddINIntoView, but the output name is zero-padded to two digits: noIO 7
        /// becomes D1_DO07 and noIO 12 stays D1_DO12, matching the names in PageVars.
        /// </summary>
        public void AddOUTIntoView(Grid DynGrid_OUT, int noIO)
        {
            string str = "";
            // Only one leading zero is added, so two-digit names come out for 1–99.
            if (noIO < 10)
            {
                str = "0" + System.Convert.ToString(noIO);
            }
            else
            {
                str = System.Convert.ToString(noIO);
            }

            Control T = new Control();
            Binding b = new Binding("Data[D1_DO" + str + "]");
            T.SetBinding(Control.DataContextProperty, b);
            T.Template = (ControlTemplate)FindResource("Lorrotec2LBL");
            System.Windows.Controls.Grid.SetRow(T, noIO);
            System.Windows.Controls.Grid.SetColumn(T, 0);

            Image I = new Image();
            I.Width = 16;
            I.Height = 16;
            LStateDIOImageConverter myConverter = new LStateDIOImageConverter();
            Binding b1 = new Binding("Data[D1_DO" + str + "].Value");
            b1.Converter = myConverter;
            b1.ConverterParameter = "ON";

            I.SetBinding(Image.SourceProperty, b1);

            System.Windows.Controls.Grid.SetRow(I, noIO);
            System.Windows.Controls.Grid.SetColumn(I, 1);

            DynGrid_OUT.Children.Add(T);
            DynGrid_OUT.Children.Add(I);
        }
        /// <summary>
        /// Adds a stretching column for the label and an auto-width column for the image, then 37
        /// rows numbered 0–36. Each row keeps the default one-star height, so the rows share the
        /// grid's height equally. No header content is added, and row 0 stays empty because both
        /// Add methods start at row 1. Each call appends definitions, so every new grid gets it
        /// once, as the Loaded handler does.
        /// </summary>
        public void CreateGridAndHeader(Grid DynGrid)
        {
            ColumnDefinition C1 = new ColumnDefinition();
            C1.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition C2 = new ColumnDefinition();
            C2.Width = new GridLength(1, GridUnitType.Auto);

            // Column 0 receives the label control and column 1 the image in both Add methods.
            DynGrid.ColumnDefinitions.Add(C1);
            DynGrid.ColumnDefinitions.Add(C2);

            RowDefinition N0 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N0);

            RowDefinition N1 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N1);

            RowDefinition N2 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N2);

            RowDefinition N3 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N3);

            RowDefinition N4 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N4);

            RowDefinition N5 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N5);

            RowDefinition N6 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N6);

            RowDefinition N7 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N7);

            RowDefinition N8 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N8);

            RowDefinition N9 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N9);

            RowDefinition N10 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N10);

            RowDefinition N11 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N11);

            RowDefinition N12 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N12);

            RowDefinition N13 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N13);

            RowDefinition N14 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N14);

            RowDefinition N15 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N15);

            RowDefinition N16 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N16);

            RowDefinition N17 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N17);

            RowDefinition N18 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N18);

            RowDefinition N19 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N19);

            RowDefinition N20 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N20);

            RowDefinition N21 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N21);

            RowDefinition N22 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N22);

            RowDefinition N23 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N23);

            RowDefinition N24 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N24);

            RowDefinition N25 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N25);

            RowDefinition N26 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N26);

            RowDefinition N27 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N27);

            RowDefinition N28 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N28);

            RowDefinition N29 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N29);

            RowDefinition N30 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N30);

            RowDefinition N31 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N31);

            RowDefinition N32 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N32);

            RowDefinition N33 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N33);

            RowDefinition N34 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N34);

            RowDefinition N35 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N35);

            RowDefinition N36 = new RowDefinition();
            DynGrid.RowDefinitions.Add(N36);
        }

        /// <summary>
        /// Only disables the timer. The next Loaded with a device creates a fresh timer and new
        /// grids.
        /// </summary>
        void DigitalIOVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        /// <summary>
        /// Khoi tao timer doc du lieu scada
        /// </summary>
        private void InitScadaTimer()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread. With
            // the default AutoReset it repeats every SCADA_INTERVAL milliseconds until Enabled is
            // set to false.
            tmrScadaUnit = new System.Timers.Timer();
            // Hook up the Elapsed event for the timer.
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Doc du lieu scada
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Uses the dev field captured at Loaded, not the current DataContext.
            UpdateScadaData(dev);
        }

        /// <summary>
        /// Cập nhật trạng thái của các widget theo data của thiết bị
        /// </summary>
        /// <param name="dev"></param>
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            if (dev != null)
            {
                // While bloc_device is set, ticks skip the request and leave the bound values as
                // they are; the timer keeps running.
                if (!dev.bloc_device)
                {
                    // Requests all 81 names in PageVars whatever the CANopen configuration shows,
                    // so layouts with fewer rows still poll all 32 CANopen inputs and outputs.
                    dev.DownloadData(LCommType.SCADA_ONE, PageVars);
                }
            }
        }

        /// <summary>
        /// Danh?sach?ca?c?bie?n?cu?a?t?ng?page hien?thi?trong?man?hin?n?ay
        /// </summary>
        public static List<string> PageVars
        {
            // Each get builds a new list, so changing a result does not affect later ones. The
            // order is _page1 to _page5 joined: 9 onboard inputs, 32 CANopen inputs, 6 outputs, 2
            // relays and 32 CANopen outputs.
            get
            {
                return new List<string>()
                {"D1_INPUT1", "D1_INPUT2", "D1_INPUT3", "D1_INPUT4", 
                "D1_INPUT5", "D1_INPUT6", "D1_INPUT7", "D1_INPUT8", 
                "D1_INPUT9",
                "D1_CANOPEN_DI1","D1_CANOPEN_DI2","D1_CANOPEN_DI3","D1_CANOPEN_DI4",
                "D1_CANOPEN_DI5","D1_CANOPEN_DI6","D1_CANOPEN_DI7","D1_CANOPEN_DI8",
                "D1_CANOPEN_DI9","D1_CANOPEN_DI10","D1_CANOPEN_DI11","D1_CANOPEN_DI12",
			    "D1_CANOPEN_DI13","D1_CANOPEN_DI14","D1_CANOPEN_DI15","D1_CANOPEN_DI16",
			    "D1_CANOPEN_DI17","D1_CANOPEN_DI18","D1_CANOPEN_DI19","D1_CANOPEN_DI20",
			    "D1_CANOPEN_DI21","D1_CANOPEN_DI22","D1_CANOPEN_DI23","D1_CANOPEN_DI24",
			    "D1_CANOPEN_DI25","D1_CANOPEN_DI26","D1_CANOPEN_DI27","D1_CANOPEN_DI28",
			    "D1_CANOPEN_DI29","D1_CANOPEN_DI30","D1_CANOPEN_DI31","D1_CANOPEN_DI32",
                "D1_OUTPUT1", "D1_OUTPUT2", "D1_OUTPUT3", "D1_OUTPUT4", "D1_OUTPUT5", "D1_OUTPUT6", 
				"D1_RELAY1", "D1_RELAY2",
                "D1_DO01","D1_DO02","D1_DO03","D1_DO04",
                "D1_DO05","D1_DO06","D1_DO07","D1_DO08",
                "D1_DO09","D1_DO10","D1_DO11","D1_DO12",
                "D1_DO13","D1_DO14","D1_DO15","D1_DO16",
                "D1_DO17","D1_DO18","D1_DO19","D1_DO20",
                "D1_DO21","D1_DO22","D1_DO23","D1_DO24",
                "D1_DO25","D1_DO26","D1_DO27","D1_DO28",
                "D1_DO29","D1_DO30","D1_DO31","D1_DO32"
                };
            }
        }

        /// <summary>
        /// _page1 to _page5 split PageVars into the five sections printed by GetPrintView. Like
        /// PageVars, each get returns a new list.
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                return new List<string>()
                { "D1_INPUT1", "D1_INPUT2", "D1_INPUT3", "D1_INPUT4", 
                "D1_INPUT5", "D1_INPUT6", "D1_INPUT7", "D1_INPUT8", 
                "D1_INPUT9" };
            }
        }

        private static List<string> _page2
        {
            get
            {
                return new List<string>()
                {"D1_CANOPEN_DI1","D1_CANOPEN_DI2","D1_CANOPEN_DI3","D1_CANOPEN_DI4",
                "D1_CANOPEN_DI5","D1_CANOPEN_DI6","D1_CANOPEN_DI7","D1_CANOPEN_DI8",
                "D1_CANOPEN_DI9","D1_CANOPEN_DI10","D1_CANOPEN_DI11","D1_CANOPEN_DI12",
			    "D1_CANOPEN_DI13","D1_CANOPEN_DI14","D1_CANOPEN_DI15","D1_CANOPEN_DI16",
			    "D1_CANOPEN_DI17","D1_CANOPEN_DI18","D1_CANOPEN_DI19","D1_CANOPEN_DI20",
			    "D1_CANOPEN_DI21","D1_CANOPEN_DI22","D1_CANOPEN_DI23","D1_CANOPEN_DI24",
			    "D1_CANOPEN_DI25","D1_CANOPEN_DI26","D1_CANOPEN_DI27","D1_CANOPEN_DI28",
			    "D1_CANOPEN_DI29","D1_CANOPEN_DI30","D1_CANOPEN_DI31","D1_CANOPEN_DI32" };
            }
        }

        private static List<string> _page3
        {
            get
            {
                return new List<string>()
                {"D1_OUTPUT1", "D1_OUTPUT2", "D1_OUTPUT3", "D1_OUTPUT4", "D1_OUTPUT5", "D1_OUTPUT6"};
            }
        }

        private static List<string> _page4
        {
            get
            {
                return new List<string>()
                { "D1_RELAY1", "D1_RELAY2" };
            }
        }

        private static List<string> _page5
        {
            get
            {
                return new List<string>()
                {"D1_DO01","D1_DO02","D1_DO03","D1_DO04",
                "D1_DO05","D1_DO06","D1_DO07","D1_DO08",
                "D1_DO09","D1_DO10","D1_DO11","D1_DO12",
                "D1_DO13","D1_DO14","D1_DO15","D1_DO16",
                "D1_DO17","D1_DO18","D1_DO19","D1_DO20",
                "D1_DO21","D1_DO22","D1_DO23","D1_DO24",
                "D1_DO25","D1_DO26","D1_DO27","D1_DO28",
                "D1_DO29","D1_DO30","D1_DO31","D1_DO32"};
            }
        }

        /// <summary>
        /// Returns null for no device. Otherwise it returns a table of four string columns whose
        /// first row holds the title with "h" in the Display column. Five sections follow, each a
        /// heading row with only the name filled, then one row per variable: number, label,
        /// formatted value and unit label. Names whose lookup in d.Data does not give an
        /// LVarParameter get no row, so a section can be a bare heading. Values are those already
        /// held in d.Data, since nothing is downloaded here.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            table.Rows.Add(d.Lang["Digital inputs/outputs"].Value, "h", "", "");
            //page 1 Digital inputs
            table.Rows.Add(d.Lang["Digital inputs"].Value, "", "", "");
            foreach (string varName in _page1)
            {
                LVarParameter var = d.Data[varName] as LVarParameter;
                if (var != null)
                {
                    // var.Unit must be non-null, because its Label is read for every variable
                    // printed.
                    table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }
            //page 2 CANopen digital inputs
            table.Rows.Add(d.Lang["CANopen digital inputs"].Value, "", "", "");
            foreach (string varName in _page2)
            {
                LVarParameter var = d.Data[varName] as LVarParameter;
                if (var != null)
                {
                    table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }
            //page 3 Digital outputs
            table.Rows.Add(d.Lang["Digital outputs"].Value, "", "", "");
            foreach (string varName in _page3)
            {
                LVarParameter var = d.Data[varName] as LVarParameter;
                if (var != null)
                {
                    table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }
            //page 4  Relay outputs
            table.Rows.Add(d.Lang["Relay outputs"].Value, "", "", "");
            foreach (string varName in _page4)
            {
                LVarParameter var = d.Data[varName] as LVarParameter;
                if (var != null)
                {
                    table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }
            //page 5 CANopen digital outputs
            table.Rows.Add(d.Lang["CANopen digital outputs"].Value, "", "", "");
            foreach (string varName in _page5)
            {
                LVarParameter var = d.Data[varName] as LVarParameter;
                if (var != null)
                {
                    table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            return table;
        }
    }
}
