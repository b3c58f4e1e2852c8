using System.Windows;
using System.Collections.Generic;

using DravoVio.Device.AMF.Define;
using DravoVio.Device.AMF.ViewModel;

namespace DravoVio.Device.AMF.View
{
	public partial class VoltageRegulationVW : LViewGensysCompact
	{
		private LDeviceGensysCompact dev;		// pointeur sur device en cours

		public VoltageRegulationVW()
		{
			InitializeComponent();

			this.Loaded += new RoutedEventHandler(this.VoltageRegulationVW_Loaded);
			this.Unloaded += new RoutedEventHandler(this.VoltageRegulationVW_Unloaded);
		}

		/// <summary>
		/// Unloaded stops the timer through the shared base class.
		/// </summary>
		private void VoltageRegulationVW_Loaded(object sender, RoutedEventArgs e)
		{
			// Pointer sur la structure data du device en cours
			dev = this.DataContext as LDeviceGensysCompact;

			// On active le Scada pour le device
			this.InitScadaTimer();
		}

		private void VoltageRegulationVW_Unloaded(object sender, RoutedEventArgs e)
		{
			// On désactive le Scada pour le device
			this.DeactivateTimer();
		}

		// Liste des labels modifiés dans la vue ++++++++++++++++++++++++++++
		#region List des labels affichés
		// Liste des labels affichés
		private static List<string> _displayVars = new List<string>()
		{
			"D1_GEN_U31_PCT",
			"D1_U_EQ_U_PID",
			"D1_MY_U_UCENTER_G"
		};

		public static List<string> DisplayVars { get { return _displayVars; } }
		#endregion
	}
}
