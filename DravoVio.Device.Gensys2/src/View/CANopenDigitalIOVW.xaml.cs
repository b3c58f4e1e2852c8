/*
 * Builds two grids on load, one for CANopen digital inputs and one for outputs, each with as many
 * rows as the sum of five device parameters. Each row pairs a control templated by the Gensys2LBL
 * resource and bound to a device variable with a 16-pixel image bound through
 * LStateDIOImageConverter to a variable's Value. When a count is zero or no LDeviceGensys2 is in
 * DataContext, the panel shows InfoNOInput or InfoNOOutput instead. After the grids are built, a
 * System.Timers.Timer repeatedly asks the device to download the variables listed by PageVars, and
 * Unloaded disables it. PageVars and GetPrintView recompute the counts themselves and use the same
 * variable names as the image bindings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.Gensys2;
using System.Windows.Data;
using DravoVio.Util;
using System.Timers;
using System.Diagnostics;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for CANopenDigitalIOVW.xaml
    /// </summary>
    public partial class CANopenDigitalIOVW : LViewGensys2
    {
        public CANopenDigitalIOVW()
        {
            InitializeComponent();
            // The grids are built in the Loaded handler, where DataContext supplies the device;
            // Unloaded only stops polling.
            this.Loaded += CANopenDigitalIOVW_Loaded;
            this.Unloaded += new RoutedEventHandler(CANopenDigitalIOVW_Unloaded);
        }

        private void CANopenDigitalIOVW_Loaded(object sender, RoutedEventArgs e)
        {
            int NoIN = 0;
            int NoOUT = 0;
            Grid DynGrid_IN = new Grid();
            Grid DynGrid_OUT = new Grid();
            // Stored in the field so the timer callback polls the same device this view was built
            // for.
            dev = this.DataContext as LDeviceGensys2;
            // Without a device both panels get placeholders and the early return means no timer is
            // ever started.
            if (dev == null)
            {
                this.DICANopen.Content = InfoNOInput;
                this.DOCANopen.Content = InfoNOOutput;
                return;
            }

            LVarParameter CANopenxInEnable1 = dev.Data["V4141"] as LVarParameter;
            LVarParameter CANopenxInEnable2 = dev.Data["V4146"] as LVarParameter;
            LVarParameter CANopenxInEnable3 = dev.Data["V4151"] as LVarParameter;
            LVarParameter CANopenxInEnable4 = dev.Data["V4156"] as LVarParameter;
            LVarParameter CANopenxInEnable5 = dev.Data["V4161"] as LVarParameter;

            // The input row count is the plain sum of the five converted values, e.g. 1, 1, 0, 0,
            // 0 gives 2 input rows.
            NoIN = Convert.ToInt32(CANopenxInEnable1.Value) + Convert.ToInt32(CANopenxInEnable2.Value) + Convert.ToInt32(CANopenxInEnable3.Value) + Convert.ToInt32(CANopenxInEnable4.Value) + Convert.ToInt32(CANopenxInEnable5.Value);

            LVarParameter CANopenxOutEnable1 = dev.Data["V4142"] as LVarParameter;
            LVarParameter CANopenxOutEnable2 = dev.Data["V4147"] as LVarParameter;
            LVarParameter CANopenxOutEnable3 = dev.Data["V4152"] as LVarParameter;
            LVarParameter CANopenxOutEnable4 = dev.Data["V4157"] as LVarParameter;
            LVarParameter CANopenxOutEnable5 = dev.Data["V4162"] as LVarParameter;

            NoOUT = Convert.ToInt32(CANopenxOutEnable1.Value) + Convert.ToInt32(CANopenxOutEnable2.Value) + Convert.ToInt32(CANopenxOutEnable3.Value) + Convert.ToInt32(CANopenxOutEnable4.Value) + Convert.ToInt32(CANopenxOutEnable5.Value);

            

            if (NoIN > 0)
            {
                // The grid becomes the panel content first, then gets its columns and rows, then
                // one row per input.
                this.DICANopen.Content = DynGrid_IN;
                CreateGridAndHeader(DynGrid_IN);
                // Counting starts at 1 because noIO is also the grid row index, and row 0 is the
                // header row from CreateGridAndHeader.
                for (int i = 1; i <= NoIN; i++)
                {
                        AddINIntoView(DynGrid_IN, i);
                    
                }
                
            }
            else
            {
                this.DICANopen.Content = InfoNOInput;
                
            }
            if (NoOUT > 0)
            {
                this.DOCANopen.Content = DynGrid_OUT;
                CreateGridAndHeader(DynGrid_OUT);
                for (int i = 1; i <= NoOUT; i++)
                {
                        AddOUTIntoView(DynGrid_OUT, i);
                    
                }
            }
            else
            {
                this.DOCANopen.Content = InfoNOOutput;
            }
            
            if (dev != null)
            {
                // Reached only with a non-null device, so the timer starts only after both panels
                // were filled from real data.
                InitScadaTimer();
            }
        }

        /// <summary>
        /// Adds one input row at row noIO; the label's binding path depends on which range noIO
        /// falls in, while the image always follows one formula.
        /// </summary>
        public void AddINIntoView(Grid DynGrid_IN, int noIO)
        {
            string Var;
            if (noIO <= 20)
            {
                // For noIO 1 to 20 the offset is 2282, e.g. noIO 5 binds Data[V2287].
                Var = "Data[V" + Convert.ToString(2282 + noIO) + "]";
            }
            else if (noIO > 20 && noIO <= 40)
            {
                // For noIO 21 to 40 the numbering restarts from 2564, e.g. noIO 25 gives 2564 + 5,
                // so Data[V2569].
                Var = "Data[V" + Convert.ToString(2564 + (noIO -20)) + "]";
            }
            else
            {
                // Above 40 the label uses the same "V0" name as the image, e.g. noIO 45 gives
                // Data[V0201].
                Var = "Data[V0" + Convert.ToString(156+noIO) + "]";

            }

            // Writes the chosen binding path to the trace output so the label path for each row
            // can be checked.
            Trace.WriteLine("LBLModBinding=" + Var);
            // A bare Control whose DataContext is the bound variable; the Gensys2LBL template
            // renders it, and FindResource throws if that key cannot be found.
            Control LBLModBinding = new Control();
            Binding DataLBLModBinding = new Binding(Var);
            LBLModBinding.SetBinding(Control.DataContextProperty, DataLBLModBinding);
            LBLModBinding.Template = (ControlTemplate)this.FindResource("Gensys2LBL");
            Grid.SetRow(LBLModBinding, noIO);
            Grid.SetColumn(LBLModBinding, 0);

            Image ModIOImage = new Image();
            ModIOImage.Width = 16;
            ModIOImage.Height = 16;
            LStateDIOImageConverter imgConv = new LStateDIOImageConverter();
            // The image binding ignores the ranges above, e.g. noIO 5 binds Data[V0161].Value, and
            // the converter receives "ON" as its parameter.
            Binding imgBind = new Binding("Data[V0" + Convert.ToString(156 + noIO) + "].Value");
            imgBind.Converter = imgConv;
            imgBind.ConverterParameter = "ON";
            ModIOImage.SetBinding(Image.SourceProperty, imgBind);
            Grid.SetRow(ModIOImage, noIO);
            Grid.SetColumn(ModIOImage, 1);

            DynGrid_IN.Children.Add(LBLModBinding);
            DynGrid_IN.Children.Add(ModIOImage);

        }

        /// <summary>
        /// Adds one output row; label and image share a single offset, e.g. noIO 3 binds
        /// Data[V2370] and Data[V2370].Value.
        /// </summary>
        public void AddOUTIntoView(Grid DynGrid_OUT, int noIO)
        {
            Control LBLModBinding = new Control();
            Binding DataLBLModBinding = new Binding("Data[V" + Convert.ToString(2367 + noIO) + "]");
            LBLModBinding.SetBinding(Control.DataContextProperty, DataLBLModBinding);
            LBLModBinding.Template = (ControlTemplate)this.FindResource("Gensys2LBL");
            Grid.SetRow(LBLModBinding, noIO);
            Grid.SetColumn(LBLModBinding, 0);

            Image ModIOImage = new Image();
            ModIOImage.Width = 16;
            ModIOImage.Height = 16;
            LStateDIOImageConverter imgConv = new LStateDIOImageConverter();
            Binding imgBind = new Binding("Data[V" + Convert.ToString(2367 + noIO) + "].Value");
            imgBind.Converter = imgConv;
            imgBind.ConverterParameter = "ON";
            ModIOImage.SetBinding(Image.SourceProperty, imgBind);
            Grid.SetRow(ModIOImage, noIO);
            Grid.SetColumn(ModIOImage, 1);

            DynGrid_OUT.Children.Add(LBLModBinding);
            DynGrid_OUT.Children.Add(ModIOImage);
        }

        /// <summary>
        /// Sets up a star-width label column and an auto-width image column, then a header row and
        /// 128 more rows.
        /// </summary>
        public void CreateGridAndHeader(Grid DynGrid)
        {

            ColumnDefinition ColumnDefDIf = new ColumnDefinition();
            ColumnDefDIf.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition ColumnDefDIa = new ColumnDefinition();
            ColumnDefDIa.Width = new GridLength(1, GridUnitType.Auto);
            DynGrid.ColumnDefinitions.Add(ColumnDefDIf);
            DynGrid.ColumnDefinitions.Add(ColumnDefDIa);

            RowDefinition HeaderRowDef = new RowDefinition();
            DynGrid.RowDefinitions.Add(HeaderRowDef);


            // The row count is fixed at 128 regardless of how many inputs or outputs are actually
            // added.
            for (int i = 0; i < 128; i++)
            {
                RowDefinition RowDev = new RowDefinition();
                DynGrid.RowDefinitions.Add(RowDev);
        }
    }

        /// <summary>
        /// The timer is only disabled, not replaced; a later Loaded event runs InitScadaTimer again
        /// and overwrites the field with a new timer.
        /// </summary>
        void CANopenDigitalIOVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

        /// <summary>
        /// Creates the polling timer at the interval given by LConstantGensys2.SCADA_INTERVAL and
        /// starts it immediately.
        /// </summary>
        void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// With no SynchronizingObject set, Elapsed runs on a thread-pool thread rather than the UI
        /// thread.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        void UpdateScadaData(LDeviceGensys2 dev)
        {
            // The download is skipped while bloc_device is set; PageVars runs again on each tick,
            // so the polled list follows the current enable values even though the grid rows stay
            // as built on load.
            if (dev != null && (!dev.bloc_device))
            {
                dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars(dev));
            }
        }
        

        /// <summary>
        /// Created in InitScadaTimer and disabled on Unloaded.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;

        /// <summary>
        /// Set once in the Loaded handler and read by the timer callback.
        /// </summary>
        LDeviceGensys2 dev;

        /// <summary>
        /// Returns null for a null device, otherwise inputs first and then outputs, e.g. 2 inputs
        /// and 1 output give V0157, V0158, V2368; with both counts zero the list is empty.
        /// </summary>
        public static List<string> PageVars(LDeviceGensys2 d)
        {

            List<string> ret = new List<string>();

            if (d == null)
                return null;

            int NoIN;
            int NoOUT;


            // These are the same five input and five output parameters the Loaded handler sums, so
            // this list matches the image bindings row for row.
            LVarParameter CANopenxInEnable1 = (LVarParameter)d.Data["V4141"] as LVarParameter;
            LVarParameter CANopenxInEnable2 = d.Data["V4146"] as LVarParameter;
            LVarParameter CANopenxInEnable3 = d.Data["V4151"] as LVarParameter;
            LVarParameter CANopenxInEnable4 = d.Data["V4156"] as LVarParameter;
            LVarParameter CANopenxInEnable5 = d.Data["V4161"] as LVarParameter;

            NoIN = Convert.ToInt32(CANopenxInEnable1.Value) + Convert.ToInt32(CANopenxInEnable2.Value) + Convert.ToInt32(CANopenxInEnable3.Value) + Convert.ToInt32(CANopenxInEnable4.Value) + Convert.ToInt32(CANopenxInEnable5.Value);

            LVarParameter CANopenxOutEnable1 = (LVarParameter)d.Data["V4142"] as LVarParameter;
            LVarParameter CANopenxOutEnable2 = d.Data["V4147"] as LVarParameter;
            LVarParameter CANopenxOutEnable3 = d.Data["V4152"] as LVarParameter;
            LVarParameter CANopenxOutEnable4 = d.Data["V4157"] as LVarParameter;
            LVarParameter CANopenxOutEnable5 = d.Data["V4162"] as LVarParameter;

            NoOUT = Convert.ToInt32(CANopenxOutEnable1.Value) + Convert.ToInt32(CANopenxOutEnable2.Value) + Convert.ToInt32(CANopenxOutEnable3.Value) + Convert.ToInt32(CANopenxOutEnable4.Value) + Convert.ToInt32(CANopenxOutEnable5.Value);



            if (NoIN != 0)
            {
                for (int i = 1; i <= NoIN; i++)
                {
                    // Input names use the "V0" prefix and the 156 offset, the same as the input
                    // image bindings.
                    ret.Add("V0" + Convert.ToString(156 + i));
                }
            }
            if (NoOUT != 0)
            {
                for (int i = 1; i <= NoOUT; i++)
                {
                    // Output names use the 2367 offset, the same as the output bindings.
                    ret.Add("V" + Convert.ToString(2367 + i));
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds a four-column string table; each section opens with a localized title row
        /// carrying "h" in the Display column, followed by one row per variable or a fixed
        /// placeholder row when the count is zero.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
                return null;

            int NoIN;
            int NoOUT;


            LVarParameter CANopenxInEnable1 = d.Data["V4141"] as LVarParameter;
            LVarParameter CANopenxInEnable2 = d.Data["V4146"] as LVarParameter;
            LVarParameter CANopenxInEnable3 = d.Data["V4151"] as LVarParameter;
            LVarParameter CANopenxInEnable4 = d.Data["V4156"] as LVarParameter;
            LVarParameter CANopenxInEnable5 = d.Data["V4161"] as LVarParameter;

            NoIN = Convert.ToInt32(CANopenxInEnable1.Value) + Convert.ToInt32(CANopenxInEnable2.Value) + Convert.ToInt32(CANopenxInEnable3.Value) + Convert.ToInt32(CANopenxInEnable4.Value) + Convert.ToInt32(CANopenxInEnable5.Value);

            LVarParameter CANopenxOutEnable1 = d.Data["V4142"] as LVarParameter;
            LVarParameter CANopenxOutEnable2 = d.Data["V4147"] as LVarParameter;
            LVarParameter CANopenxOutEnable3 = d.Data["V4152"] as LVarParameter;
            LVarParameter CANopenxOutEnable4 = d.Data["V4157"] as LVarParameter;
            LVarParameter CANopenxOutEnable5 = d.Data["V4162"] as LVarParameter;

            NoOUT = Convert.ToInt32(CANopenxOutEnable1.Value) + Convert.ToInt32(CANopenxOutEnable2.Value) + Convert.ToInt32(CANopenxOutEnable3.Value) + Convert.ToInt32(CANopenxOutEnable4.Value) + Convert.ToInt32(CANopenxOutEnable5.Value);

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // The section title comes from d.Lang, while the placeholder text further down is a
            // fixed literal.
            dt.Rows.Add(new object[] { d.Lang["CANopen digital inputs"].Value, "h", "", "" });
            if (NoIN != 0)
            {
                for (int i = 1; i <= NoIN; i++)
                {
                    // Variables are looked up by the same names as PageVars, so the printed rows
                    // match the polled variables.
                    LVarParameter PRTVar = (LVarParameter)d.Data["V0" + Convert.ToString(156 + i)] as LVarParameter;
                    // Each variable contributes its name, label, formatted value and unit label as
                    // one row.
                    dt.Rows.Add(new object[] { PRTVar.Name, PRTVar.Label, PRTVar.ValueFormatted, PRTVar.Unit.Label });
                }
            }
            else
            {
                dt.Rows.Add(new object[] { "No CANopen configuration", "", "", "" });
            }



            // The output section follows the input section in the same table, with the same title,
            // row and placeholder layout.
            dt.Rows.Add(new object[] { d.Lang["CANopen digital outputs"].Value, "h", "", "" });
            if (NoOUT != 0)
            {
                for (int i = 1; i <= NoOUT; i++)
                {
                    LVarParameter PRTVar = (LVarParameter)d.Data["V" + Convert.ToString(2367 + i)] as LVarParameter;
                    dt.Rows.Add(new object[] { PRTVar.Name, PRTVar.Label, PRTVar.ValueFormatted, PRTVar.Unit.Label });
                }
            }
            else
            {
                dt.Rows.Add(new object[] { "No CANopen configuration", "", "", "" });
            }

            return dt;

        }
    }
}
