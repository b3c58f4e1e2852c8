/*
 * Shows the live state of CANopen digital inputs and outputs for a device, and builds a printable
 * table of the same variables. On load, the view reads how many inputs and outputs four modules
 * report and adds them up. It then fills two grids with one row per channel, binding each row's
 * label and image to the device's Data entries. While the view is loaded, a 2-second
 * System.Timers.Timer asks the device to refresh all 64 page variables through DownloadData.
 * Unloading the view disables that timer. GetPrintView is static and independent of the view: it
 * turns the same variable names into a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Timers;
using DravoVio.Device.GensysCompactV2.Define;
namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for CANopenIOStateVW.xaml
    /// </summary>
    public partial class CANopenIOStateVW : LViewGensysCompact
    {
        /// <summary>
        /// Created in InitScadaTimer and disabled by the Unloaded handler; null until the view has
        /// loaded with a device as its DataContext.
        /// </summary>
        private Timer tmrScadaUnit;
        /// <summary>
        /// Set from DataContext on each Loaded and read by the timer callback. Both the
        /// configuration read and the periodic polling go through this one instance.
        /// </summary>
        private LDeviceGensysCompact dev;
       /// <summary>
       /// Only wires the event handlers; the grids and the timer are built in Loaded, because
       /// DataContext is normally not yet set when the constructor runs.
       /// </summary>
       public CANopenIOStateVW()
        {
            InitializeComponent();
            Loaded += CANopenIOStateVW_Loaded;
            Unloaded += CANopenIOStateVW_Unloaded;
        }

        private void CANopenIOStateVW_Loaded(object sender, RoutedEventArgs e)
        {
            int digital_inputs = 0;
            int digital_outputs = 0;
            Grid gridInput = new Grid();
            Grid gridOutput = new Grid();
            // The as-cast yields null when DataContext is not an LDeviceGensysCompact; the view
            // then reads no configuration, leaves both group boxes as declared in XAML and starts
            // no timer.
            dev = DataContext as LDeviceGensysCompact;
            // CANOpen Input and CANOpen Output
            int numberCANOpenIN = 0;
            int numberCANOpenOUT = 0;
            List<LVariableIF> listConfig = new List<LVariableIF>();

            if (dev != null)
            {
                // The order of these names is what the index reads below depend on: entries 0–3
                // are the per-module input counts and entries 4–7 the per-module output counts.
                listConfig = dev.DownloadDataValues(new List<string>()
                {
                    "D1_MOD01_NB_DIGITAL_INPUT",
                    "D1_MOD02_NB_DIGITAL_INPUT",
                    "D1_MOD03_NB_DIGITAL_INPUT",
                    "D1_MOD04_NB_DIGITAL_INPUT",                

                    "D1_MOD01_NB_DIGITAL_OUTPUT",
                    "D1_MOD02_NB_DIGITAL_OUTPUT",
                    "D1_MOD03_NB_DIGITAL_OUTPUT",
                    "D1_MOD04_NB_DIGITAL_OUTPUT"                 
                });
            }

            // If no device was found or nothing came back, both group boxes keep their XAML
            // content, with neither a grid nor a "no input/output" element assigned.
            if (listConfig != null && listConfig.Count != 0)
            {
                LVarParameter mod01_input_numbers = listConfig[0] as LVarParameter;
                LVarParameter mod02_input_numbers = listConfig[1] as LVarParameter;
                LVarParameter mod03_input_numbers = listConfig[2] as LVarParameter;
                LVarParameter mod04_input_numbers = listConfig[3] as LVarParameter;
                // Each module's count is converted to Int16 and the four are summed. For example,
                // modules reporting 8, 8, 0 and 0 give 16 input rows. Convert.ToInt16 throws on a
                // value it cannot parse or one outside the Int16 range.
                numberCANOpenIN = Convert.ToInt16(mod01_input_numbers.Value) + Convert.ToInt16(mod02_input_numbers.Value) + Convert.ToInt16(mod03_input_numbers.Value) + Convert.ToInt16(mod04_input_numbers.Value) ;

                LVarParameter mod01_output_numbers = listConfig[4] as LVarParameter;
                LVarParameter mod02_output_numbers = listConfig[5] as LVarParameter;
                LVarParameter mod03_output_numbers = listConfig[6] as LVarParameter;
                LVarParameter mod04_output_numbers = listConfig[7] as LVarParameter;
              
                numberCANOpenOUT = Convert.ToInt16(mod01_output_numbers.Value) + Convert.ToInt16(mod02_output_numbers.Value) + Convert.ToInt16(mod03_output_numbers.Value) + Convert.ToInt16(mod04_output_numbers.Value);

                // These totals are the highest channel numbers shown. Channel n goes in grid row
                // n, so only rows 1 to 32 line up with the rows that CreateGridAndHeader defines.
                digital_inputs = numberCANOpenIN;
                digital_outputs = numberCANOpenOUT;

                // Row 0 is never filled by the loop, which starts at 1, so it stays an empty
                // header row above channel 1.
                if (digital_inputs > 0) // Digital Inputs group box 
                {
                    DICANopen.Content = gridInput;
                    CreateGridAndHeader(gridInput);
                    for (int i = 1; i <= digital_inputs; i++)
                    {
                        AddINIntoView(gridInput, i);
                    }
                }
                else
                {
                    // With a total of zero, the XAML element InfoNOInput replaces the grid, so the
                    // group box shows that element instead of an empty table.
                    DICANopen.Content = InfoNOInput;
                }

                if (digital_outputs > 0) // Digital Outputs group box 
                {
                    DOCANopen.Content = gridOutput;
                    CreateGridAndHeader(gridOutput);
                    for (int j = 1; j <= digital_outputs; j++)
                    {
                        AddOUTIntoView(gridOutput, j);
                    }
                }
                else
                {
                    DOCANopen.Content = InfoNOOutput;
                }
            }
            // The timer starts even when the configuration list came back empty, as long as a
            // device is present.
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        /// <summary>
        /// Adds one input channel to the grid: a templated label in column 0 and a 16x16 state
        /// image in column 1, both in row noIO. The binding paths use the channel number without
        /// padding: noIO = 3 gives "Data[D1_CANOPEN_DI3]", which matches the names in PageVars.
        /// </summary>
        public void AddINIntoView(Grid DynGrid_IN, int noIO)
        {
            // label
            Control b_lb = new Control();
            Binding bind_lb = new Binding(String.Format("Data[D1_CANOPEN_DI{0}]", Convert.ToString(noIO)));
            // The label's DataContext is bound to the whole variable object, so the
            // GensysCompactLBL template resolves its own bindings against that variable.
            b_lb.SetBinding(Control.DataContextProperty, bind_lb);
            // FindResource throws if the key cannot be found in the resource lookup chain.
            b_lb.Template = (ControlTemplate)FindResource("GensysCompactLBL");
            Grid.SetRow(b_lb, noIO);
            Grid.SetColumn(b_lb, 0);
            // image
            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
            img.Width = 16;
            img.Height = 16;
            DravoVio.Util.LStateDIOImageConverter convert_image = new Util.LStateDIOImageConverter();
            // The image binds to the variable's Value property through the converter, with "ON" as
            // the parameter. Its Source therefore follows Value through the binding, not the
            // label's DataContext.
            Binding noi_image_bind = new Binding(String.Format("Data[D1_CANOPEN_DI{0}].Value", Convert.ToString(noIO)));
            noi_image_bind.Converter = convert_image;
            noi_image_bind.ConverterParameter = "ON";
            img.SetBinding(System.Windows.Controls.Image.SourceProperty, noi_image_bind);
            Grid.SetRow(img, noIO);
            Grid.SetColumn(img, 1);
            DynGrid_IN.Children.Add(b_lb);
            DynGrid_IN.Children.Add(img);            
        }

        /// <summary>
        /// Same layout as AddINIntoView, but output variables are named with two-digit numbers.
        /// Numbers below 10 get a leading zero, so 7 becomes "D1_DO07" while 12 stays "D1_DO12",
        /// matching PageVars.
        /// </summary>
        public void AddOUTIntoView(Grid DynGrid_OUT, int noIO)
        {
            string doNumber = "";
            if (noIO < 10)
            {
                doNumber = "0" + Convert.ToString(noIO);
            }
            else
            {
                doNumber = Convert.ToString(noIO);
            }                  
            Control b_lb = new Control();
            Binding bind_lb = new Binding(String.Format("Data[D1_DO{0}]", doNumber));
            b_lb.SetBinding(Control.DataContextProperty, bind_lb);
            // Uses the same label template as the inputs, so both group boxes render rows
            // identically.
            b_lb.Template = (ControlTemplate)FindResource("GensysCompactLBL");
            Grid.SetRow(b_lb, noIO);
            Grid.SetColumn(b_lb, 0); // label 
            
            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
            img.Width = 16;
            img.Height = 16;
            DravoVio.Util.LStateDIOImageConverter convert_image = new Util.LStateDIOImageConverter();
            Binding noi_image_bind = new Binding(String.Format("Data[D1_DO{0}].Value", doNumber));
            noi_image_bind.Converter = convert_image;
            noi_image_bind.ConverterParameter = "ON";
            img.SetBinding(System.Windows.Controls.Image.SourceProperty, noi_image_bind);
            Grid.SetRow(img, noIO);
            Grid.SetColumn(img, 1);  // value

            DynGrid_OUT.Children.Add(b_lb);
            DynGrid_OUT.Children.Add(img);
           
        }

        /// <summary>
        /// Lays out a two-column, 33-row grid. Column 0 is star-sized and takes the remaining width
        /// for the label; column 1 is auto-sized to the 16-pixel image. Row 0 is left for the
        /// header and rows 1 to 32 hold channels 1 to 32. Every RowDefinition keeps its default
        /// star height, so all 33 rows share the grid's height evenly, unused ones included.
        /// </summary>
        public void CreateGridAndHeader(Grid DynGrid)
        {
            // header col 
            ColumnDefinition col_Name = new ColumnDefinition();
            col_Name.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition col_Value = new ColumnDefinition();
            col_Value.Width = new GridLength(1, GridUnitType.Auto);
            DynGrid.ColumnDefinitions.Add(col_Name);
            DynGrid.ColumnDefinitions.Add(col_Value);
            // init rows                        
            RowDefinition row_0 = new RowDefinition();
            // Rows are added in order, so the index a channel passes to Grid.SetRow is its
            // position in this collection.
            DynGrid.RowDefinitions.Add(row_0);

            RowDefinition row_1 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_1);

            RowDefinition row_2 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_2);

            RowDefinition row_3 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_3);

            RowDefinition row_4 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_4);

            RowDefinition row_5 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_5);

            RowDefinition row_6 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_6);

            RowDefinition row_7 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_7);

            RowDefinition row_8 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_8);

            RowDefinition row_9 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_9);

            RowDefinition row_10 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_10);

            RowDefinition row_11 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_11);

            RowDefinition row_12 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_12);

            RowDefinition row_13 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_13);

            RowDefinition row_14 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_14);

            RowDefinition row_15 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_15);

            RowDefinition row_16 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_16);

            RowDefinition row_17 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_17);

            RowDefinition row_18 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_18);

            RowDefinition row_19 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_19);

            RowDefinition row_20 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_20);

            RowDefinition row_21 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_21);

            RowDefinition row_22 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_22);

            RowDefinition row_23 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_23);

            RowDefinition row_24 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_24);

            RowDefinition row_25 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_25);

            RowDefinition row_26 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_26);

            RowDefinition row_27 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_27);

            RowDefinition row_28 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_28);

            RowDefinition row_29 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_29);

            RowDefinition row_30 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_30);

            RowDefinition row_31 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_31);

            RowDefinition row_32 = new RowDefinition();
            DynGrid.RowDefinitions.Add(row_32);


        }

        /// <summary>
        /// Setting Enabled to false stops further Elapsed events; the Timer instance is kept in the
        /// field.
        /// </summary>
        private void CANopenIOStateVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stop timer
            if (tmrScadaUnit != null) tmrScadaUnit.Enabled = false;
        }

        /// <summary>
        /// Builds a new timer that fires every 2000 ms. The handler is attached before Enabled is
        /// set, so the first poll happens about two seconds after load, not immediately.
        /// System.Timers.Timer raises Elapsed on a thread-pool thread unless a SynchronizingObject
        /// is set, and none is set here, so the polling runs off the UI thread.
        /// </summary>
        private void InitScadaTimer()
        {
            // Init Scada timer
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        // Update View data
        void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Passes the field read at load time, so every tick polls the device that was the
            // DataContext when the view loaded.
            UpdateScadaData(dev);
        }

        // Update view
        void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if (dev != null)
            {
                // While bloc_device is true the tick is skipped. Nothing is queued, and the next
                // tick checks the flag again.
                if (!dev.bloc_device)
                {
                    // Always requests all 32 input and 32 output names, whatever the configured
                    // counts; rows that were never created still get their variables refreshed.
                    dev.DownloadData(LCommType.SCADA_ONE, PageVars);
                }
            }
        }

        /// <summary>
        /// Returns a new list on every get: the 32 "D1_CANOPEN_DI" names without padding, followed
        /// by the 32 two-digit "D1_DO" names. Together these are the contents of _page1 and _page2.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                {
                    return new List<String>
                {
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
                    "D1_DO32",
                };
                }
            }
        }

        /// <summary>
        /// The input names used only by GetPrintView's first section; they cover the same range as
        /// the first half of PageVars.
        /// </summary>
        static List<string> _page1
        {
            get
            {
                return new List<string>()
                {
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
                };
            }
        }

        /// <summary>
        /// The output names used only by GetPrintView's second section, with the same two-digit
        /// numbering that AddOUTIntoView builds.
        /// </summary>
        static List<string> _page2
        {
            get
            {
                return new List<string>()
                {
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

        /// <summary>
        /// Builds a four-column string table: a group title row, then a heading row and one row per
        /// variable for the inputs, then the same for the outputs. A null device returns null
        /// rather than an empty table. The table lists all 32 inputs and 32 outputs, whatever the
        /// configured module counts.
        /// </summary>
        public static System.Data.DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            System.Data.DataTable tbl = new System.Data.DataTable();
            tbl.Columns.Add("Name", Type.GetType("System.String"));
            tbl.Columns.Add("Display", Type.GetType("System.String"));
            tbl.Columns.Add("Value", Type.GetType("System.String"));
            tbl.Columns.Add("Unit", Type.GetType("System.String"));
            // Group title
            tbl.Rows.Add(new object[] { d.Lang["CANopen inputs/outputs state"].Value, "h", "", "" });
            // Section 1           
            tbl.Rows.Add(new object[] { d.Lang["CANopen digital inputs"].Value, "", "", "" });
            // Each name is resolved through d.Data and cast with as; the loop then reads Num,
            // Label, ValueFormatted and Unit.Label from each result.
            foreach (LVarParameter v in _page1.Select(var => d.Data[var] as LVarParameter))
            {
                tbl.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }
            // Section 2
            tbl.Rows.Add(new object[] { d.Lang["CANopen digital outputs"].Value, "", "", "" });
            foreach (LVarParameter v in _page2.Select(var => d.Data[var] as LVarParameter))
            {
                tbl.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }
            return tbl;
        }
    }
}
