/*
 * Builds one LNumericUpDown for each Modbus redirection variable numbered 200 to 299 when the view
 * loads, and binds each to the matching D1_MODBUS_VAR entry in the device's Data. The controls are
 * spread over four grid columns of 25 rows. When a control's value changes, that value is taken as
 * a variable number and looked up with the device's GetVarByNum, and the found variable's Label is
 * written into a label named after the control. The dev field is re-read from DataContext in every
 * handler, so the view only works once its DataContext is an LDeviceLorrotec2. The static PageVars
 * and GetPrintView list the same 100 variable names and build a printable table without a view
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DravoVio.Widget;
using System.Diagnostics;
using DravoVio.Util;
using System.Data;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for ModbusVarConfig200_299VW.xaml
    /// </summary>
    public partial class ModbusVarConfig200_299VW : LViewLorrotec2
    {
        /// <summary>
        /// Device taken from DataContext. It is assigned again on load, on every value change and
        /// in CheckVarInfor, so it always reflects the DataContext at the time of the call.
        /// </summary>
        LDeviceLorrotec2 dev;
        public ModbusVarConfig200_299VW()
        {
            InitializeComponent();
            // Controls are built on Loaded rather than in the constructor, and the handler reads
            // dev from DataContext at that point.
            Loaded += ModbusVarConfig200_299VW_Loaded;

        }

        private void ModbusVarConfig200_299VW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2; //dev is d device context (lorrotec)
            // Numbers 200 to 299 inclusive give 100 controls, and AddModbusVarIntoView places each
            // one in its grid cell.
            for (int i = 200; i < 300; i++)
            {
                AddModbusVarIntoView(DynamicGrid, i); //dynGrid,noVar as parameter
            }
        }
        public void AddModbusVarIntoView(Grid DynGrid, int noVar)
        {
            // Pads the number to three digits so the name matches keys such as D1_MODBUS_VAR007 or
            // D1_MODBUS_VAR237. For 200 to 299 the last branch applies and the number is used as
            // it is.
            String numVar = "";
            if (noVar < 10)
            {
                numVar = "00" + Convert.ToString(noVar);
            }
            else if (noVar < 100)
            {
                numVar = "0" + Convert.ToString(noVar);
            }
            else
            {
                numVar = Convert.ToString(noVar);
            }
            String varFullName = "D1_MODBUS_VAR" + numVar;

            // The binding paths index the device's Data by full variable name and have no Source,
            // so they resolve against the inherited DataContext. The variable's Num becomes the
            // control's tooltip.
            Binding bindName = new Binding("Data[" + varFullName + "].Num");

            LNumericUpDown nUpDown = new LNumericUpDown();
            // TwoWay mode writes edits in the control back to the variable's Value, passing
            // through LDoubleConverter in both directions.
            Binding bindValue = new Binding("Data[" + varFullName + "].Value")
            {
                Mode = BindingMode.TwoWay,
                Converter = new LDoubleConverter()
            };

            Binding bindMinimum = new Binding("Data[" + varFullName + "].Min");
            Binding bindMaximum = new Binding("Data[" + varFullName + "].Max");

            nUpDown.SetBinding(LNumericUpDown.ValueProperty, bindValue);
            nUpDown.SetBinding(LNumericUpDown.MinimumProperty, bindMinimum);
            nUpDown.SetBinding(LNumericUpDown.MaximumProperty, bindMaximum);
            nUpDown.SetBinding(LNumericUpDown.ToolTipProperty, bindName);
            // The name carries the three-digit number. NUD_ValueChanged strips the four-character
            // "Nud_" prefix with Substring(4) to find the matching label, so the prefix length and
            // the label names must stay in step.
            nUpDown.Name = "Nud_" + numVar;
            nUpDown.ValueChanged += NUD_ValueChanged;
            // Sets a default row that the branches below overwrite for 200 to 299. Each block of
            // 25 numbers gets its own column and restarts at row 0. For example, 237 falls in 225
            // to 249, giving row 12 and column 4. Columns 1, 4, 7 and 10 are the 70 px middle
            // column of each three-column group built by CreateGridAndHeader.
            Grid.SetRow(nUpDown, noVar);
            if (noVar < 225)
            {
                Grid.SetRow(nUpDown, noVar - 200);
                Grid.SetColumn(nUpDown, 1);
            }
            else if (noVar >= 225 && noVar < 250)
            {
                Grid.SetRow(nUpDown, noVar - 225);
                Grid.SetColumn(nUpDown, 4);
            }
            else if (noVar >= 250 && noVar < 275)
            {
                Grid.SetRow(nUpDown, noVar - 250);
                Grid.SetColumn(nUpDown, 7);
            }
            else if (noVar >= 275 && noVar < 300)
            {
                Grid.SetRow(nUpDown, noVar - 275);
                Grid.SetColumn(nUpDown, 10);
            }

            DynGrid.Children.Add(nUpDown);
        }
        private void NUD_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The sender must be an LNumericUpDown built by AddModbusVarIntoView, because its Name
            // supplies the label key.
            dev = DataContext as LDeviceLorrotec2;
            LNumericUpDown thisNud = sender as LNumericUpDown;
            if (thisNud == null)
                return;

            int test = 0;
            Label l;
            try
            {
                // The control's value is converted to an int and checked against the device's
                // variables. Inside the try, a failed conversion, or a null label returned by
                // FindName, throws and is caught, and the label is left unchanged.
                test = Convert.ToInt32(thisNud.Value);
                test = CheckVarInfor(test);
                if (test == -1)
                {
                    // For control Nud_237 this looks up Lbl_Modbus_237 and shows "237: (?)".
                    l = this.FindName("Lbl_Modbus_" + thisNud.Name.Substring(4)) as Label;
                    l.Content = thisNud.Name.Substring(4) + ": (?)";
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }

            // Looks up the same number a second time, now to read the variable's Label. A null
            // result leaves the label untouched.
            LVariableIF varIF = dev.GetVarByNum(Convert.ToString(test));
            if (varIF == null)
                return;

            Label ModbusLabel2 = new Label();
            // Labels are found by name in the view's name scope and are not created here. A
            // missing label is only traced.
            ModbusLabel2 = this.FindName("Lbl_Modbus_" + thisNud.Name.Substring(4)) as Label;
            if (ModbusLabel2 == null)
            {
                Trace.WriteLine("ModbusLabel2 == null");
                return;
            }
            // For example, value 15 on Nud_237 shows "237:" followed by the Label of variable 15.
            ModbusLabel2.Content = thisNud.Name.Substring(4) + ":" + varIF.Label;
        }

        /// <summary>
        /// Returns var unchanged if the device knows a variable with that number, otherwise -1. It
        /// needs a DataContext that is an LDeviceLorrotec2.
        /// </summary>
        private int CheckVarInfor(int var)
        {
            dev = DataContext as LDeviceLorrotec2;
            LVariableIF varIF = dev.GetVarByNum(Convert.ToString(var));
            if (varIF == null)
                return -1;
            // Traced only when the number is known.
            Trace.WriteLine("CheckVarInfor=" + var);
            return var;
        }

        public void CreateGridAndHeader(Grid DynGrid)
        {
            // Each block has three columns: 130 px, then 70 px, then star-sized. Four blocks give
            // 12 columns with indices 0 to 11, and the numeric controls go into indices 1, 4, 7
            // and 10.
            ColumnDefinition column11 = new ColumnDefinition();
            column11.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition column12 = new ColumnDefinition();
            column12.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition column13 = new ColumnDefinition();
            column13.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition column21 = new ColumnDefinition();
            column21.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition column22 = new ColumnDefinition();
            column22.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition column23 = new ColumnDefinition();
            column23.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition column31 = new ColumnDefinition();
            column31.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition column32 = new ColumnDefinition();
            column32.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition column33 = new ColumnDefinition();
            column33.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition column41 = new ColumnDefinition();
            column41.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition column42 = new ColumnDefinition();
            column42.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition column43 = new ColumnDefinition();
            column43.Width = new GridLength(1, GridUnitType.Star);

            DynGrid.ColumnDefinitions.Add(column11);
            DynGrid.ColumnDefinitions.Add(column12);
            DynGrid.ColumnDefinitions.Add(column13);
            DynGrid.ColumnDefinitions.Add(column21);
            DynGrid.ColumnDefinitions.Add(column22);
            DynGrid.ColumnDefinitions.Add(column23);
            DynGrid.ColumnDefinitions.Add(column31);
            DynGrid.ColumnDefinitions.Add(column32);
            DynGrid.ColumnDefinitions.Add(column33);
            DynGrid.ColumnDefinitions.Add(column41);
            DynGrid.ColumnDefinitions.Add(column42);
            DynGrid.ColumnDefinitions.Add(column43);

            // Adds 24 rows of default height, one after another.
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

        }
        /// <summary>
        /// Hides the base class's static PageVars with new. It returns the 100 names
        /// D1_MODBUS_VAR200 to D1_MODBUS_VAR299 in ascending order, padded the same way as in
        /// AddModbusVarIntoView.
        /// </summary>
        new public static List<String> PageVars(LDeviceLorrotec2 dev)
        {
            List<String> pageVars = new List<String>();
            for (int j = 200; j < 300; j++)
            {
                if (j < 10)
                {
                    pageVars.Add("D1_MODBUS_VAR00" + Convert.ToString(j));
                }
                else if (j < 100)
                {
                    pageVars.Add("D1_MODBUS_VAR0" + Convert.ToString(j));
                }
                else
                {
                    pageVars.Add("D1_MODBUS_VAR" + Convert.ToString(j));
                }
            }
            return pageVars;
        }
        new public static DataTable GetPrintView(LDeviceLorrotec2 dev)
        {
            // A null device yields null instead of an empty table.
            if (dev == null)
                return null;
            DataTable tb = new DataTable();
            // Type.GetType("System.String") resolves to the string type, so all four columns hold
            // text.
            tb.Columns.Add("Name", Type.GetType("System.String"));
            tb.Columns.Add("Display", Type.GetType("System.String"));
            tb.Columns.Add("Value", Type.GetType("System.String"));
            tb.Columns.Add("Unit", Type.GetType("System.String"));

            // The first row holds the translated page title in Name and "h" in Display, with Value
            // and Unit left empty.
            tb.Rows.Add(dev.Lang["Modbus redirection variables 200->299"].Value, "h", "", "");
            for (int i = 200; i < 300; i++)
            {
                String varFullName;
                if (i < 10)
                {
                    varFullName = "D1_MODBUS_VAR00" + Convert.ToString(i);
                }
                else if (i < 100)
                {
                    varFullName = "D1_MODBUS_VAR0" + Convert.ToString(i);
                }
                else
                {
                    varFullName = "D1_MODBUS_VAR" + Convert.ToString(i);
                }
                // Entries that are not an LVarParameter make the as-cast yield null and are
                // skipped, so the table can hold fewer than 100 variable rows. Each row added
                // takes the variable's number, label, formatted value and unit label.
                LVarParameter var = dev.Data[varFullName] as LVarParameter;
                if (var != null)
                    tb.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }
            return tb;
        }
    }
}
