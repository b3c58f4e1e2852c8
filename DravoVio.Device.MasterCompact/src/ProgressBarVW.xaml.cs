using System;
using System.Windows;
using System.Windows.Threading;
using DravoVio.Comm;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Modal window shown while the device transfers a file over HTTP ("RecvProgress",
    /// "SendProgress", "UpdateProgress": the link's progress in percent) or while it reboots after a
    /// firmware update ("Timer": 90 seconds). A transfer window closes itself when the device's
    /// transfer thread has finished.
    /// </summary>
    public partial class ProgressBarVW : Window
    {
        private const int REBOOT_SECONDS = 90;

        private readonly LDeviceGensysCompact _dev;
        private readonly string _progress;
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        private bool _started;
        private bool _seenBusy;
        private int _ticks;

        /// <summary>
        /// Shared by every progress window, like the retry count of the other devices.
        /// </summary>
        private static int _notry;

        public int NoTry
        {
            get { return _notry; }
            set { _notry = value; }
        }

        public ProgressBarVW(LDeviceGensysCompact dev, string progress)
        {
            InitializeComponent();
            _dev = dev;
            _progress = progress;
            Title = dev.Config.Name;
            CmdClose.Content = _dev.Lang["Close"].Value;
            if (_progress == "Timer")
                LabStatus.Content = _dev.Lang["Device is restarting"].Value + "...";
            else if (_progress == "RecvProgress")
                LabStatus.Content = _dev.Lang["Downloading"].Value + "...";
            else
                LabStatus.Content = _dev.Lang["Uploading"].Value + "...";
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Activated comes back with the focus: the polling starts once.
            if (_started)
                return;
            _started = true;
            _timer.Interval = TimeSpan.FromMilliseconds(_progress == "Timer" ? 1000 : 100);
            _timer.Tick += OnTick;
            _timer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            _ticks++;
            if (_progress == "Timer")
            {
                PgbStatus.Value = _ticks * 100 / REBOOT_SECONDS;
                if (_ticks >= REBOOT_SECONDS)
                    Finish();
                return;
            }

            LCommEthernet comm = _dev.Protocol.Comm as LCommEthernet;
            object progress = comm != null ? comm.GetVariable(_progress) : null;
            if (progress != null)
                PgbStatus.Value = Convert.ToDouble(progress);

            // The transfer thread holds the device while it works; a transfer that never started
            // (refused at once) is given 2 seconds.
            if (_dev.bloc_device)
                _seenBusy = true;
            else if (_seenBusy || _ticks > 20)
                Finish();
        }

        private void Finish()
        {
            _timer.Stop();
            Close();
        }

        private void CmdClose_Click(object sender, RoutedEventArgs e)
        {
            Finish();
        }
    }
}
