/*
 * Holds four settable strings: a name, a label, a unit and an accumulated value.
 */
namespace DravoVio.Device.Lorrotec2V1
{
    public class LVarModif
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Unit { get; set; }
        public string Accu { get; set; }  // 積算値
        /// <summary>
        /// Every property starts as the placeholder "__UNKNOWN__" rather than null, so unset values
        /// read as that text.
        /// </summary>
        public LVarModif()
        {
            Name = "__UNKNOWN__";
            Label = "__UNKNOWN__";
            Unit = "__UNKNOWN__";
            Accu = "__UNKNOWN__";
        }
    }
}
