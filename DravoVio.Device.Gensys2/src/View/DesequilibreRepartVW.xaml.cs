/*
 * Supplies the uneven load sharing page: six fixed variable names, split into a kW group and a
 * kVAR group, and a static builder that turns a device's current values into a four-column string
 * table for printing. The XAML supplies the layout, and the class holds no per-instance state.
 */
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for DesequilibreRepartVW.xaml
    /// </summary>
    public partial class DesequilibreRepartVW : LViewGensys2
    {
        /// <summary>
        /// Returns the shared static list itself, so any change a caller makes to it is seen by
        /// every later caller.
        /// </summary>
        public static List<String> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        private static readonly List<String> _pageVars = new List<String>
        { "V4109", "V4110", "V4111", "V4112", "V4113", "V4114"
        };

        /// <summary>
        /// The first three page variables, printed under the kW heading; _group2 holds the last
        /// three, printed under kVAR.
        /// </summary>
        private static readonly List<String> _group1 = new List<String>
        { "V4109", "V4110", "V4111"
        };

        private static readonly List<String> _group2 = new List<String>
        { "V4112", "V4113", "V4114"
        };

        public DesequilibreRepartVW(  )
        {
            InitializeComponent( );
        }
        
        /// <summary>
        /// Rows come in a fixed order: two empty spacer rows, a title row with "h" in the Display
        /// column, then each heading row followed by its group's Name, Label, formatted value and
        /// unit label. Rows given only three values leave the Unit column unset.
        /// </summary>
        public static DataTable GetPrintView( LDeviceGensys2 d )
        {
            if ( d == null ) return null;

            DataTable dt = new DataTable( );
            dt.Columns.Add( "Name", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Display", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Value", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Unit", Type.GetType( "System.String" ) );
            for ( int i = 0; i < 2; i++ )
            {
                dt.Rows.Add( "", "", "", "" );
            }
            dt.Rows.Add( d.Lang[ "Uneven load sharing" ].Value, "h", "" );
            dt.Rows.Add( d.Lang[ "Uneven kW" ].Value, "", "" );
            foreach ( String a in _group1 )
            {
                LVarParameter p = d.Data[ a ] as LVarParameter;
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            dt.Rows.Add( d.Lang[ "Uneven kVAR" ].Value, "", "" );
            foreach ( String a in _group2 )
            {
                LVarParameter p = d.Data[ a ] as LVarParameter;
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            return dt;
        }
    }
}
