/*
 * Keeps a list of recent device hosts, seeded with one default address.
 */
using System;
using System.Linq;
using System.Windows;
using DravoVio.Util;
using DravoVio;

namespace DravoVio.Device.Lorrotec
{
	class LSettingLorrotec : LSettingIF
	{
		ObservableCollectionEx<string> _recentHosts;
		public ObservableCollectionEx<string> RecentHosts
		{
			get { return _recentHosts; }
		}

		public LSettingLorrotec()
		{
			_recentHosts = new ObservableCollectionEx<string>();
			_recentHosts.Add("192.168.11.1");
		}

		#region LSettingIF Members

		public void Load()
		{
		}

		public void Save()
		{
		}
		#endregion

		/// <summary>
		/// A host already in the list is not added again. Once the list passes ten entries, the
		/// oldest one, at index 0, is dropped.
		/// </summary>
		public void AddRecentHost(string host)
		{
			if (!_recentHosts.Contains(host))
				_recentHosts.Add(host);
			if (_recentHosts.Count > 10)
				_recentHosts.RemoveAt(0);
		}
	}
}
