using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace DravoVio.Util
{
    /// <summary>
    /// A tab of the main window: its title, its picture and its request to be closed.
    /// </summary>
    public class LWorkspace : ViewModelBase
    {
        protected string _displayName;
        private RelayCommand _closeCommand;

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// The tab shows a close button.
        /// </summary>
        public bool IsCloseable { get; set; }

        /// <summary>
        /// The user is asked before the tab closes.
        /// </summary>
        public bool ConfirmOnClose { get; set; }

        /// <summary>
        /// Pack URI of the tab's picture.
        /// </summary>
        public string DisplayImg { get; set; }

        public RelayCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(OnRequestClose);
                }
                return _closeCommand;
            }
        }

        /// <summary>
        /// Raised when the workspace asks its owner to remove it.
        /// </summary>
        public event EventHandler RequestClose;

        protected void OnRequestClose()
        {
            EventHandler handler = RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
