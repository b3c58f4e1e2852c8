/*
 * WPF view type for this device that adds nothing to LViewAS.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec
{
	using Util;

	public class LViewLorrotec : LViewAS
	{
		public LViewLorrotec() : base()
		{
			
		}
	}
}
