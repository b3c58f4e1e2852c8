/*
 * Code-behind for a view of generator kW, kVAR and cos(phi) readings, which it polls every 2000 ms
 * while loaded. On Loaded it caches the DataContext device and starts a System.Timers.Timer. The
 * timer's Elapsed handler asks that device to download the three page variables with
 * LCommType.SCADA_ONE, and Unloaded disables the timer. The static GetPrintView builds a
 * four-column print table and, unlike the two protection views, skips any name whose Data entry is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using System.Threading;
using DravoVio.Device.MasterCompact.Define;
using System.Timers;
using System.Windows.Threading;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// MainPMeterVW.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainPMeterVW : LViewGensysCompact
    {
        /// <summary>
        /// The timer is created again on every Loaded event. Its Elapsed handler runs on a
        /// thread-pool thread, not the UI thread.
        /// </summary>
        System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// This device is captured at load time. The timer callback reads this field, not
        /// DataContext.
        /// </summary>
        private LDeviceGensysCompact dev;

        /// <summary>
        /// This list is also passed to DownloadData on each tick, so it decides which values get
        /// refreshed.
        /// </summary>
        private static List<String> _pageVars = new List<string>()
        {
            "D1_GEN_KW", "D1_GEN_KVAR", "D1_GEN_COSPHI"
        };
        public static List<String> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// Unlike the protection views, these page lists are properties that build a new
        /// one-element list on each read.
        /// </summary>
        private static List<String> _page1
        {
            get
            {
                return new List<String>()
                {
                    "D1_GEN_KW"
                };
            }
        }
        private static List<String> _page2
        {
            get
            {
                return new List<String>()
                {
                    "D1_GEN_KVAR"
                };
            }
        }
        private static List<String> _page3
        {
            get
            {
                return new List<String>()
                {
                    "D1_GEN_COSPHI"
                };
            }
        }

        /// <summary>
        /// Returns null for a null device. Otherwise it builds a title row and then three heading
        /// rows, each followed by at most one parameter row, which gives 4 to 7 rows.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            dt.Rows.Add(new object[] {
                d.Lang["Power plan power meters"].Value,
                "h",
                string.Empty,
                string.Empty
            });
            dt.Rows.Add(new object[] {
                d.Lang["Active power"].Value,
                string.Empty,
                string.Empty,
                string.Empty
            });
            LVarParameter vp;
            foreach (String varName in _page1)
            {
                // A null entry drops only that parameter's row. Its heading row has already been
                // added.
                if (d.Data[varName] != null)
                {
                    vp = d.Data[varName] as LVarParameter;
                    dt.Rows.Add(new object[] {
                        vp.Num,
                        vp.Label,
                        vp.ValueFormatted,
                        vp.Unit.Label
                    });
                }
            }
            dt.Rows.Add(new object[] {
                d.Lang["Reactive power"].Value,
                string.Empty,
                string.Empty,
                string.Empty
            });
            foreach (String varName in _page2)
            {
                if (d.Data[varName] != null)
                {
                    vp = d.Data[varName] as LVarParameter;
                    dt.Rows.Add(new object[] {
                        vp.Num,
                        vp.Label,
                        vp.ValueFormatted,
                        vp.Unit.Label
                    });
                }
            }
            dt.Rows.Add(new object[] {
                d.Lang["Cos(phi)"].Value,
                string.Empty,
                string.Empty,
                string.Empty
            });
            foreach (String varName in _page3)
            {
                if (d.Data[varName] != null)
                {
                    vp = d.Data[varName] as LVarParameter;
                    dt.Rows.Add(new object[] {
                        vp.Num,
                        vp.Label,
                        vp.ValueFormatted,
                        vp.Unit.Label
                    });
                }
            }

            return dt;
        }

        public MainPMeterVW()
        {
            InitializeComponent();

			this.Loaded += MainPMeterVW_Loaded;
			this.Unloaded += MainPMeterVW_Unloaded;
		}

		/// <summary>
		/// Each Loaded event starts a new timer and overwrites tmrScadaUnit. The timer from an
		/// earlier load is left disabled by Unloaded.
		/// </summary>
		private void MainPMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
			InitScadaUnitTimer();
		}

		private void MainPMeterVW_Unloaded(object sender, RoutedEventArgs e)
		{
			// The field is still null if Unloaded runs before any Loaded.
			if (tmrScadaUnit != null)
			{
				tmrScadaUnit.Enabled = false;
			}
		}

		private void InitScadaUnitTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Setting Interval on an enabled timer restarts its countdown. The next tick therefore
        /// comes 2000 ms after this download returns, not on a fixed schedule.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
			tmrScadaUnit.Interval = 2000;
        }

        private void UpdateScadaUnit(LDeviceGensysCompact dev)
        {
        }

        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // No download happens when no device was captured or when bloc_device is true.
            if (dev == null || dev.bloc_device == true)
            {
                return;
            }

            dev.DownloadData(LCommType.SCADA_ONE, _pageVars);
        }
    }
}
