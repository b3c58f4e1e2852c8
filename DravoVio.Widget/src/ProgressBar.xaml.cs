using System;
using System.Windows;

namespace DravoVio.Widget
{
    /// <summary>
    /// Modal progress dialog: a bar in percent, a status line and one button whose meaning the
    /// caller gives through ButtonExecute (cancel, then close). The properties are for the UI
    /// thread; the Update methods may be called from any thread and pass the change on to it.
    /// </summary>
    public partial class ProgressBar : Window
    {
        public event Action ButtonExecute;

        public ProgressBar()
        {
            InitializeComponent();
        }

        public string Status
        {
            get { return TxtStatus.Text; }
            set { TxtStatus.Text = value; }
        }

        public string ButtonLabel
        {
            get { return CmdExecute.Content as string; }
            set { CmdExecute.Content = value; }
        }

        public Visibility ButtonVisibility
        {
            get { return CmdExecute.Visibility; }
            set { CmdExecute.Visibility = value; }
        }

        public void UpdateProgress(double percent)
        {
            Dispatcher.BeginInvoke((Action)(() => PgbStatus.Value = percent));
        }

        public void UpdateStatus(string status)
        {
            Dispatcher.BeginInvoke((Action)(() => Status = status));
        }

        public void UpdateButtonLabel(string label)
        {
            Dispatcher.BeginInvoke((Action)(() => ButtonLabel = label));
        }

        public void UpdateButtonVisibility(Visibility visibility)
        {
            Dispatcher.BeginInvoke((Action)(() => ButtonVisibility = visibility));
        }

        private void CmdExecute_Click(object sender, RoutedEventArgs e)
        {
            if (ButtonExecute != null)
                ButtonExecute();
        }
    }
}
