/*
 * Shows a progress window for device transfers over Ethernet and drives it by polling from the UI
 * thread. The window's first activation calls Process, which picks an upload, a download or a
 * fixed one-minute wait according to the progress name passed to the constructor. The transfer
 * loops read the progress value from the communication object and push it to the progress bar
 * until the HTTP connection returns to NotConnect; they then show the outcome or close the window.
 * The close/cancel button uses its own caption as its state.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using DravoVio.Comm;
using DravoVio.Util;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View 
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Refresh invokes this no-op synchronously at Render priority. The dispatcher therefore
        /// first runs pending work of that priority or higher, so the element repaints before the
        /// call returns.
        /// </summary>
        private static Action EmptyDelegate = delegate() { };

        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
        }
    }
	/// <summary>
	/// Interaction logic for ProgressBarVW.xaml
	/// </summary>
	public partial class ProgressBarVW : Window
	{
		LDeviceLorrotec2 _dev;
		string _progress;
		bool _activedProcess = false;
		
		/// <summary>
		/// Static field behind the NoTry instance property, so all ProgressBarVW windows share one
		/// try counter.
		/// </summary>
		private static int _notry = 0;		
		/// <summary>
		/// No d'essai en cours
		/// </summary>
		public int NoTry
		{
			get { return _notry; }
			set { _notry = value; }
		}
		
		private bool _enableProcess = true;
		
		private delegate void UpdateProgressBarDelegate(DependencyProperty dp, Object value);
		
		static ProgressBarVW()
			
		{
			
		}
		
		public ProgressBarVW (LDeviceLorrotec2 dev, string progress)
		{
			this.InitializeComponent();
			
			_dev = dev;
			_progress = progress;
			
			// The button starts captioned Close; CmdCancel_Click decides what to do by comparing
			// this caption with translated texts.
			CmdCancel.Content = _dev.Lang["Close"].Value;
			CmdCancel.Visibility = Visibility.Visible;
		}
		
		private void Process()
		{	
			Trace.WriteLine("ProgressBarVW Process");
			// Any name other than the three recognised ones falls through to the timed wait.
			if (_progress == "SendProgress" || _progress == "UpdateProgress")
			{
				UploadProcess ();
				return;
				
			}
			
			if (_progress == "RecvProgress")
			{
				DownloadProcess ();
				return;			
			}	
			
			TimerProcess();
		}
		
		private void WaitPumping(int milliseconds)
		{
			DispatcherFrame frame = new DispatcherFrame();
			// A nested dispatcher frame keeps the window processing input and rendering during the
			// wait; the Background-priority timer ends the frame when it fires.
			DispatcherTimer timer = new DispatcherTimer(TimeSpan.FromMilliseconds(milliseconds), DispatcherPriority.Background, delegate { frame.Continue = false; }, this.Dispatcher);
			Dispatcher.PushFrame(frame);
			timer.Stop();
		}
		
		private void TimerProcess ()
		{
			double value = 0;
			UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(PgbStatus.SetValue);
			LabStatus.Content = _dev.Lang["Initialization"].Value + "...";
			int i = 0;
			while (i < 60)
			{
				WaitPumping(1000);
			
				i++;
				// Integer arithmetic: i = 1 gives 1, i = 30 gives 50 and i = 60 gives 100, reached
				// after about 60 seconds.
				value = (i*100)/60;
				this.Dispatcher.Invoke(updatePbDelegate, DispatcherPriority.Background, new object[] { RangeBase.ValueProperty, value });

			}

			Close();
			
		}
		
		private void UploadProcess ()
		{
			LabStatus.Content = _dev.Lang["Uploading"].Value + "...";
			double value = 0;
			UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(PgbStatus.SetValue);
			LCommEthernet comm = _dev.Protocol.Comm as LCommEthernet;	
				
			// Process the values
			do
			{
					// The progress value is cast to byte before display, and the status text
					// switches once it reads 100.
					value = (byte)comm.GetVariable(_progress);					
					this.Dispatcher.Invoke(updatePbDelegate, DispatcherPriority.Background, new object[] { RangeBase.ValueProperty, value });

					if (value == 100)
					{
						LabStatus.Content = _dev.Lang["Waiting for response"].Value + "...";
					}
					
				}while(comm.Http.State!= LCommEthernet.ConnState.NotConnect);
			
			// Once the connection closes, a null response means failure for SendProgress, shown
			// with the button enabled, while UpdateProgress simply closes the window.
			if (comm.Http.HttpRespond == null )
			{
				if (_progress == "SendProgress")
				{
					LabStatus.Content = _dev.Lang["Upload failed"].Value;
					CmdCancel.IsEnabled = true;
					return;
				}
				
				if (_progress == "UpdateProgress")
				{
					Close();
					return;
				}
			}
			else
			{

				if (_progress == "SendProgress")
				{
					string[] split = new string[] {"\n\r"};
				
					string[] lines =  comm.Http.HttpRespond.Split(split, StringSplitOptions.RemoveEmptyEntries);
				
					if ( lines != null && lines.Length >= 1)
					{
						String message;
				
						// The message is the first line's text after the five characters of
						// "<pre>". If the tag is absent, IndexOf gives -1 and the text from index
						// 4 is shown.
						int debPos = lines[0].IndexOf("<pre>");
					
						message = lines[0].Substring(debPos + 5);

						LabStatus.Content = message;
					}
					
					CmdCancel.IsEnabled = true;
					return;
				}
			
				if (_progress == "UpdateProgress")
				{
					Close();
				}
			}


		}
		
		private void DownloadProcess ()
		{
			LabStatus.Content = _dev.Lang["Waiting for response"].Value + "...";
			double value = 0;
			UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(PgbStatus.SetValue);
			
			LCommEthernet comm = _dev.Protocol.Comm as LCommEthernet;
			int i = 0;
			// Waits up to 51 polls about 10 ms apart for the reply to arrive (Receiving) before showing download
			// progress.
			do 
			{
				Thread.Sleep (10);
				i++;
				
				value = (byte)comm.GetVariable(_progress);
				} 
			while (i <= 50 && comm.Http.State != LCommEthernet.ConnState.Receiving);
			
			LabStatus.Content = _dev.Lang["Downloading"].Value + "...";
			
			do
			{
					value = (byte)comm.GetVariable(_progress);				
					this.Dispatcher.Invoke(updatePbDelegate, DispatcherPriority.Background, new object[] { RangeBase.ValueProperty, value });

			}while(comm.Http.State!= LCommEthernet.ConnState.NotConnect);		
			
			if (comm.Http.HttpRespond == null)
			{
				Close ();
				return;
			}
			
			// A response containing "password name" is treated as refused access; the window stays
			// open with the button enabled.
			if (comm.Http.HttpRespond.Contains("password name"))
			{
				LabStatus.Content = _dev.Lang["Access denied"].Value;
				CmdCancel.IsEnabled = true;	
				return;
			}
			
			Close ();
		}
		
		private void CmdCancel_Click(object sender, RoutedEventArgs e)
		{
			_enableProcess = false;
						
			// With the caption Cancel, a click requests a transaction abort and relabels the
			// button Close. With the caption Close, a click restores the Cancel caption and closes
			// the window.
			if(this.CmdCancel.Content.ToString() == _dev.Lang["Cancel"].Value)
			{
				LabStatus.Content = _dev.Lang["Cancel"].Value + "...";
				LabStatus.Refresh();
				((LCommEthernet) _dev.Protocol.Comm).SetTransactionAbort (true);
				this.CmdCancel.Content = _dev.Lang["Close"].Value;
				return;
			}
			if ((this.CmdCancel).Content.ToString() == _dev.Lang["Close"].Value)
			{
				this.CmdCancel.Content = _dev.Lang["Cancel"].Value;
				Close();
			}
		}
		
		void Window_Activated(object sender, EventArgs e)
		{
			// Activated fires each time the window gains focus, so this flag makes the transfer
			// run only once.
			if (!_activedProcess)
			{
				_activedProcess = true;
				Process ();
			}
		}
		
		void Window_Loaded(object sender, RoutedEventArgs e)
		{
			CmdCancel.Content = _dev.Lang["Close"].Value;
			return;
			
		}
	}
}
