using System.Windows.Controls;

using DravoVio.Util;

namespace DravoVio.Device.AMF.ViewModel
{
	public class DeviceSystemVM : DeviceNavBaseVM
	{
		/// <summary>
		/// The tab title follows the "System" language entry and the tree is built from the
		/// navigation of the same name.
		/// </summary>
		public DeviceSystemVM(LDeviceGensysCompact d) : base(d)
		{
			// Initialisation des incos & titre
			this.DisplayImg = "pack://application:,,,/DravoVio.Device.AMF;component/" + "Image/System.png";
			this.BindLangDisplayName("System");

			this.Refresh();
		}

		// Méthodes +++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		public override void Refresh()
		{
			// Refresh des propriétés du navigation
			base.Refresh();

			// Construction de la vue Navigation
			this.CreateNav("System");
		}
	}
}
