using System;
using System.Reflection;

namespace DravoVio.Device.Lorrotec2V2
{
    // The LORROTEC 2.0 device of the "COMPACT - A56-SYNCHRO-ILS-PMS" module: the data, protocol,
    // settings and pages of Lorrotec2V1, with the pages of this module (View.InMessConfigVW,
    // View.PowerPlantOverviewVW) found before Lorrotec2V1's of the same name.
    public class LDeviceLorrotec2 : Lorrotec2V1.LDeviceLorrotec2
    {
        public new const string NAMESPACE = "DravoVio.Device.Lorrotec2V2";

        // First product index of this module in NewDeviceVM: "SYNCHRO COMPACT - A56-SYNCHRO"
        // (A51V0); the products follow in Lorrotec2V1's order, SYNCHRO, ILS, PMS.
        private const int Start_ID_Lorrotec20V2Range = 2;

        /// <summary>
        /// Appelé par le Scada (LAddonMng.CreateInstance) : productType 2 pour SYNCHRO.
        /// </summary>
        public LDeviceLorrotec2(int productType, string displayName)
            : base(productType - Start_ID_Lorrotec20V2Range + (int)Lorrotec2V1.Define.Lorrotec2.SYNCHRO, displayName)
        {
        }

        public override string Namespace
        {
            get { return NAMESPACE; }
        }

        protected override Type GetViewType(string name)
        {
            Type type = Assembly.GetExecutingAssembly().GetType(NAMESPACE + ".View." + name + "VW");
            if (type == null)
            {
                type = base.GetViewType(name);
            }
            return type;
        }
    }
}
