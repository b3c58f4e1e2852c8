namespace DravoVio.Device.GensysCompactV2.Define
{
    /// <summary>
    /// The file dialogs of the device: a parameter file to open, to upload to the device or to
    /// save as, a firmware archive, or where to save a file read from the device.
    /// </summary>
    public enum LFileDialogType : int { OPEN_CONFIG_FILE, OPEN_UPLOAD_FILE, OPEN_UPDATE_FILE, SAVE_AS, SAVE_DOWNLOADED_FILE }
}
