using System;
using DravoVio.Util;

namespace DravoVio.Device.MasterCompact.ViewModel
{
    public class DeviceNavGensysCompact : LNavigation
    {
        public DeviceNavGensysCompact()
        {
        }

        protected override void BindCallback(object ctx)
        {
            base.LangName = (ctx as LDeviceGensysCompact).Lang[base.Name];
        }

        protected override string BindSelonTypeProduitCallback(object ctx, string Name)
        {
            return Name;
        }

        /// <summary>
        /// An empty Access is always visible. Any "HideIf" rule that does not hide the node makes
        /// it visible. Otherwise "MASTER" or "BTB" must match the device, else it is hidden.
        /// </summary>
        protected override bool IsValid(object access)
        {
            if (string.IsNullOrEmpty(base.Access))
                return true;

            LDeviceGensysCompact device = access as LDeviceGensysCompact;

            // Checked before the plain MASTER test, because "HideIfMASTER" also contains "MASTER".
            if (base.Access.IndexOf("HideIfMASTER") >= 0 && device.IsMaster)
                return false;

            if (base.Access.IndexOf("HideIfBTB") >= 0 && device.IsBTB)
                return false;

            // Reached only when no hide rule matched, so the node is shown.
            if (base.Access.IndexOf("HideIf") >= 0)
                return true;

            if (base.Access.IndexOf("MASTER") >= 0 && device.IsMaster)
                return true;

            if (base.Access.IndexOf("BTB") >= 0 && device.IsBTB)
                return true;

            return false;
        }
    }
}
