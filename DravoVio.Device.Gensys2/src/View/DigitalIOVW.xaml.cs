/*
 * Shows digital inputs and outputs and keeps them current by polling. When the view loads with an
 * LDeviceGensys2 as DataContext, it starts a timer, and each tick asks the device to download the
 * 25 page variables. Unloading disables the timer. GetPrintView separately turns the same
 * variables into a sectioned table for printing.
 */
using DravoVio.Util;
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
    /// Interaction logic for DigitalIO.xaml
    /// </summary>
    public partial class DigitalIOVW : LViewGensys2
    {
        /// <summary>
        /// Created on each load that finds a device; its Elapsed event runs on a thread-pool
        /// thread, not on the UI thread.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        private LDeviceGensys2 dev;

        /// <summary>
        /// Builds a new list on every call, and GetPrintView depends on its order: indices 0–15 are
        /// digital inputs, 16–19 relay outputs and 20–24 transistor outputs.
        /// </summary>
        public static List<String> PageVars
        {
            get
            {
                return new List<String> {
                    "V2005", "V2000", "V2001", "V2002", "V2804", "V2805", "V2806", "V2807", "V2808", "V2809", "V2810", "V2811",
                    "V2812", "V2813", "V2814", "V2815", "V2016", "V2017", "V2018", "V2019", "V2020", "V2021", "V2022", "V2023", "V2024"
                };
            }
        }

        public DigitalIOVW( )
        {
            InitializeComponent( );
            this.Loaded += DigitalIOVW_Loaded;
            this.Unloaded += DigitalIOVW_Unloaded;
        }

        private void DigitalIOVW_Loaded( object sender, RoutedEventArgs e )
        {
            dev = this.DataContext as LDeviceGensys2;
            // Without a device no timer is started, so the page is not polled.
            if ( dev != null ) InitScadaTimer( );
        }

        private void DigitalIOVW_Unloaded( object sender, RoutedEventArgs e )
        {
            // Disabling rather than disposing leaves the timer object in place; a later load
            // replaces it with a new one.
            if ( tmrScadaUnit != null ) tmrScadaUnit.Enabled = false;
        }

        private void InitScadaTimer( )
        {
            tmrScadaUnit = new System.Timers.Timer( );
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent( Object source, ElapsedEventArgs e )
        {
            UpdateScadaData( dev );
        }

        private void UpdateScadaData( LDeviceGensys2 dev )
        {
            // Skips the download while the device's bloc_device flag is set, so polling resumes by
            // itself once the flag clears.
            if ( dev != null && !dev.bloc_device )
            {
                dev.DownloadData( Define.LCommType.SCADA_ONE, PageVars );
            }
        }

        public static DataTable GetPrintView( LDeviceGensys2 d )
        {
            if ( d == null ) return null;

            DataTable dt = new DataTable( );
            dt.Columns.Add( "Name", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Display", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Value", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Unit", Type.GetType( "System.String" ) );
            // The title row carries "h" in its Display column, unlike the section heading rows
            // below it.
            dt.Rows.Add( d.Lang[ "Digital input/output" ].Value, "h", "", "" );
            dt.Rows.Add( d.Lang[ "Digital input" ].Value, "", "", "" );
            for ( int i = 0; i < 16; i++ )
            {
                LVarParameter p = d.Data[ PageVars[ i ] ] as LVarParameter;
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            dt.Rows.Add( d.Lang[ "Relay outputs" ].Value, "", "", "" );
            for ( int i = 16; i < 20; i++ )
            {
                LVarParameter p = d.Data[ PageVars[ i ] ] as LVarParameter;
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            dt.Rows.Add( d.Lang[ "Digital transistor outputs" ].Value, "", "", "" );
            for ( int i = 20; i < 25; i++ )
            {
                LVarParameter p = d.Data[ PageVars[ i ] ] as LVarParameter;
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            return dt;
        }
    }
}
