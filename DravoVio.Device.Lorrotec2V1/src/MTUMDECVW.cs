// ************************************************************
// Maj 14/11/2016 : Version MTU 3G
// Maj 21/11/2016 : Cas où constructeur == 11 et type moteur = 3 on cache certaines infos car pas disponible.
// ************************************************************
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    // ************************************************************
    // * Vue script de l'onglet Statut MTU (MTUMDECVW)            *
    // ************************************************************

    public partial class MTUMDECVW : LViewLorrotec2
    {
        /// <summary>
        /// Constructeur initialisant les références de ioboxes.
        /// </summary>
        public MTUMDECVW(int VConstructeur, int VMoteur)
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(MTUMDECVW_Loaded);
            this.Unloaded += new RoutedEventHandler(MTUMDECVW_Unloaded);

            // Maker 11 with engine type 3 hides the second group; the group's values are still
            // polled and still printed by GetPrintView.
            if((VConstructeur == 11) && (VMoteur == 3))
            {
                MTUMDEC2.Visibility = Visibility.Collapsed;
            }
            else
            {
                MTUMDEC2.Visibility = Visibility.Visible;
            }            
        }
        #region Event Handlers
        // ------------------------------
        // Loaded WPF Event Handler.
        // fonction : écrasé 
        //            initialise les variables device.
        // ------------------------------
        private void MTUMDECVW_Loaded(object sender, RoutedEventArgs e)
        {
            // The device comes from the DataContext, which is only reliable once loaded, so
            // polling cannot start in the constructor.
            dev = this.DataContext as LDeviceLorrotec2;
            if (dev != null)
            {
                // No timer is created when the DataContext is not an LDeviceLorrotec2, so nothing is
                // ever polled for this tab.
                this.InitScadaTimer();                                                              // Initialise le timer quand on a initialisé le device.
            }            
        }

        // ------------------------------
        // Unloaded WPF Event Handler.
        // fonction : écrasé.
        //            termine l'onglet et stop le timer.
        // ------------------------------
        private void MTUMDECVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Disabling only pauses the timer; a new one is created on each Loaded, so reloading
            // the tab adds another timer that polls on its own.
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        } 
        #endregion

        #region Own Specific
        // Timer associé a cet onglet.
        private System.Timers.Timer tmrScadaUnit;

        // Device associé a cet onglet.
        private LDeviceLorrotec2 dev;

        public static List<String> PageVars { get { return _pageVars; } }

        private void InitScadaTimer()
        {
            this.tmrScadaUnit = new System.Timers.Timer();
            this.tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            // Polls every 2000 ms, on a thread-pool thread rather than the UI thread.
            this.tmrScadaUnit.Interval = (Double)2000;
            this.tmrScadaUnit.Enabled = true;
        }

        // Evènement sur mise a jour Timer Scada Unit
        // Appel UpdateScadaData
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        // ------------------------------
        // Mise à jour des données en mode Scada.
        // On récupère juste le résultat de la demande:  COMM_TYPE_SCADA_ONE.
        // ------------------------------
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // Skips this tick while the device is busy with a single read or write; the request is
            // not queued, the next tick simply tries again.
            if (dev != null && !dev.bloc_device)                // On vérifie qu'on est pas en train de lire/écrire une var.
                dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars);
        }

        #region PRIVATE DEVICE SPECIFIC

        /// <summary>
        /// The poll list and the print list hold the same names; a variable added to the page must
        /// be added to both.
        /// </summary>
        private static List<String> _pageVars = new List<String>()
        {
            "V00202", "V00200", "V00656", "V00724", "V00654", "V00652", "V00655", "V0386"
        };

        // list unique du tableau de page, pour impression.
        private static List<String> _page1 = new List<String>()
        {
            "V00202", "V00200", "V00656", "V00724", "V00654", "V00652", "V00655", "V0386"
        };
        #endregion

        #region PUBLIC
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Two header rows with only three values each; the Unit column stays empty.
            dt.Rows.Add(new Object[] { d.Lang["MTU-MDEC"].Value, "h", ""});
            dt.Rows.Add(new Object[] { d.Lang["MTU-MDEC"].Value, "", ""});
                      
            foreach (string s in _page1)
            {
                LVarParameter v = d.Data[s] as LVarParameter;
                // Variables missing from Data or not LVarParameter are left out of the printed
                // table without error.
                if (v != null)
                {
                    dt.Rows.Add(new Object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
                }
            }
            return dt;
        }
        #endregion
        #endregion

    }
}
