/*
 * Describes one product family: its caption, its image path and the device entries under it.
 */
using System.Collections.Generic;

namespace DravoVio.ViewModel
{
    public class LRangeInfo
    {
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public List<LDeviceInfo> RangeDeviceInfo { get; set; }
    }
}
