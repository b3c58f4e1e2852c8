using System;
using DravoVio.Util;

namespace DravoVio.Device.Lorrotec2V1.ViewModel
{
    public class LNavLorrotec2 : LNavigation
    {
        public LNavLorrotec2()
        {
        }

        protected override void BindCallback(object ctx)
        {
            base.LangName = (ctx as LDeviceLorrotec2).Lang[base.Name];
        }

        protected override string BindSelonTypeProduitCallback(object ctx, string Name)
        {
            return Name;
        }

        /// <summary>
        /// An empty Access is always visible. Any "HideIf" rule that does not hide the node makes
        /// it visible. Otherwise "SYNCHRO", "ILS" or "PMS" must match the device, else it is hidden.
        /// </summary>
        protected override bool IsValid(object access)
        {
            if (string.IsNullOrEmpty(base.Access))
                return true;

            LDeviceLorrotec2 device = access as LDeviceLorrotec2;

            // Checked before the plain product tests, because "HideIfPMS" also contains "PMS".
            if (base.Access.IndexOf("HideIfSYNCHRO") >= 0 && device.IsSynchro)
                return false;

            if (base.Access.IndexOf("HideIfILS") >= 0 && device.IsILS)
                return false;

            if (base.Access.IndexOf("HideIfPMS") >= 0 && device.IsPMS)
                return false;

            // Reached only when no hide rule matched, so the node is shown.
            if (base.Access.IndexOf("HideIf") >= 0)
                return true;

            if (base.Access.IndexOf("SYNCHRO") >= 0 && device.IsSynchro)
                return true;

            if (base.Access.IndexOf("ILS") >= 0 && device.IsILS)
                return true;

            if (base.Access.IndexOf("PMS") >= 0 && device.IsPMS)
                return true;

            return false;
        }
    }
}
