using System.Collections.Generic;
using System.Windows;
using DravoVio.Widget.Printing;
//***********************************************************************************
namespace DravoVio.Device.Lorrotec.View
{
    /// <summary>
    /// Interaction logic for SerialCommVW.xaml
    /// </summary>
    public partial class SerialCommVW : LViewLorrotec
    {
        /// <summary>
        /// Variables shown on this page. Keep this list in step with _GROUP1, which drives
        /// printing.
        /// </summary>
        private static readonly List<string> _pageVars = new List<string>()
        {
            "V01215", "V01216", //  MODBUS RTU - RS485
        };
        private static readonly string[] _GROUP1 = new string[] { "V01215", "V01216", };
      
        /// <summary>
        /// Constructor
        /// </summary>
        public SerialCommVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Get the printing data
        /// </summary>
        public static void GetPrintData(LDeviceLorrotec dev, LDataTable data)
        {
            LVarLorrotec v;

            // Header and subheader texts are looked up in dev.Lang by these exact keys.
            data.AddHeader(dev.Lang["Communication ports"].Value);

            data.AddSubHeader(dev.Lang["Modbus RTU - RS485"].Value);
            foreach (string s in _GROUP1)
            {
                // Each name must exist in dev.Data as an LVarLorrotec, or the null cast result
                // throws on the next line.
                v = dev.Data[s] as LVarLorrotec;
                data.AddRow(v.Name, v.Label, v.ValueFormatted, v.Unit.Label);
            }

        }

        /// <summary>
        /// Page variables
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        
    }
}
