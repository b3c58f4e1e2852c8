/*
 * Device view model whose constructor only calls the base, so all state and behaviour come from
 * LViewModelAS.
 */
#region Using directives

using System.Windows;
using System.Windows.Threading;

using DravoVio;
using DravoVio.Comm;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV1.Define;

#endregion

namespace DravoVio.Device.GensysCompactV1
{
    public class LViewModelGensysCompact : LViewModelAS
    {
        public LViewModelGensysCompact() : base() { }
    }
}
