namespace DravoVio.Device.MasterCompact.Define
{
    /// <summary>
    /// The file dialogs of the device: a parameter file to open, or to save as.
    /// </summary>
    public enum LFileDialogType : int { OPEN_CONFIG_FILE, SAVE_AS }
}
