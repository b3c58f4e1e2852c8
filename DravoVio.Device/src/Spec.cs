using DravoVio.Util;
using System.Xml.Serialization;

namespace DravoVio.Device
{
  /// <summary>
  /// 단위 정의
  /// </summary>
  public class LUnit : LXmlItem
  {
    public LUnit()
    {
    }
  }


  /// <summary>
  /// 최소/최대값 정의
  /// </summary>
  public class LMinMax : LXmlItem
  {
    /// <summary>
    /// 최소값
    /// </summary>
    [XmlAttribute]
    public double Min { get; set; }


    /// <summary>
    /// 최대값
    /// </summary>
    [XmlAttribute]
    public double Max { get; set; }


    /// <summary>
    /// Both bounds start at 0, so a range missing from the XML reads as 0 to 0.
    /// </summary>
    public LMinMax()
    {
      Min = 0;
      Max = 0;
    }
  }


  /// <summary>
  /// 정밀도 정의
  /// </summary>
  public class LAccuracy : LXmlItem
  {
    /// <summary>
    /// 소수점 아래자리수
    /// </summary>
    [XmlAttribute]
    public int Place { get; set; }


    public LAccuracy()
    {
      // Zero decimal places by default, so a value shows as a whole number unless set.
      Place = 0;
    }
  }
}
