using System.Windows.Controls;

namespace DravoVio.Device
{
  /// <summary>
  /// 장치 메뉴에 추가할 위젯 샘플
  /// </summary>
  public class LViewAS : UserControl
  {
    /// <summary>
    /// 제목
    /// </summary>
    public string Title { get; set; }


    /// <summary>
    /// 설비
    /// </summary>
    public LDeviceIF Device { get; set; }    
  }
}
