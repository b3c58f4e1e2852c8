using DravoVio.Device;
using DravoVio.Util;

namespace DravoVio
{
    /// <summary>
    /// The program's device registry and language table.
    /// </summary>
    public class LGScada
    {
        private readonly LDeviceMng _deviceMng;
        private readonly LLangMng _langMng;

        /// <summary>
        /// The device plug-ins beside the executable are looked up once, here.
        /// </summary>
        public LGScada()
        {
            _langMng = new LLangMng();
            _deviceMng = new LDeviceMng();
            _deviceMng.FindDevices();
        }

        public LDeviceMng DeviceMng
        {
            get { return _deviceMng; }
        }

        public LLangMng LangMng
        {
            get { return _langMng; }
        }
    }
}
