namespace DravoVio.Device.GensysCompactV1.Data
{
    /// <summary>
    /// Index of the oil pressure source in the control settings combo box.
    /// </summary>
    public enum OilPressure { PressureFromMeas1, PressureFromMeas2, PressureFromMeas3, PressureFromMeas4 }

    /// <summary>
    /// Index of the water temperature source in the control settings combo box.
    /// </summary>
    public enum WaterTemperature { TempFromMeas1, TempFromMeas2, TempFromMeas3, TempFromMeas4 }

    /// <summary>
    /// Index of the speed measure in its combo box, in the order of the "Speed" option items.
    /// </summary>
    public enum SpeedMeasureOption { Meter, FlyWheel_0 }

    /// <summary>
    /// Output function values (variable numbers) of the speed pulse outputs.
    /// </summary>
    public enum DigitalOutputID { SpeedUp = 4703, SpeedDwn = 4704 }
}
