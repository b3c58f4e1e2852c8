/*
 * Groups the Scada, Configuration and System navigation view models of one device into the tabs of
 * its document. The constructor builds all three and adds each to Workspaces only when its
 * navigation has children. Refresh renames the tab from the device config and rebuilds each
 * navigation tree. MAJInvalidateRequerySuggested queues a command re-query on the UI dispatcher at
 * Background priority.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.ObjectModel;

using DravoVio.Util;

namespace DravoVio.Device.AMF.ViewModel
{
	public class DeviceVM : LDeviceWorkspaceIF
	{
		private LDeviceGensysCompact _device;					// La référence du device associée
		private LWorkspace _curWorkspace;						// Pour selectioner l'onglet en cours
		private ObservableCollection<LWorkspace> _workspaces;	// Features spécifics

		
		// Constructeurs +++++++++++++++++++++++++++++++++++++++++++++++++++
		public DeviceVM(LDeviceGensysCompact d)
		{
			// Référence du device
			_device = d;
			// The first title is the hardware type; Refresh replaces it with Config.Name.
			this.DisplayName = _device.Config.HwTypeInRange;
			this.IsCloseable = true;
			this.ConfirmOnClose = true;


			// Page Scada
			this.DeviceScada = new DeviceScadaVM(_device);

			// DeviceNav is set only when the device returned spec data, so this needs GetSpecData
			// to give a document. Tabs are added in the order Scada, Configuration, System.
			if(this.DeviceScada.DeviceNav.Children.Count > 0)
				this.Workspaces.Add(this.DeviceScada);


			// Page Configuration
			this.DeviceConfig = new DeviceConfigurationVM(_device);

			if(this.DeviceConfig.DeviceNav.Children.Count > 0)
				this.Workspaces.Add(this.DeviceConfig);


			// Page System
			this.DeviceSystem = new DeviceSystemVM(_device);

			if(this.DeviceSystem.DeviceNav.Children.Count > 0)
				this.Workspaces.Add(this.DeviceSystem);

		}

		/// <summary>
		/// Exposes the same device through the LDeviceIF type of the base class.
		/// </summary>
		public override LDeviceIF Device { get { return _device; } }


		// Liaison des données +++++++++++++++++++++++++++++++++++++++++++++
		#region Devices
		public DeviceConfigurationVM DeviceConfig { get; private set; }
		#endregion

		#region Features
		public DeviceScadaVM DeviceScada { get; private set; }
		#endregion

		#region System
		public DeviceSystemVM DeviceSystem { get; private set; }
		#endregion

		#region Workspaces
		// Pour selectioner l'onglet en cours
		public LWorkspace CurWorkspace
		{
			// Raises no PropertyChanged, so a value set from code is not pushed to the view.
			set
			{
				_curWorkspace = value;
			}
			get { return _curWorkspace; }
		}
		#endregion

		// Méthodes ++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		public void Refresh()
		{
			// Met à jour l'affichage du nom du device
			this.DisplayName = _device.Config.Name;

			// Features spécifics
			this.DeviceConfig.Refresh();
			// Each call rebuilds DeviceNav but leaves Workspaces as it is, so a tab left out at
			// construction stays out.
			this.DeviceScada.Refresh();
			this.DeviceSystem.Refresh();
		}

		public void MAJInvalidateRequerySuggested()
		{
			Application app = Application.Current;

			// Outside a running WPF Application there is no dispatcher, so nothing is queued.
			if(app != null)
				app.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(this.MAJCommandManager), null);
				
		}

		private object MAJCommandManager(object str)
		{
        	// Makes WPF re-query CanExecute on every command, which updates the enabled state of
        	// buttons.
        	CommandManager.InvalidateRequerySuggested();
			return null;
		}
		// Gestion de l'affichage des onglets comme des pages
		// Voir http://www.codeproject.com/Articles/101618/WPF-MVVM-Tabbed-Document-Ul-using-the-AvalonDock-L
		#region Workspaces
		public ObservableCollection<LWorkspace> Workspaces
		{
			get
			{
				// Created on first read; Add and Remove read the field directly and rely on this
				// getter having run first.
				if (_workspaces == null)
					_workspaces = new ObservableCollection<LWorkspace>();

				return _workspaces;
			}
		}

		/// <summary>
		/// Moves the current item of the default collection view, which selectors synchronized with
		/// that view follow.
		/// </summary>
		private void SetActiveWorkspace(LWorkspace workspace)
		{
			ICollectionView collectionView = CollectionViewSource.GetDefaultView(this.Workspaces);

			if (collectionView != null)
				collectionView.MoveCurrentTo(workspace);
		}

		/// <summary>
		/// Has the object-to-object shape of DispatcherOperationCallback, as MAJCommandManager
		/// does; an argument that is not an LWorkspace throws InvalidCastException.
		/// </summary>
		private object Add(object str)
		{
			_workspaces.Add((LWorkspace)str);
			return null;
		}

		private object Remove(object str) 
		{
			_workspaces.Remove((LWorkspace)str);
			return null;
		}
		#endregion
	}
}
