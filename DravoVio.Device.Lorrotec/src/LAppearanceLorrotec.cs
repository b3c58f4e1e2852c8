/*
 * Supplies the device's UI appearance. It lazily builds one DeviceVM as the main workspace,
 * reports which commands are enabled, searches the navigation of whichever sub-workspace is
 * current for the next page holding a variable, and reloads the navigation and title.
 * MainWorkspace must be read before SearchNext or Reload, since only that getter creates
 * _mainWorkspace.
 */
using System;
using System.Linq;
using DravoVio;

namespace DravoVio.Device.Lorrotec
{
	class LAppearanceLorrotec : LAppearanceIF
	{
		LDeviceLorrotec _device;
		internal ViewModel.DeviceVM _mainWorkspace;

		public LAppearanceLorrotec(LDeviceLorrotec d)
		{
			_device = d;
			_mainWorkspace = null;
		}

		public Util.LWorkspace MainWorkspace
		{
			get
			{
				if(_mainWorkspace == null)
					_mainWorkspace = new ViewModel.DeviceVM(_device);

				return _mainWorkspace;
			}
		}

		public void Refresh()
		{
		}

		/// <summary>
		/// Only OpenCREFiles is disabled; the three config names break out of the switch and so
		/// return true, like any unlisted name.
		/// </summary>
		public bool CanExecuteCommand(string name)
		{
			switch (name)
			{
				case "DownloadAllConfig":
				case "UploadAllConfig":
				case "UploadPageConfig":
					break;
				case "OpenCREFiles":
					return false;
			}
			return true;
		}

		/// <summary>
		/// 查找下一個
		/// </summary>
		/// <param name="varName"></param>
		public void SearchNext(string varName)
		{
			string curTag;
			ViewModel.LNavLorrotec navnav;
			if (_mainWorkspace.CurWorkspace == _mainWorkspace.DeviceDisplay) {
				navnav = _mainWorkspace.DeviceDisplay.DeviceNav as ViewModel.LNavLorrotec;
				curTag = _mainWorkspace.DeviceDisplay.CurPath;
			}
			else if (_mainWorkspace.CurWorkspace == _mainWorkspace.DeviceConfig) {
				navnav = _mainWorkspace.DeviceConfig.DeviceNav as ViewModel.LNavLorrotec;
				curTag = _mainWorkspace.DeviceConfig.CurPath;
			}
			else if (_mainWorkspace.CurWorkspace == _mainWorkspace.DeviceSystem) {
				navnav = _mainWorkspace.DeviceSystem.DeviceNav as ViewModel.LNavLorrotec;
				curTag = _mainWorkspace.DeviceSystem.CurPath;
			}
			else {
				return;
			}

			// isFound stays false until the child whose tag equals the current path is reached, or
			// the first child when no path is set. Only children after it are checked, so the
			// current page itself is never the match.
			bool isFound = false;
			navnav.Each(child => {
				if (isFound) {
					var vars = LDeviceLorrotec.GetPageVars(child.Tag);
					if (vars != null && vars.Contains(varName)) {
						child.Select();
						return 0;
					}
				}
				else if (curTag == null || child.Tag == curTag) {
					isFound = true;
				}
				return 1;
			});
		}

		/// <summary>
		/// 重新讀取設備
		/// </summary>
		public void Reload()
		{
			_mainWorkspace.ReloadNav();
			_mainWorkspace.DisplayName = LConstantLorrotec.GetProductName(_device.HwType);
		}
	}
}
