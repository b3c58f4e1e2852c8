using System.Collections.Generic;
using System.Reflection;
using System.Timers;

using DravoVio.Device.AMF.Define;

namespace DravoVio.Device.AMF
{
    /// <summary>
    /// Base of the AMF pages. A live page starts the Scada timer when it is loaded and stops it
    /// when it is unloaded: every 2 s the device reads the page's DisplayVars (its static list).
    /// </summary>
    public class LViewGensysCompact : LViewAS
    {
        private const double ScadaTimerInterval = 2000;

        private Timer _tmrScada;
        private LDeviceGensysCompact _scadaDevice;
        private List<string> _scadaVars;

        public LViewGensysCompact() : base()
        {
        }

        /// <summary>
        /// The device and the list are taken now, on the UI thread; the timer runs on a pool
        /// thread and reads only them.
        /// </summary>
        protected void InitScadaTimer()
        {
            DeactivateTimer();

            _scadaDevice = this.DataContext as LDeviceGensysCompact;
            PropertyInfo displayVars = this.GetType().GetProperty("DisplayVars", BindingFlags.Static | BindingFlags.Public);
            _scadaVars = displayVars == null ? null : displayVars.GetValue(null, null) as List<string>;
            if (_scadaDevice == null || _scadaVars == null)
                return;

            _tmrScada = new Timer(ScadaTimerInterval);
            _tmrScada.Elapsed += this.OnScadaTimedEvent;
            _tmrScada.Enabled = true;
        }

        protected void DeactivateTimer()
        {
            if (_tmrScada != null)
            {
                _tmrScada.Enabled = false;
                _tmrScada.Elapsed -= this.OnScadaTimedEvent;
                _tmrScada.Dispose();
                _tmrScada = null;
            }
        }

        private void OnScadaTimedEvent(object source, ElapsedEventArgs e)
        {
            // Skipped while another transfer holds the device.
            if (_scadaDevice != null && !_scadaDevice.bloc_device)
                _scadaDevice.DownloadData(LCommType.SCADA_ONE, _scadaVars);
        }
    }
}
