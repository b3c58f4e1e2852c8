/*
 * Binds one LDeviceGensysCompact to a navigable workspace. Device configuration fields are exposed
 * as properties that read and write the device's Config directly, and two commands connect or
 * disconnect using the password typed into a PasswordBox. The constructor loads the device's spec
 * XML once. Subclasses then call BindLangDisplayName and Refresh, and their Refresh override calls
 * CreateNav to build the navigation tree from that XML. Selecting a node goes through
 * ChangeDevicePage, which lets the device supply the page and current path and falls back to a
 * blank view when it supplies none.
 */
using System.Linq;
using System.Windows.Controls;
using System.Xml;
using GalaSoft.MvvmLight.Command;
using DravoVio.Util;

namespace DravoVio.Device.MasterCompact.ViewModel
{
    public class DeviceNavBaseVM : LWorkspace
    {
        #region Variables

        protected LDeviceGensysCompact _device;

        protected XmlDocument _deviceData;

        protected string _textDisplayName;

        protected LLangItem _langDisplayName;

        protected DeviceNavGensysCompact _deviceNav;

        protected Page _curPage;

        /// <summary>
        /// Passed by ref to the device in ChangeDevicePage, which may overwrite it; CurPath reads
        /// it without raising a change notification.
        /// </summary>
        public string _curPath;

        #endregion

        #region Properties

        public XmlDocument DeviceData
        {
            get { return _deviceData; }
        }

        #endregion

        #region Command

        public RelayCommand<PasswordBox> CmdConnectDevice { get; private set; }

        public RelayCommand<PasswordBox> CmdDisconnectDevice { get; private set; }

        #endregion

        public DeviceNavBaseVM(LDeviceGensysCompact d)
        {
            _device = d;

            this.CmdConnectDevice = new RelayCommand<PasswordBox>(
                delegate(PasswordBox pb) { this.ConnectDevice(pb); }
                );

            this.CmdDisconnectDevice = new RelayCommand<PasswordBox>(
                delegate(PasswordBox pb) { this.DisconnectDevice(pb); }
                );

            // May be null, in which case CreateNav builds nothing.
            _deviceData = _device.GetSpecData();
        }

        /// <summary>
        /// Detaches from the language item only if BindLangDisplayName ran.
        /// </summary>
        ~DeviceNavBaseVM()
        {
            if (_langDisplayName != null)
            {
                _langDisplayName.PropertyChanged -= this.OnLangItemChanged;

            }
        }

        public LNavigation DeviceNav
        {
            get { return _deviceNav; }
        }

        public string DeviceName
        {
            get { return _device.Config.Name; }
            // Writes straight into the device's Config, so edits land on the shared device object
            // rather than on a copy held here.
            set
            {
                _device.Config.Name = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public string DevicePassword
        {
            get { return _device.Config.Password; }
            set
            {
                _device.Config.Password = value;
                RaisePropertyChanged("DevicePassword");
            }
        }

        public string DeviceModbusPort
        {
            get { return _device.Config.Port; }
            set
            {
                _device.Config.Port = value;
                RaisePropertyChanged("DeviceModbusPort");
            }
        }

        public string DeviceHTTPPort
        {
            get { return _device.Config.HTTPPort; }
            set
            {
                _device.Config.HTTPPort = value;
                RaisePropertyChanged("DeviceHTTPPort");
            }
        }

        public Page CurPage
        {
            get { return _curPage; }
            set
            {
                _curPage = value;
                RaisePropertyChanged("CurPage");
            }
        }

        public string CurPath
        {
            get
            {
                return _curPath;
            }
        }

        public LDeviceGensysCompact Device
        {
            get { return _device; }
        }

        public void ConnectDevice(PasswordBox pb)
        {
            // Skips the call when already connected; the password comes from the box at call time,
            // not from DevicePassword.
            if (!_device.ConnState)
            {
                _device.ConnectDevice(this.DeviceName, pb.Password);
            }
        }

        public void DisconnectDevice(PasswordBox pb)
        {
            // Clears the box first, whatever the connection state.
            pb.Password = "";
            _device.DisconnectDevice(this.DeviceName);
        }

        public virtual void Refresh()
        {
            RaisePropertyChanged("DeviceName");
        }

        public void ChangeDevicePage(LNavigation nav)
        {
            Page p = null;
            // The device decides: false leaves CurPage as it was, and true with p still null gets
            // the blank placeholder below.
            if (_device.ChangeDevicePage(nav, ref _curPath, ref p))
            {
                if (p == null)
                {
                    LViewAS v = new DravoVio.Device.MasterCompact.View.BlankVW();
                    v.Device = _device;
                    v.DataContext = new BlankVM()
                    {
                        Nav = nav,
                        CmdNavChange = new RelayCommand<LNavigation>(delegate(LNavigation s)
                        {
                            s.Select();
                        })
                    };

                    

                    p = new Page()
                    {
                        Title = v.Title,
                        Content = v
                    };

                }
                CurPage = p;
            }
            
        }

        public void CreateNav(string name)
        {
            // Without spec data the existing tree is kept and no notification is raised.
            if (null == _deviceData)
                return;

            _deviceNav = new DeviceNavGensysCompact();
            // For name "Configuration" this selects
            // /DravoVioDevice/Navigation[@Name='Configuration']; with no match, null is handed to
            // Bind.
            _deviceNav.Bind<DeviceNavGensysCompact>(_deviceData.SelectSingleNode("/DravoVioDevice/Navigation[@Name='" + name + "']") as XmlElement, _device);

            RaisePropertyChanged("DeviceNav");
        }

        protected void BindLangDisplayName(string s)
        {
            _textDisplayName = s;
            // Looks the item up by its key text; DisplayName starts at its current value, and
            // later changes arrive through OnLangItemChanged.
            _langDisplayName = _device.Lang[_textDisplayName];
            _langDisplayName.PropertyChanged += this.OnLangItemChanged;
            base.DisplayName = _langDisplayName.Value;
        }

        protected void OnLangItemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            LLangItem l = sender as LLangItem;
            // Reacts to any named property change, but only on the item whose Name matches the
            // bound key text.
            if (l != null && e.PropertyName != null && _textDisplayName != null && l.Name == _textDisplayName)
            {
                base.DisplayName = l.Value;
            }
        }
    }
}
