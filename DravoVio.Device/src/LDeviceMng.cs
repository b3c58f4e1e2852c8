using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Util;

namespace DravoVio.Device
{
  /// <summary>
  /// Device 관리자.
  /// 주 어플리케이션에서는 기본적으로 이 인터페이스를 참조하여 Device 모듈을 관리하고 사용한다.
  /// </summary>
  public class LDeviceMng
  {
    //상수
    private const string _path = "./";
    /// <summary>
    /// Only assemblies in the working directory whose file names match this pattern are searched
    /// for device modules.
    /// </summary>
    private const string _pattern = "DravoVio.Device.*.dll";
    /// <summary>
    /// Only types implementing this full interface name are loaded as devices.
    /// </summary>
    private const string _type = "DravoVio.Device.LDeviceIF";


    //private 변수
    private List<LAddon> _availDevices;
    private List<LDeviceIF> _usingDevices;
    private List<string> _mergedResources;
    private LAddonMng _addon;
    private bool _doUpdate = false;
    private string _curLang = "en";
    private string _curLevel = "1";

    
    /// <summary>
    /// 생성자
    /// </summary>
    public LDeviceMng()
    {
      _availDevices = new List<LAddon>();
      _usingDevices = new List<LDeviceIF>();
      _mergedResources = new List<string>();      
      _addon = new LAddonMng(_path, _pattern, _type);
    }

    /// <summary>
    /// 모든 디바이스 찾기
    /// </summary>
    public int FindDevices()
    {
      // Replaces the earlier list, so devices found before but absent now drop out.
      _availDevices = _addon.Find();

      return _availDevices.Count;
    }

    /// <summary>
    /// 사용 가능한 디바이스 리스트
    /// </summary>
    public List<LAddon> AvailableDevices
    {
      get
      {
        return _availDevices;
      }
    }
        

    /// <summary>
    /// 디바이스 생성
    /// </summary>
    public LDeviceIF CreateDevice(int index)
    {
      //Device 생성
      LDeviceIF dev = (LDeviceIF)_addon.CreateInstance(index);

      //Device 추가
      AddDevice(dev);

      return dev;
    }

    // 이 부분은 universalGauge 를 위해서 임의로 수정한 부분입니다. 
    public LDeviceIF CreateDevice(string name, string parameter, int productIndex)
    {
      //Device 생성
      LDeviceIF dev = (LDeviceIF)_addon.CreateInstance(name, parameter, productIndex);
      // Only this device name gets the hardware-type mapping; every other device is added as
      // created.
      if (name == "GENSYS 2.0")
      {
        // The configured hardware type picks the pair written to V0819 and V0919; an unlisted type
        // writes 0 and 0.
        switch ((dev.Config).HwTypeInRange)
        {
          case "MASTER 2.0 - A54Zx / A53Cx":
            dev.Data["V0819"].Value = 1;
            dev.Data["V0919"].Value = 0;
            break;
          case "GENSYS 2.0 CORE - A53Z1":
            dev.Data["V0819"].Value = 0;
            dev.Data["V0919"].Value = 1;
            break;
          case "GENSYS 2.0 LT - A53Z2":
            dev.Data["V0819"].Value = 0;
            dev.Data["V0919"].Value = 2;
            break;
          case "GENSYS 2.0 MARINE - A53Z3":
            dev.Data["V0819"].Value = 0;
            dev.Data["V0919"].Value = 3;
            break;
          case "GENSYS 2.0 CORE MARINE - A53Z4":
            dev.Data["V0819"].Value = 0;
            dev.Data["V0919"].Value = 4;
            break;
          default:
            dev.Data["V0819"].Value = 0;
            dev.Data["V0919"].Value = 0;
            break;
        }
      }

      //Device 추가
      AddDevice(dev);

      return dev;
    }

    /// <summary>
    /// 사용중인 디바이스 얻기
    /// </summary>
    public LDeviceIF GetUsingDevice(int index)
    {
      // An out-of-range index returns null instead of throwing.
      if (index < 0 || index >= _usingDevices.Count)
        return null;

      return _usingDevices[index];
    }


