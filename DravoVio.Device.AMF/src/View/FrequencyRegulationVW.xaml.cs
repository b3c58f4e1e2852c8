using System.Windows;
using System.Collections.Generic;

using DravoVio.Device.AMF.Define;
using DravoVio.Device.AMF.ViewModel;

namespace DravoVio.Device.AMF.View
{
	public partial class FrequencyRegulationVW : LViewGensysCompact
	{
		/// <summary>
		/// Unloaded stops the timer through the shared base class.
		/// </summary>
		private LDeviceGensysCompact dev = null;		// pointeur sur device en cours


		public FrequencyRegulationVW()
		{
			InitializeComponent();

			this.Loaded += new RoutedEventHandler(this.FrequencyRegulationVW_Loaded);
			this.Unloaded += new RoutedEventHandler(this.FrequencyRegulationVW_Unloaded);
		}

		private void FrequencyRegulationVW_Loaded(object sender, RoutedEventArgs e)
		{
			// Pointer sur la structure data du device en cours
			dev = this.DataContext as LDeviceGensysCompact;

			// On active le Scada pour le device
			this.InitScadaTimer();
		}

		private void FrequencyRegulationVW_Unloaded(object sender, RoutedEventArgs e)
		{
			// On désactive le Scada pour le device
			this.DeactivateTimer();
		}

		// Liste des labels modifiés dans la vue ++++++++++++++++++++++++++++
		#region List des labels affichés
		// Liste des labels affichés
		private static List<string> _displayVars = new List<string>()
		{
			"D1_GEN_F_PCT",
			"D1_FREQ_PID",
			"D1_MY_F_FCENTER"
		};

		public static List<string> DisplayVars { get { return _displayVars; } }
		#endregion
	}
}
