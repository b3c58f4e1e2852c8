/*
 * Defines the earth fault protection page's four variables and a static builder that prints each
 * one's name, label, formatted value and unit under two heading rows. The page is built from XAML
 * and does no polling here.
 */
using DravoVio.Util;
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for EarthFaultProtectVW.xaml
    /// </summary>
    public partial class EarthFaultProtectVW : LViewGensys2
    {
        /// <summary>
        /// PageVars hands out this same instance, and GetPrintView iterates it directly, so its
        /// order is the printed order.
        /// </summary>
        private static readonly List<String> _pageVars = new List<String>
        { "V1930", "V4165", "V4166", "V4167"
        };

        public static List<String> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        public EarthFaultProtectVW( )
        {
            InitializeComponent( );
        }

        private void V1930_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e )
        {
        }

        public static DataTable GetPrintView( LDeviceGensys2 d )
        {
            if ( d == null ) return null;

            DataTable dt = new DataTable( );
            dt.Columns.Add( "Name", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Display", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Value", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Unit", Type.GetType( "System.String" ) );
            // Both heading rows use the same localized text. The first carries "h" in Display, and
            // each leaves Unit unset because only three values are given.
            dt.Rows.Add( d.Lang[ "Earth fault protection" ].Value, "h", "" );
            dt.Rows.Add( d.Lang[ "Earth fault protection" ].Value, "", "" );
            foreach ( String a in _pageVars )
            {
                LVarParameter p = d.Data[ a ] as LVarParameter;
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            return dt;
        }
    }
}
