/*
 * Waits until at least one machine is found, then closes itself. Initialize polls EnumMachines
 * every 200 ms, sets Result to 1 and requests closing once the count is positive.
 */
using System.Threading.Tasks;
using JalreTra.Cloud.Azure;
using VPDWX.Common;
using VPDWX.Models;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// ドライバーインストール待ちのビューモデル
    /// </summary>
    public class VmWaitDriverInstallWindow : ViewModelBase
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public async void Initialize()
        {
            // Result stays 0 until a machine is found; Initialize returns to its caller at the
            // first await.
            this.Result = 0;

            // The delay runs before each check, including the first, so the window closes no
            // sooner than 200 ms after opening.
            do {
                // 0.2秒間隔でマシン列挙処理を呼ぶ
                await Task.Delay(200);
            } while (Model.EnumMachines() <= 0);

            this.Result = 1;
            this.RequiredCloseWindow = true;
        }

        /// <summary>
        /// 処理の結果
        /// </summary>
        public int Result { get; set; }
    }
}
