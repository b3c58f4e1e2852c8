/*
 * Builds an editing page for the device's hundred Modbus redirection variables numbered 100 to
 * 199, and supplies the matching variable list and a printable table. When the view loads, it
 * reads the device from DataContext and adds one numeric up/down per variable into DynamicGrid.
 * The controls are laid out as four blocks of 25 rows, and each is bound two-way to its variable's
 * value and limits. A change in any up/down treats the new value as a variable number, looks it up
 * on the device, and writes that variable's label into a label element found by name. PageVars and
 * GetPrintView walk the same 100 names with the same three-digit padding, so the bindings, list
 * and printout stay keyed alike.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using DravoVio.Util;
using DravoVio.Widget;
using DravoVio.Device;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Logique d'interaction pour ModbusVarConfig100_199VW.xaml
    /// </summary>
    public partial class ModbusVarConfig100_199VW : LViewLorrotec2
    {
        /// <summary>
        /// Device shown by this view, taken from DataContext on load and again on each value change
        /// and check, so it follows the current DataContext rather than one captured at
        /// construction.
        /// </summary>
        LDeviceLorrotec2 dev;
        public ModbusVarConfig100_199VW()
        {
            InitializeComponent();
            // Controls are built on Loaded rather than here because the device arrives through
            // DataContext, which is read only once the view has loaded.
            Loaded += ModbusVarConfig100_199VW_Loaded;
        }

        private void ModbusVarConfig100_199VW_Loaded(object sender, RoutedEventArgs e)
        {

            dev = this.DataContext as LDeviceLorrotec2;
           
            // One control per variable, 100 to 199 inclusive; the number is passed as is and also
            // decides the grid cell.
            for (int firstVar = 100; firstVar < 200; firstVar++)
            {
                AddModbusVarIntoView(DynamicGrid, firstVar);

            }
        }
        /// <summary>
        /// Creates the up/down for variable noVar, binds it and places it in DynGrid. The padding
        /// below gives three-digit names, so 7 becomes "007", 42 becomes "042" and 150 stays "150",
        /// and these must match the keys used in Data.
        /// </summary>
        public void AddModbusVarIntoView(Grid DynGrid, int noVar)
        {
            string varname = "";
            if (noVar < 10)
            {
                varname = "00" + Convert.ToString(noVar);
            }
            else
            {
                if (noVar < 100)
                {
                    varname = "0" + Convert.ToString(noVar);
                }
                else
                {
                    varname = Convert.ToString(noVar);
                }
            }

            // Names
            Binding LabelBinding = new Binding("Data[D1_MODBUS_VAR" + varname + "].Num");

            // Number Up/Down (NUD)
            LNumericUpDown ModbusVarNud = new LNumericUpDown();
            // Two-way so an edit writes back into the variable's Value; LDoubleConverter sits
            // between the variable's value and the control's double.
            Binding Valuebinder = new Binding("Data[D1_MODBUS_VAR" + varname + "].Value") { Mode = BindingMode.TwoWay, Converter = new LDoubleConverter() };
            Binding MinimumBinding = new Binding("Data[D1_MODBUS_VAR" + varname + "].Min");
            Binding MaximumBinding = new Binding("Data[D1_MODBUS_VAR" + varname + "].Max");
            ModbusVarNud.SetBinding(LNumericUpDown.ValueProperty, Valuebinder);
            ModbusVarNud.SetBinding(LNumericUpDown.MinimumProperty, MinimumBinding);
            ModbusVarNud.SetBinding(LNumericUpDown.MaximumProperty, MaximumBinding);
            // The tooltip shows the variable's Num, bound from the same Data entry.
            ModbusVarNud.SetBinding(ToolTipProperty, LabelBinding);
           
            // The name is Nud_ plus the three digits; NUD_ValueChanged strips this four-character
            // prefix to find the matching Lbl_Modbus_ label, so prefix and length must stay in
            // step.
            ModbusVarNud.Name = "Nud_" + varname;
            ModbusVarNud.ValueChanged += new RoutedPropertyChangedEventHandler<double> (NUD_ValueChanged);

            #region Defining modbus mapping rows

            // Default row, overwritten by each of the branches below for numbers 100 to 199.
            Grid.SetRow(ModbusVarNud, noVar);

            // Four blocks of 25: 100–124 go to column 1, 125–149 to column 4, 150–174 to column 7
            // and 175–199 to column 10, each block starting at row 0. For example, 163 lands at
            // row 13, column 7. These are the 70-pixel columns of each group made in
            // CreateGridAndHeader.
            if (noVar < 125)
            {
                Grid.SetRow(ModbusVarNud, noVar - 100);
                Grid.SetColumn(ModbusVarNud, 1);
               
            }
            else
            {
                if (noVar >= 125 && noVar < 150)
                {
                    Grid.SetRow(ModbusVarNud, noVar - 125);
                    Grid.SetColumn(ModbusVarNud, 4);
                    
                }
                else
                {
                    if (noVar >= 150 && noVar < 175)
                    {
                        Grid.SetRow(ModbusVarNud, noVar - 150);
                        Grid.SetColumn(ModbusVarNud, 7);
                       
                    }
                    else
                    {
                        if (noVar >= 175 && noVar < 200)
                        {
                            Grid.SetRow(ModbusVarNud, noVar - 175);
                            Grid.SetColumn(ModbusVarNud, 10);
                            
                        }
                    }
                }
            }

           
            #endregion

            DynGrid.Children.Add(ModbusVarNud);

        }
        /// <summary>
        /// Runs after an up/down changes. Its value is read as a variable number, and the label
        /// paired with the control shows that variable's label, or "nnn: (?)" when the device has
        /// no such variable. Convert.ToInt32 rounds to the nearest integer with ties to even, so
        /// 37.6 becomes 38. Any exception in the conversion or lookup step ends the handler without
        /// changing anything further.
        /// </summary>
        private void NUD_ValueChanged(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            LNumericUpDown data = sender as LNumericUpDown;
            if (data == null)
            {
                return;
            }
            Label newModbusLabel1, newModbusLabel2;
            int VarNum = 0;

            try
            {
                VarNum = Convert.ToInt32(data.Value);

                // -1 is the not-found signal from CheckVarInfor.
                VarNum = CheckVarInfor(VarNum);

                if (VarNum == -1)
                {
                    // Substring(4) drops "Nud_", so control Nud_142 pairs with label
                    // Lbl_Modbus_142, found by name in this view's namescope.
                    newModbusLabel1 = FindName("Lbl_Modbus_" + ((FrameworkElement)data).Name.Substring(4)) as Label;
                    newModbusLabel1.Content = ((FrameworkElement)data).Name.Substring(4) + ": (?)";
                    return;
                }


            }
            catch (Exception)
            {
                return;
            }
            // The variable is fetched again by its number as a string; a null result leaves the
            // label unchanged.
            LVariableIF Var = dev.GetVarByNum(Convert.ToString(VarNum));
            if (Var != null)
            {
                newModbusLabel2 = new Label();
                newModbusLabel2 = FindName("Lbl_Modbus_" + ((FrameworkElement)data).Name.Substring(4)) as Label;
                // A missing label is traced and skipped instead of being written to.
                if (newModbusLabel2 == null)
                {
                    System.Diagnostics.Trace.WriteLine("ModbusLabel2 == null");
                    return;
                }
                else
                {
                    // Shown as the three-digit slot, a colon and the variable's label, for example
                    // "142:" followed by the label text.
                    newModbusLabel2.Content = ((FrameworkElement)data).Name.Substring(4) + ":" + Var.Label;
                }
            }
        }


        /// <summary>
        /// Returns the number unchanged when the device has a variable with that number, or -1 when
        /// GetVarByNum returns null; only found numbers are traced.
        /// </summary>
        int CheckVarInfor(int var)
        {
            dev = this.DataContext as LDeviceLorrotec2;

            
            LVariableIF Var;
            Var = dev.GetVarByNum(Convert.ToString(var));
            if (Var == null)
            {
                return -1;
            }

            System.Diagnostics.Trace.WriteLine("CheckVarInfor="+Convert.ToString(var));

            return var;
        }

        /// <summary>
        /// Lays DynGrid out as four identical groups of three columns, each 130 pixels, 70 pixels
        /// and one star share, followed by 25 rows of default height. Rows 0 to 24 and columns 1,
        /// 4, 7 and 10 are the cells AddModbusVarIntoView assigns.
        /// </summary>
        public void CreateGridAndHeader(Grid DynGrid)
        {
            #region Columns

            ColumnDefinition ColHceder1 = new ColumnDefinition();
            ColHceder1.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition ColHceder2 = new ColumnDefinition();
            ColHceder2.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition ColHceder3 = new ColumnDefinition();
            ColHceder3.Width = new GridLength(1, GridUnitType.Star);


            ColumnDefinition ColHceder4 = new ColumnDefinition();
            ColHceder4.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition ColHceder5 = new ColumnDefinition();
            ColHceder5.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition ColHceder6 = new ColumnDefinition();
            ColHceder6.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition ColHceder7 = new ColumnDefinition();

            ColHceder7.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition ColHceder8 = new ColumnDefinition();
            ColHceder8.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition ColHceder9 = new ColumnDefinition();
            ColHceder9.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition ColHceder10 = new ColumnDefinition();


            ColHceder10.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition ColHceder11 = new ColumnDefinition();
            ColHceder11.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition ColHceder12 = new ColumnDefinition();
            ColHceder12.Width = new GridLength(1, GridUnitType.Star);

            DynGrid.ColumnDefinitions.Add(ColHceder1);
            DynGrid.ColumnDefinitions.Add(ColHceder2);
            DynGrid.ColumnDefinitions.Add(ColHceder3);

            DynGrid.ColumnDefinitions.Add(ColHceder4);
            DynGrid.ColumnDefinitions.Add(ColHceder5);
            DynGrid.ColumnDefinitions.Add(ColHceder6);

            DynGrid.ColumnDefinitions.Add(ColHceder7);
            DynGrid.ColumnDefinitions.Add(ColHceder8);
            DynGrid.ColumnDefinitions.Add(ColHceder9);

            DynGrid.ColumnDefinitions.Add(ColHceder10);
            DynGrid.ColumnDefinitions.Add(ColHceder11);
            DynGrid.ColumnDefinitions.Add(ColHceder12);

            #endregion


            #region Rows            
            RowDefinition RowHeder1 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder1);
            RowDefinition RowHeder2 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder2);
            RowDefinition RowHeder3 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder3);
            RowDefinition RowHeder4 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder4);
            RowDefinition RowHeder5 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder5);
            RowDefinition RowHeder6 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder6);
            RowDefinition RowHeder7 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder7);
            RowDefinition RowHeder8 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder8);
            RowDefinition RowHeder9 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder9);
            RowDefinition RowHeder10 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder10);
            RowDefinition RowHeder11 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder11);
            RowDefinition RowHeder12 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder12);
            RowDefinition RowHeder13 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder13);
            RowDefinition RowHeder14 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder14);
            RowDefinition RowHeder15 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder15);
            RowDefinition RowHeder16 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder16);
            RowDefinition RowHeder17 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder17);
            RowDefinition RowHeder18 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder18);
            RowDefinition RowHeder19 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder19);
            RowDefinition RowHeder20 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder20);
            RowDefinition RowHeder21 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder21);
            RowDefinition RowHeder22 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder22);
            RowDefinition RowHeder23 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder23);
            RowDefinition RowHeder24 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder24);
            RowDefinition RowHeder25 = new RowDefinition();
            DynGrid.RowDefinitions.Add(RowHeder25);

            #endregion

        }
        /// <summary>
        /// Returns the 100 names D1_MODBUS_VAR100 to D1_MODBUS_VAR199 in order, built with the same
        /// padding as the view so they name the entries it binds to; dev is not read.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 dev)
        {
            List<string> Vars = new List<string>();
            // Required Modbus mapping defintion variables should be included in PageVars so that we can navigate the view 
            for (int firstVar = 100; firstVar < 200; firstVar++)
            {
                if (firstVar < 10)
                {
                    Vars.Add("D1_MODBUS_VAR00" + Convert.ToString(firstVar));
                }
                else
                {
                    if (firstVar < 100)
                    {
                        Vars.Add("D1_MODBUS_VAR0" + Convert.ToString(firstVar));
                    }
                    else
                    {
                        Vars.Add("D1_MODBUS_VAR" + Convert.ToString(firstVar));
                    }
                }
                
            }
            return Vars;

        }
        /// <summary>
        /// Builds a four-column string table for printing. It starts with a heading row holding the
        /// localized title and "h" in the Display column. It then adds one row per variable found
        /// in Data as an LVarParameter, holding its Num, Label, formatted value and unit label.
        /// Returns null when no device is given.
        /// </summary>
        public static System.Data.DataTable GetPrintView(LDeviceLorrotec2 dev)
        {
            if (dev == null)
            {
                return null;
            }

            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            dt.Rows.Add(dev.Lang["Modbus redirection variables 100->199"].Value, "h", "", "");
            
            for (int firstVar = 100; firstVar < 200; firstVar++)
            {
                string varname;
                if (firstVar < 10)
                {
                    varname = "D1_MODBUS_VAR00" + Convert.ToString(firstVar);
                }
                else
                {
                    if (firstVar < 100)
                    {
                        varname = "D1_MODBUS_VAR0" + Convert.ToString(firstVar);
                    }
                    else
                    {
                        varname = "D1_MODBUS_VAR" + Convert.ToString(firstVar);
                    }
                }

                // Entries that are not an LVarParameter give null from the cast and are left out,
                // so the table can hold fewer than 100 variable rows.
                LVarParameter var = dev.Data[varname] as LVarParameter;
                if (var != null)
                {
                    dt.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            return dt;
        }

    }
}
