using System.Windows.Controls;

using DravoVio.Util;

namespace DravoVio.Device.AMF.ViewModel
{
	public class DeviceScadaVM : DeviceNavBaseVM
	{
		/// <summary>
		/// The tab title follows the "Scada" language entry and the tree is built from the
		/// navigation of the same name.
		/// </summary>
		public DeviceScadaVM(LDeviceGensysCompact d) : base(d)
		{
			// Initialisation des incos & titre
			this.DisplayImg = "pack://application:,,,/DravoVio.Device.AMF;component/" + "Image/SystemMonitor.png";
			this.BindLangDisplayName("Scada");

			this.Refresh();
		}

		// Méthodes +++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		public override void Refresh()
		{
			// Refresh des propriétés du navigation
			base.Refresh();

			// Construction de la vue Navigation
			this.CreateNav("Scada");
		} 
	}
}
