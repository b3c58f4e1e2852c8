using DravoVio.Util;

namespace DravoVio.Device
{
  /// <summary>
  /// Device 작업환경
  /// </summary>
  public abstract class LDeviceWorkspaceIF : LWorkspace
  {
    /// <summary>
    /// 설비
    /// </summary>
    public abstract LDeviceIF Device { get; }
  }
}
