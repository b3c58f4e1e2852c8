/*
 * Builds, at load time, a WPF grid that shows each generator unit's kVAR variable, a computed
 * value and a nominal kVAR variable, then polls the device on a timer so the bound values refresh.
 * GenKVARVW_Loaded reads the unit count from D1_NB_GROUP, lays out fifteen columns through
 * CreateGridAndHeader and adds five controls per unit through AddGEIntoView, each bound by name
 * into the device's Data table. A System.Timers.Timer started by InitScadaTimer calls
 * UpdateScadaData, which downloads every name in PageVars, and Unloaded disables that timer.
 * GetPrintView reads the same PageVars entries into a four-column DataTable, and
 * LKVARFromNOMConverter computes one label's text per unit.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Data;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Affichage des kVAR des groupes
    /// </summary>
    public partial class GenKVARVW : LViewLorrotec2
    {
        /// <summary>
        /// Created on each Loaded that has a device and disabled by Unloaded; its Elapsed handler
        /// runs on a thread-pool thread, not the UI thread.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Set from DataContext on Loaded; the timer callback reads this field at each tick, so a
        /// later DataContext change does not reach polling until the view loads again.
        /// </summary>
        LDeviceLorrotec2 dev;

        /// <summary>
        /// Constructeur
        /// </summary>
        public GenKVARVW()
        {
            InitializeComponent();

            // Evenements
            Loaded += new System.Windows.RoutedEventHandler(GenKVARVW_Loaded);
            Unloaded += new RoutedEventHandler(GenKVARVW_Unloaded);
        }

        /// <summary>
        /// Chargement de la vue
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GenKVARVW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The view depends on DataContext being an LDeviceLorrotec2. Without it the grid is
            // still built with 32 units, but no timer is started.
            dev = DataContext as LDeviceLorrotec2;
          
            // A new grid replaces ListGE's content on every Loaded, so reloading the view rebuilds
            // all rows and bindings rather than adding to the old ones.
            Grid Dyn_Grid = new Grid();
            ListGE.Content = Dyn_Grid;

            // Columns and rows must exist before units are placed, because AddGEIntoView uses
            // fixed row and column indices that refer to this layout.
            CreateGridAndHeader(Dyn_Grid);
            int Max_GE = 32;

            //Chargement de la variable calculée pour le multigroup
            List<LVariableIF> rs = new List<LVariableIF>();
            // The count is requested directly and its result is used before any unit is added.
            if (dev != null)
                rs = dev.DownloadDataValues(new List<string>() { "D1_NB_GROUP" });
            LVarParameter data_nbre = null;
            // A null or empty result falls back to 32 units.
            if (rs == null || rs.Count == 0)
                Max_GE = 32;
            else
            {
                // The first returned variable is taken as the unit count and converted with
                // Convert.ToInt16; a value of 0 or less leaves the loop below with nothing to add.
                data_nbre = rs[0] as LVarParameter;
                Max_GE = Convert.ToInt16(data_nbre.Value);
            }
           // Units are numbered from 1 to match the two-digit names GE01 to GE32; for example, a
           // count of 20 adds units 1 to 16 on the left and 17 to 20 on the right.
           for (int no_ge = 1; no_ge <= Max_GE; no_ge++)          
            {
                AddGEIntoView(Dyn_Grid, no_ge);
            }

            if (dev != null)
                InitScadaTimer();
        }

        /// <summary>
        /// Adds one row of five controls for unit noGE: three templated controls share a binding to
        /// the unit's D1_GEnn_KVAR variable, a label shows the converter's result, and a fourth
        /// templated control binds to D1_GEnn_NOM_KVAR.
        /// </summary>
        public void AddGEIntoView(Grid DynGrid, int noGE)
        {            
            string strNoGE = "";
            // Pads to two digits so the paths match the variable keys: 7 becomes "07", giving
            // Data[D1_GE07_KVAR], while 12 stays "12".
            if (noGE < 10)
                strNoGE = "0" + Convert.ToString(noGE);
            else
                strNoGE = Convert.ToString(noGE);

            // The same Binding is applied to three controls; each gets the whole variable object
            // as its DataContext, and its template decides which part of it is shown.
            Binding dataContext = new Binding("Data[D1_GE" + strNoGE + "_KVAR]");
            Control NumGeDSPballoon = new Control();
            NumGeDSPballoon.SetBinding(Control.DataContextProperty, dataContext);
            // FindResource throws when the key cannot be found in the resource lookup, so these
            // template keys must stay defined wherever this view is used.
            NumGeDSPballoon.Template = (ControlTemplate)FindResource("Lorrotec2DSP");

            Control GenKVARDSPballoon = new Control();
            GenKVARDSPballoon.SetBinding(Control.DataContextProperty, dataContext);
            GenKVARDSPballoon.Template = (ControlTemplate)FindResource("Lorrotec2VALF");

            Control DescriptionDSPballoon = new Control();
            DescriptionDSPballoon.SetBinding(Control.DataContextProperty, dataContext);
            DescriptionDSPballoon.Template = (ControlTemplate)FindResource("Lorrotec2UDSP");

            Label lblPourcentKVAR = new Label();
            // Binding order fixes the converter's inputs: values[0] is the nominal kVAR value and
            // values[1] is the kVAR value.
            MultiBinding multi_bind = new MultiBinding();
            Binding bind_NOM_KVAR = new Binding("Data[D1_GE" + strNoGE + "_NOM_KVAR].Value");
            Binding bind_KVAR = new Binding("Data[D1_GE" + strNoGE + "_KVAR].Value");
            multi_bind.Bindings.Add(bind_NOM_KVAR);
            multi_bind.Bindings.Add(bind_KVAR);
            // A new converter per label, so the fields the converter writes into are not shared
            // across units.
            multi_bind.Converter = new LKVARFromNOMConverter();
            lblPourcentKVAR.SetBinding(Label.ContentProperty, multi_bind);          

            // Separate binding to the nominal kVAR variable, displayed with the same template as
            // the description control.
            Binding bindNomKVAR = new Binding("Data[D1_GE" + strNoGE + "_NOM_KVAR]");
            Control NomConvKVARDSPballoon = new Control();
            NomConvKVARDSPballoon.SetBinding(Control.DataContextProperty, bindNomKVAR);
            NomConvKVARDSPballoon.Template = (ControlTemplate)this.FindResource("Lorrotec2UDSP");

            // Units 1 to 16 fill the left block, and units above 16 go to the right block on the
            // same rows: unit 17 lands on row 1 beside unit 1, and unit 32 on row 16 beside unit
            // 16. Row 0 receives no unit control.
            if (noGE > 16)
            {
                Grid.SetRow(NumGeDSPballoon, noGE - 16);
                // Right-block columns 8, 10, 11, 13 and 14 leave column 9 (120 px) and column 12
                // (20 px) empty as spacers, mirroring the left block.
                Grid.SetColumn(NumGeDSPballoon, 8);
                Grid.SetRow(GenKVARDSPballoon, noGE - 16);
                Grid.SetColumn(GenKVARDSPballoon, 10);
                Grid.SetRow(DescriptionDSPballoon, noGE - 16);
                Grid.SetColumn(DescriptionDSPballoon, 11);
                Grid.SetRow(lblPourcentKVAR, noGE - 16); // ligne 
                Grid.SetColumn(lblPourcentKVAR, 13);
                Grid.SetRow(NomConvKVARDSPballoon, noGE - 16);
                Grid.SetColumn(NomConvKVARDSPballoon, 14);
            }
            else
            {
                Grid.SetRow(NumGeDSPballoon, noGE);
                // Left-block columns 0, 2, 3, 5 and 6 leave column 1 (120 px) and column 4 (20 px)
                // empty; column 7, the only star-sized column, takes the remaining width between
                // the blocks.
                Grid.SetColumn(NumGeDSPballoon, 0);
                Grid.SetRow(GenKVARDSPballoon, noGE);
                Grid.SetColumn(GenKVARDSPballoon, 2);
                Grid.SetRow(DescriptionDSPballoon, noGE);
                Grid.SetColumn(DescriptionDSPballoon, 3);
                Grid.SetRow(lblPourcentKVAR, noGE); // ligne 
                Grid.SetColumn(lblPourcentKVAR, 5);
                Grid.SetRow(NomConvKVARDSPballoon, noGE);
                Grid.SetColumn(NomConvKVARDSPballoon, 6);
            }

            DynGrid.Children.Add(NumGeDSPballoon);
            DynGrid.Children.Add(GenKVARDSPballoon);
            DynGrid.Children.Add(DescriptionDSPballoon);
            DynGrid.Children.Add(lblPourcentKVAR);
            DynGrid.Children.Add(NomConvKVARDSPballoon);
        }

        /// <summary>
        /// Defines the columns and rows whose indices AddGEIntoView depends on; inserting or
        /// removing any definition shifts every position used for the units.
        /// </summary>
        public void CreateGridAndHeader(Grid DynGrid)
        {
            //Création des colonnes pour le premier et le second bloc de groupes
            ColumnDefinition CG1col1 = new ColumnDefinition();
            CG1col1.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition CG1col2 = new ColumnDefinition();
            CG1col2.Width = new GridLength(120, GridUnitType.Pixel);
            ColumnDefinition CG1col3 = new ColumnDefinition();
            CG1col3.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition CG1col4 = new ColumnDefinition();
            CG1col4.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition Gap = new ColumnDefinition();
            Gap.Width = new GridLength(20, GridUnitType.Pixel);
            ColumnDefinition CG2col1 = new ColumnDefinition();
            CG2col1.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition CG2col2 = new ColumnDefinition();
            CG2col2.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition CG2col3 = new ColumnDefinition();
            CG2col3.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition CG2col4 = new ColumnDefinition();
            CG2col4.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition CG2col5 = new ColumnDefinition();
            CG2col5.Width = new GridLength(120, GridUnitType.Pixel);
            ColumnDefinition CG2col6 = new ColumnDefinition();
            CG2col6.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition CG2col7 = new ColumnDefinition();
            CG2col7.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition gap1 = new ColumnDefinition();
            gap1.Width = new GridLength(20, GridUnitType.Pixel);
            ColumnDefinition CG2col8 = new ColumnDefinition();
            CG2col8.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition CG2col9 = new ColumnDefinition();
            CG2col9.Width = new GridLength(1, GridUnitType.Auto);            

            // Added in the order left block (0 to 3), gap (4), right block (5 to 14); this order
            // produces the indices used in AddGEIntoView.
            DynGrid.ColumnDefinitions.Add(CG1col1);
            DynGrid.ColumnDefinitions.Add(CG1col2);
            DynGrid.ColumnDefinitions.Add(CG1col3);
            DynGrid.ColumnDefinitions.Add(CG1col4);
            DynGrid.ColumnDefinitions.Add(Gap);
            DynGrid.ColumnDefinitions.Add(CG2col1);
            DynGrid.ColumnDefinitions.Add(CG2col2);
            DynGrid.ColumnDefinitions.Add(CG2col3);
            DynGrid.ColumnDefinitions.Add(CG2col4);
            DynGrid.ColumnDefinitions.Add(CG2col5);
            DynGrid.ColumnDefinitions.Add(CG2col6);
            DynGrid.ColumnDefinitions.Add(CG2col7);
            DynGrid.ColumnDefinitions.Add(gap1);
            DynGrid.ColumnDefinitions.Add(CG2col8);
            DynGrid.ColumnDefinitions.Add(CG2col9);
     
            // Il y a 37 lignes prévues
            RowDefinition rowdef1 = new RowDefinition();
            // Rows keep the default star height, so they share the available height equally; with
            // 32 units, rows 1 to 16 carry controls.
            DynGrid.RowDefinitions.Add(rowdef1);
            RowDefinition rowdef2 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef2);
            RowDefinition rowdef3 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef3);
            RowDefinition rowdef4 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef4);
            RowDefinition rowdef5 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef5);
            RowDefinition rowdef6 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef6);
            RowDefinition rowdef7 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef7);
            RowDefinition rowdef8 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef8);
            RowDefinition rowdef9 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef9);
            RowDefinition rowdef10 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef10);
            RowDefinition rowdef11 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef11);
            RowDefinition rowdef12 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef12);
            RowDefinition rowdef13 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef13);
            RowDefinition rowdef14 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef14);
            RowDefinition rowdef15 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef15);
            RowDefinition rowdef16 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef16);
            RowDefinition rowdef17 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef17);
            RowDefinition rowdef18 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef18);
            RowDefinition rowdef19 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef19);
            RowDefinition rowdef20 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef20);
            RowDefinition rowdef21 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef21);
            RowDefinition rowdef22 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef22);
            RowDefinition rowdef23 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef23);
            RowDefinition rowdef24 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef24);
            RowDefinition rowdef25 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef25);
            RowDefinition rowdef26 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef26);
            RowDefinition rowdef27 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef27);
            RowDefinition rowdef28 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef28);
            RowDefinition rowdef29 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef29);
            RowDefinition rowdef30 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef30);
            RowDefinition rowdef31 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef31);
            RowDefinition rowdef32 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef32);
            RowDefinition rowdef33 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef33);
            RowDefinition rowdef34 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef34);
            RowDefinition rowdef35 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef35);
            RowDefinition rowdef36 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef36);
            RowDefinition rowdef37 = new RowDefinition();
            DynGrid.RowDefinitions.Add(rowdef37);
        }

        /// <summary>
        /// Déchargement de la vue
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GenKVARVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only disables the timer currently held in the field; it is neither disposed nor
            // detached from OnTimedEvent.
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

        /// <summary>
        /// Cycle scada
        /// </summary>
        private void InitScadaTimer()
        {
            // Each call creates a new timer and overwrites the field, so only the latest one can
            // be stopped through Unloaded.
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;

            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL; // 2 sec 
            // AutoReset keeps its default, so Elapsed repeats every interval until Enabled is set
            // to false.
            tmrScadaUnit.Enabled = true;
        }
        /// <summary>
        /// Runs on a thread-pool thread and passes the field dev as it is at tick time.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        /// <summary>
        /// Mise à jour des données en Scada
        /// </summary>
        /// <param name="dev"></param>
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // Skips the download while the device's bloc_device flag is set, so ticks during that
            // time do nothing.
            if (dev != null && !dev.bloc_device)
            {
                // Requests the whole PageVars list in one SCADA_ONE call, including all 32 units'
                // kVAR and nominal kVAR whatever the unit count shown; the grid updates through
                // its bindings on Data.
                dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars);
            }
        }

        /// <summary>
        /// Liste des variables de la page
        /// </summary>
        private static List<string> _pageVars = new List<string>() { "D1_MY_GEN_NUMBER"
        , "D1_GE01_KVAR", "D1_GE02_KVAR", "D1_GE03_KVAR", "D1_GE04_KVAR", "D1_GE05_KVAR", "D1_GE06_KVAR"
        , "D1_GE07_KVAR", "D1_GE08_KVAR", "D1_GE09_KVAR", "D1_GE10_KVAR", "D1_GE11_KVAR", "D1_GE12_KVAR"
        , "D1_GE13_KVAR", "D1_GE14_KVAR", "D1_GE15_KVAR", "D1_GE16_KVAR", "D1_GE17_KVAR", "D1_GE18_KVAR"
        , "D1_GE19_KVAR", "D1_GE20_KVAR", "D1_GE21_KVAR", "D1_GE22_KVAR", "D1_GE23_KVAR", "D1_GE24_KVAR"
        , "D1_GE25_KVAR", "D1_GE26_KVAR", "D1_GE27_KVAR", "D1_GE28_KVAR", "D1_GE29_KVAR", "D1_GE30_KVAR"
        , "D1_GE31_KVAR", "D1_GE32_KVAR", "D1_TOT_NOM_KVAR", "D1_GE01_NOM_KVAR"
        , "D1_GE02_NOM_KVAR", "D1_GE03_NOM_KVAR", "D1_GE04_NOM_KVAR", "D1_GE05_NOM_KVAR", "D1_GE06_NOM_KVAR", "D1_GE07_NOM_KVAR", "D1_GE08_NOM_KVAR"
        , "D1_GE09_NOM_KVAR", "D1_GE10_NOM_KVAR", "D1_GE11_NOM_KVAR", "D1_GE12_NOM_KVAR"
        , "D1_GE13_NOM_KVAR", "D1_GE14_NOM_KVAR", "D1_GE15_NOM_KVAR", "D1_GE16_NOM_KVAR", "D1_GE17_NOM_KVAR", "D1_GE18_NOM_KVAR", "D1_GE19_NOM_KVAR"
        , "D1_GE20_NOM_KVAR", "D1_GE21_NOM_KVAR", "D1_GE22_NOM_KVAR", "D1_GE23_NOM_KVAR", "D1_GE24_NOM_KVAR", "D1_GE25_NOM_KVAR", "D1_GE26_NOM_KVAR"
        , "D1_GE27_NOM_KVAR", "D1_GE28_NOM_KVAR", "D1_GE29_NOM_KVAR", "D1_GE30_NOM_KVAR", "D1_GE31_NOM_KVAR", "D1_GE32_NOM_KVAR"};
        /// <summary>
        /// The list order is relied on: index 0 is D1_MY_GEN_NUMBER, 1 to 32 the per-unit kVAR
        /// names, 33 D1_TOT_NOM_KVAR and 34 to 65 the nominal kVAR names; GetPrintView reads
        /// indexes 0 to 32. Every caller receives the same static list instance.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Builds a printable table, or returns null when there is no device or it is not
        /// multi-group.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
                return null;

            if (!d.IsMultiGroup())
                return null;

            // Four string columns; every row supplies all four in the order Name, Display, Value,
            // Unit.
            DataTable printTableOptions = new DataTable();
            printTableOptions.Columns.Add("Name", System.Type.GetType("System.String"));
            printTableOptions.Columns.Add("Display", System.Type.GetType("System.String"));
            printTableOptions.Columns.Add("Value", System.Type.GetType("System.String"));
            printTableOptions.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Title row from the device's Lang table, with "h" in the Display column and empty
            // Value and Unit.
            printTableOptions.Rows.Add(new object[] { d.Lang["Generator kVAR"].Value, "h", "", "" });

            // Entry 0 of PageVars adds a row only when its Data entry is an LVarParameter.
            LVarParameter var = d.Data[PageVars[0]] as LVarParameter;
            if (var != null)
                printTableOptions.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            
            // Second title row, placed before the per-unit rows.
            printTableOptions.Rows.Add(new object[] { d.Lang["Generators reactive power"].Value, "", "", "" });

            // Prints PageVars[1] to [32], the per-unit kVAR variables, whatever D1_NB_GROUP holds;
            // entries that are not LVarParameter are skipped, and nominal kVAR values are not
            // printed.
            for (int i = 1; i <= 32 ; i++)
            {
                var = d.Data[PageVars[i]] as LVarParameter;
                if (var != null)
                    printTableOptions.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            return printTableOptions;
        }

    }

    /// <summary>
    /// Multi-value converter for the per-unit label: returns values[0] × values[1] / 100 as a
    /// string, or "..." when it cannot compute.
    /// </summary>
    public class LKVARFromNOMConverter : IMultiValueConverter
    {
        /// <summary>
        /// Hold the last converted inputs; each label gets its own converter instance, so these are
        /// not shared across units.
        /// </summary>
        private int KVAR_Nom;
        private int P_Pourcent;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than two inputs gives the placeholder before any element is indexed.
            if (values == null || values.Length < 2)
                return "...";

            //Conversion directement des valeurs
            try
            {
                // Convert.ToInt32 maps null to 0, rounds non-integer numbers, and throws
                // InvalidCastException for values that are not IConvertible, such as
                // DependencyProperty.UnsetValue passed while a binding path is unresolved; that
                // case returns "...".
                KVAR_Nom = System.Convert.ToInt32(values[0]);
                P_Pourcent = System.Convert.ToInt32(values[1]);
            }
            catch (InvalidCastException)
            {
               return "...";
            }
            // A second value of 0, null included, gives "..."; otherwise the product is divided by
            // 100 as a double: 500 and 40 give 20000 / 100 = 200, shown "200", and 250 and 3 give
            // 7.5, formatted in the current culture.
            if (P_Pourcent == 0)
                return "...";        
            else 
                return System.Convert.ToString(KVAR_Nom * P_Pourcent / 100d);     
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: any binding that tries to write back through this converter gets
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }

}
