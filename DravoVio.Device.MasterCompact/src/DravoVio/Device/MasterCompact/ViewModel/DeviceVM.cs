/*
 * Device tab that builds three section view models, Scada, configuration and system, from the same
 * device. A section joins Workspaces only when its navigation tree has at least one node, and the
 * tabs keep the order Scada, configuration, system. Refresh retitles the tab with the configured
 * name and refreshes all three sections, even those not in Workspaces.
 * MAJInvalidateRequerySuggested queues a command re-evaluation on the UI dispatcher instead of
 * running it on the caller's thread.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DravoVio.Util;

namespace DravoVio.Device.MasterCompact.ViewModel
{
    public class DeviceVM : LDeviceWorkspaceIF
    {
        #region Variables

        private LDeviceGensysCompact _device;

        private LWorkspace _curWorkspace;

        private ObservableCollection<LWorkspace> _workspaces;

        #endregion

        public DeviceVM(LDeviceGensysCompact d)
        {
            _device = d;
            // The first title is the hardware type; Refresh later replaces it with the configured
            // name.
            base.DisplayName = _device.Config.HwTypeInRange;
            base.IsCloseable = true;
            base.ConfirmOnClose = true;

            DeviceScada = new DeviceScadaVM(_device);
            // A section with an empty tree still stays in its property but gets no tab.
            if (DeviceScada.DeviceNav.Children.Count > 0)
            {
                Workspaces.Add(DeviceScada);
            }

            DeviceConfig = new DeviceConfigurationVM(_device);
            if (DeviceConfig.DeviceNav.Children.Count > 0)
            {
                Workspaces.Add(DeviceConfig);
            }

            DeviceSystem = new DeviceSystemVM(_device);
            if (DeviceSystem.DeviceNav.Children.Count > 0)
            {
                Workspaces.Add(DeviceSystem);
            }
        }

        #region Properties

        public override LDeviceIF Device
        {
            get { return _device; }
        }

        public DeviceConfigurationVM DeviceConfig { get; private set; }

        public DeviceScadaVM DeviceScada { get; private set; }

        public DeviceSystemVM DeviceSystem { get; private set; }

        public LWorkspace CurWorkspace
        {
            get { return _curWorkspace; }
            set { _curWorkspace = value; }
        }

        public ObservableCollection<LWorkspace> Workspaces
        {
            get
            {
                // Created on first access, which happens inside the constructor's first Add.
                if (_workspaces == null)
                {
                    _workspaces = new ObservableCollection<LWorkspace>();
                }
                return _workspaces;
            }
        }

        #endregion

        /// <summary>
        /// Workspaces is not touched here, so which sections have tabs stays as the constructor
        /// decided.
        /// </summary>
        public void Refresh()
        {
            base.DisplayName = _device.Config.Name;
            DeviceConfig.Refresh();
            DeviceScada.Refresh();
            DeviceSystem.Refresh();
        }

        public void MAJInvalidateRequerySuggested()
        {
            Application app = Application.Current;
            // Application.Current is null when no WPF application is running, and then nothing is
            // queued.
            if (app != null)
            {
                // BeginInvoke returns at once, so any thread may call this; the requery runs later
                // on the UI thread at background priority.
                app.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(MAJCommandManager), null);
            }
        }

        private object MAJCommandManager(object str)
        {
            // Makes WPF raise RequerySuggested so bound commands check CanExecute again; the null
            // result only satisfies DispatcherOperationCallback.
            CommandManager.InvalidateRequerySuggested();
            return null;
        }
    }
}
