/*
 * Shows live bus or mains voltage, current, power and frequency values and keeps them refreshed
 * while the view is loaded. On Loaded it takes the device from DataContext and fetches the voltage
 * schema to choose which of three voltage/current panels is visible. It then fetches the group
 * count and starts a timer. Each tick downloads the PageVars names through the device unless
 * bloc_device is set, and Unloaded disables the timer. GetPrintView builds a printable four-column
 * table whose headings switch between bus and mains wording according to IsMultiGroup.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class MainGlobalViewVW : LViewLorrotec2
    {
        // Définit un minuteur pour l'appel n-seconde 2S)
        private System.Timers.Timer tmrScadaUnit;

        /// <summary>
        /// Set from DataContext in Loaded. The timer callback passes this field on, so polling does
        /// nothing useful until the view has loaded.
        /// </summary>
        private LDeviceLorrotec2 dev;

        #region Init
        public MainGlobalViewVW()
        {
            InitializeComponent();

            // Device access and polling start in Loaded, not the constructor. Each later Loaded
            // runs the whole setup again and creates a new timer.
            this.Loaded += MainGlobalViewVW_Loaded;
            this.Unloaded += MainGlobalViewVW_Unloaded;

        }

        /// <summary>
        /// chargement de la vue
        /// </summary>
        private void MainGlobalViewVW_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must be an LDeviceLorrotec2 by the time the view loads, because dev is
            // used below without a null check.
            dev = this.DataContext as LDeviceLorrotec2;

            // Initialisons les vues en fonction du schéma tension_de groupe en cours
            dev.DownloadDataCurrentValues("D1_VOLTAGE_SCHEMA");
            // The switch reads local_D1_VOLTAGE_SCHEMA right after D1_VOLTAGE_SCHEMA is
            // downloaded. Every branch leaves exactly one of the three panels visible and hides
            // the other two.
            switch (dev.local_D1_VOLTAGE_SCHEMA)
            {
                case (byte)TensionSchemaEnum.enMonophase:
                    // par defaut juste Current
                    VoltCurrent_Monophase.Visibility = Visibility.Visible;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Hidden;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    break;

                case (byte)TensionSchemaEnum.enBiphase180:
                    // seulement Biphase 180
                    VoltCurrent_Biphase_180.Visibility = Visibility.Visible;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    break;

                case (byte)TensionSchemaEnum.enTriphase120:
                    // seulement Triphase 120
                    VoltCurrent_Triphase_120.Visibility = Visibility.Visible;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Hidden;
                    VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    break;
                // Any schema value other than the three named ones shows the same panel as
                // enBiphase180.
                default:
                    VoltCurrent_Biphase_180.Visibility = Visibility.Visible;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    break;
            }

            // Determination du nombre de groupe(s) variable "D1_NB_GROUP"
            dev.DownloadDataCurrentValues("D1_NB_GROUP");

            // Initialiser le minuteur pour l'appel pour plusieurs unité
            InitScadaUnitTimer();
        }

        /// <summary>
        /// déchargement de la vue
        /// </summary>
        private void MainGlobalViewVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stop the timer
            if ((tmrScadaUnit != null))
            {
                // Disabling stops further ticks but keeps the timer object. A later Loaded assigns
                // a new timer to the field.
                this.tmrScadaUnit.Enabled = false;
            }
        }
        #endregion


        #region Methodes
        //SCADA : Timer unitid
        void InitScadaUnitTimer()
        {
            // SCADA_INTERVAL is taken as milliseconds, the unit System.Timers.Timer uses. The
            // timer keeps firing until it is disabled.
            this.tmrScadaUnit = new System.Timers.Timer();
            this.tmrScadaUnit.Elapsed += OnTimedEvent;
            this.tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            this.tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so each download here runs
        /// off the UI thread.
        /// </summary>
        void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
            // The interval is assigned again from the constant after every download.
            this.tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
        }

        /// <summary>
        /// The parameter shadows the dev field and receives it. Polling is skipped while the device
        /// is null or bloc_device is true, and it resumes on a later tick once that clears.
        /// </summary>
        void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            if (((dev != null) && !dev.bloc_device))
            {
                // Passes the PageVars property, a list built anew on each read, with SCADA_ONE as
                // the communication type.
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }
        #endregion





        #region Statique
        /// <summary>
        /// The names polled on every tick. A new list is built on each access, so changing a
        /// returned list has no effect on later reads.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                List<string> res = new List<string>
                {
                    "D1_BUS_KW",
                    "D1_BUS_KVAR",
                    "D1_BUS_COSPHI",

                    "D1_BUS_V1",
                    "D1_BUS_V2",
                    "D1_BUS_V3",

                    "D1_BUS_U31",
                    "D1_BUS_U23",
                    "D1_BUS_U12",

                    "D1_BUS_I1",

                    "D1_BUS_COSPHI",
                    "D1_BUS_KVAR",
                    "D1_BUS_KW",
                    "D1_BUS_FREQ"
                };
                return res;
            }
        }

        /// <summary>
        /// Names printed under the voltage/current section of GetPrintView, in this order.
        /// </summary>
        private static List<string> _page2
        {
            get
            {
                List<string> res = new List<string>
                {
                    "D1_BUS_V1",
                    "D1_BUS_V2",
                    "D1_BUS_V3",
                    "D1_BUS_U31",
                    "D1_BUS_U23",
                    "D1_BUS_U12",
                    "D1_BUS_I1"
                };
                return res;
            }
        }
        /// <summary>
        /// Names printed under the power section of GetPrintView, in this order.
        /// </summary>
        private static List<string> _page3
        {
            get
            {
                List<string> res = new List<string>
                {
                    "D1_BUS_KW",
                    "D1_BUS_KVAR",
                    "D1_BUS_COSPHI"
                };
                return res;
            }
        }

        /// <summary>
        /// Mise en forme tableau pour impression vue
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            // Returns null for a null device. Otherwise the table starts with a title row that has
            // "h" in Display, unlike the heading rows.
            if ((d == null))
            {
                return null;
            }
            LVarParameter data;

            DataTable res = new DataTable();
            res.Columns.Add("Name", System.Type.GetType("System.String"));
            res.Columns.Add("Display", System.Type.GetType("System.String"));
            res.Columns.Add("Value", System.Type.GetType("System.String"));
            res.Columns.Add("Unit", System.Type.GetType("System.String"));

            // IsMultiGroup chooses between bus and mains wording for the title and the first two
            // headings. The frequency heading always reads "Bus frequency".
            if (d.IsMultiGroup())
            {
                res.Rows.Add(d.Lang["Bus global view"].Value, "h", "", "");
            }
            else
            {
                res.Rows.Add(d.Lang["Mains global view"].Value, "h", "", "");
            }

            if (d.IsMultiGroup())
            {
                res.Rows.Add(d.Lang["Bus voltage/current meters"].Value, "", "", "");
            }
            else
            {
                res.Rows.Add(d.Lang["Mains voltage/current meters"].Value, "", "", "");
            }

            foreach (string varName in _page2)
            {
                // Entries that are missing or not of type LVarParameter add no row, and the
                // heading stays in the table.
                data = d.Data[varName] as LVarParameter;
                if ((data != null))
                {
                    res.Rows.Add(data.Num, data.Label, data.ValueFormatted, data.Unit.Label);
                }
            }

            // Page "Sum of bus power meters"
            if (d.IsMultiGroup())
            {
                res.Rows.Add(d.Lang["Sum of bus power meters"].Value, "", "", "");
            }
            else
            {
                res.Rows.Add(d.Lang["Sum of mains power meters"].Value, "", "", "");
            }

            foreach (string varName in _page3)
            {
                data = d.Data[varName] as LVarParameter;
                if ((data != null))
                {
                    res.Rows.Add(data.Num, data.Label, data.ValueFormatted, data.Unit.Label);
                }
            }

            //Page Bus frequency
            res.Rows.Add(d.Lang["Bus frequency"].Value, "", "", "");
            // Frequency is a single variable read by name. With every variable present, the table
            // has 1 title, 3 headings and 11 value rows.
            data = d.Data["D1_BUS_FREQ"] as LVarParameter;
            if ((data != null))
            {
                res.Rows.Add(data.Num, data.Label, data.ValueFormatted, data.Unit.Label);
            }

            return res;
        }
        #endregion
    }
}
