/*
 * Provides the code-behind for a Gensys2 transfer view whose buttons send requests to the device
 * object held in DataContext. Most buttons pass a fixed keyword to DownloadHTTPData or open a file
 * dialog for an upload. The combo box lists the SD card files held in the device's
 * ListFilesSDCard. It is filled when the view loads and again after a refresh. The update button
 * requests the list again, then starts a firmware update for the selected entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Widget;

namespace DravoVio.Device.Gensys2.View
{
  /// <summary>
  /// Interaction logic for TranRecVW.xaml
  /// </summary>
  public partial class TranRecVW : LViewGensys2
  {
    /// <summary>
    /// Handlers are wired in code, so the XAML must define every named button and the combo box
    /// before InitializeComponent returns.
    /// </summary>
    public TranRecVW()
    {
      InitializeComponent();
      CmdDownloadFile.Click         += new System.Windows.RoutedEventHandler(CmdDownloadFile_Click      );
      CmdAlarm.Click     += new System.Windows.RoutedEventHandler(CmdAlarm_Click  );
      CmdBrowLogo.Click     += new System.Windows.RoutedEventHandler(CmdBrowLogo_Click  );
      CmdUploadFile.Click   += new System.Windows.RoutedEventHandler(CmdUploadFile_Click);
      CmdDownLog.Click      += new System.Windows.RoutedEventHandler(CmdDownLog_Click   );
      CmdReset.Click  += new System.Windows.RoutedEventHandler(CmdReset_Click);
      CmdGetSDFiles.Click  += new System.Windows.RoutedEventHandler(CmdGetSDFiles_Click);
      CmdUpdate.Click += new System.Windows.RoutedEventHandler(CmdUpdate_Click);
      this.Loaded += new System.Windows.RoutedEventHandler(TranRecVW_Loaded);
    }

    private void TranRecVW_Loaded(object sender, RoutedEventArgs e)
    {
      LoadListSDFilesIntoCombobox();
    }

    private void CmdDownloadFile_Click(Object sender, EventArgs e)
    {
      // Each handler expects DataContext to hold an LDeviceGensys2 and only forwards a keyword or
      // dialog type to it.
      LDeviceGensys2 d = DataContext as LDeviceGensys2;
      d.DownloadHTTPData("GensysFile"); 
    }

    private void CmdDownLog_Click(Object sender, EventArgs e)
    {
      LDeviceGensys2 d = DataContext as LDeviceGensys2;
      d.DownloadHTTPData("LogFile");
    }

    private void CmdAlarm_Click(Object sender, EventArgs e)
    {
      LDeviceGensys2 d = DataContext as LDeviceGensys2;
      d.DownloadHTTPData("AlarmsFaults");
    }

    private void CmdReset_Click(Object sender, EventArgs e)
    {
      LDeviceGensys2 d = DataContext as LDeviceGensys2;
      d.DownloadHTTPData("Reset");
    }

    private void CmdBrowLogo_Click(Object sender, EventArgs e)
    {
      LDeviceGensys2 d = DataContext as LDeviceGensys2;
      d.ConfigAndLaunchFileDialog(Define.LFileDialogType.OPEN_UPLOAD_LOGO, null);
    }

    private void CmdUploadFile_Click(Object sender, EventArgs e)
    {
      LDeviceGensys2 d = DataContext as LDeviceGensys2;
      d.ConfigAndLaunchFileDialog(Define.LFileDialogType.OPEN_UPLOAD_FILE, null);
    }

    private void CmdGetSDFiles_Click(Object sender, EventArgs e)
    {
      LDeviceGensys2 d = DataContext as LDeviceGensys2;
      d.DownloadHTTPData("ListSDFiles");
      // Refills the combo box from whatever ListFilesSDCard holds after the request returns.
      LoadListSDFilesIntoCombobox();
    }

    private void LoadListSDFilesIntoCombobox()
    {
      LDeviceGensys2 d = DataContext as LDeviceGensys2;
      // An empty list leaves the combo box with its earlier items and selection.
      if (d.ListFilesSDCard.Count==0)
      { return; }
      Cbox.ItemsSource = d.ListFilesSDCard;
      // The first file is selected so an update can run without the user choosing one.
      Cbox.SelectedItem = d.ListFilesSDCard[0];
    }

    private void CmdUpdate_Click(Object sender, EventArgs e)
    {
      LDeviceGensys2 d = DataContext as LDeviceGensys2;
      // Requests the list again before updating, and stops if the device then reports no files.
      d.DownloadHTTPData("ListSDFiles");
      if (d.ListFilesSDCard.Count == 0)
      { return; }
      LItem s = Cbox.SelectedItem as LItem;
      if (s == null)
      { return; }
      // The selected item's Value is shifted up by one before the call, so an item with Value 0
      // sends 1.
      int x = s.Value + 1;
      System.Diagnostics.Trace.WriteLine("CmdUpdate_Click: it.Value=" + x);
      d.UpdateFirmwareFromSDCard(x);
    }
  }

}
