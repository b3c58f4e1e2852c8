/*
 * While the view is loaded, polls four generator energy counters from the device every two seconds
 * through a System.Timers.Timer. Loaded takes the device from DataContext and starts the timer
 * only when the DataContext is an LDeviceGensysCompact. Unloaded disables the timer. Each tick
 * downloads PageVars unless the device has bloc_device set.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using DravoVio.Device.MasterCompact.Define;
using DravoVio.Device.MasterCompact;
using System.Timers;
using System.Windows;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for MeterScadaBusVW.xaml
    /// </summary>
    public partial class MeterScadaBusVW : LViewGensysCompact
    {
        private System.Timers.Timer tmrScadaBusUnit;
        /// <summary>
        /// Captured at load; ticks read this field, so they keep using the device from the last
        /// load even if DataContext changes later.
        /// </summary>
        LDeviceGensysCompact dev = null;

        public MeterScadaBusVW()
        {
            InitializeComponent();
            Loaded += new System.Windows.RoutedEventHandler(MeterScadaBusVW_Loaded);
            Unloaded += new System.Windows.RoutedEventHandler(MeterScadaBusVW_Unloaded);
        }
        private void MeterScadaBusVW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            dev = DataContext as LDeviceGensysCompact;
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        private void MeterScadaBusVW_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (tmrScadaBusUnit != null)
            {
                tmrScadaBusUnit.Enabled = false;
            }
        }

        private void InitScadaTimer()
        {
            // Each load creates a new timer and overwrites the field, so Unloaded can only disable
            // the newest one.
            tmrScadaBusUnit = new System.Timers.Timer();
            tmrScadaBusUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaBusUnit.Interval = 2000;
            tmrScadaBusUnit.Enabled = true;
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, not the UI thread, because no
        /// SynchronizingObject is set.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // While bloc_device is true a tick does nothing, but the timer keeps running, so
            // downloads resume once it clears.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }

        public static List<string> PageVars
        {
            get
            {
                // A new list is built on each call, so callers never share an instance.
                return new List<string> { 
                "D1_GEN_LSB_KVARH", "D1_GEN_MSB_KVARH", "D1_GEN_LSB_KWH", "D1_GEN_MSB_KWH"
                };
            }
        }
    }
}
