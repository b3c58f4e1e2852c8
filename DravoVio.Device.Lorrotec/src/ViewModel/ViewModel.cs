/*
 * View models for one open device. DeviceVM loads the device's configuration XML, applies its
 * hardware type and builds three workspaces (Display, Config, System). Each workspace is a
 * DeviceNavBaseVM whose LNavLorrotec tree is bound from the matching Navigation element. Selecting
 * a node calls ChangeDevicePage, which creates the view named by the node's tag, wires it to the
 * device and exposes it as CurPage. LNavLorrotec hides nodes whose Access string lacks the
 * device's hardware type, and the base class also carries the connect and disconnect commands.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.ComponentModel;
using System.Windows.Data;

using DravoVio.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;

namespace DravoVio.Device.Lorrotec.ViewModel
{
    public class DeviceNavBaseVM : LWorkspace
    {
        protected LDeviceLorrotec _device;
        protected LNavLorrotec _deviceNav;
        protected Page _curPage;
        /// <summary>
        /// Holds the tag of the page opened last, which ChangeDevicePage compares against to skip
        /// reopening the same page.
        /// </summary>
        public string _curPath;

        public LDeviceIF Device
        {
            get { return _device; }
        }

        public LNavigation DeviceNav
        {
            get { return _deviceNav; }
        }

        public string DeviceName
        {
            get { return _device._config.Name; }
            set
            {
                _device._config.Name = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public string HwTypeInRange
        {
            get { return _device.Config.HwTypeInRange; }
            set
            {
                _device.Config.HwTypeInRange = value;
                RaisePropertyChanged("HwTypeInRange");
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

        /// <summary>
        /// _displayName is set by each subclass constructor and used as a key into the device
        /// language table.
        /// </summary>
        public LLangItem LangDisplayName
        {
            get { return _device.Lang[_displayName]; }
        }


        /// <summary>
        /// The PasswordBox itself is the command parameter, so its password is read only when the
        /// command runs.
        /// </summary>
        public RelayCommand<PasswordBox> CmdConnectDevice { get; protected set; }
        public RelayCommand CmdDisconnectDevice { get; protected set; }


        public DeviceNavBaseVM(LDeviceLorrotec d)
        {
            _device = d;
            _deviceNav = new LNavLorrotec();

            CmdConnectDevice = new RelayCommand<PasswordBox>(ConnectDevice);
            CmdDisconnectDevice = new RelayCommand(DisconnectDevice);
        }

        public void ChangeDevicePage(LNavigation nav)
        {
            if (nav == null)
                return;

            string s = nav.Tag;

            // The node is selected even when no page change follows, such as for a node with an
            // empty tag.
            nav.Select();

            // An empty tag, or the tag of the page already shown, leaves CurPage unchanged.
            if (s.Length == 0 || s == _curPath)
            {
                return;
            }

            // GetViewInstance creates the view for the tag, and a null result creates no page.
            LViewAS v = LDeviceLorrotec.GetViewInstance(s);

            if (v != null)
            {
                (v as FrameworkElement).DataContext = _device;
                v.Device = _device;

                // If creating the Page fails, the user is told and _curPath keeps the old path, so
                // selecting the node again retries.
                try
                {
                    CurPage = new Page() { Title = v.Title, Content = v };
                }
                catch (Exception)
                {
                    MessageBox.Show("Can not open: " + s);
                    return;
                }
            }

            _curPath = s;
        }

        /// <summary>
        /// Connect's result picks the path. A negative result ends silently. A positive result
        /// means the device reports another hardware type, and the user is offered a switch. Zero
        /// means connected, and a full configuration download is offered.
        /// </summary>
        public void ConnectDevice(PasswordBox pb)
        {
            // The wait cursor covers the blocking Connect call and is cleared by setting the
            // override back to null.
            Mouse.OverrideCursor = Cursors.Wait;
            int res = _device.Connect(DeviceName, pb.Password);
            Mouse.OverrideCursor = null;

            if (res < 0)
            {
                return;
            }

            MessageBoxResult mbr;

            if (res > 0)
            {
                mbr = MessageBox.Show(_device.Lang["The device type does not match the selected one.\nDo you want to switch to this type?"].Value,
                _device.Lang["Hardware type"].Value,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

                if (mbr == MessageBoxResult.Yes)
                {
                    // After switching to the reported type the connect is repeated with the same
                    // PasswordBox, and the prompt returns if the result is positive again.
                    _device.ChangeHwType(res);
                    ConnectDevice(pb);
                }
                return;
            }

            mbr = MessageBox.Show(_device.Lang["Do you want to download configuration from the device?"].Value,
                _device.Lang["Download"].Value,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            if (mbr == MessageBoxResult.Yes)
            {
                // The command name is passed with an empty argument array.
                _device.HandleCommand("DownloadAllConfig", new object[0]);
            }
        }

        public void DisconnectDevice()
        {
            _device.Disconnect();
            // Status is set after disconnecting, with the localized "Disconnect" text and an empty
            // second part.
            _device.SetStatus(_device.Lang["Disconnect"].Value, string.Empty);
        }
    }

    /// <summary>
    /// Sets the icon and the language key used by LangDisplayName. The two sibling classes below
    /// differ only in these values.
    /// </summary>
    public class DeviceConfigVM : DeviceNavBaseVM
    {
        public DeviceConfigVM(LDeviceLorrotec d)
            : base(d)
        {
            DisplayImg = "pack://application:,,,/DravoVio.Device.Lorrotec;component/Image/Config.png";
            _displayName = "Configuration";
        }
    }

    public class DeviceDisplayVM : DeviceNavBaseVM
    {
        public DeviceDisplayVM(LDeviceLorrotec d)
            : base(d)
        {
            DisplayImg = "pack://application:,,,/DravoVio.Device.Lorrotec;component/Image/Display.png";
            _displayName = "Display";
        }
    }

    public class DeviceSystemVM : DeviceNavBaseVM
    {
        public DeviceSystemVM(LDeviceLorrotec d)
            : base(d)
        {
            DisplayImg = "pack://application:,,,/DravoVio.Device.Lorrotec;component/Image/System.png";
            _displayName = "System";
        }
    }

    public class DeviceVM : LDeviceWorkspaceIF
    {
        #region Attribute
        
        LDeviceLorrotec _device;
        XmlDocument _deviceConf;
        ObservableCollection<LWorkspace> _workspaces;
        #endregion

        #region Properties

        public override LDeviceIF Device
        {
            get { return _device; }
        }

        public DeviceConfigVM DeviceConfig
        {
            get;
            private set;
        }

        public DeviceDisplayVM DeviceDisplay
        {
            get;
            private set;
        }

        public DeviceSystemVM DeviceSystem
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads the current item of the default collection view over Workspaces, the same view
        /// that SetActiveWorkspace moves.
        /// </summary>
        public LWorkspace CurWorkspace
        {
            get
            {
                return CollectionViewSource.GetDefaultView(Workspaces).CurrentItem as LWorkspace;
            }
        }
        #endregion

        public DeviceVM(LDeviceLorrotec d)
        {
            _device = d;
            // Configuration data and hardware type are applied before the trees are bound, because
            // LNavLorrotec.IsValid filters nodes by the device's HwType.
            _deviceConf = _device.GetConfData();
            _device.ChangeHwTypeFromName(_device.Config.HwTypeInRange);

            // DisplayName shows the configured hardware type name.
            DisplayName = _device.Config.HwTypeInRange;
            IsCloseable = true;
            // The workspace can be closed, with confirmation requested on close.
            ConfirmOnClose = true;

            DeviceDisplay = new DeviceDisplayVM(_device);
            // Each tree is bound from the Navigation element whose Name matches. Display, Config
            // and System are added to Workspaces in that order.
            DeviceDisplay.DeviceNav.Bind<LNavLorrotec>(_deviceConf.SelectSingleNode("/DravoVioDevice/Navigation[@Name='Display']") as XmlElement, _device);
            Workspaces.Add(DeviceDisplay);

            DeviceConfig = new DeviceConfigVM(_device);
            DeviceConfig.DeviceNav.Bind<LNavLorrotec>(_deviceConf.SelectSingleNode("/DravoVioDevice/Navigation[@Name='Config']") as XmlElement, _device);
            Workspaces.Add(DeviceConfig);

            DeviceSystem = new DeviceSystemVM(_device);
            DeviceSystem.DeviceNav.Bind<LNavLorrotec>(_deviceConf.SelectSingleNode("/DravoVioDevice/Navigation[@Name='System']") as XmlElement, _device);
            Workspaces.Add(DeviceSystem);


        }

        /// <summary>
        /// Each tree is emptied with ClearAll before Bind, so the rebuilt tree holds only what Bind
        /// adds. Rebinding also reapplies IsValid against the device's current HwType.
        /// </summary>
        public void ReloadNav()
        {
            // Nothing is rebuilt when no configuration document was loaded.
            if (_deviceConf == null)
            {
                return;
            }
             
            (DeviceDisplay.DeviceNav as LNavLorrotec).ClearAll();
            DeviceDisplay.DeviceNav.Bind<LNavLorrotec>(_deviceConf.SelectSingleNode("/DravoVioDevice/Navigation[@Name='Display']") as XmlElement, _device);
            (DeviceConfig.DeviceNav as LNavLorrotec).ClearAll();
            DeviceConfig.DeviceNav.Bind<LNavLorrotec>(_deviceConf.SelectSingleNode("/DravoVioDevice/Navigation[@Name='Config']") as XmlElement, _device);
            (DeviceSystem.DeviceNav as LNavLorrotec).ClearAll();
            DeviceSystem.DeviceNav.Bind<LNavLorrotec>(_deviceConf.SelectSingleNode("/DravoVioDevice/Navigation[@Name='System']") as XmlElement, _device);
        }

        #region View Model Management
        public ObservableCollection<LWorkspace> Workspaces
        {
            get
            {
                // Created lazily, so the first Workspaces.Add in the constructor creates it.
                if (_workspaces == null)
                {
                    _workspaces = new ObservableCollection<LWorkspace>();
                }
                return _workspaces;
            }
        }

        /// <summary>
        /// Makes the given workspace current in the default view, and does nothing if no view is
        /// returned.
        /// </summary>
        void SetActiveWorkspace(LWorkspace workspace)
        {
            var collectionView = CollectionViewSource.GetDefaultView(Workspaces);
            if (collectionView != null)
            {
                collectionView.MoveCurrentTo(workspace);
            }

        }
        #endregion
    }

    public class LNavLorrotec : LNavigation
    {
        protected override void BindCallback(object ctx)
        {
            // The node's Name is its key into the device language table, which supplies LangName.
            LangName = (ctx as LDeviceLorrotec).Lang[Name];
        }

        protected override bool IsValid(object ctx)
        {
            // Nodes with no Access string, an empty one or "0" are shown for every hardware type.
            if (Access == null || Access.Length == 0 || Access == "0")
            {
                return true;
            }
            
            LDeviceLorrotec d = ctx as LDeviceLorrotec;

            string s = d.HwType.ToString();

            // Otherwise the node is kept when the text of HwType occurs anywhere in Access, as
            // with Access "2,5" and HwType 5.
            if (Access.IndexOf(s) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returning 0 from the callback stops a walk started by Each.
        /// </summary>
        public delegate int Compare(LNavLorrotec nav);

        /// <summary>
        /// Walks depth-first, calling func on a node before its children. The first 0 stops the
        /// whole walk and makes every caller up the chain return false. True means every node was
        /// visited.
        /// </summary>
        public bool Each(Compare func)
        {
            if (func(this) == 0)
            {
                return false;
            }

            // Each child must be an LNavLorrotec, since the foreach casts to that type.
            foreach (LNavLorrotec l in _children)
            {
                if (l.Each(func) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Empties the whole subtree bottom-up: each child clears its own children before this node
        /// clears its list.
        /// </summary>
        public void ClearAll()
        {
            foreach (LNavLorrotec l in Children)
                l.ClearAll();

            Children.Clear();
        }
    }
}
