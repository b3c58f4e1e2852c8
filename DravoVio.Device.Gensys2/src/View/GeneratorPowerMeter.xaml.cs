/*
 * Drives the generator power meter page and defines three multi-binding converters for nominal
 * power. On load the view takes its LDeviceGensys2 from DataContext and starts a timer that
 * alternates two kinds of download: every twentieth tick fetches the unit variables with
 * SCADA_UNIT, and the other ticks fetch the page variables with SCADA_ONE. Both are skipped while
 * the device is blocked. GetPrintView builds a printable table of the cos(phi), active power and
 * reactive power groups. The converters share one rule that decides whether a raw nominal value is
 * divided by ten.
 */
using DravoVio.Util;
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for GeneratorPowerMeter.xaml
    /// </summary>
    public partial class GeneratorPowerMeterVW : LViewGensys2
    {
        /// <summary>
        /// Tick counter that picks the download kind. Because it is static, every instance of this
        /// view shares it, and each Loaded resets it to 0.
        /// </summary>
        private static int nScadaUnit = 0;
        private System.Timers.Timer tmrScadaUnit;
        private LDeviceGensys2 dev;

        /// <summary>
        /// Eleven variables read with SCADA_UNIT; eight of them are also in PageVars.
        /// </summary>
        public static List<String> UnitPageVars
        {
            get
            {
                return new List<String> { "V2048", "V2039", "V4008",
                  "V0009", "V0010", "V0011", "V0018", "V0012", "V0013", "V0014", "V0019"
                };
            }
        }

        public static List<String> PageVars
        {
            get
            {
                return new List<String> { "V0015", "V0016", "V0017", "V0021",
                  "V0009", "V0010", "V0011", "V0018", "V0012", "V0013", "V0014", "V0019",
                  "V4039"
                };
            }
        }

        /// <summary>
        /// _page1, _page2 and _page3 build fresh sublists for the three printed sections, matching
        /// PageVars entries 0–3, 4–7 and 8–11; V4039 is polled but not printed.
        /// </summary>
        private static List<String> _page1
        {
            get
            {
                return new List<String>
                { "V0015", "V0016", "V0017", "V0021"
                };
            }
        }

        private static List<String> _page2
        {
            get
            {
                return new List<String>
                { "V0009", "V0010", "V0011", "V0018"
                };
            }
        }

        private static List<String> _page3
        {
            get
            {
                return new List<String>
                { "V0012", "V0013", "V0014", "V0019"
                };
            }
        }

        public GeneratorPowerMeterVW( )
        {
            InitializeComponent( );
            this.Loaded += GeneratorPowerMeterVW_Loaded;
            this.Unloaded += GeneratorPowerMeterVW_Unloaded;
        }

        private void InitScadaUnitTimer( )
        {
            tmrScadaUnit = new System.Timers.Timer( );
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent( Object source, ElapsedEventArgs e )
        {
            // Counter 0 gives a unit download, 1–19 give data downloads, 20 gives a unit download
            // again, and so on. After a unit download the next tick waits 5000 ms, and after a
            // data download it waits SCADA_INTERVAL, because setting Interval on a running timer
            // restarts its count.
            if ( ( nScadaUnit % 20 ) == 0 )
            {
                UpdateScadaUnit( dev );
                tmrScadaUnit.Interval = 5000;
            }
            else
            {
                UpdateScadaData( dev );
                tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            }
            nScadaUnit++;
            // 10000 is a multiple of 20, so wrapping to 0 keeps the one-in-twenty cadence: after
            // the tick at 9999, the next tick is a unit download either way.
            if ( nScadaUnit >= 10000 )
            {
                nScadaUnit = 0;
            }
        }

        private void UpdateScadaUnit( LDeviceGensys2 dev )
        {
            if ( dev != null && !dev.bloc_device )
            {
                dev.DownloadData( Define.LCommType.SCADA_UNIT, UnitPageVars );
            }
        }

        private void UpdateScadaData( LDeviceGensys2 dev )
        {
            if ( dev != null && !dev.bloc_device )
            {
                dev.DownloadData( Define.LCommType.SCADA_ONE, PageVars );
            }
        }

        private void GeneratorPowerMeterVW_Loaded( object sender, RoutedEventArgs e )
        {
            dev = this.DataContext as LDeviceGensys2;
            // Resetting the shared counter makes the first tick after a load a unit download. The
            // timer starts even when DataContext is not a device; in that case both update methods
            // do nothing.
            nScadaUnit = 0;
            InitScadaUnitTimer( );
        }

        private void GeneratorPowerMeterVW_Unloaded( object sender, RoutedEventArgs e )
        {
            if ( tmrScadaUnit != null ) tmrScadaUnit.Enabled = false;
        }

        public static DataTable GetPrintView( LDeviceGensys2 d )
        {
            if ( d == null ) return null;

            DataTable dt = new DataTable( );
            dt.Columns.Add( "Name", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Display", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Value", Type.GetType( "System.String" ) );
            dt.Columns.Add( "Unit", Type.GetType( "System.String" ) );
            // The title row carries "h" in Display. This row and the three section headings give
            // three values, leaving Unit unset, and the cos(phi) heading is not localized.
            dt.Rows.Add( d.Lang[ "Generator power meters" ].Value, "h", "" );
            dt.Rows.Add( "Cos(phi)", "", "" );
            foreach ( String a in _page1 )
            {
                LVarParameter p = d.Data[ a ] as LVarParameter;
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            dt.Rows.Add( d.Lang[ "Active power" ].Value, "", "" );
            foreach ( String a in _page2 )
            {
                LVarParameter p = d.Data[ a ] as LVarParameter;
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            dt.Rows.Add( d.Lang[ "Reactive power" ].Value, "", "" );
            foreach ( String a in _page3 )
            {
                LVarParameter p = d.Data[ a ] as LVarParameter;
                dt.Rows.Add( p.Name, p.Label, p.ValueFormatted, p.Unit.Label );
            }
            return dt;
        }
    }

    /// <summary>
    /// Expects values[0] as a type code, values[1] as a version and values[2] as the raw nominal
    /// value. It returns the value divided by ten when the type code is 0 and the version is below
    /// 100, or when the type code is nonzero and below 100; otherwise it returns the value
    /// unchanged. Examples: type 0, version 50, raw 1250 gives 125; type 0, version 150 gives 1250;
    /// type 120 gives 1250.
    /// </summary>
    public class LNominalPConverter : System.Windows.Data.IMultiValueConverter
    {
        public Object Convert( Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture )
        {
            double type;
            double version;
            double nominalRPower;

            // A value that cannot be cast to double, such as an unset binding value, makes the
            // binding leave its target as it is; a null value converts to 0.
            try
            {
                type = System.Convert.ToDouble( values[ 0 ] );
                version = System.Convert.ToDouble( values[ 1 ] );
                nominalRPower = System.Convert.ToDouble( values[ 2 ] );
            }
            catch ( InvalidCastException )
            {
                return Binding.DoNothing;
            }

            if ( type == 0 )
            {
                if ( version < 100 )
                {
                    return ( nominalRPower / 10 );
                }
            }
            else
            {
                if ( type < 100 )
                {
                    return ( nominalRPower / 10 );
                }
            }
            return ( nominalRPower );
        }

        /// <summary>
        /// The binding is one-way only; pushing a value back raises NotSupportedException.
        /// </summary>
        public Object[] ConvertBack( Object value, Type[] targetType, Object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException( );
        }
    }

    /// <summary>
    /// Applies the same divide-by-ten rule as LNominalPConverter but returns text with " kW"
    /// appended, formatted in the current culture. For type 5 and raw 1250 the result is "125 kW".
    /// </summary>
    public class LPUnitConverter : System.Windows.Data.IMultiValueConverter
    {
        public Object Convert( Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture )
        {
            double type;
            double version;
            double nominalPower;
            string kWUnit;

            try
            {
                type = System.Convert.ToDouble( values[ 0 ] );
                version = System.Convert.ToDouble( values[ 1 ] );
                nominalPower = System.Convert.ToDouble( values[ 2 ] );
            }
            catch ( InvalidCastException )
            {
                return Binding.DoNothing;
            }

            if ( type == 0 )
            {
                if ( version < 100 )
                {
                    kWUnit = System.Convert.ToString( nominalPower / 10 ) + " kW";
                    return ( kWUnit );
                }
            }
            else
            {
                if ( type < 100 )
                {
                    kWUnit = System.Convert.ToString( nominalPower / 10 ) + " kW";
                    return ( kWUnit );
                }
            }
            return ( System.Convert.ToString( nominalPower ) + " kW" );
        }

        public Object[] ConvertBack( Object value, Type[] targetType, Object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException( );
        }
    }

    /// <summary>
    /// Uses the same rule again with a " kVAR" suffix; for type 0, version 200 and raw 300 the
    /// result is "300 kVAR".
    /// </summary>
    public class LQUnitConverter : System.Windows.Data.IMultiValueConverter
    {
        public Object Convert( Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture )
        {
            double type;
            double version;
            double nominalPower;
            string kVARUnit;

            try
            {
                type = System.Convert.ToDouble( values[ 0 ] );
                version = System.Convert.ToDouble( values[ 1 ] );
                nominalPower = System.Convert.ToDouble( values[ 2 ] );
            }
            catch ( InvalidCastException )
            {
                return Binding.DoNothing;
            }

            if ( type == 0 )
            {
                if ( version < 100 )
                {
                    kVARUnit = System.Convert.ToString( nominalPower / 10 ) + " kVAR";
                    return ( kVARUnit );
                }
            }
            else
            {
                if ( type < 100 )
                {
                    kVARUnit = System.Convert.ToString( nominalPower / 10 ) + " kVAR";
                    return ( kVARUnit );
                }
            }
            return ( System.Convert.ToString( nominalPower ) + " kVAR" );
        }

        public Object[] ConvertBack( Object value, Type[] targetType, Object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException( );
        }
    }
}
