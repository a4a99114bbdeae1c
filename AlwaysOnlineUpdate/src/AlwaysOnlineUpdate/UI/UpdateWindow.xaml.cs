/*
 * Shows a small window docked at the bottom-right that downloads, checks and installs a client
 * update. On load it subscribes to progress, completion and error events from the FileDownLoad
 * singleton, then starts downloading GlobalVar.download into GlobalVar.RemarkFolder. When _iType
 * is not 0, it first needs WebDataProvider.GetUpdateData to succeed. After download it compares
 * the SHA-256 hash, unzips to TempClientUpDate, optionally checks Setup.exe's trust status, and
 * starts the installer. A one-second timer then polls until the installer process is gone. Button
 * captions double as state, and IsClosing tells the Closing handler when a close is deliberate.
 */
using AlwaysOnline.Utils;
using AlwaysOnlineUpdate.Manage;
using AlwaysOnlineUpdate.Models;
using Evritra.CertificateValidation;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AlwaysOnlineUpdate.UI
{
    /// <summary>
    /// UpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateWindow : Window
    {
        /// <summary>
        /// Button captions are compared against texts from this helper, so a lookup must return the
        /// same string each time.
        /// </summary>
        LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);

        /// <summary>
        /// Set to true right before a deliberate Close, so UpdateWindow_Closing lets the close
        /// through without blocking or prompting.
        /// </summary>
        bool IsClosing = false;

        System.Windows.Threading.DispatcherTimer installTimer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Simulated install progress. InstallTimer_Tick adds 5 while the value is at most 80, so
        /// it climbs 0, 5, …, 80, 85 and stays at 85.
        /// </summary>
        int progress = 0;

        /// <summary>
        /// 0 means GlobalVar.download is already filled; any other value fetches update data first
        /// in UpdateWindow_Loaded.
        /// </summary>
        int _iType = 0;
        public UpdateWindow(int iType = 0)
        {
            _iType = iType;
            InitializeComponent();
            MainWinHelper.SetMainWinSize(this, gridmain.Width, gridmain.Height);

            MainWinHelper.SetMainWinPositionRightBottom(this);
            this.Loaded += UpdateWindow_Loaded;
            btnClose.Click += btnClose_Click;
            btnCancel.Click += btnCancel_Click;
            btnUpdateState.Click += BtnUpdateState_Click;
            gridTitle.MouseMove += gridTitle_MouseMove;
            //创建委托事件，主要确保屏幕分辨率发生变化的时候调整窗口，始终保持在右下角
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            this.Closed += UpdateWindow_Closed;
            this.Closing += UpdateWindow_Closing;
        }
        /// <summary>
        /// Static, so one debounce timestamp is shared by all three buttons.
        /// </summary>
        private static int systickCount = 0;
        private void BtnUpdateState_Click(object sender, RoutedEventArgs e)
        {
            // TickCount is in milliseconds. A click is ignored if it comes within 1500 ms of the
            // last accepted click on any button; for example, last 10000, now 11200, gives a
            // difference of 1200 and the click is ignored.
            if (Environment.TickCount - systickCount < 1500) { return; }
            systickCount = Environment.TickCount;

            // The current caption chooses the action. UpdateFinish sets "Update Btn Lanuch" only
            // after a verified install with GlobalVar.IsLaunch set.
            if (btnUpdateState.Content.ToString() == languageHelper.GetMutiLanguageText("Update Btn Lanuch"))
            {
                string strFilePath = AppDomain.CurrentDomain.BaseDirectory + "AlwaysOnline.exe";
                StartProcess.PlayEXE(strFilePath, strFilePath, null);
                // Must be set before Close; otherwise the Closing handler could cancel or prompt.
                IsClosing = true;
                this.Close();
                MainWinHelper.ShutdownWindow();
            }
            else if (btnUpdateState.Content.ToString() == languageHelper.GetMutiLanguageText("Update Btn Sure"))
            {
                IsClosing = true;
                this.Close();
                MainWinHelper.ShutdownWindow();
            }
            else if (btnUpdateState.Content.ToString() == languageHelper.GetMutiLanguageText("Update Btn Install now"))
            {
                // This branch runs the same install sequence as a verified download: notify
                // AlwaysOnline.exe with "update", switch to the installing view, then start
                // Setup.exe.
                string strFilePath = AppDomain.CurrentDomain.BaseDirectory + "AlwaysOnline.exe";
                StartProcess.PlayEXE(strFilePath, strFilePath, "update");
                gridUpdate.Visibility = Visibility.Visible;
                txtUpdateNote2.Visibility = Visibility.Visible;
                gridUpdateNote.Visibility = Visibility.Hidden;
                btnCancel.Visibility = Visibility.Hidden;
                btnClose.Visibility = Visibility.Hidden;
                txtUpdateNote1.Text = languageHelper.GetMutiLanguageText("Update text installing");
                txtUpdateNote2.Text = languageHelper.GetMutiLanguageText("Update text install wait");
                txtPercent.Text = progress.ToString("N0");
                string strFilePath2 = Path.Combine(GlobalVar.RemarkFolder, "TempClientUpDate");
                string strPathFile = Path.Combine(strFilePath2, "Setup.exe");
                LogHelper.WriteLog("开始启动安装包");
                // The returned process id is kept as a string; InstallTimer_Tick parses it to tell
                // whether the installer is still running.
                GlobalVar.ProcessID = StartProcess.PlayEXE(strPathFile, strFilePath2, GlobalVar.download.InstallCMD);
                installTimer.Interval = TimeSpan.FromSeconds(1);
                installTimer.Tick += InstallTimer_Tick;
                installTimer.Start();
            }
        }



        #region window
        /// <summary>
        /// When the close is not deliberate, this blocks it while installing and asks for
        /// confirmation while a download runs.
        /// </summary>
        private void UpdateWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!IsClosing)
            {
                // The close button is set Hidden while installing, so any state but Visible blocks
                // closing.
                if (btnClose.Visibility != Visibility.Visible)
                {
                    e.Cancel = true;
                }
                else if (btnCancel.Content.ToString() == languageHelper.GetMutiLanguageText("Update Btn Cancel") && GlobalVar.download.IsDownloading)
                {

                    FileDownLoad.Instance.PauseDownload(GlobalVar.download);

                    PromptWin promptWin = new PromptWin();
                    promptWin.Owner = this;

                    // ShowDialog returns a nullable bool; null counts as not confirmed.
                    if (promptWin.ShowDialog().GetValueOrDefault())
                    {
                        string strFilePath0 = AppDomain.CurrentDomain.BaseDirectory + "AlwaysOnline.exe";
                        StartProcess.PlayEXE(strFilePath0, strFilePath0, "disconnect");
                        // The window is already closing; calling Close here would throw.
                        IsClosing = true;
                    }
                    else
                    {
                        // Declining cancels the close and resumes the download with the same
                        // Download object.
                        e.Cancel = true;
                        FileDownLoad.Instance.Download(GlobalVar.RemarkFolder, GlobalVar.download);
                    }
                }
            }
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (Environment.TickCount - systickCount < 1500) { return; }
            systickCount = Environment.TickCount;
            // The caption stays "Cancel" after a finished install or a failed download, so the
            // prompt is asked only while a download runs.
            if (btnCancel.Content.ToString() == languageHelper.GetMutiLanguageText("Update Btn Cancel") && GlobalVar.download.IsDownloading)
            {
                // Pauses the transfer while the user decides.
                FileDownLoad.Instance.PauseDownload(GlobalVar.download);
                PromptWin promptWin = new PromptWin();
                promptWin.Owner = this;

                if (promptWin.ShowDialog().GetValueOrDefault())
                {
                    IsClosing = true;
                    this.Close();
                    MainWinHelper.ShutdownWindow();
                }
                else
                {
                    // The user chose to stay, so the download resumes.
                    IsClosing = false;
                    FileDownLoad.Instance.Download(GlobalVar.RemarkFolder, GlobalVar.download);
                }
            }
            else
            {
                // No download is active, so the Closing handler's checks pass: btnClose is visible
                // and IsDownloading is false.
                this.Close();
                MainWinHelper.ShutdownWindow();
            }
        }

        private void UpdateWindow_Closed(object sender, EventArgs e)
        {
            // Runs on every close, in addition to the explicit ShutdownWindow calls made by the
            // button handlers.
            MainWinHelper.ShutdownWindow();
        }
        private void gridTitle_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove may only be called while the left button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// 处理屏幕宽度和高度发生变化的时候调整位置
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Recomputes the size and position so the window stays at the bottom-right after the
            // resolution changes.
            MainWinHelper.SetMainWinSize(this, gridmain.Width, gridmain.Height);
            MainWinHelper.SetMainWinPositionRightBottom(this);
        }
        #endregion window

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Environment.TickCount - systickCount < 1500) { return; }
            systickCount = Environment.TickCount;
            // Pauses first; the answer then decides whether to stop or resume.
            FileDownLoad.Instance.PauseDownload(GlobalVar.download);
            PromptWin promptWin = new PromptWin();
            promptWin.Owner = this;

            if (promptWin.ShowDialog().GetValueOrDefault())
            {
                // Confirmed: tells the main client "disconnect", stops the download, then closes.
                // IsClosing keeps the Closing handler from prompting a second time.
                IsClosing = true;
                string strFilePath = AppDomain.CurrentDomain.BaseDirectory + "AlwaysOnline.exe";
                StartProcess.PlayEXE(strFilePath, strFilePath, "disconnect");

                FileDownLoad.Instance.StopDownload(GlobalVar.download, GlobalVar.RemarkFolder);
                this.Close();
            }
            else
            {
                FileDownLoad.Instance.Download(GlobalVar.RemarkFolder, GlobalVar.download);
            }
        }

        private void UpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            #region 语言处理
            txtTitle.Text = languageHelper.GetMutiLanguageText("Update Title New Version");
            txtUpdateNote1.Text = languageHelper.GetMutiLanguageText("Update text downloading");
            btnCancel.Content = languageHelper.GetMutiLanguageText("Update Btn Cancel");
            #endregion

            // Handlers are attached before Download starts, so the first events already reach this
            // window.
            if (_iType == 0)
            {
                FileDownLoad.Instance.GetProgress += MyFileDownLoad_GetProgress;
                FileDownLoad.Instance.DownLoadCompleted += Instance_DownLoadCompleted;
                FileDownLoad.Instance.DownLoadError += Instance_DownLoadError;
                FileDownLoad.Instance.Download(GlobalVar.RemarkFolder, GlobalVar.download);
            }
            else
            {
                if (WebDataProvider.GetUpdateData())
                {
                    FileDownLoad.Instance.GetProgress += MyFileDownLoad_GetProgress;
                    FileDownLoad.Instance.DownLoadCompleted += Instance_DownLoadCompleted;
                    FileDownLoad.Instance.DownLoadError += Instance_DownLoadError;
                    FileDownLoad.Instance.Download(GlobalVar.RemarkFolder, GlobalVar.download);
                }
                else
                {
                    // Without update data nothing is downloaded and the application shuts down.
                    MainWinHelper.ShutdownWindow();
                }
            }

        }

        private void MyFileDownLoad_GetProgress(Download downLoad)
        {
            // BeginInvoke moves the text update onto the window's dispatcher, so controls are
            // touched only on the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // "N0" formats with group separators and no decimal places.
                txtPercent.Text = downLoad.DownloadPercentage.ToString("N0");
            }));
        }

        private void Instance_DownLoadCompleted(Download downLoad)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                #region 检验通过走逻辑
                //先进行文件校验
                string strTempSHA256 = WebDataProvider.GetSHA256HashFromFile(GlobalVar.RemarkFolder + downLoad.FileName);
                LogHelper.WriteLog($"文件的SHA256:{strTempSHA256}");
                LogHelper.WriteLog($"服务器上的SHA256:{downLoad.SHA256}");
                // Exact, case-sensitive string comparison, so the local hash text must match the
                // server's format character for character.
                if (downLoad.SHA256 == strTempSHA256)
                {
                    string strFilePath = Path.Combine(GlobalVar.RemarkFolder, "TempClientUpDate");
                    string errOutput = string.Empty;
                    // Extracts into TempClientUpDate under RemarkFolder, where Setup.exe is
                    // expected at the top level.
                    CompressHelper.UnZipFile(GlobalVar.RemarkFolder + downLoad.FileName, strFilePath, out errOutput);

                    string strPathFile = Path.Combine(strFilePath, "Setup.exe");
                    LogHelper.WriteLog("解压文件地址:" + strPathFile);
                    LogHelper.WriteLog("文件是否存在:" + File.Exists(strPathFile));

                    WebsiteInfo websiteConfig = new WebsiteInfo();
                    if (File.Exists(GlobalVar.WebsitePath))
                    {
                        websiteConfig = ConvertorHelper.ReadFromXml<WebsiteInfo>(GlobalVar.WebsitePath) as WebsiteInfo;
                    }
                    // Falls back to default settings when the config file is missing or reads back
                    // as null.
                    if (websiteConfig == null)
                    {
                        websiteConfig = new WebsiteInfo();
                    }
                    // The signature check applies only when Switch is on. An untrusted Setup.exe
                    // ends in UpdateFinish(false), which shows the download-failed text and
                    // deletes the temporary files.
                    if (websiteConfig.Switch && FileValidator.GetTrustStatus(strPathFile) != FileValidator.TrustStatus.FileTrusted)
                    {
                        UpdateFinish(false);
                    }
                    else
                    {
                        string strFilePath0 = AppDomain.CurrentDomain.BaseDirectory + "AlwaysOnline.exe";
                        // The main client is told "update" before the installer is started.
                        StartProcess.PlayEXE(strFilePath0, strFilePath0, "update");
                        gridUpdate.Visibility = Visibility.Visible;
                        txtUpdateNote2.Visibility = Visibility.Visible;
                        gridUpdateNote.Visibility = Visibility.Hidden;
                        btnCancel.Visibility = Visibility.Hidden;
                        btnClose.Visibility = Visibility.Hidden;
                        txtUpdateNote1.Text = languageHelper.GetMutiLanguageText("Update text installing");
                        txtUpdateNote2.Text = languageHelper.GetMutiLanguageText("Update text install wait");
                        txtPercent.Text = progress.ToString("N0");
                        LogHelper.WriteLog("开始启动安装包");
                        // Starts Setup.exe with TempClientUpDate as the second argument and the
                        // server-provided install arguments.
                        GlobalVar.ProcessID = StartProcess.PlayEXE(strPathFile, strFilePath, GlobalVar.download.InstallCMD);
                        installTimer.Interval = TimeSpan.FromSeconds(1);
                        installTimer.Tick += InstallTimer_Tick;
                        installTimer.Start();
                    }
                }
                else
                {
                    // On a hash mismatch the archive is deleted and the download starts over; this
                    // repeats for every mismatch.
                    System.IO.File.Delete(GlobalVar.RemarkFolder + downLoad.FileName);
                    FileDownLoad.Instance.Download(GlobalVar.RemarkFolder, GlobalVar.download);
                }
                #endregion 检验通过走逻辑
            }));
        }

        /// <summary>
        /// Download failure: buttons are re-enabled and the caption becomes "Sure", so
        /// BtnUpdateState_Click only closes the window.
        /// </summary>
        private void Instance_DownLoadError(Download downLoad)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                btnCancel.IsEnabled = true;
                btnClose.IsEnabled = true;
                gridUpdateNote.Visibility = Visibility.Visible;
                gridUpdate.Visibility = Visibility.Hidden;
                txtUpdateFinishNote.Margin = new Thickness(0, 0, 0, 0);
                txtUpdateFinishNote.LineHeight = 25;
                txtUpdateFinishNote.Text = languageHelper.GetMutiLanguageText("Update text download fail");
                btnUpdateState.Content = languageHelper.GetMutiLanguageText("Update Btn Sure");
            }));
        }
        /// <summary>
        /// Shows the final result. It stops the install timer, deletes the extracted folder
        /// (recursively) and the archive, then picks the message. false means the download or trust
        /// check failed.
        /// </summary>
        private void UpdateFinish(bool isDownloadSuccess = true)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                txtPercent.Text = progress.ToString("N0");
                installTimer.Stop();
                btnCancel.Visibility = Visibility.Visible;
                gridUpdateNote.Visibility = Visibility.Visible;
                gridUpdate.Visibility = Visibility.Hidden;
                bdrUpdate.Visibility = Visibility.Hidden;
                spUpdate.VerticalAlignment = VerticalAlignment.Top;
                spUpdate.Margin = new Thickness(0, 35, 0, 0);
                System.IO.Directory.Delete(Path.Combine(GlobalVar.RemarkFolder, "TempClientUpDate"), true);
                System.IO.File.Delete(GlobalVar.RemarkFolder + GlobalVar.download.FileName);
                if (isDownloadSuccess)
                {
                    // The install counts as successful only if the version in the registry now
                    // equals GlobalVar.UpdateVersion; the installer exiting is not enough.
                    if (GlobalVar.UpdateVersion == RegistryHelper.GetVersion())
                    {
                        bdrUpdate.Visibility = Visibility.Visible;
                        txtUpdateFinishNote.Margin = new Thickness(0, 10, 0, 0);
                        txtUpdateFinishNote.Text = languageHelper.GetMutiLanguageText("Update text install finish");

                        // IsLaunch decides whether the button offers to start the client or just
                        // confirms.
                        if (GlobalVar.IsLaunch)
                        {
                            btnUpdateState.Content = languageHelper.GetMutiLanguageText("Update Btn Lanuch");
                        }
                        else
                        {
                            btnUpdateState.Content = languageHelper.GetMutiLanguageText("Update Btn Sure");
                        }
                    }
                    else
                    {
                        bdrUpdate.Visibility = Visibility.Visible;
                        // Swaps the border's background to the warning image for the failure
                        // message.
                        bdrUpdate.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/AlwaysOnlineUpdate;component/Images/warning.png", UriKind.RelativeOrAbsolute)));
                        txtUpdateFinishNote.Margin = new Thickness(0, 10, 0, 0);
                        txtUpdateFinishNote.Text = languageHelper.GetMutiLanguageText("Update text Install fail");
                        btnUpdateState.Content = languageHelper.GetMutiLanguageText("Update Btn Sure");
                    }
                }
                else
                {
                    bdrUpdate.Visibility = Visibility.Visible;
                    bdrUpdate.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/AlwaysOnlineUpdate;component/Images/warning.png", UriKind.RelativeOrAbsolute)));
                    txtUpdateFinishNote.Margin = new Thickness(0, 10, 0, 0);
                    txtUpdateFinishNote.Text = languageHelper.GetMutiLanguageText("Update text Download totally failed");
                    btnUpdateState.Content = languageHelper.GetMutiLanguageText("Update Btn Sure");
                }
            }));
        }

        /// <summary>
        /// Runs every second after the installer starts: advances the simulated progress and checks
        /// whether the installer process still exists.
        /// </summary>
        private void InstallTimer_Tick(object sender, EventArgs e)
        {
            if (progress <= 80)
            {
                progress += 5;
            }
            try
            {
                if (!String.IsNullOrEmpty(GlobalVar.ProcessID))
                {
                    bool isRunning = false;
                    System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                    foreach (System.Diagnostics.Process p in processes)
                    {
                        // int.Parse throws on a non-numeric id; the empty catch below swallows it,
                        // so that tick only refreshes the percentage and polling continues.
                        if (p.Id == int.Parse(GlobalVar.ProcessID))
                        {
                            isRunning = true;
                        }
                    }
                    if (!isRunning)
                    {
                        // The installer is gone; UpdateFinish stops this timer and shows the
                        // result.
                        UpdateFinish(true);
                    }
                }
                else
                {
                    // No installer process id was recorded, so the install is treated as finished
                    // on the first tick.
                    UpdateFinish(true);
                }

            }
            catch
            { }
            // Runs even after an exception, so the displayed value keeps advancing until it
            // reaches 85.
            txtPercent.Text = progress.ToString("N0");
        }
    }
}
