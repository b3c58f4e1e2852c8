/*
 * Shows bus energy meter values for a Gensys Compact device and refreshes them by polling. On load
 * the view takes the device from its DataContext and starts a two-second timer. For a mains device
 * it also enables or disables the bus LSB kvarh controls from the mains kW measurement. Each tick
 * asks the device to download the four bus kvarh and kWh variables in PageVars unless the device
 * is blocked, and unloading disables the timer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Drawing.Printing;
using System.Printing;
using System.Windows.Controls.Primitives;
using DravoVio.Device.GensysCompactV1.Define;
using DravoVio.Widget;
using System.Timers;

namespace DravoVio.Device.GensysCompactV1.View
{
    public partial class MeterScadaBusVW : LViewGensysCompact
    {
        public MeterScadaBusVW()
        {
            InitializeComponent();
            this.Loaded += MeterScadaBusVW_Loaded;
            this.Unloaded += MeterScadaBusVW_Unloaded;
        }
        #region EVENT
        private void MeterScadaBusVW_Loaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is not an LDeviceGensysCompact, dev stays null and no timer is
            // created.
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev != null)
            {
                InitScadaTimer();
            }
            if (dev != null && dev.IsMains)
            {
                // A mains kW measurement of 0 enables the three bus LSB kvarh controls, and any
                // other value, such as 1, disables them. This runs once per load and the timer
                // does not repeat it.
                if (Convert.ToInt32(dev.Data[MAINS_VAR_NAMES.D1_MAINS_KW_MEAS.ToString()].Value) == 0)
                {
                    D1_BUS_LSB_KVARH_DSP.IsEnabled = true;
                    D1_BUS_LSB_KVARH_LBL.IsEnabled = true;
                    D1_BUS_LSB_KVARH_UDSP.IsEnabled = true;
                }
                else
                {
                    D1_BUS_LSB_KVARH_DSP.IsEnabled = false;
                    D1_BUS_LSB_KVARH_LBL.IsEnabled = false;
                    D1_BUS_LSB_KVARH_UDSP.IsEnabled = false;
                }
            }
        }

        private void MeterScadaBusVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaBusUnit != null)
            {
                // The timer is null here when the view loaded without a device.
                tmrScadaBusUnit.Enabled = false;
            } 
        }
        #endregion

        #region TIMER GET DATA

        System.Timers.Timer tmrScadaBusUnit;
        LDeviceGensysCompact dev;
        /// <summary>
        /// Khởi tạo timer.
        /// </summary>
        private void InitScadaTimer()
        {
            tmrScadaBusUnit = new System.Timers.Timer();
            tmrScadaBusUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // The interval is in milliseconds, so polling happens every 2 seconds.
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
            tmrScadaBusUnit.Interval = 2000;
            tmrScadaBusUnit.Enabled = true;
        }
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }
        #endregion

        /// <summary>
        /// Upate SCADA data
        /// </summary>
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if (dev != null)
            {
                // While bloc_device is true the tick does nothing and waits for the next one.
                if (dev.bloc_device != true)
                {
                    dev.DownloadData(LCommType.SCADA_ONE, PageVars);
                }
            }
        }

        public static List<string> PageVars
        {
            get
            {
                // Each get builds a new list, so a caller may change it without affecting later
                // calls.
                return new List<string>()
                                                            {
                                                                MAINS_VAR_NAMES.D1_BUS_LSB_KVARH.ToString(),
                                                                MAINS_VAR_NAMES.D1_BUS_MSB_KVARH.ToString(),
                                                                MAINS_VAR_NAMES.D1_BUS_LSB_KWH.ToString(),
                                                                MAINS_VAR_NAMES.D1_BUS_MSB_KWH.ToString()
                                                            };
            }
        }
    }
}
