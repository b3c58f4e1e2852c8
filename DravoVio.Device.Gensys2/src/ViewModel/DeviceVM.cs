/*
 * Top-level view model for one device tab, titled with the hardware type in range. It builds the
 * Scada, Configuration, System and Equations workspaces and lists, in that order, each one whose
 * navigation tree has children. Changes to that list and command requery are queued on the WPF
 * dispatcher at Background priority, so they can be requested from any thread and take effect
 * later on the UI thread. Without a running Application nothing is queued.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using DravoVio.Device.Gensys2.View;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.ViewModel
{
    public class DeviceVM : LDeviceWorkspaceIF
    {
        #region Private members

        private LDeviceGensys2 _device;
        /// <summary>
        /// Created on first use by the Workspaces getter; Add and Remove use the field directly.
        /// </summary>
        private ObservableCollection<LWorkspace> _workspaces;

        #endregion

        public DeviceVM(LDeviceGensys2 d)
        {
            _device = d;

            DisplayName = _device.Config.HwTypeInRange;

            IsCloseable = true;
            ConfirmOnClose = true;

            DeviceScada = new DeviceScadaVM(_device);
            // A workspace is listed only when its navigation has at least one child, so an area
            // with an empty tree stays hidden.
            if (DeviceScada.DeviceNav.Children.Count > 0) Workspaces.Add(DeviceScada);

            DeviceConfig = new DeviceConfigurationVM(_device);
            if (DeviceConfig.DeviceNav.Children.Count > 0) Workspaces.Add(DeviceConfig);

            DeviceSystem = new DeviceSystemVM(_device);
            if (DeviceSystem.DeviceNav.Children.Count > 0) Workspaces.Add(DeviceSystem);

            DeviceEquation = new DeviceEquationVM(_device);
            if (DeviceEquation.DeviceNav.Children.Count > 0) Workspaces.Add(DeviceEquation);

            // For this hardware type the Equations workspace is removed only after the constructor
            // returns, because the removal is queued on the dispatcher; if it was never added,
            // Remove finds nothing and the list is unchanged.
            if (_device.Config.HwTypeInRange == "GENSYS 2.0 LT - A53Z2")
            {
                RemoveDeviceEquation();
            }
        }

        public override LDeviceIF Device
        {
            get { return _device; }
        }

        /// <summary>
        /// Show configuration workspace
        /// </summary>
        public DeviceConfigurationVM DeviceConfig
        {
            get;
            private set;
        }

        /// <summary>
        /// Show scada workspace
        /// </summary>
        public DeviceScadaVM DeviceScada
        {
            get;
            private set;
        }

        /// <summary>
        /// Show system workspace
        /// </summary>
        public DeviceSystemVM DeviceSystem
        {
            get;
            private set;
        }

        /// <summary>
        /// Show equation workspace
        /// </summary>
        public DeviceEquationVM DeviceEquation
        {
            get;
            private set;
        }

        public LWorkspace CurWorkspace
        {
            // Returns the current item of the default collection view over Workspaces, or null
            // when it is not an LWorkspace.
            get { return CollectionViewSource.GetDefaultView(Workspaces).CurrentItem as LWorkspace; }
        }
       
        public void Refresh()
        {
            // The constructor titles the tab with the hardware type, but Refresh uses the
            // configured device name.
            DisplayName = _device.Config.Name;
            // Refresh specific workspaces
            DeviceConfig.Refresh();
            // All four workspaces are refreshed, including those not listed, so each navigation
            // tree is rebuilt.
            DeviceScada.Refresh();
            DeviceSystem.Refresh();
            DeviceEquation.Refresh();
        }

        public void MAJInvalidateRequerySuggested()
        {
            System.Windows.Application app = System.Windows.Application.Current;
            if (app != null)
            {
                app.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Windows.Threading.DispatcherOperationCallback(MAJCommandManager), null);
            }
        }

        private Object MAJCommandManager(Object str)
        {
            // Makes WPF re-query CanExecute on commands, so bound controls reflect the current
            // device state.
            CommandManager.InvalidateRequerySuggested();
            return null;
        }

        public void AddDeviceEquation()
        {
            System.Windows.Application app = System.Windows.Application.Current;
            if (app != null)
            {
                // DeviceEquation is passed as the callback argument, so Add receives it as str.
                app.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Windows.Threading.DispatcherOperationCallback(Add), DeviceEquation);
            }
        }

        public void RemoveDeviceEquation()
        {
            System.Windows.Application app = System.Windows.Application.Current;
            if (app != null)
            {
                app.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Windows.Threading.DispatcherOperationCallback(Remove), DeviceEquation);
            }
        }

        #region Workspaces

        /// <summary>
        /// Returns the collection of available workspaces to display.
        /// A 'workspace' is a ViewModel that can request to be closed.
        /// </summary>
        public ObservableCollection<LWorkspace> Workspaces
        {
            get
            {
                if (_workspaces == null)
                {
                    _workspaces = new ObservableCollection<LWorkspace>();
                }
                return _workspaces;
            }
        }

        /// <summary>
        /// SetActiveWorkspace
        /// </summary>
        /// <param name="workspace"></param>
        private void SetActiveWorkspace(LWorkspace workspace)
        {
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(Workspaces);
            if (collectionView != null) collectionView.MoveCurrentTo(workspace);
        }

        private Object Add(Object str)
        {
            // Runs on the UI thread through the dispatcher, where the bound collection is changed.
            _workspaces.Add(str as LWorkspace);
            return null;
        }

        private Object Remove(Object str)
        {
            _workspaces.Remove(str as LWorkspace);
            return null;
        }
        #endregion
    }
}
