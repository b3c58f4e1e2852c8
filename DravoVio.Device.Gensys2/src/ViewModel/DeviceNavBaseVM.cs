/*
 * Base workspace for one navigation area of a device. It holds the device, the spec XML read once
 * at construction, the navigation tree built from that XML, and the page currently shown.
 * Subclasses call BindLangDisplayName so the title follows language changes, then CreateNav to
 * build the tree. ChangeDevicePage lets the device choose the page and path for a navigation
 * entry, falling back to a blank page. The connect and disconnect commands pass the password box
 * through to the device.
 */
using System;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.ViewModel
{
    public class DeviceNavBaseVM : LWorkspace
    {
        protected LDeviceGensys2 _device;
        /// <summary>
        /// Loaded once in the constructor and searched by CreateNav; when it is null, no navigation
        /// can be built.
        /// </summary>
        protected XmlDocument _deviceData;
        protected string _textDisplayName;
        protected LLangItem _langDisplayName;
        protected LNavGensys2 _deviceNav;
        protected Page _curPage;
        /// <summary>
        /// Passed by reference to the device's ChangeDevicePage, which may update it.
        /// </summary>
        public string _curPath;

        public XmlDocument DeviceData
        {
            get { return _deviceData; }
        }

        public RelayCommand<PasswordBox> CmdConnectDevice { get; private set; }
        public RelayCommand<PasswordBox> CmdDisconnectDevice { get; private set; }

        public DeviceNavBaseVM(LDeviceGensys2 d)
        {
            _device = d;
            CmdConnectDevice = new RelayCommand<PasswordBox>((pb) => ConnectDevice(pb));
            CmdDisconnectDevice = new RelayCommand<PasswordBox>((pb) => DisconnectDevice(pb));

            // The spec data is read before any subclass constructor body runs, so CreateNav called
            // from there already sees it.
            _deviceData = _device.GetSpecData();
        }

        ~DeviceNavBaseVM()
        {
            // Detaches the handler that BindLangDisplayName attached to the language item.
            if (_langDisplayName != null)
                _langDisplayName.PropertyChanged -= OnLangItemChanged;
        }

        public LNavigation DeviceNav
        {
            get { return _deviceNav; }
        }

        public string DeviceName
        {
            get { return _device.Config.Name; }
            set 
            {
                _device.Config.Name = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public string DevicePort
        {
            get { return _device.Config.Port; }
            set
            {
                _device.Config.Port = value;
                RaisePropertyChanged("DevicePort");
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
            get { return _curPath; }
        }

        #region Interface

        public LDeviceGensys2 Device
        {
            get { return _device; }
        }

        /// <summary>
        /// Call by CmdConnectDevice
        /// </summary>
        /// <param name="pb"></param>
        public void ConnectDevice(PasswordBox pb)
        {
            // Connects only when not already connected, using the configured device name and the
            // password typed in the box.
            if (_device.ConnState == false)
                _device.ConnectDevice(DeviceName, pb.Password);
        }

        /// <summary>
        /// Call by CmdDisconnectDevice
        /// </summary>
        /// <param name="pb"></param>
        public void DisconnectDevice(PasswordBox pb)
        {
            // The password box is emptied before the device disconnects.
            pb.Password = String.Empty;
            _device.DisconnectDevice(DeviceName);
        }
        #endregion

        /// <summary>
        /// The base refresh only raises DeviceName; subclasses add CreateNav.
        /// </summary>
        public virtual void Refresh()
        {
            RaisePropertyChanged("DeviceName");
        }

        /// <summary>
        /// Change navigation view
        /// </summary>
        /// <param name="nav"></param>
        public void ChangeDevicePage(LNavigation nav)
        {
            Page page = null;
            // The device decides whether the navigation changes and may set both the path and the
            // page; when it returns false, CurPage stays as it was.
            if (_device.ChangeDevicePage(nav, ref _curPath, ref page))
            {
                if (page == null)
                {
                    // A navigation entry without a page gets a blank view whose command selects
                    // the entry passed to it.
                    LViewAS blank = new DravoVio.Device.Gensys2.View.BlankVW();
                    blank.Device = _device;
                    blank.DataContext = new BlankVM
                    {
                        Nav = nav,
                        CmdNavChange = new RelayCommand<LNavigation>(c => { c.Select(); })
                    };
                    page = new Page()
                    {
                        Title = blank.Title,
                        Content = blank
                    };
                }
                CurPage = page;
            }
        }

        /// <summary>
        /// Create navigation on name with data
        /// </summary>
        /// <param name="name"></param>
        public void CreateNav(string name)
        {
            // Without spec data the previous tree, null at first, is kept and no change is raised.
            if (_deviceData == null) return;
            _deviceNav = new LNavGensys2();
            // Selects the Navigation element under the DravoVioDevice root whose Name attribute
            // equals name, and binds the tree to it with the device as context.
            _deviceNav.Bind<LNavGensys2>(_deviceData.SelectSingleNode("/DravoVioDevice/Navigation[@Name='" + name + "']") as XmlElement, _device);

            RaisePropertyChanged("DeviceNav");
        }

        /// <summary>
        /// Save string for Name invariant property
        /// </summary>
        /// <param name="s"></param>
        protected void BindLangDisplayName(string s)
        {
            _textDisplayName = s;
            _langDisplayName = _device.Lang[_textDisplayName];
            // Subscribing keeps DisplayName in step when the language item's value changes.
            _langDisplayName.PropertyChanged += OnLangItemChanged;
            DisplayName = _langDisplayName.Value;
        }

        /// <summary>
        /// Change language event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnLangItemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            LLangItem item = sender as LLangItem;

            // Reacts only to the item whose Name is the text saved by BindLangDisplayName, copying
            // its new Value into DisplayName.
            if (item == null || e.PropertyName == null || _textDisplayName == null) return;
            if (item.Name == _textDisplayName)
                DisplayName = item.Value;
        }
    }
}
