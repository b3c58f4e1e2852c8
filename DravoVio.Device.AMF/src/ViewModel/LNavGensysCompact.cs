using DravoVio.Util;


namespace DravoVio.Device.AMF.ViewModel
{
	/// <summary>
	/// Navigation item whose label follows the device language and whose visibility depends on the
	/// product type.
	/// </summary>
	public class LNavGensysCompact : LNavigation
	{
		// Affichage multi-langues pour les navigations information
		protected override void BindCallback(object ctx) { this.LangName = (ctx as LDeviceGensysCompact).Lang[this.Name]; }

		// Pas d'utilisation de selon type produit
		protected override string BindSelonTypeProduitCallback(object ctx, string Name) { return Name; }

		// Affichage en fonction du type produit ("HideIfAMF", "AMF", "HideIf")
		protected override bool IsValid(object access)
		{
			// Items with no Access rule are always shown.
			if(string.IsNullOrEmpty(this.Access))
				return true;
			else
			{
				LDeviceGensysCompact dev = access as LDeviceGensysCompact;

				// Cache l'item si type produit caractère à cacher (AMF ou ...)
				if(this.Access.IndexOf("HideIfAMF") >= 0 && dev.IsAMF) return false;

				// Affiche l'item si ce n'est pas égale à...
				if(this.Access.IndexOf("HideIf") >= 0) return true;

				// Affiche l'item si type produit caractère demandé (AMF ou ...)
				if(this.Access.IndexOf("AMF") >= 0 && dev.IsAMF) return true;

				// sinon
				return false;
			}
		}
	}
}
