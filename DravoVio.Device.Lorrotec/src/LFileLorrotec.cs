/*
 * Runs an HTTP download or upload against the device on a background thread while a modal progress
 * dialog is shown. LCommWeb reports progress, completion and failure through events that store
 * state in shared fields, and a timer pushes the stored percentage to the dialog every two
 * seconds. _mode decides how those events are handled. After a finished download, the received
 * text is offered for saving once the dialog closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Threading;
using Microsoft.Win32;
using DravoVio;

namespace DravoVio.Device.Lorrotec
{
	using System.IO;
	using System.Text;
	using System.Windows.Threading;
	using System.Text.RegularExpressions;

	using DravoVio.Comm;
	using Widget;

	class LFileLorrotec
	{
		enum MODE { DOWNLOAD, UPLOAD, NONE };
		const int UPDATE_INTERVAL = 2000;
		
		LDeviceLorrotec _dev;
		ProgressBar _view;
		LCommWeb _http;
		Timer _tmUpdate;
		Thread _thread;
		double _precentage;
		MODE _mode;
		string _result;

		internal LFileLorrotec(LDeviceLorrotec dev)
		{
			_dev = dev;
			_view = new ProgressBar();
			_view.Owner = Application.Current.MainWindow;
			_view.ButtonExecute += OnCmdClicked;
			_http = new LCommWeb();
			_http.Completed += OnCompleted;
			_http.Updated += OnUpdated;
			_http.Failed += OnFailed;
		}

		internal void Download(string url)
		{
			_precentage = 0;
			_mode = MODE.DOWNLOAD;
			_result = null;
			
			_view.Status = _dev.Lang["Downloading..."].Value;
			_view.ButtonLabel = _dev.Lang["Cancel"].Value;
			_tmUpdate = new Timer(TmUpdate_Tick, null, 0, UPDATE_INTERVAL);
			_thread = new Thread(() => _http.Get(url));
			_thread.IsBackground = true;
			_thread.Start();
			// ShowDialog blocks until the dialog closes. _result is set only by OnCompleted in
			// download mode, so a cancelled or failed download saves nothing.
			_view.ShowDialog();
			if (_result != null)
				SaveFile(_result);
		}

		internal void Upload(string url, string filePath)
		{
			_precentage = 0;
			// NONE makes OnUpdated and OnCompleted ignore the first GET. The mode becomes UPLOAD
			// only after that GET returns, one second before the POST that sends the file.
			_mode = MODE.NONE;
			_result = null;

			_view.Status = _dev.Lang["Uploading..."].Value;
			_view.ButtonLabel = _dev.Lang["Cancel"].Value;
			// The button stays hidden during an upload until completion or failure shows it again
			// as Close.
			_view.ButtonVisibility = Visibility.Hidden;
			_tmUpdate = new Timer(TmUpdate_Tick, null, 0, UPDATE_INTERVAL);
			_thread = new Thread(() =>
			{
				_http.Get(url);
				_mode = MODE.UPLOAD;
				Thread.Sleep(1000);
				_http.Post(url, filePath, LConstantLorrotec.FIELD_UPLOAD_PARAM);
			});
			_thread.IsBackground = true;
			_thread.Start();
			_view.ShowDialog();
		}

		void OnUpdated(long size, long total)
		{
			if (_mode == MODE.NONE) return;
			if (total <= 0) return;
			// For example, 512 of 2048 bytes gives 25. A non-positive total, meaning an unknown
			// length, leaves the old percentage.
			_precentage = ((double)size / total) * 100;
		}

		void TmUpdate_Tick(object state)
		{
			_view.UpdateProgress(_precentage);
		}

		void OnCompleted(string content)
		{
			if (_mode == MODE.NONE) return;
			_tmUpdate.Dispose();
			_precentage = 100;
			_view.UpdateButtonLabel(_dev.Lang["Close"].Value);
			_view.UpdateButtonVisibility(Visibility.Visible);
			_view.UpdateProgress(_precentage);

			if (_mode == MODE.DOWNLOAD)
			{
				_view.UpdateStatus(_dev.Lang["Completed"].Value);
				_result = content;
				_view.Dispatcher.BeginInvoke((Action)(() => _view.Close()), DispatcherPriority.Normal);
			}
			else if (_mode == MODE.UPLOAD)
			{
				// An upload leaves the dialog open showing the device's reply text, while a
				// download closes it through the dispatcher.
				_result = ParseUploadResult(content);
				_view.UpdateStatus(_result ?? _dev.Lang["Error"].Value);
			}
		}

		void OnFailed(int error)
		{
			_tmUpdate.Dispose();
			_precentage = 0;
			_view.UpdateProgress(_precentage);
			_view.UpdateStatus(_dev.Lang["Error"].Value);
			_view.UpdateButtonLabel(_dev.Lang["Close"].Value);
			_view.UpdateButtonVisibility(Visibility.Visible);
		}

		void OnCmdClicked()
		{
			// While a transfer runs, the button aborts it and the dialog stays open with a Close
			// button; otherwise the button closes the dialog.
			if (_http.IsRunning)
			{
				_http.Abort();
				_view.Status = _dev.Lang["Cancelled"].Value;
				_view.ButtonLabel = _dev.Lang["Close"].Value;
			}
			else
			{
				_view.Close();
			}
		}

		/// <summary>
		/// Returns -1 if the user cancels the dialog or the write fails (after a message box), and
		/// 0 otherwise. Encoding.UTF8 makes the file start with a byte order mark.
		/// </summary>
		int SaveFile(string content)
		{
			var dlg = new SaveFileDialog();
			dlg.Filter = string.Format("{0} (*.txt)|*.txt|{1} (*.*)|*.*", _dev.Lang["Text files"].Value, _dev.Lang["All files"].Value);
			dlg.FilterIndex = 1;
			dlg.RestoreDirectory = true;
			dlg.AddExtension = true;
			dlg.Title = _dev.Lang["Save"].Value;
			dlg.FileName = LConstantLorrotec.GetProductName(_dev.HwType);
			if (dlg.ShowDialog(Application.Current.MainWindow) != true)
				return -1;

			try
			{
				var fileStream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write, FileShare.None);
				var streamWriter = new StreamWriter(fileStream, Encoding.UTF8);
				streamWriter.Write(content);
				streamWriter.Close();
				fileStream.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(Application.Current.MainWindow, ex.Message, _dev.Lang["Error"].Value, MessageBoxButton.OK, MessageBoxImage.Error);
				return -1;
			}
			return 0;
		}

		static string ParseUploadResult(string content)
		{
			// Takes the text after the first h1 element up to the next tag: "<h1>Done</h1> Upload
			// OK<br>" gives "Upload OK".
			var regex = new Regex("<h1>(.+?)</h1>(.+?)<", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			var match = regex.Match(content);
			if (match.Groups.Count < 3) return null;
			return match.Groups[2].Value.Trim();
		}
	}
}
