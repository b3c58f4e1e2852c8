using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravoVio.Device;
using DravoVio.Util;

namespace DravoVio.ViewModel
{
    /// <summary>
    /// View model of the main window: the open workspaces (device tabs and the new device screen)
    /// and the commands that reach the current device.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private readonly LGScada _dravovio;
        private readonly ObservableCollection<LWorkspace> _workspaces;
        private LWorkspace _currentWorkspace;
        private bool _doUpdate;
        private string _searchText;

        public MainViewModel()
        {
            _dravovio = new LGScada();
            _workspaces = new ObservableCollection<LWorkspace>();

            CmdNewDevice = new RelayCommand(NewDevice);
            CmdDevice = new RelayCommand<string>(PassCommandToDevice, CanPassCommandToDevice);
            CmdLang = new RelayCommand<string>(ChangeLang);
            CmdLevel = new RelayCommand<string>(level => _dravovio.DeviceMng.ChangeLevelOptions(level));
        }

        public LGScada DravoVio
        {
            get { return _dravovio; }
        }

        public ObservableCollection<LWorkspace> Workspaces
        {
            get { return _workspaces; }
        }

        public LWorkspace CurrentWorkspace
        {
            get { return _currentWorkspace; }
            set
            {
                _currentWorkspace = value;
                RaisePropertyChanged("CurrentWorkspace");
            }
        }

        /// <summary>
        /// Device of the selected tab, null when the tab is not a device's.
        /// </summary>
        public LDeviceIF CurrentDevice
        {
            get
            {
                LDeviceWorkspaceIF ws = _currentWorkspace as LDeviceWorkspaceIF;
                return ws != null ? ws.Device : null;
            }
        }

        public bool DoUpdate
        {
            get { return _doUpdate; }
            set
            {
                _doUpdate = value;
                _dravovio.DeviceMng.ChangeDoUpdate(value);
                RaisePropertyChanged("DoUpdate");
            }
        }

        /// <summary>
        /// Text of the toolbar's search box: the name that Search next / Search previous look for.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        public RelayCommand CmdNewDevice { get; private set; }

        /// <summary>
        /// Menu and toolbar commands of the current device; the parameter is the command's name.
        /// </summary>
        public RelayCommand<string> CmdDevice { get; private set; }

        public RelayCommand<string> CmdLang { get; private set; }

        public RelayCommand<string> CmdLevel { get; private set; }

        /// <summary>
        /// Creates the device, then shows its workspace as the selected tab.
        /// </summary>
        public bool CreateNewDevice(string name, string parameter, int productIndex)
        {
            LDeviceIF dev = _dravovio.DeviceMng.CreateDevice(name, parameter, productIndex);
            if (dev == null)
                return false;

            dev.SysLang = _dravovio.LangMng.Lang;
            AddWorkspace(dev.Appearance.MainWorkspace);
            return true;
        }

        /// <summary>
        /// The search commands take the search box's text as their parameter.
        /// </summary>
        public void PassCommandToDevice(string cmd)
        {
            LDeviceIF dev = CurrentDevice;
            if (dev != null)
            {
                if (cmd == "SearchNext" || cmd == "SearchPrev")
                    dev.HandleCommand(cmd, _searchText);
                else
                    dev.HandleCommand(cmd);
            }
        }

        private bool CanPassCommandToDevice(string cmd)
        {
            LDeviceIF dev = CurrentDevice;
            return dev != null && dev.Appearance.CanExecuteCommand(cmd);
        }

        /// <summary>
        /// Closes every device before the view model goes.
        /// </summary>
        public override void Cleanup()
        {
            _dravovio.DeviceMng.CloseAll();
            base.Cleanup();
        }

        private void NewDevice()
        {
            foreach (LWorkspace ws in _workspaces)
            {
                if (ws is NewDeviceVM)
                {
                    CurrentWorkspace = ws;
                    return;
                }
            }
            AddWorkspace(new NewDeviceVM(_dravovio, this));
        }

        private void ChangeLang(string lang)
        {
            _dravovio.LangMng.ChangeLang(lang);
            _dravovio.DeviceMng.ChangeLang(lang);
        }

        private void AddWorkspace(LWorkspace ws)
        {
            ws.RequestClose += OnWorkspaceRequestClose;
            _workspaces.Add(ws);
            CurrentWorkspace = ws;
        }

        /// <summary>
        /// A device tab closes its device; one marked ConfirmOnClose asks first.
        /// </summary>
        private void OnWorkspaceRequestClose(object sender, System.EventArgs e)
        {
            LWorkspace ws = sender as LWorkspace;
            if (ws.ConfirmOnClose)
            {
                LLang lang = _dravovio.LangMng.Lang;
                if (MessageBox.Show(Application.Current.MainWindow, lang["Do you want to close this device?"].Value, ws.DisplayName, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return;
            }

            LDeviceWorkspaceIF dws = ws as LDeviceWorkspaceIF;
            if (dws != null)
            {
                _dravovio.DeviceMng.CloseDevice(dws.Device);
            }
            ws.RequestClose -= OnWorkspaceRequestClose;
            _workspaces.Remove(ws);
        }
    }
}
