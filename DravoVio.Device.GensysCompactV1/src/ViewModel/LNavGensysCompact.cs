/*
 * Navigation node that takes its translated name from the device's language table. It decides
 * whether it is valid from its Access tags, checked against whether the device is PRIME or MAINS.
 */
using System;
using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV1.ViewModel
{
    public class LNavGensysCompact : LNavigation
    {
        public LNavGensysCompact()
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

        protected override bool IsValid(object access)
        {
            if (string.IsNullOrEmpty(base.Access))
                return true;

            LDeviceGensysCompact device = access as LDeviceGensysCompact;

            if (base.Access.IndexOf("HideIfPRIME") >= 0 && device.IsPrime)
                return false;

            if (base.Access.IndexOf("HideIfMAINS") >= 0 && device.IsMains)
                return false;

            // A HideIf tag that did not hide the node keeps it; otherwise "PRIME" or "MAINS" must
            // match the product, so "MAINS" on a PRIME device is invalid.
            if (base.Access.IndexOf("HideIf") >= 0)
                return true;

            if (base.Access.IndexOf("PRIME") >= 0 && device.IsPrime)
                return true;

            if (base.Access.IndexOf("MAINS") >= 0 && device.IsMains)
                return true;

            return false;
        }
    }
}
