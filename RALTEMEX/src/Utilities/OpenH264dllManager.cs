/*
 * Makes sure the OpenH264 DLL exists at the path that OpenH264dllReplacer.FileManager names, and
 * fetches it on demand. When it is missing and the user agrees, a bz2 archive is downloaded
 * through the system proxy. The archive is then unpacked either in-process or by launching
 * OpenH264dllReplacer.exe elevated, as PerformElevationCheck decides, and is deleted afterwards. A
 * proxy authentication failure leads to a credentials prompt and a recursive retry.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Diagnostics;

namespace RALTEMEX.Utilities
{
  public static class OpenH264dllManager
  {
    #region メソッド

    // OpenH264.dllの有無確認と、必要な場合ダウンロード
    public static bool GetOpenH264Dll()
    {
      // 返値
      bool ret = false;

      // OpenH264.dllが既に存在する場合
      if (System.IO.File.Exists(OpenH264dllReplacer.FileManager.dllFileFullPath))
        return true;
      //  ダウンロードするか確認結果がOK以外の場合
      if (MessageBox.Show("OpenH264.dllをダウンロードします。よろしいですか？", "", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
        return false;

      // Bz2をダウンロードしてワーキングフォルダへ保存
      if (DownloadOpenH264(WebRequest.GetSystemWebProxy()))
      {

        if (System.IO.File.Exists(OpenH264dllReplacer.FileManager.bz2LocalDownloadPath))
        {
          // 昇格プロセス動作確認　=> するなら真
          bool ifPerformEleveationCheck = PerformElevationCheck();

          // OpenH264ダウンローダーの存在チェック
          string   exePath = Path.Combine(OpenH264dllReplacer.FileManager.applicationRunningPath, "OpenH264dllReplacer.exe");
          // When elevation is needed, the helper executable must sit in the application folder;
          // without it the method stops with a warning.
          if (ifPerformEleveationCheck && !System.IO.File.Exists(exePath))
          {
            MessageBox.Show("DLLコンポーネントのダウンロード中にエラーが発生しました。", "", MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
          }

          if (ifPerformEleveationCheck)
          {
            //「管理者として実行」で昇格プロセス起動して結果を得る => 結果を返す
            ret = RunExternalApplication(exePath);
          }
          else
          {
            // 昇格動作不要の場合は処理実行 => 結果を返す
            ret = OpenH264dllReplacer.FileManager.ExtractAndReplaceDll();
          }

          //  最後にダウンロード済ファイル削除
          File.Delete(OpenH264dllReplacer.FileManager.bz2LocalDownloadPath);
        }
      }
      else
      {
        // Bz2のダウンロードでエラーの場合
        ret = false;
      }


      return ret;
    }

    #endregion
    #region プライベートメソッド


    /// <summary>
    /// Counts proxy credential prompts across calls. After the first prompt, the text changes to
    /// say the credentials were wrong, and the count is reset only when the user cancels.
    /// </summary>
    static int retry = 0;
    // Bz2をダウンロードしてワーキングフォルダに保存
    private static bool DownloadOpenH264(IWebProxy proxy)
    {
      // 返値
      bool ret = false;

      // プロキシ認証プロンプト出力制御用
      bool isProxyAuthenticateRequired = false;

      // エラーメッセージ
      string errorMessage = "DLLコンポーネントのダウンロード中にエラーが発生しました。";

      try
      {
        using (WebClient webClient = new WebClient())
        {
          webClient.Proxy = proxy;
          webClient.DownloadFile(new Uri(OpenH264dllReplacer.FileManager.bz2WebSourcePath), OpenH264dllReplacer.FileManager.bz2LocalDownloadPath);
        }

        // 返値設定
        ret = true;
        return ret;
      }
      // Web関連エラー
      catch (WebException ex)
      {
        // Response is null for failures with no HTTP reply, such as name resolution errors, and
        // those fall through to the generic warning.
        var response = (HttpWebResponse)ex.Response;
        if (response != null && response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
          isProxyAuthenticateRequired = true;
        else
          MessageBox.Show(errorMessage + " " + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Warning);

        // 返値設定
        ret = false;
      }
      // その他
      catch (Exception ex)
      {
        MessageBox.Show(errorMessage + " " + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Warning);

        // 返値設定
        ret = false;
      }

      // A 407 response shows no warning and leads here instead. For example, retry goes from 0 to
      // 1 and shows the first prompt text, and a second 407 makes it 2.
      if (isProxyAuthenticateRequired)
      {
        // プロキシプロンプト出力用フラグを解放
        isProxyAuthenticateRequired = false;

        // 再試行プロキシ用クレデンシャル
        retry++;
        string message = "プロキシサーバーが検出されました。資格情報を入力してください。";
        if (retry > 1)
          message = "ユーザー名かパスワードが間違っています。正しい資格情報を入力してください。";

        //  プロキシ認証プロンプト出力
        var credentialsInputBox = CredentialsInputBox.Show("セキュリティ情報", message);
        // Item1 is whether the user confirmed, and Item2 and Item3 go to NetworkCredential as user
        // name and password. A fresh system proxy carries them into the recursive call, whose
        // result becomes this call's result.
        if (credentialsInputBox.Item1)
        {
          //  クレデンシャルをプロキシにセット
          var proxyWithCredentials = WebRequest.GetSystemWebProxy();
          proxyWithCredentials.Credentials = new NetworkCredential(credentialsInputBox.Item2, credentialsInputBox.Item3);

          // 再試行
          ret = DownloadOpenH264(proxyWithCredentials);
        }
        // 再試行しない
        else
        {
          retry = 0;
        }
      }

      return ret;
    }

    //  外部プロセス起動 - OpenH264dllReplacer.exe
    static private bool RunExternalApplication(
      string externalApplication)
    {
      int ret = 0;
      ProcessStartInfo paramProcessStartInfo = new ProcessStartInfo();

      // The runas verb takes effect only with shell execution; it asks Windows to start the helper
      // elevated.
      paramProcessStartInfo.UseShellExecute = true;
      paramProcessStartInfo.FileName = externalApplication;
      paramProcessStartInfo.Verb = "runas";
      paramProcessStartInfo.ErrorDialog = true;

      try
      {
        Process process = Process.Start(paramProcessStartInfo);
        process.WaitForExit();
        ret = process.ExitCode;
      }
      // そのほか
      catch (Exception)
      {
        // Any start failure, including the user declining elevation, counts as a failed
        // replacement.
        ret = -1;
      }

      // Only exit code 0 counts as success.
      return ret == 0;
    }
    #endregion
  }
}
