/*
 * Builds a live table of per-generator active power for a Lorrotec2 device and keeps it refreshed.
 * When the view loads, it takes the device from DataContext and reads D1_NB_GROUP to learn how
 * many generators to show, using 32 when that read returns nothing. It then lays out a 15-column
 * grid and adds one set of bound controls per generator. A System.Timers.Timer repeatedly asks the
 * device to download every name in PageVars, and the bindings into the device's Data show the new
 * values; Unloaded only disables that timer. GetPrintView turns the generator count and the
 * measured kW into a four-column DataTable for printing, and LKWFromNOMConverter derives each
 * row's fifth column from the rated and measured kW.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

using DravoVio;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1.Define;

using System.Globalization;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for GenPowVW.xaml
    /// </summary>
    /// 
    public partial class GenPowVW : LViewLorrotec2
    {
        /// <summary>
        /// Created on each load when a device is present; its Elapsed handler drives the periodic
        /// download, and Unloaded disables it.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Device taken from DataContext at load and read later by the timer callback, so refreshes
        /// only happen while it is set.
        /// </summary>
        private LDeviceLorrotec2 dev;
        /// <summary>
        /// Variable names downloaded on every tick, in a fixed order that GetPrintView relies on:
        /// index 0 is the generator count, 1 to 32 the measured kW of generators 01 to 32, 33 the
        /// total rated kW, and 34 to 65 the rated kW of each generator. AddGEIntoView builds the
        /// same names from format strings, so renaming one here needs the matching change there.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        { 
           "D1_MY_GEN_NUMBER",// Generator numbers.
           "D1_GE01_KW", "D1_GE02_KW", "D1_GE03_KW", "D1_GE04_KW", // kW from generator 1, 2, 3 and 4.
           "D1_GE05_KW", "D1_GE06_KW", "D1_GE07_KW", "D1_GE08_KW", // kW from generator 5, 6, 7 and 8.
           "D1_GE09_KW", "D1_GE10_KW", "D1_GE11_KW", "D1_GE12_KW", // kW from generator 9, 10, 11 and 12.
           "D1_GE13_KW", "D1_GE14_KW", "D1_GE15_KW", "D1_GE16_KW", // kW from generator 13, 14, 15 and 16.
           "D1_GE17_KW", "D1_GE18_KW", "D1_GE19_KW", "D1_GE20_KW", // kW from generator 17, 18, 19 and 20.
           "D1_GE21_KW", "D1_GE22_KW", "D1_GE23_KW", "D1_GE24_KW", // kW from generator 21, 22, 23 and 24.
           "D1_GE25_KW", "D1_GE26_KW", "D1_GE27_KW", "D1_GE28_KW", // kW from generator 25, 26, 27 and 28.
           "D1_GE29_KW", "D1_GE30_KW", "D1_GE31_KW", "D1_GE32_KW", // kW from generator 29, 30, 31 and 32.
           // kW rated power total.
           "D1_TOT_NOM_KW", 
           // kW rated power of generator 1, 2, 3 and 4.
           "D1_GE01_NOM_KW", "D1_GE02_NOM_KW", "D1_GE03_NOM_KW", "D1_GE04_NOM_KW",  
           // kW rated power of generator 5, 6, 7 and 8.
           "D1_GE05_NOM_KW", "D1_GE06_NOM_KW", "D1_GE07_NOM_KW", "D1_GE08_NOM_KW",
           // kW rated power of generator 9, 10, 11 and 12.
           "D1_GE09_NOM_KW", "D1_GE10_NOM_KW", "D1_GE11_NOM_KW", "D1_GE12_NOM_KW",
           // kW rated power of generator 13, 14, 15 and 16.
           "D1_GE13_NOM_KW", "D1_GE14_NOM_KW", "D1_GE15_NOM_KW", "D1_GE16_NOM_KW",
           // kW rated power of generator 17, 18, 19 and 20.
           "D1_GE17_NOM_KW", "D1_GE18_NOM_KW", "D1_GE19_NOM_KW", "D1_GE20_NOM_KW",
           // kW rated power of generator 21, 22, 23 and 24.
           "D1_GE21_NOM_KW", "D1_GE22_NOM_KW", "D1_GE23_NOM_KW", "D1_GE24_NOM_KW",
           // kW rated power of generator 25, 26, 27 and 28.
           "D1_GE25_NOM_KW", "D1_GE26_NOM_KW", "D1_GE27_NOM_KW", "D1_GE28_NOM_KW",
           // kW rated power of generator 29, 30, 31 and 32.
           "D1_GE29_NOM_KW", "D1_GE30_NOM_KW", "D1_GE31_NOM_KW", "D1_GE32_NOM_KW"
        };

        /// <summary>
        /// Returns the one shared list instance, not a copy, so a caller that edits it changes what
        /// every GenPowVW downloads and prints.
        /// </summary>
        public static List<string> PageVars { get { return _pageVars; } }

        /// <summary>
        /// Only hooks events; grid building and timer start-up wait for Loaded, when DataContext is
        /// available.
        /// </summary>
        public GenPowVW()
        {
            InitializeComponent();
            Loaded += GenPowVW_Loaded;
            Unloaded += GenPowVW_Unloaded;
        }


        private void GenPowVW_Loaded(object sender, RoutedEventArgs e)
        {
            // A DataContext that isn't an LDeviceLorrotec2 leaves dev null: the grid is still
            // built for the default 32 generators, but no count is read and no timer starts.
            dev = this.DataContext as LDeviceLorrotec2;

            // A new grid replaces ListGE's content on every load, so a view that is unloaded and
            // loaded again rebuilds its rows from scratch instead of adding to the old ones.
            Grid MyGrid = new Grid(); // Create new grid
            this.ListGE.Content = MyGrid; // Add the new grid to the control 
            CreateGridAndHeader(MyGrid); // Initialize the grid
            int nbGE = 32;
            List<LVariableIF> vars = new List<LVariableIF>();
            // The generator count comes from a one-off download of D1_NB_GROUP; a null or empty
            // result keeps the default of 32.
            if (dev != null)
                vars = dev.DownloadDataValues(new List<string> { "D1_NB_GROUP" });
            if((vars != null)&&(vars.Count > 0)){
                // The first returned variable must be an LVarParameter whose Value converts to
                // Int16; for example, a value of 12 gives rows for generators 01 to 12 only.
                LVarParameter gene_num = (LVariableIF)vars[0] as LVarParameter;
                nbGE = Convert.ToInt16(gene_num.Value);
            }
            else
                nbGE = 32;
            // Numbering starts at 1, matching the GE01 to GE32 names and the row arithmetic in
            // AddGEIntoView.
            for (int index = 1; index <= nbGE; index++)
            {
                AddGEIntoView(MyGrid, index);

            }
            if (dev != null)
            {
                // The timer starts only with a device and only after all rows are built, since
                // each tick downloads through dev.
                InitScadaTimer();
            }            
        }
        /********************************************************************/
        // called by the window loaded.
        /********************************************************************/
        public void AddGEIntoView(Grid DynGrid, int noGE)
        {
            // Adds five controls for generator noGE to DynGrid. Each is bound by path into the
            // DataContext it inherits from the view, so it shows data once Data holds the named
            // variable. The number is padded to two digits to match the GE01 to GE09 names: noGE 7
            // gives "07" and the path Data[D1_GE07_KW], while noGE 12 gives "12".
            string GEnum="";
            if (noGE < 10)
                GEnum = "0" + Convert.ToString(noGE);
            else
                GEnum = Convert.ToString(noGE);

            // Position : Col0 Row=Gen num
            Control ctrlP = new Control();
            // The control's DataContext becomes the variable object itself, and the Lorrotec2DSP
            // template displays from it; FindResource throws if the key can't be found from this
            // view.
            Binding bdP = new Binding(String.Format("Data[D1_GE{0}_KW]", GEnum));
            ctrlP.SetBinding(Control.DataContextProperty, bdP);
            ctrlP.Template = (ControlTemplate)FindResource("Lorrotec2DSP");

            // variable : Col2 Row=Gen num
            Control ctrlV = new Control();
            // Reuses ctrlP's binding, so the value and unit templates read the same measured-kW
            // variable.
            ctrlV.SetBinding(Control.DataContextProperty, bdP);
            ctrlV.Template = (ControlTemplate)FindResource("Lorrotec2VALF");

            // Unit: Col3 Row=Gen num
            Control ctrlU = new Control();
            ctrlU.SetBinding(Control.DataContextProperty, bdP);
            ctrlU.Template = (ControlTemplate)FindResource("Lorrotec2UDSP");
            // Pourcentage :Col5 Row=Gen num
            Label lb = new Label();
            // Binding order matters: the converter reads the rated kW as values[0] and the
            // measured kW as values[1].
            MultiBinding mbP = new MultiBinding();
            Binding bdkwnom = new Binding(String.Format("Data[D1_GE{0}_NOM_KW].Value",GEnum));
            Binding bdkw = new Binding(String.Format("Data[D1_GE{0}_KW].Value", GEnum));
            mbP.Bindings.Add(bdkwnom);
            mbP.Bindings.Add(bdkw);
            // A separate converter instance for each row, since LKWFromNOMConverter keeps its
            // inputs in fields.
            mbP.Converter = new LKWFromNOMConverter();
            lb.SetBinding(Label.ContentProperty, mbP);

            
            // Unit pourcent :Col6 Row=Gen num
            Control ctrNU = new Control();
            // Unlike ctrlU, this unit display is bound to the rated-kW variable, not the measured
            // one.
            Binding bdNomKW = new Binding(String.Format("Data[D1_GE{0}_NOM_KW]", GEnum));
            ctrNU.SetBinding(Control.DataContextProperty, bdNomKW);
            ctrNU.Template = (ControlTemplate)FindResource("Lorrotec2UDSP");
            
            // Ajouter les controls aux Colomns.
            if (noGE > 16)
            {
                // Generators above 16 go to the right half and reuse rows 1 to 16. For example,
                // noGE 20 lands in row 4, columns 8, 10, 11, 13 and 14, which are the left half's
                // 0, 2, 3, 5 and 6 shifted by 8.
                Grid.SetRow(ctrlP, noGE - 16);
                Grid.SetColumn(ctrlP, 8);
                Grid.SetRow(ctrlV, noGE - 16);
                Grid.SetColumn(ctrlV, 10);
                Grid.SetRow(ctrlU, noGE - 16);
                Grid.SetColumn(ctrlU, 11);
                Grid.SetRow(lb, noGE - 16);
                Grid.SetColumn(lb, 13);
                Grid.SetRow(ctrNU, noGE - 16);
                Grid.SetColumn(ctrNU, 14);
            }
            else
            {
                // Generators 1 to 16 use their own number as the row, so noGE 5 lands in row 5 and
                // row 0 gets no generator controls.
                Grid.SetRow(ctrlP, noGE);
                Grid.SetColumn(ctrlP, 0);
                
                Grid.SetRow(ctrlV, noGE);
                Grid.SetColumn(ctrlV, 2);
               
                Grid.SetRow(ctrlU, noGE);
                Grid.SetColumn(ctrlU, 3);
                
                Grid.SetRow(lb, noGE);
                Grid.SetColumn(lb, 5);

                Grid.SetRow(ctrNU, noGE);
                Grid.SetColumn(ctrNU, 6);
            }
            // The five children of one generator don't overlap because each has its own column in
            // the same row.
            DynGrid.Children.Add(ctrlP);
            DynGrid.Children.Add(ctrlV);
            DynGrid.Children.Add(ctrlU);
            DynGrid.Children.Add(lb);
            DynGrid.Children.Add(ctrNU);
        }

        /// <summary>
        /// Gives DynGrid 15 columns and 32 rows, and AddGEIntoView's column indexes depend on this
        /// exact order. Columns 1 and 9 are fixed 120-pixel gaps and 4 and 12 fixed 20-pixel gaps,
        /// none of which receive controls. Column 7 is the only star column and takes the spare
        /// width between the two halves, while the rest size to their content.
        /// </summary>
        public void CreateGridAndHeader(Grid DynGrid)
        {
            ColumnDefinition myColumnDefinition1 = new ColumnDefinition();
            myColumnDefinition1.Width  =new GridLength(1, GridUnitType.Auto);
            ColumnDefinition myColumnDefinition2 = new ColumnDefinition();
            myColumnDefinition2.Width = new GridLength( 120, GridUnitType.Pixel);
            ColumnDefinition myColumnDefinition3 = new ColumnDefinition();
            myColumnDefinition3.Width = new GridLength( 1, GridUnitType.Auto);
            ColumnDefinition myColumnDefinition4 = new ColumnDefinition();
            myColumnDefinition4.Width = new GridLength( 1, GridUnitType.Auto);
            ColumnDefinition myColumnDefinition5 = new ColumnDefinition();
            myColumnDefinition5.Width =  new GridLength(20, GridUnitType.Pixel);
            ColumnDefinition myColumnDefinition6 = new ColumnDefinition();
            myColumnDefinition6.Width = new GridLength( 1, GridUnitType.Auto);
            ColumnDefinition myColumnDefinition7 = new ColumnDefinition();
            myColumnDefinition7.Width =new GridLength( 1, GridUnitType.Auto);
            ColumnDefinition myColumnDefinition8 = new ColumnDefinition();
            myColumnDefinition8.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition myColumnDefinition9 = new ColumnDefinition();
            myColumnDefinition9.Width =new GridLength( 1, GridUnitType.Auto);

            
            // Columns 9 to 14 repeat the pattern of columns 1 to 6 for generators 17 and above.
            ColumnDefinition myColumnDefinition10 = new ColumnDefinition();
            myColumnDefinition10.Width = new GridLength(120, GridUnitType.Pixel);
            ColumnDefinition myColumnDefinition11 = new ColumnDefinition();
            myColumnDefinition11.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition myColumnDefinition12 = new ColumnDefinition();
            myColumnDefinition12.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition myColumnDefinition13 = new ColumnDefinition();
            myColumnDefinition13.Width = new GridLength(20, GridUnitType.Pixel);
            ColumnDefinition myColumnDefinition14 = new ColumnDefinition();
            myColumnDefinition14.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition myColumnDefinition15 = new ColumnDefinition();
            myColumnDefinition15.Width = new GridLength( 1, GridUnitType.Auto);

            // The order of adding fixes the indexes: the first definition becomes column 0.
            DynGrid.ColumnDefinitions.Add(myColumnDefinition1);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition2);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition3);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition4);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition5);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition6);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition7);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition8);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition9);

            DynGrid.ColumnDefinitions.Add(myColumnDefinition10);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition11);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition12);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition13);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition14);
            DynGrid.ColumnDefinitions.Add(myColumnDefinition15);



            // Rows keep the default star height, so all 32 split the grid's height equally;
            // AddGEIntoView uses rows 1 to 16 for both halves.
            RowDefinition myRowDefinition1 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition1);
            RowDefinition myRowDefinition2 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition2);
            RowDefinition myRowDefinition3 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition3);
            RowDefinition myRowDefinition4 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition4);
            RowDefinition myRowDefinition5 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition5);
            RowDefinition myRowDefinition6 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition6);
            RowDefinition myRowDefinition7 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition7);
            RowDefinition myRowDefinition8 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition8);
            RowDefinition myRowDefinition9 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition9);
            RowDefinition myRowDefinition10 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition10);
            RowDefinition myRowDefinition11 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition11);
            RowDefinition myRowDefinition12 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition12);
            RowDefinition myRowDefinition13 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition13);
            RowDefinition myRowDefinition14 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition14);
            RowDefinition myRowDefinition15 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition15);
            RowDefinition myRowDefinition16 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition16);
            RowDefinition myRowDefinition17 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition17);
            RowDefinition myRowDefinition18 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition18);
            RowDefinition myRowDefinition19 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition19);
            RowDefinition myRowDefinition20 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition20);
            RowDefinition myRowDefinition21 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition21);
            RowDefinition myRowDefinition22 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition22);
            RowDefinition myRowDefinition23 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition23);
            RowDefinition myRowDefinition24 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition24);
            RowDefinition myRowDefinition25 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition25);
            RowDefinition myRowDefinition26 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition26);
            RowDefinition myRowDefinition27 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition27);
            RowDefinition myRowDefinition28 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition28);
            RowDefinition myRowDefinition29 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition29);
            RowDefinition myRowDefinition30 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition30);
            RowDefinition myRowDefinition31 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition31);
            RowDefinition myRowDefinition32 = new RowDefinition();
            DynGrid.RowDefinitions.Add(myRowDefinition32);



        }
        /// <summary>
        /// Only disables the timer; the next Loaded creates a new timer, and dev stays as it is.
        /// </summary>
        private void GenPowVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }
        /// <summary>
        /// AutoReset keeps its default of true, so Elapsed fires repeatedly; the interval is set
        /// before Enabled, so the first tick already uses it.
        /// </summary>
        private void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;// Period 2s
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the download runs off the
        /// UI thread and a slow download can overlap the next tick.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }
        // Function to read data from the equipment
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {

            // Receives the dev field. A tick is skipped while bloc_device is set, and the next
            // tick tries again.
            if (dev != null)
            {
                if (!dev.bloc_device)
                    dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }

        }

        /********************************************************************/
        // Functions for the classes LDevice_Lorrotec2.
        /********************************************************************/
        // called by the button print view.
        /********************************************************************/
        public static System.Data.DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            // Returns null instead of a table when there is no device, and also when
            // IsMultiGroup() is false, so callers must handle null.
            if (d == null) return null;


            if (!d.IsMultiGroup()) return null;
            // Every cell is a string, and rows follow the order Name, Display, Value, Unit.
            DataTable ViewTable = new DataTable();
            ViewTable.Columns.Add("Name", Type.GetType("System.String"));
            ViewTable.Columns.Add("Display", Type.GetType("System.String"));
            ViewTable.Columns.Add("Value", Type.GetType("System.String"));
            ViewTable.Columns.Add("Unit", Type.GetType("System.String"));
            object[] row;
            // Title row: the translated caption in Name, "h" in Display, and Value and Unit empty.
            row = new object[] { d.Lang["Generator kW"].Value, "h","", "" };
            ViewTable.Rows.Add(row);

            LVarParameter OneVar;
            // PageVars[0] is the generator-count variable; it is printed only if the lookup yields
            // an LVarParameter.
            OneVar = d.Data[PageVars[0]] as LVarParameter;
            if (OneVar != null)
            {
                row = new object[] { OneVar.Num, OneVar.Label, OneVar.ValueFormatted, OneVar.Unit.Label }; ViewTable.Rows.Add(row);
            }
            row = new object[] { d.Lang["Generators active power"].Value, "", "", "" };
            ViewTable.Rows.Add(row);

            // Indexes 1 to 32 cover only the measured-kW names, so no rated-kW entry (index 33
            // onward) is printed; any entry that isn't an LVarParameter is skipped.
            for (int i = 1; i <= 32; i++)
            {
                OneVar = d.Data[PageVars[i]] as LVarParameter;
                if (OneVar != null)
                {
                    row = new object[] { OneVar.Num, OneVar.Label, OneVar.ValueFormatted, OneVar.Unit.Label }; ViewTable.Rows.Add(row);
                }
            }

            return ViewTable;
        }

    }

    /// <summary>
    /// Turns two bound values into one string, computed as values[0] times values[1] divided by
    /// 100. For example, 250 and 40 give "100". Missing input, fewer than two values, an
    /// InvalidCastException during conversion, or a second value of 0 all give "...".
    /// </summary>
    public class LKWFromNOMConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Inputs stored as instance fields and overwritten on each Convert call.
        /// </summary>
        int KW_Nom;
        int P_Pourcent;
        /************************************************************************************/

        /************************************************************************************/
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2)
            {
                return "...";
            }
            try
            {
                // Convert.ToInt32 turns null into 0 and rounds fractions to the nearest integer,
                // with halves going to even, so 12.5 becomes 12. A value without IConvertible,
                // such as an unset binding, throws InvalidCastException.
                KW_Nom = System.Convert.ToInt32(values[0]);
                P_Pourcent = System.Convert.ToInt32(values[1]);
            }
            catch (System.InvalidCastException)
            {
                return "...";
            }
            // A second value of 0 shows "..." instead of 0. Otherwise the product is divided as a
            // double, so 150 and 33 give 49.5, formatted with the current culture.
            if (P_Pourcent == 0)
                return "...";
            else
                return System.Convert.ToString((KW_Nom * P_Pourcent) / 100d);
        }

        /************************************************************************************/
        /************************************************************************************/
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only: the label never writes a value back.
            throw new System.NotSupportedException();
        }
    };
}
