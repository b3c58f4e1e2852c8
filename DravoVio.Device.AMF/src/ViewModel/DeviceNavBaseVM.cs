using System.ComponentModel;
using System.Xml;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;
using GalaSoft.MvvmLight.Command;

namespace DravoVio.Device.AMF.ViewModel
{
	/// <summary>
	/// Base for the Scada, Configuration and System tabs of one device: holds the device, its
	/// navigation XML and the page shown on the right.
	/// </summary>
	public class DeviceNavBaseVM : LWorkspace
	{
		public RelayCommand<PasswordBox> CmdConnectDevice { get; private set; }
		public RelayCommand<PasswordBox> CmdDisconnectDevice { get; private set; }
		
		/// <summary>
		/// Shared with the device workspace and the other tabs; this class never disposes it.
		/// </summary>
		protected LDeviceGensysCompact _device;		// La référence du device associée
		protected XmlDocument _deviceData;		// Le navigation IHM data spécifique du device
		protected string _textDisplayName;		// Le nom du descriptif de la page
		protected LLangItem _langDisplayName;		// la langue du descriptif de la page
		protected LNavGensysCompact _deviceNav;		// Le Navigation spécifique du device
		protected Page _curPage;
		/// <summary>
		/// Passed by ref to the device so it can tell whether the requested page differs from the
		/// one shown.
		/// </summary>
		public string _curPath = string.Empty;		// Pour savoir si la page doit être refresh ou pas


		public XmlDocument DeviceData { get { return _deviceData; } }

		public DeviceNavBaseVM(LDeviceGensysCompact d)
		{
			// Référence du device associé
			_device = d;

			// Connexion
			this.CmdConnectDevice = new RelayCommand<PasswordBox>(pb => this.ConnectDevice(pb));
			this.CmdDisconnectDevice = new RelayCommand<PasswordBox>(pb => this.DisconnectDevice(pb));


			// Récupère le navigation spécif du device
			_deviceData = _device.GetSpecData();
		}


		/// <summary>
		/// The language item outlives this view model, so the handler is removed here; otherwise
		/// the item would keep it alive.
		/// </summary>
		~DeviceNavBaseVM()
		{
			if(_langDisplayName != null)
				_langDisplayName.PropertyChanged -= this.OnLangItemChanged;

		}


		public LNavigation DeviceNav { get { return _deviceNav; } }

		// Liaison des proprietiés +++++++++++++++++++++++++++++++++++++++++++
		public string DeviceName
		{
			set
			{
				_device.Config.Name = value;
				this.RaisePropertyChanged("DeviceName");
			}
			get	{ return _device.Config.Name; }
		}

		public string DevicePassword
		{
			set
			{
				_device.Config.Password = value;
				this.RaisePropertyChanged("DevicePassword");
			}
			get	{ return _device.Config.Password; }
		}

		public string DeviceModbusPort
		{
			set
			{
				_device.Config.Port = value;
				this.RaisePropertyChanged("DeviceModbusPort");
			}
			get	{ return _device.Config.Port; }
		}

		public string DeviceHTTPPort
		{
			set
			{
				_device.Config.HTTPPort = value;
				this.RaisePropertyChanged("DeviceHTTPPort");
			}
			get	{ return _device.Config.HTTPPort; }
		}

		public Page CurPage
		{
			set
			{
				_curPage = value;
				this.RaisePropertyChanged("CurPage");
			}
			get	{ return _curPage; }
		}

		public string CurPath
		{
			get { return _curPath; }
		}

		// Accès au device +++++++++++++++++++++++++++++++++++++++++++++++++++
		public LDeviceGensysCompact Device { get { return _device; } }

		// Méthodes ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		public void ConnectDevice(PasswordBox pb)
		{
			// Connecting twice is skipped; the password is read straight from the box since it
			// cannot be bound.
			if(!_device.ConnState)
				_device.ConnectDevice(this.DeviceName, pb.Password);
		}

		public void DisconnectDevice(PasswordBox pb)
		{
			// The typed password is wiped from the box on disconnect.
			pb.Password = string.Empty;
			_device.DisconnectDevice(this.DeviceName);
		}

		public virtual void Refresh()
		{
			// Met à jour l'affichage du nom du device
			this.RaisePropertyChanged("DeviceName");
		}

		public void ChangeDevicePage(LNavigation nav)
		{
			Page page = null;

			// Only a true return changes the page; the device may leave the page null, which gets
			// a blank view instead.
			if(_device.ChangeDevicePage(nav, ref _curPath, ref page))
			{
				if(page == null)
				{
					LViewAS view = new View.BlankVW();	// Blank page
					view.Device = _device;
					view.DataContext = new BlankVM()
					{
						Nav = nav,
						CmdNavChange = new RelayCommand<LNavigation>(s => s.Select())
					};

					page = new Page() { Title = view.Title, Content = view };
				}

				this.CurPage = page;
			}
		}

		public void CreateNav(string name)
		{
			// With no navigation XML there is no tree to build; DeviceNav then stays null.
			if(_deviceData == null)
				return;

			// A new tree is built on each refresh, replacing the previous one, so bindings follow
			// the DeviceNav notification below.
			_deviceNav = new LNavGensysCompact();
			// The name is spliced into the XPath unescaped, so it must not contain a quote.
			_deviceNav.Bind<LNavGensysCompact>(_deviceData.SelectSingleNode("/DravoVioDevice/Navigation[@Name='" + name + "']") as XmlElement, _device);
			
			this.RaisePropertyChanged("DeviceNav");
		}

		protected void BindLangDisplayName(string s)
		{
			_textDisplayName = s;
			// The lookup result is subscribed to directly, so the language table must return an
			// item for this key.
			_langDisplayName = _device.Lang[_textDisplayName];

			_langDisplayName.PropertyChanged += this.OnLangItemChanged;
			this.DisplayName = _langDisplayName.Value;
		}

		protected void OnLangItemChanged(object sender, PropertyChangedEventArgs e)
		{
			var li = sender as LLangItem;

			// Updates for other keys or with no property name are ignored.
			if (li != null && e.PropertyName != null && _textDisplayName != null)
			{
				// Dans l'absolu il faudrait récupérer que "_textDisplayName" mais tel que c'est codé c'est sans intêret.
				if (li.Name == _textDisplayName)
				{
					this.DisplayName = li.Value;
				}
			}
		}
	}
}
