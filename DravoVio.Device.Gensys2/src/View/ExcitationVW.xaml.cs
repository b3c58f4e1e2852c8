/*
 * Shows the excitation page of a GENSYS 2.0 device and keeps its variables refreshed. On Loaded,
 * when the DataContext is an LDeviceGensys2, a System.Timers.Timer starts and each Elapsed calls
 * DownloadData with SCADA_ONE and PageVars, unless the device has bloc_device set. Unloaded only
 * disables the timer. GetPrintView separately builds a four-column table: a header row marked "h",
 * a meters section, then a control section.
 */
using DravoVio.Util;
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for ExcitationVW.xaml
    /// </summary>
    public partial class ExcitationVW : LViewGensys2
    {
        /// <summary>
        /// Polls the page variables every 2 s while the screen is loaded.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Set on each Loaded and read by the timer thread, so it holds the device from the latest
        /// load.
        /// </summary>
        private LDeviceGensys2 dev;

        public ExcitationVW( )
        {
            InitializeComponent( );
            this.Loaded += ExcitationVW_Loaded;
            this.Unloaded += ExcitationVW_Unloaded;
        }

        private void ExcitationVW_Loaded( object sender, RoutedEventArgs e )
        {
            dev = this.DataContext as LDeviceGensys2;
            // Each load assigns a new timer to tmrScadaUnit. A timer from an earlier load is only
            // disabled by Unloaded, not reused.
            if ( dev != null ) InitScadaTimer( );
        }

        private void ExcitationVW_Unloaded( object sender, RoutedEventArgs e )
        {
            // Disabling stops Elapsed. A later Loaded creates a fresh timer rather than
            // re-enabling this one.
            if ( tmrScadaUnit != null ) tmrScadaUnit.Enabled = false;
        }

        private void InitScadaTimer( )
        {
            tmrScadaUnit = new System.Timers.Timer( );
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Raised on a thread-pool thread, not the UI thread.
        /// </summary>
        private void OnTimedEvent( Object source, ElapsedEventArgs e )
        {
            UpdateScadaData( dev );
        }

        private void UpdateScadaData( LDeviceGensys2 dev )
        {
            // A blocked device skips only this tick. The timer keeps running, so polling resumes
            // on a later tick once bloc_device is false.
            if ( dev != null && !dev.bloc_device )
            {
                // PageVars builds a new 16-name list on every tick.
                dev.DownloadData( Define.LCommType.SCADA_ONE, PageVars );
            }
        }

        /// <summary>
        /// A new list on each call. Includes V1107 and V1015, which are polled but not printed.
        /// </summary>
        public static List<String> PageVars
        {
            get
            {
                return new List<String>
                { "V0000", "V0001", "V0002", "V1107", "V0019", "V1015",
                  "V2039", "V1110", "V1105", "V2033", "V2034", "V2035", "V2036", "V2037", "V2038", "V2040"
                };
            }
        }

        /// <summary>
        /// Printed under "Excitation meters"; a subset of PageVars.
        /// </summary>
        private static List<String> _page1
        {
            get
            {
                return new List<String>
                { "V0000", "V0001", "V0002", "V0019"
                };
            }
        }

        /// <summary>
        /// Printed under "Excitation control"; the last ten PageVars.
        /// </summary>
        private static List<String> _page2
        {
            get
            {
                return new List<String>
                { "V2039", "V1110", "V1105", "V2033", "V2034", "V2035", "V2036", "V2037", "V2038", "V2040"
                };
            }
        }

        /// <summary>
        /// Null without a device; each key must resolve to an LVarParameter.
        /// </summary>
        public static DataTable GetPrintView( LDeviceGensys2 d )
        {
            if ( d == null ) return null;

            DataTable dt = new DataTable( );
            dt.Columns.Add( "Name", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Display", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Value", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Unit", Type.GetType( "System.String" ) );
            // Header rows pass three values, so the Unit column is left unset.
            dt.Rows.Add( d.Lang[ "AVR output summary" ].Value, "h", "" );
            dt.Rows.Add( d.Lang[ "Excitation meters" ].Value, "", "" );
            foreach ( String a in _page1 )
            {
                // A name missing from d.Data, or not an LVarParameter, makes p null and the next
                // line throws.
                LVarParameter p = d.Data[ a ] as LVarParameter;
                // ValueFormatted uses as many decimals as the accuracy place, e.g. 12.3 with place
                // 2 prints "12.30".
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            // The finished table has 2 + 4 + 1 + 10 = 17 rows.
            dt.Rows.Add( d.Lang[ "Excitation control" ].Value, "", "" );
            foreach ( String a in _page2 )
            {
                LVarParameter p = d.Data[ a ] as LVarParameter;
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            return dt;
        }
    }
}
