/*
 * Code-behind for the CANopen settings page, which reads and writes parameters through the
 * device's Data dictionary taken from DataContext. On load it locks the CAN2 speed at 250 when a
 * J1939 engine model is set, and on unload it calls the data object's MAJComFaultOutputList. The
 * ValueChanged handlers form a chain over four modules. Each handler reloads its control from the
 * stored parameter, then enables or clears the controls that follow it, so a module can be filled
 * in only after the one before it has an ID and at least one input or output. A static variable
 * list and GetPrintView export the same parameters as a printable table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;

using DravoVio.Widget;


namespace DravoVio.Device.GensysCompactV2.View
{
	/// <summary>
	/// Interaction logic for CANOpenVW.xaml
	/// </summary>
	public partial class CANOpenVW : LViewGensysCompact
	{
        /// <summary>
        /// Device bound to the page. It is set on Loaded and set again from DataContext at the
        /// start of every ValueChanged handler, so it stays null until one of those has run, and
        /// Unloaded relies on that.
        /// </summary>
        private LDeviceGensysCompact dev;

		public CANOpenVW()
		{ 
			this.InitializeComponent();
            
            // Subscribing here runs the J1939 check each time the page enters the visual tree and
            // the fault-output update each time it leaves it; in WPF, Loaded can fire more than
            // once for the same instance.
            this.Loaded += new RoutedEventHandler(CANOpenVW_Loaded);
            this.Unloaded += new RoutedEventHandler(CANOpenVW_Unloaded);
		}

        private void CANOpenVW_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must already be an LDeviceGensysCompact here; otherwise the as-cast
            // gives null and the lookups below throw.
            dev = DataContext as LDeviceGensysCompact;

            //J1939特殊处理，起始要改CAN2的波特率
            if (Convert.ToUInt16(dev.Data["D1_J1939_ENGINE_MODEL"].Value) != 0)
            {
                // Any non-zero engine model forces the stored CAN2 speed to 250 and disables the
                // selector, so the user cannot change it on this page.
                dev.Data["D1_CAN2_SPEED"].Value = 250;
                CAN2_SPEED_CB.IsEnabled = false;
            }
            else
            {
                // With engine model 0 the selector is enabled again, but the speed keeps whatever
                // value it had, including a 250 written by an earlier load.
                CAN2_SPEED_CB.IsEnabled = true;
            }

        }

        private void CANOpenVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDataGensysCompact data = dev.Data as LDataGensysCompact;
            // Uses the dev captured earlier, so it must run after Loaded or a ValueChanged handler
            // has set it.
            data.MAJComFaultOutputList();
        }

        /// <summary>
        /// Head of the module chain, where module 1's ID decides everything after it. ID 0 disables
        /// and zeroes module 1's counts and every field of modules 2 to 4. A positive ID enables
        /// only module 1's counts; module 2's ID is enabled later by the count handlers, not here.
        /// Negative values match neither branch and change nothing.
        /// </summary>
        private void ID1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceGensysCompact;

            // The control's value is overwritten with the stored parameter rather than taken from
            // e.NewValue, so the tests below work on the stored value.
            ID1.Value = Convert.ToDouble(dev.Data["D1_MOD_ID_01"].Value);

            if (ID1.Value == 0)
            {
                ID1_NB_IN.IsEnabled = false;
                ID1_NB_IN.Value = 0;
                ID1_NB_OUT.IsEnabled = false;
                ID1_NB_OUT.Value = 0;

                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID1.Value > 0)
            {
                ID1_NB_IN.IsEnabled = true;
                ID1_NB_OUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// Module 2's ID is enabled when module 1 has any input or output. The else-if tests only
        /// the input count. With inputs 0 and outputs 3, neither branch runs here and ID2 stays as
        /// the outputs handler left it. With inputs 0 and outputs 0, modules 2 to 4 are cleared
        /// whichever count changed last.
        /// </summary>
        private void ID1_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceGensysCompact;

            ID1_NB_IN.Value = Convert.ToDouble(dev.Data["D1_MOD01_NB_DIGITAL_INPUT"].Value);


            if (ID1_NB_IN.Value == 0 && ID1_NB_OUT.Value == 0)
            {
                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID1_NB_IN.Value > 0)
            {
                ID2.IsEnabled = true;
            }
        }
        /// <summary>
        /// Mirror of the input handler for outputs. Both handlers check the pair together, so
        /// clearing one count does not disable module 2 while the other is still non-zero.
        /// </summary>
        private void ID1_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceGensysCompact;

            ID1_NB_OUT.Value = Convert.ToDouble(dev.Data["D1_MOD01_NB_DIGITAL_OUTPUT"].Value);

            if (ID1_NB_IN.Value == 0 && ID1_NB_OUT.Value == 0)
            {
                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID1_NB_OUT.Value > 0)
            {
                ID2.IsEnabled = true;
            }
        }
        /// <summary>
        /// Same pattern as module 1, one step down. ID 0 clears module 2's counts and all of
        /// modules 3 and 4; a positive ID enables module 2's counts.
        /// </summary>
        private void ID2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceGensysCompact;

            ID2.Value = Convert.ToDouble(dev.Data["D1_MOD_ID_02"].Value);

            if (ID2.Value == 0)
            {
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID2.Value > 0)
            {
                ID2_NB_IN.IsEnabled = true;
                ID2_NB_OUT.IsEnabled = true;
            }
        }
        /// <summary>
        /// Enables module 3's ID when module 2 has inputs or outputs, tested exactly as for module
        /// 1. For example, inputs 4 and outputs 0 enable ID3, while inputs 0 and outputs 0 clear
        /// modules 3 and 4.
        /// </summary>
        private void ID2_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceGensysCompact;

            ID2_NB_IN.Value = Convert.ToDouble(dev.Data["D1_MOD02_NB_DIGITAL_INPUT"].Value);


            if (ID2_NB_IN.Value == 0 && ID2_NB_OUT.Value == 0)
            {

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID2_NB_IN.Value > 0)
            {
                ID3.IsEnabled = true;
            }
        }

        /// <summary>
        /// Output-side twin of the handler above, reading the module 2 output parameter.
        /// </summary>
        private void ID2_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceGensysCompact;

            ID2_NB_OUT.Value = Convert.ToDouble(dev.Data["D1_MOD02_NB_DIGITAL_OUTPUT"].Value);


            if (ID2_NB_IN.Value == 0 && ID2_NB_OUT.Value == 0)
            {

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID2_NB_OUT.Value > 0)
            {
                ID3.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID 0 clears module 3's counts and the whole of module 4; a positive ID enables module
        /// 3's counts.
        /// </summary>
        private void ID3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceGensysCompact;

            ID3.Value = Convert.ToDouble(dev.Data["D1_MOD_ID_03"].Value);

            if (ID3.Value == 0)
            {
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID3.Value > 0)
            {
                ID3_NB_IN.IsEnabled = true;
                ID3_NB_OUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// Enables module 4's ID only when module 3 has at least one input or output.
        /// </summary>
        private void ID3_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceGensysCompact;

            ID3_NB_IN.Value = Convert.ToDouble(dev.Data["D1_MOD03_NB_DIGITAL_INPUT"].Value);


            if (ID3_NB_IN.Value == 0 && ID3_NB_OUT.Value == 0)
            {
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID3_NB_IN.Value > 0)
            {
                ID4.IsEnabled = true;
            }
        }

        /// <summary>
        /// Output-side twin of the module 3 input handler.
        /// </summary>
        private void ID3_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceGensysCompact;

            ID3_NB_OUT.Value = Convert.ToDouble(dev.Data["D1_MOD03_NB_DIGITAL_OUTPUT"].Value);


            if (ID3_NB_IN.Value == 0 && ID3_NB_OUT.Value == 0)
            {
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID3_NB_OUT.Value > 0)
            {
                ID4.IsEnabled = true;
            }
        }

        /// <summary>
        /// Last link in the chain. Module 4 has nothing after it, so its ID only enables or clears
        /// its own two counts.
        /// </summary>
        private void ID4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = DataContext as LDeviceGensysCompact;

            ID4.Value = Convert.ToDouble(dev.Data["D1_MOD_ID_04"].Value);

            if (ID4.Value == 0)
            {
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
            }
            else if (ID4.Value > 0)
            {
                ID4_NB_IN.IsEnabled = true;
                ID4_NB_OUT.IsEnabled = true;
            }
        }

        
        /// <summary>
        /// Fixed order of the 14 parameters on this page: the CANopen error delay, the CAN2 speed,
        /// then ID, input count and output count for modules 1 to 4. GetPrintView emits rows in
        /// exactly this order.
        /// </summary>
        private static List<string> _pageVars = new List<string>{"D1_CANOPEN_ERROR_DELAY", "D1_CAN2_SPEED", "D1_MOD_ID_01", "D1_MOD01_NB_DIGITAL_INPUT",
                "D1_MOD01_NB_DIGITAL_OUTPUT", "D1_MOD_ID_02", "D1_MOD02_NB_DIGITAL_INPUT", "D1_MOD02_NB_DIGITAL_OUTPUT", "D1_MOD_ID_03",
                "D1_MOD03_NB_DIGITAL_INPUT", "D1_MOD03_NB_DIGITAL_OUTPUT", "D1_MOD_ID_04", "D1_MOD04_NB_DIGITAL_INPUT", "D1_MOD04_NB_DIGITAL_OUTPUT"};

		/// <summary>
		/// Returns the same list object, not a copy, so a caller that modifies it changes what
		/// GetPrintView prints.
		/// </summary>
		public static List<string> PageVars
		{
			get { return _pageVars; }
		}


		/// <summary>
		/// Builds a four-column string table for printing. It starts with a title row marked with
		/// "h" in the Display column, then adds one row per entry of _pageVars with number, label,
		/// formatted value and unit label. A null device yields null instead of a table.
		/// </summary>
		public static DataTable GetPrintView(LDeviceGensysCompact d)
		{
			if (d == null)
			{
				return null;
			}

			DataTable table = new DataTable();
			table.Columns.Add("Name", Type.GetType("System.String"));
			table.Columns.Add("Display", Type.GetType("System.String"));
			table.Columns.Add("Value", Type.GetType("System.String"));
			table.Columns.Add("Unit", Type.GetType("System.String"));

			// 表头信息
			table.Rows.Add(new object[] { d.Lang["CANopen"].Value, "h", "", "" });  // CAN2 Open模块
			LVarParameter var;
			foreach (string varName in _pageVars)
			{
				// Each name must resolve to an LVarParameter with a unit; for anything else the
				// as-cast yields null and the next line throws.
				var = d.Data[varName] as LVarParameter;
				table.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
			}

			return table;
		}

    }
}
