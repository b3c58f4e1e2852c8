/*
 * Shows a device's digital inputs and outputs and refreshes their values while the view is on
 * screen. When the view loads, it reads eight per-module channel counts from the device in its
 * DataContext and adds them up into one input total and one output total. For each non-zero total
 * it builds a grid with one label-and-icon row per channel, bound to entries of the device's Data
 * collection; for a zero total it shows a placeholder instead. It then starts a timer that asks
 * the device to download the PageVars names every two seconds, unless the device's bloc_device
 * flag is set. Unloading only disables that timer. A static method turns the same variable names
 * into a four-column DataTable for printing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Data;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for DigitalIO.xaml
    /// </summary>
    public partial class DigitalIOVW : LViewGensysCompact
    {
        /// <summary>
        /// Created anew by InitScadaTimer each time Loaded finds a device; Unloaded disables it but
        /// does not dispose it or remove its Elapsed handler.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Set from DataContext in the Loaded handler and read on every timer tick through
        /// OnTimedEvent, so the timer always polls the device found at the most recent load.
        /// </summary>
        private LDeviceGensysCompact dev;

        /// <summary>
        /// Grid building is left to the Loaded handler, which reads DataContext there.
        /// </summary>
        public DigitalIOVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DigitalIOVW_Loaded);
            this.Unloaded += new RoutedEventHandler(DigitalIOVW_Unloaded);
        }

        /// <summary>
        /// Builds both channel grids from the device's module counts, then starts polling. It runs
        /// on every Loaded event, so each load creates fresh grids and a new timer.
        /// </summary>
        private void DigitalIOVW_Loaded(object sender, RoutedEventArgs e)
        {
            // Both totals stay 0 unless the count download below returns values.
            int noINPUT = 0;
            int noOUPUT = 0;

            // New, empty grids on every load; each one is placed in the view only if its total is
            // above zero.
            Grid gridINPUT = new Grid();
            Grid gridOUPUT = new Grid();

            // The view is expected to have a LDeviceGensysCompact as its DataContext; without one
            // there is nothing to load.
            dev = this.DataContext as LDeviceGensysCompact;
            // Returning here also means no timer is started.
            if (dev == null)
                return;

            int IN_1 = 0;
            int IN_2 = 0;

            // This empty list is replaced right away by the download result.
            List<LVariableIF> Var_CAN_OPEN = new List<LVariableIF>();
            // The order of these eight names matters: the indexes below read items 0 to 3 as the
            // input counts of modules 1 to 4, and items 4 to 7 as the output counts.
            Var_CAN_OPEN = dev.DownloadDataValues(new List<string> { "D1_MOD01_NB_DIGITAL_INPUT", "D1_MOD02_NB_DIGITAL_INPUT", "D1_MOD03_NB_DIGITAL_INPUT", "D1_MOD04_NB_DIGITAL_INPUT",
                "D1_MOD01_NB_DIGITAL_OUTPUT", "D1_MOD02_NB_DIGITAL_OUTPUT", "D1_MOD03_NB_DIGITAL_OUTPUT", "D1_MOD04_NB_DIGITAL_OUTPUT"});

            // If the download returns null or an empty list, neither DICANopen nor DOCANopen is
            // given new content, but the timer below still starts.
            if (Var_CAN_OPEN != null && Var_CAN_OPEN.Count != 0)
            {
                // These index reads assume at least eight items. If an item is not an
                // LVarParameter, the as-cast gives null and reading its Value throws.
                LVarParameter M1_INPUT_NO = Var_CAN_OPEN[0] as LVarParameter;
                LVarParameter M2_INPUT_NO = Var_CAN_OPEN[1] as LVarParameter;
                LVarParameter M3_INPUT_NO = Var_CAN_OPEN[2] as LVarParameter;
                LVarParameter M4_INPUT_NO = Var_CAN_OPEN[3] as LVarParameter;
                // Each module count goes through Convert.ToInt16 and the four are added together.
                // For example, counts 8, 8, 0 and 0 give IN_1 = 16.
                IN_1 = (Convert.ToInt16(M1_INPUT_NO.Value) + Convert.ToInt16(M2_INPUT_NO.Value) +
                         Convert.ToInt16(M3_INPUT_NO.Value) + Convert.ToInt16(M4_INPUT_NO.Value));

                // Items 4 to 7 hold the output counts, in the same module order as the inputs.
                LVarParameter M1_OUTPUT_NO = Var_CAN_OPEN[4] as LVarParameter;
                LVarParameter M2_OUTPUT_NO = Var_CAN_OPEN[5] as LVarParameter;
                LVarParameter M3_OUTPUT_NO = Var_CAN_OPEN[6] as LVarParameter;
                LVarParameter M4_OUTPUT_NO = Var_CAN_OPEN[7] as LVarParameter;
                // Same sum for outputs: counts 4, 0, 4 and 0 give IN_2 = 8.
                IN_2 = (Convert.ToInt16(M1_OUTPUT_NO.Value) + Convert.ToInt16(M2_OUTPUT_NO.Value) +
                         Convert.ToInt16(M3_OUTPUT_NO.Value) + Convert.ToInt16(M4_OUTPUT_NO.Value));


                noINPUT = IN_1;
                noOUPUT = IN_2;

                // With IN_1 = 16, channels 1 to 16 each get a row. With 0, the placeholder is
                // shown instead.
                if (noINPUT > 0)
                {
                    // Setting the grid as content before filling it is fine, because the grid is
                    // filled in place through its Children collection.
                    DICANopen.Content = gridINPUT;
                    CreateGridAndHeader(gridINPUT);

                    // Channel numbers start at 1 and are used directly as row indexes, so row 0
                    // stays empty. CreateGridAndHeader makes rows 0 to 32, so up to 32 channels
                    // each get their own row; WPF puts any larger row index into the last row.
                    for (int i = 1; i <= noINPUT; i++)
                    {
                        AddINIntoView(gridINPUT, i);
                    }
                }
                else
                {
                    // InfoNOInput is an element from the XAML side that is shown when every module
                    // reports zero inputs.
                    DICANopen.Content = InfoNOInput;
                }

                if (noOUPUT > 0)
                {
                    // Same pattern as the input grid, using the summed output count.
                    DOCANopen.Content = gridOUPUT;
                    CreateGridAndHeader(gridOUPUT);

                    for (int i = 1; i <= noOUPUT; i++)
                    {
                        AddOUTIntoView(gridOUPUT, i);
                    }
                }
                else
                {
                    // InfoNOOutput is shown when the summed output count is zero.
                    DOCANopen.Content = InfoNOOutput;
                }
            }

            // dev was already checked non-null above, so the timer starts whenever the method gets
            // this far, whether or not the counts were read.
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        /// <summary>
        /// Adds one input channel to the given grid, in row noIO. A templated Control shows the
        /// variable as a label, and a 16x16 Image in column 1 shows its state. Both bindings have
        /// no Source, so they resolve against the inherited DataContext, which is the device.
        /// </summary>
        public void AddINIntoView(Grid DynGrid_IN, int noIO)
        {
            // Tạo Label
            Control control = new Control();
            // The input name is not zero-padded: noIO = 5 gives "Data[D1_CANOPEN_DI5]", which
            // matches the spelling in PageVars.
            Binding BDing1 = new Binding("Data[D1_CANOPEN_DI" + Convert.ToString(noIO) + "]");
            // Binding DataContext instead of a content property gives the GensysCompactLBL
            // template the variable object itself to bind against.
            control.SetBinding(Control.DataContextProperty, BDing1);
            // FindResource throws if no resource with this key can be found from this view upward.
            control.Template = (ControlTemplate)FindResource("GensysCompactLBL");

            //Gán vào Grid
            Grid.SetRow(control, noIO);
            Grid.SetColumn(control, 0);

            //Tạo Image
            Image image = new Image();
            image.Width = 16;
            image.Height = 16;
            // Each image gets its own converter instance; the converter maps the variable's Value
            // to an image source.
            DravoVio.Util.LStateDIOImageConverter converter = new DravoVio.Util.LStateDIOImageConverter();
            // This path reads the same variable as the label, one level deeper at .Value, so the
            // icon follows the value the polling timer downloads.
            Binding binding = new Binding("Data[D1_CANOPEN_DI" + Convert.ToString(noIO) + "].Value");
            binding.Converter = converter;
            // The converter receives the string "ON" as its parameter together with the value.
            binding.ConverterParameter = "ON";
            image.SetBinding(Image.SourceProperty, binding);

            //Gán vào Grid
            Grid.SetRow(image, noIO);
            Grid.SetColumn(image, 1);

            // The label is added first, then the image, both into the same cell row.
            DynGrid_IN.Children.Add(control);
            DynGrid_IN.Children.Add(image);
        }

        /// <summary>
        /// Same as AddINIntoView, but for output channels, whose names use a two-digit number such
        /// as D1_DO07.
        /// </summary>
        public void AddOUTIntoView(Grid DynGrid_OUT, int noIO)
        {
            string tem = "";
            // Tạo Label
            if (noIO < 10)
            {
                // Numbers below 10 get a leading zero: noIO = 7 gives "07", so the key becomes
                // D1_DO07. Numbers 10 to 32 are used as they are.
                tem = "0" + Convert.ToString(noIO);
            }
            else
            {
                tem = Convert.ToString(noIO);
            }
            Control control = new Control();
            // Binds the label to the output variable, for example "Data[D1_DO12]" for noIO = 12.
            Binding BDing1 = new Binding("Data[D1_DO" + tem + "]");
            control.SetBinding(Control.DataContextProperty, BDing1);
            // Same label template as the inputs, so both grids look alike.
            control.Template = (ControlTemplate)FindResource("GensysCompactLBL");

            //Gán vào Grid
            Grid.SetRow(control, noIO);
            Grid.SetColumn(control, 0);

            //Tạo Image
            Image image = new Image();
            image.Width = 16;
            image.Height = 16;
            DravoVio.Util.LStateDIOImageConverter converter = new DravoVio.Util.LStateDIOImageConverter();
            // The image reads the output's Value through the same converter and "ON" parameter as
            // the inputs.
            Binding binding = new Binding("Data[D1_DO" + tem + "].Value");
            binding.Converter = converter;
            binding.ConverterParameter = "ON";
            image.SetBinding(Image.SourceProperty, binding);

            //Gán vào Grid
            Grid.SetRow(image, noIO);
            Grid.SetColumn(image, 1);

            // Adds label then image, mirroring the input grid.
            DynGrid_OUT.Children.Add(control);
            DynGrid_OUT.Children.Add(image);
        }

        /// <summary>
        /// Prepares an empty grid for channel rows: a star-width column for the label and an
        /// auto-width column for the icon, plus 33 rows numbered 0 to 32. No header element is
        /// added here, and row 0 stays empty because the Add methods start at row 1.
        /// </summary>
        public void CreateGridAndHeader(Grid DynGrid)
        {
            //Tạo Column cho Grid
            ColumnDefinition col0 = new ColumnDefinition();
            // Column 0 takes all width left over after the auto-sized icon column.
            col0.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition col1 = new ColumnDefinition();
            // Column 1 sizes to its content, the 16-pixel images.
            col1.Width = new GridLength(1, GridUnitType.Auto);

            //Addcolumn
            DynGrid.ColumnDefinitions.Add(col0);
            DynGrid.ColumnDefinitions.Add(col1);

            //Tạo Row cho Grid INPUT
            RowDefinition row0 = new RowDefinition();
            // Each RowDefinition keeps the default 1* height, so all 33 rows share the grid's
            // height equally, including the unused row 0.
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
            // Row 32 is the last one, so channel 32 is the highest number with a row of its own.
            DynGrid.RowDefinitions.Add(row32);
        }

        /// <summary>
        /// Only stops the ticks. A tick already running on a pool thread can still finish, and the
        /// next Loaded creates a new timer rather than re-enabling this one.
        /// </summary>
        private void DigitalIOVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // The timer is null if Loaded returned early because there was no device.
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

        #region Private Method
        /// <summary>
        /// Starts repeated polling. AutoReset is left at its default of true, so Elapsed fires
        /// every interval until the timer is disabled.
        /// </summary>
        private void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            // With no SynchronizingObject set, Elapsed is raised on a thread-pool thread, not the
            // UI thread, so the handler must not touch UI elements directly.
            tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            // Interval is in milliseconds: one poll every 2 seconds.
            tmrScadaUnit.Interval = 2000;
            // Setting Enabled to true starts counting; the first tick comes one interval later,
            // not at once.
            tmrScadaUnit.Enabled = true;

        }

        /// <summary>
        /// Timer callback that runs on a pool thread and hands the shared dev field to
        /// UpdateScadaData.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        /// <summary>
        /// Asks the device to refresh all of this view's variables in one SCADA_ONE request. The
        /// parameter hides the field of the same name, so the device passed in is the one used.
        /// </summary>
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // While bloc_device is true the tick does nothing, and the next tick checks again.
            if (dev != null && !dev.bloc_device)
            {
                // PageVars builds a new list on every call, so each tick passes a fresh list of 81
                // names.
                dev.DownloadData(DravoVio.Device.GensysCompactV2.Define.LCommType.SCADA_ONE, DravoVio.Device.GensysCompactV2.View.DigitalIOVW.PageVars);
            }
        }
        #endregion

        #region Declare Page Variables

        /// <summary>
        /// Biến chung
        /// </summary>
        public static List<string> PageVars
        {
            // Returns a new list on each call, so a caller can change it without affecting other
            // callers. It holds 81 names in this order: 9 on-board inputs, 32 CANopen inputs, 6
            // outputs, 2 relays and 32 CANopen outputs, which is the same as _page1 to _page5
            // joined together. The input names are not padded and the output names are two-digit,
            // matching the bindings built in AddINIntoView and AddOUTIntoView.
            get
            {
                return new List<string>()
                        {
                            "D1_INPUT1",
                            "D1_INPUT2",
                            "D1_INPUT3",
                            "D1_INPUT4",
                            "D1_INPUT5",
                            "D1_INPUT6",
                            "D1_INPUT7",
                            "D1_INPUT8",
                            "D1_INPUT9",

                            //NgÕ VÀO Số CAN OPEN
                            "D1_CANOPEN_DI1",
                            "D1_CANOPEN_DI2",
                            "D1_CANOPEN_DI3",
                            "D1_CANOPEN_DI4",
                            "D1_CANOPEN_DI5",
                            "D1_CANOPEN_DI6",
                            "D1_CANOPEN_DI7",
                            "D1_CANOPEN_DI8",
                            "D1_CANOPEN_DI9",
                            "D1_CANOPEN_DI10",
                            "D1_CANOPEN_DI11",
                            "D1_CANOPEN_DI12",
                            "D1_CANOPEN_DI13",
                            "D1_CANOPEN_DI14",
                            "D1_CANOPEN_DI15",
                            "D1_CANOPEN_DI16",
                            "D1_CANOPEN_DI17",
                            "D1_CANOPEN_DI18",
                            "D1_CANOPEN_DI19",
                            "D1_CANOPEN_DI20",
                            "D1_CANOPEN_DI21",
                            "D1_CANOPEN_DI22",
                            "D1_CANOPEN_DI23",
                            "D1_CANOPEN_DI24",
                            "D1_CANOPEN_DI25",
                            "D1_CANOPEN_DI26",
                            "D1_CANOPEN_DI27",
                            "D1_CANOPEN_DI28",
                            "D1_CANOPEN_DI29",
                            "D1_CANOPEN_DI30",
                            "D1_CANOPEN_DI31",
                            "D1_CANOPEN_DI32",

                            "D1_OUTPUT1",
                            "D1_OUTPUT2",
                            "D1_OUTPUT3",
                            "D1_OUTPUT4",
                            "D1_OUTPUT5",
                            "D1_OUTPUT6",

                            //Relay Output
                            "D1_RELAY1",
                            "D1_RELAY2",

                            ///NGÕ RA SỐ CAN OPEN
                            "D1_DO01",
                            "D1_DO02",
                            "D1_DO03",
                            "D1_DO04",
                            "D1_DO05",
                            "D1_DO06",
                            "D1_DO07",
                            "D1_DO08",
                            "D1_DO09",
                            "D1_DO10",
                            "D1_DO11",
                            "D1_DO12",
                            "D1_DO13",
                            "D1_DO14",
                            "D1_DO15",
                            "D1_DO16",
                            "D1_DO17",
                            "D1_DO18",
                            "D1_DO19",
                            "D1_DO20",
                            "D1_DO21",
                            "D1_DO22",
                            "D1_DO23",
                            "D1_DO24",
                            "D1_DO25",
                            "D1_DO26",
                            "D1_DO27",
                            "D1_DO28",
                            "D1_DO29",
                            "D1_DO30",
                            "D1_DO31",
                            "D1_DO32"
                        };
            }
        }

        //Page 1
        static List<string> _page1
        {
            // The nine on-board input names, matching the first nine entries of PageVars.
            get
            {
                return new List<string>()
                        {
                            "D1_INPUT1",
                            "D1_INPUT2",
                            "D1_INPUT3",
                            "D1_INPUT4",
                            "D1_INPUT5",
                            "D1_INPUT6",
                            "D1_INPUT7",
                            "D1_INPUT8",
                            "D1_INPUT9"
                        };
            }
        }

        //Page 2
        static List<string> _page2
        {
            // The 32 CANopen input names, with numbers not zero-padded, as in AddINIntoView.
            get
            {
                return new List<string>()
                        {
                            //NgÕ VÀO Số CAN OPEN
                            "D1_CANOPEN_DI1",
                            "D1_CANOPEN_DI2",
                            "D1_CANOPEN_DI3",
                            "D1_CANOPEN_DI4",
                            "D1_CANOPEN_DI5",
                            "D1_CANOPEN_DI6",
                            "D1_CANOPEN_DI7",
                            "D1_CANOPEN_DI8",
                            "D1_CANOPEN_DI9",
                            "D1_CANOPEN_DI10",
                            "D1_CANOPEN_DI11",
                            "D1_CANOPEN_DI12",
                            "D1_CANOPEN_DI13",
                            "D1_CANOPEN_DI14",
                            "D1_CANOPEN_DI15",
                            "D1_CANOPEN_DI16",
                            "D1_CANOPEN_DI17",
                            "D1_CANOPEN_DI18",
                            "D1_CANOPEN_DI19",
                            "D1_CANOPEN_DI20",
                            "D1_CANOPEN_DI21",
                            "D1_CANOPEN_DI22",
                            "D1_CANOPEN_DI23",
                            "D1_CANOPEN_DI24",
                            "D1_CANOPEN_DI25",
                            "D1_CANOPEN_DI26",
                            "D1_CANOPEN_DI27",
                            "D1_CANOPEN_DI28",
                            "D1_CANOPEN_DI29",
                            "D1_CANOPEN_DI30",
                            "D1_CANOPEN_DI31",
                            "D1_CANOPEN_DI32"
                        };
            }
        }

        //Page 3
        private static List<string> _page3
        {
            // The six digital output names, matching the section that follows the CANopen inputs
            // in PageVars.
            get
            {
                return new List<string>()
                        {
                            "D1_OUTPUT1",
                            "D1_OUTPUT2",
                            "D1_OUTPUT3",
                            "D1_OUTPUT4",
                            "D1_OUTPUT5",
                            "D1_OUTPUT6",
                        };
            }
        }

        //Page 4
        private static List<string> _page4
        {
            // The two relay output names.
            get
            {
                return new List<string>()
                        {
                            "D1_RELAY1",
                            "D1_RELAY2",
                        };
            }
        }

        //Page 5
        private static List<string> _page5
        {
            // The 32 CANopen output names, with two-digit numbers, as built by AddOUTIntoView.
            get
            {
                return new List<string>()
                        {
                            ///NGÕ RA SỐ CAN OPEN
                            "D1_DO01",
                            "D1_DO02",
                            "D1_DO03",
                            "D1_DO04",
                            "D1_DO05",
                            "D1_DO06",
                            "D1_DO07",
                            "D1_DO08",
                            "D1_DO09",
                            "D1_DO10",
                            "D1_DO11",
                            "D1_DO12",
                            "D1_DO13",
                            "D1_DO14",
                            "D1_DO15",
                            "D1_DO16",
                            "D1_DO17",
                            "D1_DO18",
                            "D1_DO19",
                            "D1_DO20",
                            "D1_DO21",
                            "D1_DO22",
                            "D1_DO23",
                            "D1_DO24",
                            "D1_DO25",
                            "D1_DO26",
                            "D1_DO27",
                            "D1_DO28",
                            "D1_DO29",
                            "D1_DO30",
                            "D1_DO31",
                            "D1_DO32"
                        };
            }
        }

        #endregion
        #region Print
        /// <summary>
        /// Builds a printable table of every variable in PageVars, reading each one's current state
        /// from d.Data. The result holds 87 rows: one title row, five section rows and 81 variable
        /// rows. If an entry is not an LVarParameter, the as-cast gives null and the next Rows.Add
        /// throws. Returns null when no device is given.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;
            DataTable ret = new DataTable();
            // Type.GetType("System.String") is typeof(string), so all four columns are string
            // columns.
            ret.Columns.Add("Name", Type.GetType("System.String"));
            ret.Columns.Add("Display", Type.GetType("System.String"));
            ret.Columns.Add("Value", Type.GetType("System.String"));
            ret.Columns.Add("Unit", Type.GetType("System.String"));
            LVarParameter tmpVarParam;

            // The title row carries "h" in the Display column, while the section rows below leave
            // Display empty, so the two kinds of header row can be told apart.
            ret.Rows.Add(new object[] { d.Lang["Digital inputs/outputs"].Value, "h", "", "" });


            // Section header rows put a translated title, looked up by its English key in d.Lang,
            // in the Name column and leave the other three empty.
            ret.Rows.Add(new object[] { d.Lang["Digital inputs"].Value, "", "", "" });
            tmpVarParam = d.Data["D1_INPUT1"] as LVarParameter;
            // Each variable row holds its number, label, formatted value and unit label in the
            // Name, Display, Value and Unit columns, in that order.
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_INPUT2"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_INPUT3"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_INPUT4"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_INPUT5"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_INPUT6"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_INPUT7"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_INPUT8"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_INPUT9"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });

            // Section header for the 32 CANopen inputs, which use unpadded names such as
            // D1_CANOPEN_DI1.
            ret.Rows.Add(new object[] { d.Lang["CANopen digital inputs"].Value, "", "", "" });
            //NgÕ VÀO Số CAN OPEN
            tmpVarParam = d.Data["D1_CANOPEN_DI1"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI2"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI3"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI4"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI5"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI6"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI7"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI8"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI9"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI10"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI11"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI12"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI13"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI14"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI15"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI16"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI17"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI18"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI19"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI20"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI21"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI22"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI23"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI24"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI25"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI26"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI27"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI28"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI29"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI30"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI31"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_CANOPEN_DI32"] as LVarParameter;
            // D1_CANOPEN_DI32 ends the input part of the table, 41 variable rows in total.
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });

            // Section header for the six on-board outputs.
            ret.Rows.Add(new object[] { d.Lang["Digital outputs"].Value, "", "", "" });
            tmpVarParam = d.Data["D1_OUTPUT1"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_OUTPUT2"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_OUTPUT3"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_OUTPUT4"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_OUTPUT5"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_OUTPUT6"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });

            // Section header for the two relay outputs.
            ret.Rows.Add(new object[] { d.Lang["Relay outputs"].Value, "", "", "" });
            tmpVarParam = d.Data["D1_RELAY1"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_RELAY2"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });

            // Section header for the 32 CANopen outputs, whose names have two-digit numbers.
            ret.Rows.Add(new object[] { d.Lang["CANopen digital outputs"].Value, "", "", "" });
            ///NGÕ RA SỐ CAN OPEN
            tmpVarParam = d.Data["D1_DO01"] as LVarParameter;
            // Output keys here must keep the zero padding; looking up "D1_DO1" instead of
            // "D1_DO01" would not name the same entry.
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO02"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO03"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO04"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO05"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO06"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO07"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO08"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO09"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });

            tmpVarParam = d.Data["D1_DO10"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO11"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO12"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO13"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO14"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO15"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO16"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO17"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });

            tmpVarParam = d.Data["D1_DO18"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO19"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO20"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO21"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO22"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO23"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO24"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO25"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });

            tmpVarParam = d.Data["D1_DO26"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO27"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO28"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO29"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO30"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO31"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });
            tmpVarParam = d.Data["D1_DO32"] as LVarParameter;
            ret.Rows.Add(new object[] { tmpVarParam.Num, tmpVarParam.Label, tmpVarParam.ValueFormatted, tmpVarParam.Unit.Label });

            // The table is returned with all rows added and no sorting or filtering applied, so
            // rows keep the order in which they were added.
            return ret;
        }
        #endregion
    }
}
