/*
 * Code-behind for a page that lists devices and their installable items. It binds to the shared
 * install-page view model and keeps a horizontally scrolling list of device cards in step with
 * left and right arrow buttons. It also opens items, describes them, or resumes their
 * installation. The constructor first refreshes a local device-information archive from a
 * download, falling back to the previous copy. On load the page starts a background check for a
 * newer application build, offers to download and run it, and replays any install list left from
 * an earlier run. Most steps swallow their exceptions, so one failure leaves the page usable.
 */
#region Using Directives

using AssistCentral.VIEWMODEL;

using BrineRen;

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using System.Diagnostics;
#endregion

namespace AssistCentral
{
    /// <summary>
    /// InstallPageList.xaml 的互動邏輯
    /// </summary>
    public partial class InstallPageList : Page
    {
        public InstallPageList()
        {
            InitializeComponent();
            // The view model is the shared instance held by Singleton, so every page instance and
            // every handler below read and write the same state, including the bIsSet flag checked
            // in OnLoaded.
            this.DataContext = Singleton.vmInstallPage;
            // UpdateDeviceInfo runs synchronously here, so construction of the page waits for its
            // size query, download and extraction to finish.
            UpdateDeviceInfo();          
        }

        /// <summary>
        /// Scroll viewer inside objDeviceList, looked up on the first Loaded event. The scroll
        /// handlers below step its HorizontalOffset and rely on it being set; until then their
        /// calls fail inside empty catch blocks.
        /// </summary>
        ScrollViewer sv;       
        /// <summary>
        /// Runs on each Loaded event in a fixed order: cache the scroll viewer, start the version
        /// check on fresh runs, load the list once, show the empty-state grid, then replay any
        /// leftover installs synchronously on the UI thread.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once for the same page, so the visual-tree search runs
            // only while the cached reference is still null.
            if (sv == null)
                sv = Tool.GetVisualChild<ScrollViewer>(objDeviceList);

            // The version check is skipped on a resumed installation run; only fresh starts look
            // for a newer build.
            if (!Singleton.bIsContinueInstall)
            {
                CheckIsExistNewAssistCentral();
            }

            // bIsSet guards the shared view model, so its first Refresh happens on the first load
            // only. Later loads, including new page instances, keep the list already loaded until
            // the user presses refresh.
            if (!Singleton.vmInstallPage.bIsSet)
            {
                Singleton.vmInstallPage.Refresh();
                Singleton.vmInstallPage.bIsSet = true;
            }

            // The empty-state grid is made visible on every load, whether or not devices were
            // found; the null check covers the named element being absent.
            if (NoDeviceNoInstallGrid != null)
                NoDeviceNoInstallGrid.Visibility = Visibility.Visible;

            // Resuming requires both the continue flag and a non-empty leftover list. A null or
            // empty list skips the whole block, including the reload of the list at its end.
            if (Singleton.bIsContinueInstall && Singleton.LastRemainInstallList != null && Singleton.LastRemainInstallList.Count > 0)
            {
                // Resuming now: the logon Run entry that started the launcher is no longer needed.
                Tool.CheckInstallationNeedContinue();
                try
                {
                    foreach (var Item in Singleton.LastRemainInstallList)
                    {
                        // Each item has its own try, so a failure in DeleteFinishedKey or
                        // ExecuteUnzip for one item does not stop the remaining items, and its
                        // finally still applies the restart delay.
                        try
                        {
                            // For each item, DeleteFinishedKey is called with the primary and
                            // backup download URLs before ExecuteUnzip handles that same item.
                            Tool.DeleteFinishedKey(Item.strDownloadUrl, Item.strDownloadUrlBackUp);
                            Tool.ExecuteUnzip(Item);
                        }
                        catch { }
                        finally
                        {
                            // The match is an exact, case-sensitive string comparison, so a value
                            // such as "True" does not trigger the delay.
                            if (Item.strIsNeedRestart == "true")
                            {
                                // The pause runs on the UI thread, so the window stops responding
                                // for six seconds after each flagged item; with three flagged
                                // items the loop waits eighteen seconds in total.
                                Thread.Sleep(6000);
                            }
                        }
                    }
                }
                catch { }
                finally
                {
                    // Runs even when the loop throws. It replaces Singleton.LastRemainInstallList
                    // with whatever GetCurrentInstallList returns through its out parameter, so a
                    // later load sees that result rather than the list just processed.
                    Tool.GetCurrentInstallList(out Singleton.LastRemainInstallList);
                }
            }          
        }

