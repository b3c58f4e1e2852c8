/*
 * Dialog kinds; ConfigAndLaunchFileDialog picks title, filter and action from them.
 */
namespace DravoVio.Device.Lorrotec2V1.Define
{
    public enum LFileDialogType : int { OPEN_CONFIG_FILE, OPEN_UPLOAD_FILE, OPEN_UPLOAD_LOGO, OPEN_UPDATE_FILE, SAVE_AS, SAVE_DOWNLOADED_FILE, SAVE_CURVE }
}
