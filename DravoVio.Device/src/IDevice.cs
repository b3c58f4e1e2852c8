using System.Collections;
using System.Collections.Generic;
using System.Windows;
using DravoVio.Comm;
using DravoVio.Util;

namespace DravoVio.Device
{
  /// <summary>
  /// Device
  /// </summary>
  public interface LDeviceIF
  {
    /// <summary>
    /// 통신 프로토콜
    /// </summary>
    LProtocolIF Protocol { get; }


    /// <summary>
    /// 데이터
    /// </summary>
    LDataIF Data { get; }


    /// <summary>
    /// 외형/작업환경
    /// </summary>
    LAppearanceIF Appearance { get; }


    /// <summary>
    /// 설정
    /// </summary>
    LConfigIF Config { get; }


    /// <summary>
    /// 영구 설정
    /// </summary>
    LSettingIF Setting { get; }


    /// <summary>
    /// 가져오기/내보내기
    /// </summary>
    LImportExportIF ImportExport { get; }


    /// <summary>
    /// 시스템 언어
    /// </summary>
    LLang SysLang { get; set; }


    /// <summary>
    /// 네임스페이스
    /// </summary>
    string Namespace { get; }


    /// <summary>
    /// DoUpdate 값
    /// </summary>
    bool DoUpdate { set; get; }


    /// <summary>
    /// 디바이스 닫기
    /// </summary>
    void CloseDevice();


    /// <summary>
    /// 리소스 사전 갖고오기
    /// </summary>
    ResourceDictionary GetResource();


    /// <summary>
    /// 명령 실행
    /// </summary>
    bool HandleCommand(string command, params object[] param);

    /// <summary>
    /// 언어 변경 (외부에서 호출됨)
    /// </summary>
    void ChangeLang(string lang);

    
    /// <summary>
    /// Level Options 가 변경되었을 때 (외부에서 호출됨)
    /// </summary>
    void ChangeLevelOptions(string level);


    /// <summary>
    /// DoUpdate 가 변경되었을 때 (외부에서 호출됨)
    /// </summary>
    void ChangeDoUpdate(bool val);
  }




  /// <summary>
  /// Data
  /// </summary>
  public interface LDataIF : IEnumerable<LVariableIF>
  {
    /// <summary>
    /// 변수 접근
    /// </summary>
    LVariableIF this[string name] { get; set; }
  }



  /// <summary>
  /// Setting
  /// </summary>
  public interface LSettingIF
  {
    /// <summary>
    /// 설정 파일에서 읽어들임
    /// </summary>
    void Load();


    /// <summary>
    /// 설정 파일로 저장
    /// </summary>
    void Save();
  }



  /// <summary>
  /// Config
  /// </summary>
  public interface LConfigIF
  {
    /// <summary>
    /// 설비 이름
    /// </summary>
    string Name { get; set; }
    
    
    /// <summary>
    /// 비밀번호
    /// </summary>
    string Password { get; set; }


    /// <summary>
    /// 네트워크 포트
    /// </summary>
    string Port { get; set; }


    /// <summary>
    /// HTTP포트
    /// </summary>
    string HTTPPort { get; set; }

    /// <summary>
    /// HW Type 범위 값
    /// </summary>
    string HwTypeInRange { get; set; }
  }



  /// <summary>
  /// varaible
  /// </summary>
  public interface LVariableIF
  {
    /// <summary>
    /// 변수 이름
    /// </summary>
    string Name { get; set; }


    /// <summary>
    /// 데이터 값
    /// </summary>
    object Value { get; set; }


    /// <summary>
    /// 데이터 대표 이름 (한글)
    /// </summary>
    string Label { get; set; }
  }



  /// <summary>
  /// 통신 프로토코
  /// </summary>
  public interface LProtocolIF
  {
    /// <summary>
    /// 통신
    /// </summary>
    LCommIF Comm { get; set; }
  }



  /// <summary>
  /// 화면표시, 작업환경
  /// </summary>
  public interface LAppearanceIF
  {
    /// <summary>
    /// 작업환경
    /// </summary>
    LWorkspace MainWorkspace { get; }


    /// <summary>
    /// 새로고침
    /// </summary>
    void Refresh();

    
    /// <summary>
    /// 명령어 실행 가능여부
    /// </summary>
    bool CanExecuteCommand(string name);
  }



  /// <summary>
  /// 가져오기/내보내기
  /// </summary>
  public interface LImportExportIF
  {
    /// <summary>
    /// 데이터로부터 가져오기
    /// </summary>
    List<LVariableIF> Import(string name, object datas);
    
    /// <summary>
    /// 파일로 내보내기
    /// </summary>
    short Export(LDataIF ldata, string name);
  }
}
