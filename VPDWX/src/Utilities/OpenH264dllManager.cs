/*
 * Makes a DLL available for the camera feature. If the file is already at the expected path,
 * nothing is downloaded; otherwise the user is asked whether to download it. On yes, the archive
 * is fetched through the system proxy, retrying with user-entered proxy credentials after an HTTP
 * 407. It is then extracted and put in place, either in-process or, for a standard user, by an
 * external replacer program started with elevation, while a progress dialog is shown. The static
 * retry counter is shared across the recursive download calls and chooses between the first-time
 * and repeated proxy error messages.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Windows;
using JalreTra.Utilities;
using VPDWX.Views;
using Action = System.Action;

namespace VPDWX.Utilities
{
    /// <summary>
    /// .OpenH264.dllをダウンロードして、VS.Systemフォルダに差し替える処理
    /// </summary>
    public static partial class OpenH264dllManager
    {
        /// <summary>
        /// ダウンロードのリトライ回数
        /// </summary>
        private static int retry = 0;

        /// <summary>
        /// Returns true at once when the file exists. A No answer, a failed download or a failed
        /// replacement returns false. Otherwise the result comes from the replacement step.
        /// </summary>
        public static bool GetOpenH264Dll()
        {
            var isOpenH264160DLL = false;
            var isStandardUser = false;

            // VS.Systemフォルダに「openh264-1.6.0-win32-VS2010.dll」のファイルがない場合
            if (File.Exists(OpenH264dllReplacer.FileManager.dllFileFullPath) == false)
            {
                // 確認画面を出して、確認の場合はダウンロード、キャンセルの場合は通常の処理
                string messageStr = StringTable.Get("OpenH264Table", "OpenH264_Confirmation_Message");
                // The same caption is used for every dialog in this flow.
                var title = ApplicationAttribute.Title + " - " + StringTable.Get("CameraFunction", "CameraFunction_Title");
                ////YES
                if (ShowMessageUtility.ShowWarningMessage(Application.Current.MainWindow, title, string.Empty, string.Empty, messageStr, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // ダウンロードが成功して、VS.Systemに「openh264-1.6.0-win32-VS2010.dll」のファイルが存在する場合
                    if (DownloadOpenH264(WebRequest.GetSystemWebProxy()) && File.Exists(OpenH264dllReplacer.FileManager.bz2LocalDownloadPath))
                    {
                        // （操作をしているユーザーが）標準ユーザーか確認
                        isStandardUser = PerformElevationCheck();

                        // DLLを解凍コピーする実行ファイルの絶対パスを取得
                        var externalApplication = Path.Combine(OpenH264dllReplacer.FileManager.applicationRunningPath, "OpenH264dllReplacer.exe");
                        // （操作をしているユーザーが）標準ユーザーのかつ、OpenH264dllReplacer.exeのがない場合
                        if (isStandardUser == true && !File.Exists(externalApplication))
                        {
                            // 「OpenH264.dllのダウンロードに失敗しました」のエラーメッセージのみ出力し、処理を終了する
                            string errorStr = StringTable.Get("OpenH264Table", "OpenH264_Download_Error_Message");
                            ShowMessageUtility.ShowWarningMessage(Application.Current.MainWindow, title, string.Empty, string.Empty, errorStr, MessageBoxButton.OK);
                            // A standard user without the replacer executable cannot do the
                            // elevated replacement, so the flow stops with the download error.
                            return false;
                        }

                        // VmProgressWindowとProgressWindowを定義する
                        using (var viewModel = new ViewModels.VmProgressWindow(() =>
                        {
                            // The lambda passed to VmProgressWindow writes the captured
                            // isOpenH264160DLL, which this method returns at the end.
                            if (isStandardUser)
                            {
                                // 管理者として実行
                                 isOpenH264160DLL = RunExternalApplication(externalApplication);
                            }
                            else
                            {
                                // 「openh264-1.6.0-win32-VS2010.dll」を解凍して置き換え
                                isOpenH264160DLL =  OpenH264dllReplacer.FileManager.ExtractAndReplaceDll();
                            }
                        }, null, StringTable.Get("OutputFileTable", "OutputFile_Analyzing")))
                        {
                            var dialog = new ProgressWindow(viewModel);
                            viewModel.Title = title;
                            dialog.Owner = Application.Current.MainWindow;
                            // ShowDialog blocks until the progress dialog closes, and the view
                            // model is disposed when the using block ends. The downloaded file is
                            // deleted after that.
                            dialog.ShowDialog();
                        }
                        // .OpenH264.dllのダウンロード実ファイルを削除
                        File.Delete(OpenH264dllReplacer.FileManager.bz2LocalDownloadPath);
                    }
                    // ダウンロードNG
                    else
                    {
                        // Either the download failed or the downloaded file is missing.
                        // DownloadOpenH264 has already shown any error, except when the user
                        // cancelled the proxy dialog.
                        isOpenH264160DLL = false;
                    }
                }
            }
            // 既にファイルが存在する場合
            else
            {
                isOpenH264160DLL = true;
            }
            return isOpenH264160DLL;
        }

        /// <summary>
        /// 外部アプリを実行する
        /// </summary>
        /// <param name="externalApplication">実行するアプリの絶対パス</param>
        private static bool RunExternalApplication(string externalApplication)
        {
            var processExitCode = 0;

            System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo();
            // UseShellExecute must be true for the runas verb to take effect; that verb requests
            // elevation through the system prompt.
            processInfo.UseShellExecute = true; // 実行するアプリケーションを指定して、別プロセスとして実行を開始する
            processInfo.FileName = externalApplication; // 実行するアプリケーションを指定する
            processInfo.Verb = "runas"; // 管理者権限で実行する
            processInfo.ErrorDialog = true; // アプリケーションの起動でエラーが発生した時に、Windowsのエラー ダイアログを表示する

            try
            {
                // 実行するアプリケーションを指定して、別プロセスとして実行を開始する
                var proc = System.Diagnostics.Process.Start(processInfo);

                // WaitForExitメソッドでプロセスの終了を待ってから終了コードを取る
                proc.WaitForExit();

                // プロセスのアプリケーション固有の値を取得する
                processExitCode = proc.ExitCode;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // A refused elevation prompt or a failed start throws and lands here, and -1 makes
                // the result false.
                processExitCode = -1;
            }
            // プロセスのExitCodeが0以外の場合は失敗とする
            bool resDLL ;
            // Exit code 0 means success; any other code, including the -1 set above, gives false.
            if (processExitCode != 0)
            {
                resDLL = false;
            }
            else
            {
                resDLL = true;
            }   
            return resDLL;
        }

        /// <summary>
        /// 「openh264-1.6.0-win32-VS2010.dll」のファイル名を持つ.bzファイルをダウンロードする
        /// </summary>
        private static bool DownloadOpenH264(IWebProxy proxy)
        {
            // Returns true on success. On any failure other than a 407 it shows the error with the
            // exception text and returns false. On a 407 it asks for proxy credentials and calls
            // itself again with them.
            var isDownloadSuccess = false;
            var isProxyError = false;
            
            var errorStr = StringTable.Get("OpenH264Table", "OpenH264_Download_Error_Message");
            var title = ApplicationAttribute.Title + " - " + StringTable.Get("CameraFunction", "CameraFunction_Title");

            try
            {
                // .bzファイルをダウンロードする
                using (var webClient = new WebClient())
                {
                    webClient.Proxy = proxy;
                    webClient.DownloadFile(
                        new Uri(OpenH264dllReplacer.FileManager.bz2WebSourcePath),
                        OpenH264dllReplacer.FileManager.bz2LocalDownloadPath);
                }

                isDownloadSuccess = true;

                // Success returns here, skipping the proxy retry block below.
                return isDownloadSuccess;
            }
            catch (System.Net.WebException e)
            {
                // Proxy認証エラー(407エラー)の場合
                if (((HttpWebResponse)e.Response)?.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    // e.Response is null when no response was received; the ?. then yields null,
                    // which falls into the generic error branch.
                    isProxyError = true;
                }
                // Proxy認証エラー(407エラー)以外の場合
                else
                {
                    ShowMessageUtility.ShowWarningMessage(Application.Current.MainWindow, title, string.Empty, string.Empty, errorStr + " " + e.Message, MessageBoxButton.OK);
                }
                isDownloadSuccess = false;
            }
            catch (Exception e)
            {
                ShowMessageUtility.ShowWarningMessage(Application.Current.MainWindow, title, string.Empty, string.Empty, errorStr + " " + e.Message, MessageBoxButton.OK);
                isDownloadSuccess = false;
            }

            //「Proxy認証エラー(407エラー)」の場合
            if (isProxyError)
            {
                // 一度チェックを戻します。
                isProxyError = false;

                // ダウンロードのリトライ回数をカウント
                retry++;

                //ポップアップ：「Proxyが正しくないので、正しいProxyと認証情報が取れるように、
                //Proxyを設定してください。」
                var errorMessage = StringTable.Get("OpenH264Table", "OpenH264_Proxy_Error_Message");
                //「2回目以降」エラー文言変更部分
                if (retry > 1)
                {
                    // retry counts 407 failures across the recursive calls, so the first prompt
                    // shows the proxy message and later prompts show the invalid-credentials
                    // message.
                    errorMessage = StringTable.Get("OpenH264Table", "OpenH264_Invalid_Credentials_Error_Message");
                }
                var caption = ApplicationAttribute.Title + " - " + StringTable.Get("OpenH264Table", "OpenH264_Proxy_Messagebox_Title");
                var result = ShowProxyBoxUtility.Show(errorMessage, caption);

                if (result.Item1)
                {
                    // ユーザが入力したProxy情報、認証情報でWebrequestする。
                    var webProxy = WebRequest.GetSystemWebProxy();
                    // Only the credentials come from the dialog, with Item2 as the user name and
                    // Item3 as the password; the proxy address is still taken from the system
                    // settings.
                    webProxy.Credentials = new NetworkCredential(result.Item2, result.Item3);
                    //再WebRequest処理（リトライ）
                    isDownloadSuccess = DownloadOpenH264(webProxy);
                }
                else
                {
                    // Cancelling resets the counter so the next attempt starts with the first-time
                    // message, and false is returned.
                    retry = 0;
                }
            }
            return isDownloadSuccess;                 
        }
    }
}
