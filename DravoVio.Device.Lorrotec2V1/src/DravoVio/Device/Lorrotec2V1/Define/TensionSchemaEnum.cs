namespace DravoVio.Device.Lorrotec2V1.Define
{
    /// <summary>
    /// Voltage schema of D1_VOLTAGE_SCHEMA, as its values read: 0 single phase, 1 two phases at
    /// 180 degrees, 2 three phases at 120 degrees.
    /// </summary>
    public enum TensionSchemaEnum : byte { enMonophase, enBiphase180, enTriphase120 }
}
