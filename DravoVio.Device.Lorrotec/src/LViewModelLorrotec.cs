/*
 * View model type for this device that adds nothing to LViewModelAS.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec
{
	using DravoVio.Util;

	public class LViewModelLorrotec : LViewModelAS
	{
		public LViewModelLorrotec() : base()
		{
		}
	}
}
