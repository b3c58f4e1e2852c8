/*
 * Lists the state of up to 32 generators and keeps those values refreshed while the page is shown.
 * On load it builds a grid in code and downloads D1_NB_GROUP to learn how many generators to show.
 * For each generator it adds a templated control and a label whose text a converter derives from
 * the generator's mode value and the PowerState option items. A System.Timers.Timer then asks the
 * device every 2 seconds to download all page variables, and unloading the page disables that
 * timer. A static helper turns the same variables into a four-column print table, but only for
 * prime devices.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using DravoVio.Device.GensysCompactV1.Define;
using DravoVio.Device;
using DravoVio.Util;
using System.Timers;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Logique d'interaction pour GenStateCodeVW.xaml
    /// </summary>
    public partial class GenStateCodeVW : LViewGensysCompact
    {
        /// <summary>
        /// Created anew by InitScadaTimer on each load and only disabled on unload; the next load
        /// assigns a new timer to this field.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Device read from DataContext in the Loaded handler. RAZGEState and the timer callback
        /// read it from this field.
        /// </summary>
        LDeviceGensysCompact dev;
        /// <summary>
        /// Index 0 is the local generator number, and indices 1 to 32 are D1_MODE_GE01 to
        /// D1_MODE_GE32, so index i belongs to generator i. GetPrintView depends on this layout,
        /// and each timer tick downloads the whole list.
        /// </summary>
        private static List<string> _pageVars = new List<string>
                                                            {                                                                 
                                                                "D1_MY_GEN_NUMBER",
                                                                "D1_MODE_GE01",
                                                                "D1_MODE_GE02",
                                                                "D1_MODE_GE03",
                                                                "D1_MODE_GE04",
                                                                "D1_MODE_GE05",
                                                                "D1_MODE_GE06",
                                                                "D1_MODE_GE07",
                                                                "D1_MODE_GE08",
                                                                "D1_MODE_GE09",
                                                                "D1_MODE_GE10",
                                                                "D1_MODE_GE11",
                                                                "D1_MODE_GE12",
                                                                "D1_MODE_GE13",
                                                                "D1_MODE_GE14",
                                                                "D1_MODE_GE15",
                                                                "D1_MODE_GE16",
                                                                "D1_MODE_GE17",
                                                                "D1_MODE_GE18",
                                                                "D1_MODE_GE19",
                                                                "D1_MODE_GE20",
                                                                "D1_MODE_GE21",
                                                                "D1_MODE_GE22",
                                                                "D1_MODE_GE23",
                                                                "D1_MODE_GE24",
                                                                "D1_MODE_GE25",
                                                                "D1_MODE_GE26",
                                                                "D1_MODE_GE27",
                                                                "D1_MODE_GE28",
                                                                "D1_MODE_GE29",
                                                                "D1_MODE_GE30",
                                                                "D1_MODE_GE31",
                                                                "D1_MODE_GE32" 
                                                                
                                                              };

        // Properties
        public static List<string> PageVars { get { return _pageVars; } }

        public GenStateCodeVW()
        {
            InitializeComponent();
            // Both handlers are attached here, so the refresh timer starts and stops with the
            // page's Loaded and Unloaded events.
            this.Loaded += new RoutedEventHandler(LViewGensysCompact_Loaded);
            this.Unloaded += new RoutedEventHandler(LViewGensysCompact_Unloaded);            
        }

        private void LViewGensysCompact_Loaded(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceGensysCompact;
            // Each load builds a fresh grid and sets it as ListGE's content, which replaces the
            // grid from any earlier load instead of adding to it.
            Grid DynGrid = new Grid();
            this.ListGE.Content = DynGrid;
            CreateGridAndHeader(DynGrid);
            int NbGE = 32;
            List<LVariableIF> ListDataTemp = new List<LVariableIF>();
            // D1_NB_GROUP is downloaded on its own before any rows are built. A null or empty
            // result falls back to 32 generators and writes 0 to every mode value through
            // RAZGEState.
            ListDataTemp = dev.DownloadDataValues(new List<string>() { "D1_NB_GROUP" });//download nombre d'engines active
            if (ListDataTemp == null || ListDataTemp.Count == 0)
            {
                NbGE = 32;//mettre en automatique 32 comme valeur par defaut
                RAZGEState();//On reset les new états des groupes
            }
            else
            {
                LVarParameter varnb = ListDataTemp[0] as LVarParameter;
                // The parameter value is converted to a 16-bit integer and used as the upper bound
                // of the loop below; a value of 0 adds no generators.
                NbGE = Convert.ToInt16(varnb.Value);//on cast en short la valeur du parametre
            }
            //On créé la liste de l'état des différents groupes à partir du parametre D1_NB_GROUP
            for (int i = 1; i <= NbGE; i++)
            {
                // Generators are numbered from 1, matching the two-digit suffix of their mode
                // variables.
                AddGEIntoView(DynGrid, i);
            }
            //Initialisation du process de download regulier des variables de la page
            if (dev != null)
            {
                // The refresh timer starts only after all rows exist.
                this.InitScadaTimer();
            }
        }

        public void RAZGEState()
        {
            // Writes 0 to the mode variable of all 32 generators, building each name with a
            // two-digit suffix: i = 7 gives D1_MODE_GE07 and i = 12 gives D1_MODE_GE12.
            string NameVariable = "D1_MODE_GE";
            string NoGe = "";
            for (int i = 1; i <= 32; i++)
            {
                //construction du mode du generateur
                if (i < 10)
                {
                    NoGe = "0" + Convert.ToString(i);
                }
                else
                {
                    NoGe = Convert.ToString(i);
                }
                // Each write goes through the device's Data indexer, so every name from
                // D1_MODE_GE01 to D1_MODE_GE32 must exist there.
                dev.Data[NameVariable + NoGe].Value = 0;//set the state to stop
            }
        }

        public void AddGEIntoView(Grid DynGrid, int noGE)
        {            
            //textblock
            string NoGe = "";
            // Pads to two digits so the binding paths match the variable names: 5 becomes "05",
            // while 23 stays "23".
            if (noGE < 10)
            {
                NoGe = "0" + Convert.ToString(noGE);//mise en forme du numero pour avoir un nombre a 2 chiffres
            }
            else
            {
                NoGe = Convert.ToString(noGE);//mise en forme du numero pour avoir un nombre a 2 chiffres
            }

            Control DynControl = new Control();
            // The control's DataContext is bound to the generator's variable object itself, which
            // the GensysCompactDSP template then renders. FindResource throws if that key is not
            // found.
            Binding MyBindingLogic = new Binding("Data[D1_MODE_GE" + NoGe + "]");//création du binding                 
            DynControl.SetBinding(FrameworkElement.DataContextProperty, MyBindingLogic);
            DynControl.Template = (ControlTemplate)FindResource("GensysCompactDSP");

            Label DynLabel = new Label();
            // The converter receives the generator's mode value first and the PowerState option
            // items second, and its result becomes the label content.
            MultiBinding multiBinding = new MultiBinding();
            Binding DataCompilBinding = new Binding("Data[D1_MODE_GE" + NoGe + "].Value");//Variable
            Binding ConstCompilBinding = new Binding("Data.Constant.Options[PowerState].Items"); //constantes
            multiBinding.Bindings.Add(DataCompilBinding);
            multiBinding.Bindings.Add(ConstCompilBinding);
            multiBinding.Converter = new LStateCodeConverter();
            DynLabel.SetBinding(ContentControl.ContentProperty, multiBinding);

            // Generators 1 to 16 go in columns 0 and 1 at row noGE, and 17 to 32 go in columns 3
            // and 4 at row noGE − 16. For example, generator 20 lands in row 4, columns 3 and 4.
            // Row 0 and columns 2 and 5 receive no generator controls.
            if (noGE > 16)
            {
                Grid.SetRow(DynControl, noGE - 16);
                Grid.SetColumn(DynControl, 3);
                Grid.SetRow(DynLabel, noGE - 16);
                Grid.SetColumn(DynLabel, 4);
            }
            else
            {
                Grid.SetRow(DynControl, noGE);
                Grid.SetColumn(DynControl, 0);
                Grid.SetRow(DynLabel, noGE);
                Grid.SetColumn(DynLabel, 1);
            }

            DynGrid.Children.Add(DynControl);
            DynGrid.Children.Add(DynLabel);
        }
        
        public void CreateGridAndHeader(Grid DynGrid)
        {
            //les definitions des colonnes
            ColumnDefinition col1 = new ColumnDefinition();
            // Six star-sized columns weighted 2:1:1:2:1:1, so the left and right halves have the
            // same proportions. Columns 0 and 3 hold the templated controls, and columns 1 and 4
            // hold the state labels.
            col1.Width = new GridLength(2, GridUnitType.Star);
            ColumnDefinition col2 = new ColumnDefinition();
            col2.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition col3 = new ColumnDefinition();
            col3.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition col4 = new ColumnDefinition();
            col4.Width = new GridLength(2, GridUnitType.Star);
            ColumnDefinition col5 = new ColumnDefinition();
            col5.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition col6 = new ColumnDefinition();
            col6.Width = new GridLength(1, GridUnitType.Star);

            DynGrid.ColumnDefinitions.Add(col1);
            DynGrid.ColumnDefinitions.Add(col2);
            DynGrid.ColumnDefinitions.Add(col3);
            DynGrid.ColumnDefinitions.Add(col4);
            DynGrid.ColumnDefinitions.Add(col5);
            DynGrid.ColumnDefinitions.Add(col6);

            //les definitions des lignes
            RowDefinition row1 = new RowDefinition();
            // Adds 32 rows (indices 0 to 31) at the default height; placement in AddGEIntoView
            // uses rows 1 to 16.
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
            DynGrid.RowDefinitions.Add(row32);
        }

        private void LViewGensysCompact_Unloaded(object sender, RoutedEventArgs e)
        {
            // Disabling the timer stops further Elapsed events while the page is away. The timer
            // object stays in the field until the next load replaces it.
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }
       
        /// <summary>
        /// Initialisation du process de lecture cyclique de certaines valeurs
        /// </summary>
        private void InitScadaTimer()
        {
            // Elapsed is raised on a thread-pool thread, not the UI thread, so the device download
            // runs in the background every 2000 ms until Unloaded disables the timer.
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000; // Toutest les 2 secondes d'allumés
            tmrScadaUnit.Enabled = true;            
        }

        /// <summary>
        /// Appel a la lecture de certaines valeurs
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            if (dev != null)
            {                
                // Passes the stored device on each tick, so refreshes follow whatever device the
                // last load read from DataContext.
                UpdateScadaData(dev);
            }
        }
        
        /// <summary>
        /// Lecture de certaines valeurs
        /// </summary>
        /// <param name="dev"></param>
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if (dev != null)
            {
                // While the device's bloc_device flag is set, a tick does nothing and the next
                // tick tries again. Otherwise every name in PageVars is requested with the
                // SCADA_ONE communication type.
                if (!dev.bloc_device)
                {    
                    dev.DownloadData(LCommType.SCADA_ONE, PageVars);
                }
            }
        }

        public static System.Data.DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // Only prime devices get a table; a null device or a device of any other kind returns
            // null.
            if (d == null || d.IsPrime == false) return null;
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

           
            dt.Rows.Add(new object[] { d.Lang["Power plant status"].Value, "h", "", "" });
            // Index 0 is D1_MY_GEN_NUMBER, printed alone under the plant status heading.
            LVarParameter var = d.Data[PageVars[0]] as LVarParameter;
            dt.Rows.Add(new object[] {  var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            dt.Rows.Add(new object[] { d.Lang["Generators state"].Value, "", "", "" });
            // i runs from 1 to 32, covering every mode variable in _pageVars. Each of these names
            // must be present in the data as an LVarParameter with a Unit for its row to be built.
            for (int i = 1; i < 33; i++)
            {
                var = d.Data[_pageVars[i]] as LVarParameter;//with d.Data[v]
                dt.Rows.Add(new object[] {  var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            return dt;
        }

        }
}