    /// <summary>
    /// 사용중인 디바이스 얻기
    /// </summary>
    public LDeviceIF GetUsingDevice(string ns, bool exactMatch)
    {
      if (exactMatch)
      {
        foreach (LDeviceIF dev in _usingDevices)
          if (dev.Namespace == ns)
            return dev;
      }
      else
      {
        // Prefix match returns the first device in creation order whose namespace starts with ns,
        // so several devices may qualify.
        foreach (LDeviceIF dev in _usingDevices)
          if (dev.Namespace.StartsWith(ns))
            return dev;
      }

      return null;
    }
    

    /// <summary>
    /// 디바이스 닫기
    /// </summary>
    public bool CloseDevice(LDeviceIF d)
    {
      // The device is closed even when it is not in the managed list; the return value only tells
      // whether it was removed.
      if (d != null)
      {
        d.CloseDevice();
        return _usingDevices.Remove(d);
      }
      else
      {
        return false;
      }      
    }


    /// <summary>
    /// 언어 변경
    /// </summary>
    public void ChangeLang(string lang)
    {
      // Skipping an unchanged value avoids notifying every device again.
      if (_curLang == lang)
        return;

      // Stored so that devices added later start with the current language.
      _curLang = lang;

      // 언어가 변경되었음을 각 디바이스에 통지
      foreach (var dev in _usingDevices)
        dev.ChangeLang(lang);
    }


    /// <summary>
    /// Level Options 이 변경되었을 때 호출됨
    /// </summary>
    public void ChangeLevelOptions(string level)
    {
      if (_curLevel == level)
        return;

      _curLevel = level;

      // Level Options 이 변경되었음을 각 디바이스에 통지
      foreach (var dev in _usingDevices)
        dev.ChangeLevelOptions(level);
    }


    /// <summary>
    /// Do Update 이 변경되었을 때 호출됨
    /// </summary>
    public void ChangeDoUpdate(bool val)
    {
      if (_doUpdate == val)
        return;

      _doUpdate = val;

      // 변경되었음을 각 디바이스에 통지
      foreach (var dev in _usingDevices)
        dev.ChangeDoUpdate(val);
    }


    /// <summary>
    /// 모든 디바이스 닫기
    /// </summary>
    public void CloseAll()
    {
      // Clear only runs after every device has been closed, so one throwing CloseDevice leaves the
      // list intact.
      foreach (LDeviceIF dev in _usingDevices)
      {        
        dev.CloseDevice();
      }

      _usingDevices.Clear();
    }


    /// <summary>
    /// 디바이스 추가
    /// </summary>
    private void AddDevice(LDeviceIF dev)
    {
      // A null device is neither merged nor tracked.
      if (dev == null)
        return;

      //Resource 합침      
      MergeResourceFromDevice(dev);

      // 언어 설정
      dev.ChangeLang(_curLang);

      // New devices receive the current settings before joining the list, so they match devices
      // already open.
      dev.ChangeLevelOptions(_curLevel);

      // do update
      dev.ChangeDoUpdate(_doUpdate);

      //관리 리스트에 추가
      _usingDevices.Add(dev);
    }


    /// <summary>
    /// 디바이스의 ResourceDictionary를 Application의 Resources에 합침
    /// </summary>
    private void MergeResourceFromDevice(LDeviceIF dev)
    {
      //이미 합침
      if (_mergedResources.Contains(dev.Namespace))
        return;

      //Device 리소스
      ResourceDictionary devRes = dev.GetResource();
      // A device without resources is not recorded, so a later device with the same namespace
      // still gets a chance to merge.
      if (devRes == null)
        return;

      //Application 리소스
      ResourceDictionary appRes = Application.Current.Resources;
      if (appRes == null)
        return;

      //합침
      appRes.MergedDictionaries.Add(devRes);
      // Keyed by namespace so several devices of one module merge their dictionary only once.
      _mergedResources.Add(dev.Namespace);
    }


   
  }
}