        /// <summary>
        /// 單一Device項遙料夾被選中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDevicePreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ListViewItem li = sender as ListViewItem;
                if (li != null)
                {
                    DeviceItemViewModel DeviceItem = li.DataContext as DeviceItemViewModel;
                    if (DeviceItem != null)
                    {
                        // Fires on a preview mouse-down of any button over a card and toggles
                        // rather than sets, so a second press on the same card clears its
                        // selection.
                        DeviceItem.bIsSelected = !DeviceItem.bIsSelected;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 卡片滾輪事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeviceListMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Moves the cards by the same 2-unit step as the arrow buttons. Any exception,
            // including one from a still-null scroll viewer, is swallowed.
            try
            {
                // A negative Delta, the wheel rolled toward the user, advances the offset; a
                // positive Delta moves it back.
                if (e.Delta < 0)
                {
                    // An odd integer offset is stepped by 1 so the view lands back on an even
                    // offset: 3 scrolls to 4, and 4 scrolls to 6. A fractional offset such as 3.5
                    // leaves a remainder of 1.5, takes the 2-unit step and stays fractional.
                    if (sv.HorizontalOffset % 2 == 1)
                    {
                        sv.ScrollToHorizontalOffset(sv.HorizontalOffset + 1);
                    }
                    else
                    {
                        sv.ScrollToHorizontalOffset(sv.HorizontalOffset + 2);
                    }
                }
                else
                {
                    // Same alignment going back: offset 5 goes to 4, and offset 4 goes to 2; the
                    // scroll viewer keeps targets below 0 at 0.
                    if (sv.HorizontalOffset % 2 == 1)
                    {
                        sv.ScrollToHorizontalOffset(sv.HorizontalOffset - 1);
                    }
                    else
                    {
                        sv.ScrollToHorizontalOffset(sv.HorizontalOffset - 2);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 向右捲動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeviceScrollChangeRightClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The buttons step by 2 without the odd-offset correction used by the wheel
                // handler, so an offset of 3 becomes 5.
                sv.ScrollToHorizontalOffset(sv.HorizontalOffset + 2);
            }
            catch { }
        }

        /// <summary>
        /// 向左捲動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeviceScrollChangeLeftClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Going left from offset 1 requests -1, which the scroll viewer limits to 0.
                sv.ScrollToHorizontalOffset(sv.HorizontalOffset - 2);
            }
            catch { }
        }

        /// <summary>
        /// scroller器捲動，控制左右箭頭顯示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                if (sv != null)
                {
                    // The right arrow stays enabled while a full 2-unit step still fits. With
                    // ScrollableWidth 6, offset 4 enables it (6 <= 6) and offset 5 disables it.
                    Singleton.vmInstallPage.IsRightEnable = sv.HorizontalOffset + 2 <= sv.ScrollableWidth;
                    // The left arrow needs a full step behind the current position, so offsets 0
                    // and 1 disable it while 2 enables it.
                    Singleton.vmInstallPage.IsLeftEnable = sv.HorizontalOffset >= 2;
                }
            }
            catch { }
        }
       

        /// <summary>
        /// 刷新裝置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRefreshDeviceClick(object sender, RoutedEventArgs e)
        {
            // The refresh runs before, and independently of, the click being reported.
            Singleton.vmInstallPage.Refresh();      
            // Reporting happens only while bIsGaAllowToSend is set, and any exception from sending
            // is swallowed so reporting cannot break the refresh.
            if (Singleton.bIsGaAllowToSend)
            { 
                try { Singleton.oGAControll.SendButtonClick(GATOOL.GAControll.EventType.REFRESH_BUTTON, "OnClick"); }
                catch { }
            }
        }

         /// <summary>
         /// MainLearn More連結點擊
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
        private void OntbLearnMoreClick(object sender, RoutedEventArgs e)
        {
            Hyperlink hlk = sender as Hyperlink;
            // The link target comes from the Hyperlink's Tag, which must be a non-blank string.
            // Any other sender or Tag leaves the link unopened, but the click is still reported
            // below.
            if (hlk != null && hlk.Tag != null && hlk.Tag is string && !string.IsNullOrWhiteSpace(hlk.Tag.ToString()))
            {
                try
                {
                    // The Tag text is handed to Process.Start as is, and a failure to start it is
                    // ignored without any message to the user.
                    Process.Start(hlk.Tag.ToString());
                }
                catch { }
            }
            if (Singleton.bIsGaAllowToSend)
            {
                try { Singleton.oGAControll.SendButtonClick(GATOOL.GAControll.EventType.LEARN_MORE_BUTTON, "OnClick"); }
                catch { }
            }
        }

        /// <summary>
        /// 檢視描述
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnProgramDescriptionClick(object sender, RoutedEventArgs e)
        {
            // The whole handler runs inside one try, so an exception in any branch skips both the
            // dialog and the report at the end.
            try
            {
                HCButton hbt = sender as HCButton;
                if (hbt != null)
                {
                    TaskItemViewModel Item = hbt.DataContext as TaskItemViewModel;
                    if (Item != null)
                    {
                        if (Item.eInstallType == InstallType.SOFTWARE)
                        {
                            // Contains is case-sensitive while the Equals checks ignore case. A
                            // name holding the Contains text in its exact case already matches at
                            // the first test; a listed name written in different letter case is
                            // caught only by the Equals checks.
                            if (Item.strSoftwareName.Contains("RECentral") ||
                                Item.strSoftwareName.Equals("RECentral v4", StringComparison.InvariantCultureIgnoreCase) ||
                                Item.strSoftwareName.Equals("RECentral v3", StringComparison.InvariantCultureIgnoreCase) ||
                                Item.strSoftwareName.Equals("RECentral 3v3", StringComparison.InvariantCultureIgnoreCase) ||
                                Item.strSoftwareName.Equals("RECentral v2", StringComparison.InvariantCultureIgnoreCase) ||
                                Item.strSoftwareName.Equals("RECentral", StringComparison.InvariantCultureIgnoreCase) ||
                                Item.strSoftwareName.Equals("RECentral v1.3", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Matching names get a fixed description. If the
                                // LAB_PROGRAM_DESCRIPTION resource is missing, the as-cast yields
                                // null and the title becomes just " - " followed by the software
                                // name.
                                MessageBoxWindow mbw = new MessageBoxWindow(
                                        new MessageBoxWindowViewModel() 
                                        { 
                                            nTypeNumber = "0", strTitle = Application.Current.TryFindResource("LAB_PROGRAM_DESCRIPTION") as string + " - " + Item.strSoftwareName, 
                                            strText = "Streaming and Recoding Software", strLeftBtnText = "", 
                                            bShowLeft = false, bShowRight = true, strRightBtnText = Application.Current.TryFindResource("LAB_OK") as string
                                        });
                                // Owning the dialog by the main window with CenterOwner centers it
                                // over that window, and ShowDialog blocks this handler until the
                                // user closes it.
                                mbw.Owner = Application.Current.MainWindow;
                                mbw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                mbw.ShowDialog();
                            }
                            else
                            {
                                // Other software items build their text from strProductName with "
                                // software." appended.
                                MessageBoxWindow mbw = new MessageBoxWindow(
                                        new MessageBoxWindowViewModel() 
                                        { 
                                            nTypeNumber = "0", strTitle = Application.Current.TryFindResource("LAB_PROGRAM_DESCRIPTION") as string + " - " + Item.strSoftwareName, 
                                            strText = Item.strProductName + " software.", strLeftBtnText = "", 
                                            bShowLeft = false, bShowRight = true, strRightBtnText = Application.Current.TryFindResource("LAB_OK") as string
                                        });
                                mbw.Owner = Application.Current.MainWindow;
                                mbw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                mbw.ShowDialog();
                            }
                        }
                        else if (Item.eInstallType == InstallType.DRIVER)
                        {
                            MessageBoxWindow mbw = new MessageBoxWindow(
                                    new MessageBoxWindowViewModel() 
                                    { 
                                        nTypeNumber = "0", strTitle = Application.Current.TryFindResource("LAB_PROGRAM_DESCRIPTION") as string + " - Driver", 
                                        strText = "Product Driver", strLeftBtnText = "", 
                                        bShowLeft = false, bShowRight = true, strRightBtnText = Application.Current.TryFindResource("LAB_OK") as string
                                    });
                            mbw.Owner = Application.Current.MainWindow;
                            mbw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            mbw.ShowDialog();
                        }
                        else if (Item.eInstallType == InstallType.STREAM_ENGINE)
                        {
                            MessageBoxWindow mbw = new MessageBoxWindow(
                                    new MessageBoxWindowViewModel() { nTypeNumber = "0", strTitle = Application.Current.TryFindResource("LAB_PROGRAM_DESCRIPTION") as string + " - " + Item.strSoftwareName,
                                        strText = "3rd Party Support Utility", strLeftBtnText = "", bShowLeft = false, bShowRight = true, 
                                        strRightBtnText = Application.Current.TryFindResource("LAB_OK") as string
                                    });
                            mbw.Owner = Application.Current.MainWindow;
                            mbw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            mbw.ShowDialog();
                        }
                        else if (Item.eInstallType == InstallType.GAMING_UTILITY)
                        {
                            MessageBoxWindow mbw = new MessageBoxWindow(
                                    new MessageBoxWindowViewModel() {nTypeNumber = "0", strTitle = Application.Current.TryFindResource("LAB_PROGRAM_DESCRIPTION") as string + " - " + Item.strSoftwareName,
                                        strText = "EDID Setting Utility", strLeftBtnText = "", bShowLeft = false, bShowRight = true, 
                                        strRightBtnText = Application.Current.TryFindResource("LAB_OK") as string
                                    });
                            mbw.Owner = Application.Current.MainWindow;
                            mbw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            mbw.ShowDialog();
                        }
                        else if (Item.eInstallType == InstallType.FIRMWARE)
                        {
                            MessageBoxWindow mbw = new MessageBoxWindow(
                                    new MessageBoxWindowViewModel() { nTypeNumber = "0", strTitle = Application.Current.TryFindResource("LAB_PROGRAM_DESCRIPTION") as string + " - Firmware",
                                        strText = "Product Firmware", strLeftBtnText = "", bShowLeft = false, bShowRight = true, 
                                        strRightBtnText = Application.Current.TryFindResource("LAB_OK") as string
                                    });
                            mbw.Owner = Application.Current.MainWindow;
                            mbw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            mbw.ShowDialog();
                        }
                        else if (Item.eInstallType == InstallType.UTILITY)
                        {
                            MessageBoxWindow mbw = new MessageBoxWindow(
                                    new MessageBoxWindowViewModel() { nTypeNumber = "0", strTitle = Application.Current.TryFindResource("LAB_PROGRAM_DESCRIPTION") as string + " - Utility",
                                        strText = "Product Utility", strLeftBtnText = "", bShowLeft = false, bShowRight = true, 
                                        strRightBtnText = Application.Current.TryFindResource("LAB_OK") as string
                                    });
                            mbw.Owner = Application.Current.MainWindow;
                            mbw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            mbw.ShowDialog();
                        }
                        else 
                        {
                            // Any install type not handled above falls back to a plain system
                            // message box built from strDeviceName.
                            MessageBox.Show(Item.strDeviceName + " tool.");
                        }

                        // The click is reported only after the dialog closes, tagged with the
                        // item's strTitle.
                        if (Singleton.bIsGaAllowToSend)
                        {
                            try { Singleton.oGAControll.SendButtonClick(GATOOL.GAControll.EventType.CLICK_EVENT_PROGRAM_DESCRIPTION_FORMAT, Item.strTitle); }
                            catch { }
                        }
                    }
                }
            }catch{}
        }

        /// <summary>
        /// 版本資訊檢查
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDownloadDescriptionClick(object sender, RoutedEventArgs e)
        {
            HCButton hbt = sender as HCButton;
            if (hbt != null)
            {
                TaskItemViewModel Item = hbt.DataContext as TaskItemViewModel;
                if (Item != null)
                {
                    MessageBoxWindowViewModel MBVM = new MessageBoxWindowViewModel();
                    MBVM.nTypeNumber = "0";
                    // Install types not listed in this chain leave strTitle at whatever
                    // MessageBoxWindowViewModel starts with.
                    if (Item.eInstallType == InstallType.SOFTWARE)
                    {                      
                        MBVM.strTitle = Application.Current.TryFindResource("LAB_VERSION_DESCRIPTION") as string + " - " + Item.strSoftwareName;                       
                    }
                    else if (Item.eInstallType == InstallType.DRIVER)
                    {
                        MBVM.strTitle = Application.Current.TryFindResource("LAB_VERSION_DESCRIPTION") as string + " - Driver";
                    }
                    else if (Item.eInstallType == InstallType.FIRMWARE)
                    {
                        MBVM.strTitle = Application.Current.TryFindResource("LAB_VERSION_DESCRIPTION") as string + " - Firmware";
                    }
                    else if (Item.eInstallType == InstallType.UTILITY)
                    {
                        MBVM.strTitle = Application.Current.TryFindResource("LAB_VERSION_DESCRIPTION") as string + " - Utility";
                    }
                    else if (Item.eInstallType == InstallType.STREAM_ENGINE)
                    {
                        MBVM.strTitle = Application.Current.TryFindResource("LAB_VERSION_DESCRIPTION") as string + " - " + Item.strSoftwareName;
                    }
                    else if (Item.eInstallType == InstallType.GAMING_UTILITY)
                    {
                        MBVM.strTitle = Application.Current.TryFindResource("LAB_VERSION_DESCRIPTION") as string + " - " + Item.strSoftwareName;
                    }
                    // Double line breaks collapse to single ones and every backslash is removed.
                    // Replace works left to right without overlap, so three consecutive CRLF pairs
                    // become two, and a literal backslash-n in the text becomes a plain n.
                    MBVM.strText = Item.strVersionDescription.Replace("\r\n\r\n", "\r\n").Replace(@"\", "");
                    MBVM.strLeftBtnText = "";
                    MBVM.bShowLeft = false;
                    MBVM.bShowRight = true;
                    MBVM.strRightBtnText = Application.Current.TryFindResource("LAB_OK") as string;
                    MessageBoxWindow mbw = new MessageBoxWindow(MBVM);
                    mbw.Owner = Application.Current.MainWindow;
                    mbw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    mbw.ShowDialog();
                    // Reported only after the user closes the dialog; a failure while sending is
                    // swallowed.
                    if (Singleton.bIsGaAllowToSend)
                    {
                        try { Singleton.oGAControll.SendButtonClick(GATOOL.GAControll.EventType.CLICK_EVENT_VERSION_DESCRIPTION_FORMAT, Item.strTitle); }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// 單一項開啟動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOpenClick(object sender, RoutedEventArgs e)
        {
            // Decides how to open an item by checking, in order: the combined-package category,
            // the primary downloaded file, and the backup file. When neither file is valid, it
            // removes both.
            try
            {
                HCButton hbt = sender as HCButton;
                if (hbt != null)
                {
                    TaskItemViewModel Item = hbt.DataContext as TaskItemViewModel;
                    if (Item != null)
                    {
                        // Local file names are the last path segment of the primary and backup
                        // download URLs. A URL ending in "/files/Tool.zip" gives "Tool.zip", and
                        // one ending in '/' gives an empty name.
                        string strExeZipPath = Item.oSameItemDifferenceVersion.strDownloadUrl.Split('/').LastOrDefault();
                        string strExeZipPathBackUp = Item.oSameItemDifferenceVersion.strDownloadUrlBackUp.Split('/').LastOrDefault();
                        // Items whose BigCategoryList contains 4 take the combined-package path
                        // and never reach the size checks or the cleanup branch.
                        if (Item.oReturnDetialInfo.BigCategoryList.Contains(4))
                        {
                            #region 開啟打包檔
                            try
                            {
                                // The package file location comes from Tool.GetCombineFolderPath
                                // for this item; nothing happens when that file is absent.
                                string strCombinPath = Tool.GetCombineFolderPath(Item);
                                if (File.Exists(strCombinPath))
                                {
                                    CombineItemInfo info = Tool.GetCombinePackage(strCombinPath);
                                    info.Info.SetDisplayName(Item.strDisplayName);
                                    // The install starts only when the package state reads 1, and
                                    // the list is refreshed after starting it.
                                    if (info.Info.GetState() == 1)
                                    {
                                        info.Info.StartInstall();
                                        Singleton.vmInstallPage.Refresh();
                                    }
                                }
                            }
                            catch { }
                            #endregion
                        }
                        else if (Tool.CheckFileSizeIsCorrect(Item.dDownloadSize, Singleton.vmMainWindow.strPath + "\\" + strExeZipPath))
                        {
                            #region 開啟正常檔案
                            // The primary file is opened only when its size on disk matches
                            // dDownloadSize. Otherwise the backup file is tried next, and if
                            // neither matches, both are deleted below.
                            try
                            {
                                FileInfo fi = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strExeZipPath);
                                if (fi != null && fi.Exists)
                                {
                                    // Extensions are lower-cased before comparison, so ".ZIP" and
                                    // ".Exe" are handled; any other extension does nothing.
                                    if (fi.Extension.ToLower().Equals(".zip"))
                                    {
                                        // The extraction folder sits beside the archive and is
                                        // named after it without the extension. Replace removes
                                        // every occurrence of the extension text, so "Pack.zip"
                                        // gives "Pack" and "Pack.zip.zip" also gives "Pack".
                                        DirectoryInfo dir = new DirectoryInfo(Singleton.vmMainWindow.strPath +"\\" + fi.Name.Replace(fi.Extension, ""));
                                        if (dir == null || !dir.Exists)
                                        {
                                            dir.Create();
                                        }
                                        // The archive is unpacked again on every open, and the
                                        // resulting folder is opened through Process.Start rather
                                        // than any file inside it being run.
                                        Tool.UnZip(Singleton.vmMainWindow.strPath + "\\" + strExeZipPath, dir.FullName);                                       
                                        Process.Start(dir.FullName);                                       
                                    }
                                    else if (fi.Extension.ToLower().Equals(".exe"))
                                    {
                                        // Executables are started through Tool.Execute with empty
                                        // arguments, then the list is refreshed.
                                        Tool.Execute(Singleton.vmMainWindow.strPath + "\\" + strExeZipPath, "", true, -1, false);
                                        Singleton.vmInstallPage.Refresh();
                                    }
                                }
                            }
                            catch (Exception ex) { }
                            #endregion
                        }
                        else if (Tool.CheckFileSizeIsCorrect(Item.dDownloadSize, Singleton.vmMainWindow.strPath + "\\" + strExeZipPathBackUp))
                        {
                            #region 開啟Zip備用檔案
                            try
                            {
                                // Mirrors the primary branch for the backup file name, and also
                                // refreshes the list after unzipping.
                                FileInfo fi = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strExeZipPathBackUp);
                                if (fi != null && fi.Exists)
                                {
                                    if (fi.Extension.ToLower().Equals(".zip"))
                                    {
                                        DirectoryInfo dir = new DirectoryInfo(Singleton.vmMainWindow.strPath + "\\" + fi.Name.Replace(fi.Extension, ""));
                                        if (dir == null || !dir.Exists)
                                        {
                                            dir.Create();
                                        }
                                        Tool.UnZip(Singleton.vmMainWindow.strPath + "\\" + strExeZipPathBackUp, dir.FullName);
                                        Process.Start(dir.FullName);
                                        Singleton.vmInstallPage.Refresh();
                                    }
                                    else if (fi.Extension.ToLower().Equals(".exe"))
                                    {
                                        Tool.Execute(Singleton.vmMainWindow.strPath + "\\" + strExeZipPathBackUp, "", true, -1, false);
                                        Singleton.vmInstallPage.Refresh();
                                    }
                                }
                            }
                            catch { }
                            #endregion
                        }
                        else
                        {
                            #region 刪除不正常檔
                            // Reached when neither file has the expected size. Each delete has its
                            // own try, so a failure on the first file does not stop the second.
                            try
                            {
                                FileInfo fi = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strExeZipPath);
                                if (fi.Exists)
                                {
                                    fi.Delete();
                                }
                            }
                            catch { }
                            try
                            {
                                FileInfo fi = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strExeZipPathBackUp);
                                if (fi.Exists)
                                {
                                    fi.Delete();
                                }
                            }
                            catch { }
                            #endregion
                        }

                        // Reported after every branch, including the package case and the deletion
                        // case.
                        if (Singleton.bIsGaAllowToSend)
                        {
                            try { Singleton.oGAControll.SendButtonClick(GATOOL.GAControll.EventType.CLICK_EVENT_EXECUTION_ZIP_EXE_FORMAT, Item.strTitle); }
                            catch { }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 檢查確認是否有新版本需要下載
        /// </summary>
        private void CheckIsExistNewAssistCentral()
        {
            // Only the window creation and thread starts happen synchronously. The server query,
            // prompt and download all come later, so OnLoaded continues at once.
            try
            {
                // The checking window is created here on the UI thread, shown from a dispatcher
                // callback queued below, and closed from the worker's finally block whatever the
                // check's outcome.
                ApCheckingWindow apCheckWindow = new ApCheckingWindow();

                Thread trd = new Thread((o) => 
                {
                    try
                    {
                        // The shared controller is created on first use, from this worker thread.
                        if (Singleton.DeviceControl.controller == null)
                        {
                            Singleton.DeviceControl.controller = new DorteRoProductApi.Controller();
                        }
                        List<DorteRoProductApi.ReturnDetialInfo> lstInfo = null;
                        // A negative return skips the update entirely, and a null list does the
                        // same.
                        if (Singleton.DeviceControl.controller.GetAssistCentralNewestFileInfo(out lstInfo) >= 0)
                        {
                            if (lstInfo != null)
                            {
                                #region 檢視是否有最新的IA Item
                                DorteRoProductApi.ReturnDetialInfo oNewest = null;
                                foreach (var oItem in lstInfo)
                                {
                                    // Only entries with a version and both download addresses
                                    // count, since the download loop below may fall back from one
                                    // address to the other.
                                    if (!string.IsNullOrWhiteSpace(oItem.version) && !string.IsNullOrWhiteSpace(oItem.download_global) && !string.IsNullOrWhiteSpace(oItem.download_ftp))
                                    {
                                        // The first valid entry becomes the starting candidate; a
                                        // later one replaces it only when
                                        // CheckUpdateVersion(candidate, current best) returns 1.
                                        if (oNewest == null)
                                        {
                                            oNewest = oItem;
                                        }
                                        else if(1 == Singleton.oUpdateHelper.CheckUpdateVersion(oItem.version, oNewest.version))
                                        {
                                            oNewest = oItem;
                                        }
                                    }
                                }

                                // The running build's version comes from the executing assembly,
                                // in the form Version.ToString produces, such as 1.2.3.4.
                                string strCurVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                                #endregion

                                #region 如果有新版本做更新
                                // An update is offered only when the newest server entry compares
                                // as 1 against that running version.
                                if (oNewest != null && 1 == Singleton.oUpdateHelper.CheckUpdateVersion(oNewest.version, strCurVersion))
                                {
                                    #region 按確認後進行更新
                                    try
                                    {
                                        // Connectivity is probed against three fixed hosts,
                                        // stopping at the first that answers; if none does, no
                                        // prompt is shown.
                                        if (Tool.CheckInternetConnection("https://www.dortero.com") || Tool.CheckInternetConnection("http://www.dortero.cn/") || Tool.CheckInternetConnection("http://www.microsoft.com"))
                                        {
                                            // Windows must be created on the UI thread, so the
                                            // prompt and everything after it are queued from the
                                            // worker to the application dispatcher.
                                            Application.Current.Dispatcher.BeginInvoke(new Action(() => 
                                            {
                                                try
                                                {
                                                    MessageBoxWindow MBW = new MessageBoxWindow(
                                                        new MessageBoxWindowViewModel() 
                                                        { 
                                                            nTypeNumber = "2", strTitle = "Assist Central",
                                                            strText = Application.Current.TryFindResource("LAB_NEW_VERSION_AVAILABLE") as string,
                                                            bShowLeft = true, bShowRight = true,
                                                            strLeftBtnText = Application.Current.TryFindResource("LAB_OK") as string,
                                                            strRightBtnText = Application.Current.TryFindResource("LAB_CANCEL") as string
                                                        });
                                                   
                                                    // The prompt starts centered on screen and switches
                                                    // to centering over the main window only when one
                                                    // exists.
                                                    MBW.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                                    if (Application.Current.MainWindow != null)
                                                    {
                                                        MBW.Owner = Application.Current.MainWindow;
                                                        MBW.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                                    }
                                                    
                                                    MBW.ShowDialog();
                                                    // Only an nResult of 1 proceeds to the download; any
                                                    // other value leaves the running build in place.
                                                    if (MBW.nResult == 1)
                                                    {
                                                        #region 按確認後下載最新版AssistCentral
                                                        // The saved file name is taken from the primary
                                                        // address and reused for the secondary one, so both
                                                        // downloads write to the same path under strPath.
                                                        string strFileName = oNewest.download_global.Split('/').LastOrDefault();
                                                        bool bIsSuccess = false;
                                                        // nCount is shared by both addresses and allows one
                                                        // size-mismatch retry in total. A first mismatch
                                                        // sets it to 1 and loops again; a second mismatch on
                                                        // either address ends the loop with bIsSuccess
                                                        // false.
                                                        int nCount = 0;
                                                        Thread downloadTrd = new Thread((o2) => 
                                                        {
                                                            while (true)
                                                            {
                                                                double dCur = 0, dMax = 0;
                                                                // Each pass tries the primary address first and
                                                                // falls back to the secondary only when the primary
                                                                // download reports failure. The value left in dMax
                                                                // is then checked against the file on disk.
                                                                if (Tool.DownLoadBinFile(oNewest.download_global, Singleton.vmMainWindow.strPath + "\\" + strFileName, ref dCur, ref dMax))
                                                                {                                                                    
                                                                    if (Tool.CheckFileSizeIsCorrect(dMax, Singleton.vmMainWindow.strPath + "\\" + strFileName))
                                                                    {
                                                                        bIsSuccess = true;
                                                                        break;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (nCount < 1)
                                                                        {
                                                                            nCount++;
                                                                        }
                                                                        else
                                                                        {
                                                                            bIsSuccess = false;
                                                                            break;
                                                                        }
                                                                    }            
                                                                }
                                                                else if (Tool.DownLoadBinFile(oNewest.download_ftp, Singleton.vmMainWindow.strPath + "\\" + strFileName, ref dCur, ref dMax))
                                                                {
                                                                    if (Tool.CheckFileSizeIsCorrect(dMax, Singleton.vmMainWindow.strPath + "\\" + strFileName))
                                                                    {
                                                                        bIsSuccess = true;
                                                                        break;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (nCount < 1)
                                                                        {
                                                                            nCount++;
                                                                        }
                                                                        else
                                                                        {
                                                                            bIsSuccess = false;
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // When both addresses fail to download, the loop
                                                                    // ends at once with bIsSuccess still false, without
                                                                    // a retry.
                                                                    break;
                                                                }
                                                            }
                                                        });
                                                        // As a background thread it does not keep the
                                                        // process alive, so closing the application ends the
                                                        // download.
                                                        downloadTrd.IsBackground = true;
                                                        downloadTrd.Name = "Start Download Assist Central";     //最多10分鐘
                                                        downloadTrd.Start();
                                                        // Waits in a nested message loop, so the window keeps
                                                        // responding while the download runs.
                                                        System.Windows.Threading.DispatcherFrame frame = new System.Windows.Threading.DispatcherFrame();
                                                        // The pool thread waits at most 600 * 1000 ms, ten
                                                        // minutes, then ends the nested frame even if the
                                                        // download is still running. bIsSuccess is read only
                                                        // after that, so a download finishing later is not
                                                        // acted on here.
                                                        ThreadPool.QueueUserWorkItem(o3 => { downloadTrd.Join(600 * 1000); frame.Continue = false; });
                                                        System.Windows.Threading.Dispatcher.PushFrame(frame);
                                                        if (bIsSuccess)
                                                        {
                                                            #region 下載完成點擊確認時進行更新
                                                            try
                                                            {
                                                                // The shared mutex is closed and cleared before the
                                                                // downloaded file is started.
                                                                Singleton.appMutex.Close();
                                                                Singleton.appMutex = null;
                                                                // The downloaded file runs through Tool.Execute,
                                                                // then the download folder is opened with
                                                                // Process.Start.
                                                                Tool.Execute(Singleton.vmMainWindow.strPath + "\\" + strFileName, "", false, -1, false);
                                                                Process.Start(Singleton.vmMainWindow.strPath);
                                                            }
                                                            catch { }
                                                            finally
                                                            {
                                                                // In finally, so the process exits with code 0
                                                                // whether or not the launch succeeded; nothing else
                                                                // in this application runs after a successful
                                                                // download.
                                                                Environment.Exit(0);
                                                            }
                                                            #endregion
                                                        }
                                                        else
                                                        {
                                                            // The failure notice has no owner and is centered on
                                                            // screen.
                                                            MessageBoxWindow MBW2 = new MessageBoxWindow(
                                                                new MessageBoxWindowViewModel() 
                                                                { 
                                                                    nTypeNumber = "2", strTitle = "Assist Central",
                                                                    strText = Application.Current.TryFindResource("LAB_SERVICE_BUSY_TYR_AGAIN") as string,
                                                                    bShowLeft = false, bShowRight = true, 
                                                                    strRightBtnText = Application.Current.TryFindResource("LAB_OK") as string
                                                                });
                                                            MBW2.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                                            MBW2.ShowDialog();
                                                        }  
                                                        #endregion
                                                    }                                                                                                        
                                                }
                                                catch { }
                                                finally { }
                                            }));
                                        }
                                    }
                                    catch { }
                                    #endregion
                                }
                                #endregion
                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        try
                        {
                            // Closing goes through the dispatcher because the window belongs to
                            // the UI thread. This runs whether the check failed, found nothing, or
                            // reached the prompt.
                            Application.Current.Dispatcher.BeginInvoke(
                                new Action(() => 
                                {
                                    try { if (apCheckWindow != null) { apCheckWindow.Close(); } }
                                    catch { }
                                    finally { }
                                }));
                        }
                        catch { }
                        finally { }
                    }
                });
                trd.IsBackground = true;
                trd.Name = "Ap version checking";
                trd.Start();

                // Queued from the UI thread right after the worker starts, so the checking window
                // appears only after this method returns and the dispatcher reaches the callback.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    double dpiX = 1;
                    double dpiY = 1;
                    if (Application.Current != null && Application.Current.MainWindow != null)
                    {
                        try
                        {
                            PresentationSource pSource = PresentationSource.FromVisual(Application.Current.MainWindow);
                            if (pSource != null)
                            {
                                // M11 and M22 of the device transform are the horizontal and
                                // vertical scale from device-independent units to pixels, such as
                                // 1.5 at 144 DPI. Both stay 1 when no presentation source is
                                // found.
                                dpiX = pSource.CompositionTarget.TransformToDevice.M11;
                                dpiY = pSource.CompositionTarget.TransformToDevice.M22;
                            }
                        }
                        catch
                        { }
                    }

                    if (apCheckWindow != null)
                    {
                        apCheckWindow.dpiX = dpiX;
                        apCheckWindow.dpiY = dpiY;
                        // Only a visible main window is made the owner; otherwise the checking
                        // window is centered on screen.
                        if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
                        {
                            apCheckWindow.Owner = Application.Current.MainWindow;
                            apCheckWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        }
                        else
                        {
                            apCheckWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        }

                        apCheckWindow.ResetWindowLocation();
                        // Activate returns false for a window that is not open, so the check below
                        // shows the window modally only when it is not already showing.
                        apCheckWindow.Activate();

                        //檢查視窗是否已經開啟
                        if (apCheckWindow != null && !apCheckWindow.Activate())
                        {
                            // ShowDialog runs a nested message loop here until the Close queued by
                            // the worker ends it.
                            apCheckWindow.ShowDialog();
                        }
                    }
                }));
            }
            catch { }
        }

        /// <summary>
        /// 更新機型資訊(需要移除在系統執行前)
        /// </summary>
        private void UpdateDeviceInfo()
        {
            // Runs during construction and swallows every exception, so a failure at any step
            // leaves the archive and folder in whatever state that step reached.
            try
            {
                string strPath = "";
                // The device data lives next to the executing assembly. If that file cannot be
                // found, strPath stays empty and every path below starts with a backslash.
                FileInfo fiPath = new FileInfo(Assembly.GetExecutingAssembly().Location);
                if (fiPath.Exists)
                {
                    strPath = fiPath.DirectoryName;
                }

                bool bIsDownload = false;
                // DeviceInfo.zip is the current archive, and DeviceInfoBackUp.zip holds the
                // previous one while a new copy is fetched; the DeviceInfo folder holds the
                // extracted content.
                FileInfo fi = new FileInfo(strPath + @"\DeviceInfo.zip");
                FileInfo fiBack = new FileInfo(strPath + @"\DeviceInfoBackUp.zip");

                #region DeviceInfoBackUp.zip先刪除
                // Deleting any stale backup first lets the move below use the backup name, since
                // FileInfo.MoveTo throws when the destination file exists.
                if (fiBack.Exists)
                {
                    fiBack.Delete();
                }
                #endregion

                #region DeviceInfo.zip備份成DeviceInfoBackUp.zip
                // After this move no DeviceInfo.zip remains until a download succeeds or the
                // backup is moved back.
                if (fi.Exists)
                {
                    fi.MoveTo(strPath + @"\DeviceInfoBackUp.zip");
                }
                #endregion

                #region 下載DeviceInfo
                try
                {
                    // An environment variable, when set, replaces the built-in download address.
                    string strUrl = Environment.GetEnvironmentVariable("DORTERO_DEVICEINFO_URL") ?? "http://ftp2.dortero.com/software/DeviceInfo.zip";
                    // The expected size is queried before any download and is used for both size
                    // checks below.
                    double dExpectSize = Tool.GetDownLoadSize(strUrl);
                    // When the existing backup already has the expected size, nothing is
                    // downloaded. bIsDownload stays false, so the backup is moved back to
                    // DeviceInfo.zip below and the current extracted folder is kept.
                    if (!Tool.CheckFileSizeIsCorrect(dExpectSize, strPath + @"\DeviceInfoBackUp.zip"))
                    {
                        try
                        {
                            double dCur = 0, dMax = 0;
                            if (Tool.DownLoadBinFile(strUrl, strPath + @"\DeviceInfo.zip", ref dCur, ref dMax))
                            {
                                if (Tool.CheckFileSizeIsCorrect(dExpectSize, strPath + @"\DeviceInfo.zip"))
                                {
                                    FileInfo fi1 = new FileInfo(strPath + @"\DeviceInfo.zip");                                   
                                    if (fi1 != null && fi1.Exists)
                                    {
                                        // The old extracted folder is deleted recursively only
                                        // after the new archive passes the size check, so a failed
                                        // download leaves it in place.
                                        DirectoryInfo fiOld = new DirectoryInfo(strPath + @"\DeviceInfo");
                                        if (fiOld.Exists)
                                        {
                                            fiOld.Delete(true);
                                        }

                                        DirectoryInfo di = new DirectoryInfo(strPath + @"\");                                      
                                        // The archive is extracted into the application directory
                                        // itself, not into a DeviceInfo folder created here.
                                        Tool.UnZip(strPath + @"\DeviceInfo.zip", di.FullName);                                        
                                    }
                                    
                                    // Set once the size check passes, even when the archive is
                                    // found missing just before extraction.
                                    bIsDownload = true;
                                }                                
                            }
                        }
                        catch (Exception ex) { }
                    }
                }
                catch (Exception ex) { }
                #endregion

                #region 下載失敗，DeviceInfoBackUp.zip備份成DeviceInfo.zip
                // On any path without a verified download, the previous archive is moved back
                // under the current name.
                if (!bIsDownload)
                {
                    fiBack = new FileInfo(strPath + @"\DeviceInfoBackUp.zip");
                    if (fiBack.Exists)
                    {
                        fiBack.MoveTo(strPath + @"\DeviceInfo.zip");
                    }
                }
                #endregion

                #region DeviceInfo.zip解壓成DeviceInfo
                // Extraction here happens only when no DeviceInfo folder exists and an archive
                // does; for example, a missing folder is rebuilt from a restored backup archive.
                DirectoryInfo fi2 = new DirectoryInfo(strPath + @"\DeviceInfo");
                FileInfo fi3 = new FileInfo(strPath + @"\DeviceInfo.zip");
                if (fi2 != null && !fi2.Exists && fi3 != null && fi3.Exists)
                {
                    DirectoryInfo di = new DirectoryInfo(strPath + @"\");
                    Tool.UnZip(strPath + @"\DeviceInfo.zip", di.FullName);
                }
                #endregion
            }
            catch { }
        }
    }
}
