/*
 * Device-specific view that adds nothing of its own; all layout and behaviour come from LViewAS.
 */
#region Using directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Resources;

using DravoVio.Comm;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV1.Define;

#endregion


namespace DravoVio.Device.GensysCompactV1
{
    public class LViewGensysCompact : LViewAS
    {
        public LViewGensysCompact() : base()
        {

        }
    }
}
