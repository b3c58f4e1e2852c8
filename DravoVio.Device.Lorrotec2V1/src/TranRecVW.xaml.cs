/*
 * Wires six buttons to actions on the device bound as DataContext. Three buttons request HTTP
 * downloads, each under its own resource name. Two open a file dialog, one for upload and one for
 * update. The last calls the device's factory reset.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Device.Lorrotec2V1.ViewModel;

namespace DravoVio.Device.Lorrotec2V1.View
{
	/// <summary>
	/// Interaction logic for TranRecVW.xaml
	/// </summary>
	public partial class TranRecVW : LViewLorrotec2
	{
		public TranRecVW()
		{
			InitializeComponent();
			// Handlers are attached in code rather than in XAML, so each button has exactly one
			// Click subscriber from this class.
			CmdDownloadFile.Click += new RoutedEventHandler(CmdDownloadFile_Click);
			CmdAlarm.Click += new RoutedEventHandler(CmdAlarm_Click);
			CmdDownLog.Click += new RoutedEventHandler(CmdDownLog_Click);
			CmdUploadFile.Click += new RoutedEventHandler(CmdUploadFile_Click);
			CmdUpdateFirmwareFile.Click += new RoutedEventHandler(CmdUpdateFile_Click);
			CmdReset.Click += new System.Windows.RoutedEventHandler(CmdReset_Click);
		}

		void CmdDownloadFile_Click(object sender, System.EventArgs e)
		{
			// DataContext is read at click time, so the action applies to whichever device the
			// view is bound to at that moment.
			LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;
			d.DownloadHTTPData("GensysFile");
		}
		void CmdDownLog_Click(object sender, System.EventArgs e)
		{
			LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;
			d.DownloadHTTPData("LogFile");
		}
		void CmdAlarm_Click(object sender, System.EventArgs e)
		{
			LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;
			d.DownloadHTTPData("AlarmsFaults");
		}
		void CmdUploadFile_Click(object sender, System.EventArgs e)
		{
			LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;
			// Passes the dialog type and null as the second argument.
			d.ConfigAndLaunchFileDialog(LFileDialogType.OPEN_UPLOAD_FILE, null);
		}

		void CmdUpdateFile_Click(object sender, System.EventArgs e)
		{
			LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;
			d.ConfigAndLaunchFileDialog(LFileDialogType.OPEN_UPDATE_FILE, null);
		}

		void CmdReset_Click(object sender, System.EventArgs e)
		{
			LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;
			// Calls the device's factory reset directly from the click.
			d.ResetFactorySettings();
		}
	}
}
