using System.Windows;
using System.Windows.Controls;
using DravoVio.Util;
using DravoVio;

namespace DravoVio.Device.Lorrotec
{
	public class LConfigLorrotec : LPropertyChanged, LConfigIF
	{
		public string Name { get; set; }
		public string Password { get; set; }
		public string Port { get; set; }
		public string HTTPPort { get; set; }
		public string HwTypeInRange { get; set; }   // 為了顯示產品種類需要加個這個東西

		public LConfigLorrotec(string displayName)
		{
			HwTypeInRange = displayName;
			// The device's UDP port and the port of its web pages; Connect and the file transfers
			// read them.
			Port = "7024";
			HTTPPort = "80";
		}
	}
}
