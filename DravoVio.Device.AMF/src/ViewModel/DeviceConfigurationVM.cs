using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;

namespace DravoVio.Device.AMF.ViewModel
{
	public class DeviceConfigurationVM : DeviceNavBaseVM
	{
		/// <summary>
		/// The tab title follows the "Configuration" language entry and the tree is built from the
		/// navigation of the same name.
		/// </summary>
		public DeviceConfigurationVM(LDeviceGensysCompact d) : base(d)
		{
			// Initialisation des incos & titre
			this.DisplayImg = "pack://application:,,,/DravoVio.Device.AMF;component/" + "Image/Config.png";
			this.BindLangDisplayName("Configuration");

			this.Refresh();
		}

		// Méthodes +++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		public override void Refresh()
		{
			// Refresh des propriétés du navigation
			base.Refresh();

			// Construction de la vue Navigation
			this.CreateNav("Configuration");
		}
	}
}
