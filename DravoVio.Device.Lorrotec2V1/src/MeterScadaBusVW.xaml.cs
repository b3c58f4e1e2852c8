/*
 * Polls the bus energy counters of an LDeviceLorrotec2 while the view is loaded. Loaded takes the
 * device from the DataContext, requests D1_NB_GROUP once and starts a repeating timer. Each tick
 * sends the four PageVars keys through DownloadData unless bloc_device is set, and Unloaded
 * disables the timer.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using DravoVio;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for MeterScadaBusVW.xaml
    /// </summary>
    public partial class MeterScadaBusVW : LViewLorrotec2
    {
        private Timer tmrScadaBusUnit;
        private LDeviceLorrotec2 dev = null;

        public MeterScadaBusVW()
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(MeterScadaBusVW_Loaded);
            this.Unloaded += new RoutedEventHandler(MeterScadaBusVW_Unloaded);
        }
        private void MeterScadaBusVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;

            // Without a device, neither the request nor the timer is started, so the view stays
            // idle.
            if (dev != null)
                dev.DownloadDataCurrentValues("D1_NB_GROUP");

            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        private void MeterScadaBusVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaBusUnit != null)
                tmrScadaBusUnit.Enabled = false;
        }

        private void InitScadaTimer()
        {
            tmrScadaBusUnit = new Timer();
            tmrScadaBusUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaBusUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaBusUnit.Enabled = true;
        }

        /// <summary>
        /// Unlike MainVIFMeterVW, this handler does not reset the interval, so ticks stay on the
        /// fixed SCADA_INTERVAL schedule, and the callback runs on a thread-pool thread.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            this.UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            if (dev != null)
                if (!dev.bloc_device)
                {
                    dev.DownloadData(LCommType.SCADA_ONE, MeterScadaBusVW.PageVars);
                }
        }
        /// <summary>
        /// A new list is built on each access, so changes to a returned list do not carry over to
        /// the next poll.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                List<string> _pageVars = new List<string>()
                {
                    "D1_BUS_LSB_KVARH",
                    "D1_BUS_MSB_KVARH",
                    "D1_BUS_LSB_KWH",
                    "D1_BUS_MSB_KWH",
                };
                return _pageVars;
            }
        }
    }
}
