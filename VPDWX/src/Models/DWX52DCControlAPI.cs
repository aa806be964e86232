using BrivaVo.DWX52DC;

namespace VPDWX.Models
{
    /// <summary>
    /// DWX-52DC用反射コントローラーAPIクラス
    /// </summary>
    public class DWX52DCControlAPI : ControllerAPI
    {
        /// <summary>
        /// 機種名
        /// </summary>
        private const string MODEL_NAME = "DWX-52DC";

        /// <summary>
        /// 工具タイプサイズ
        /// </summary>
        private const int TOOL_TYPE_SIZE = 21;

        /// <summary>
        /// 同一工具タイプサイズ
        /// </summary>
        private const int SAME_TOOL_TYPE_SIZE = 3;

        /// <summary>
        /// ミリングバーストッカーサイズ
        /// </summary>
        private const int MILLINGBUR_STOCKER_SIZE = 16;

        /// <summary>
        /// ストッカー内クリーニング工具使用可能数
        /// </summary>
        private const int STOCKER_NUMBER_OF_CLEANING_TOOL = 16;

        /// <summary>
        /// クリーニング工具使用可能タイプ数
        /// </summary>
        private const int TYPE_NUMBER_OF_CLEANING_TOOL = 21;

        /// <summary>
        /// ディスクアダプタストッカーサイズ
        /// </summary>
        private const int DISC_ADAPTER_STOCK_SIZE = 6;

        /// <summary>
        /// 自動補正実行に必要な時間(秒)
        /// </summary>
        private const int AUTOMATIC_CORRECTION_NECESSARY_TIME = 1500; // 25分

        /// <summary>
        /// 主軸慣らし運転が必要な時間(秒)
        /// </summary>
        private const int SPINDLE_RUN_IN_NECESSARY_TIME = 3600; // 60分

        /// <summary>
        /// DWX-52DC反射コントローラAPI
        /// </summary>
        private CControlAPIWrapper _api;

        /// <summary>
        /// 機種名
        /// </summary>
        public override string ModelName { get { return MODEL_NAME; } }

        /// <summary>
        /// 工具タイプサイズ
        /// </summary>
        public override int ToolTypeSize { get { return TOOL_TYPE_SIZE; } }

        /// <summary>
        /// 同一工具タイプサイズ
        /// </summary>
        public override int SameToolTypeSize { get { return SAME_TOOL_TYPE_SIZE; } }

        /// <summary>
        /// ミリングバーストッカーサイズ
        /// </summary>
        public override int MillingburStockerSize { get { return MILLINGBUR_STOCKER_SIZE; } }

        /// <summary>
        /// ストッカー内クリーニング工具使用可能数
        /// </summary>
        public override int StockerNumberOfCleaningTool { get { return STOCKER_NUMBER_OF_CLEANING_TOOL; } }

        /// <summary>
        /// クリーニング工具使用可能タイプ数
        /// </summary>
        public override int TypeNumberOfCleaningTool { get { return TYPE_NUMBER_OF_CLEANING_TOOL; } }

        /// <summary>
        /// ディスクアダプタストッカーサイズ
        /// </summary>
        public override int DiscAdapterStockerSize { get { return DISC_ADAPTER_STOCK_SIZE; } }

        /// <summary>
        /// LAN接続対応
        /// </summary>
        public override bool IsLANSupport { get { return false; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DWX52DCControlAPI()
        {
            // Every instance of this adapter shares the single driver wrapper instance, so driver
            // state is common to all of them.
            _api = CControlAPIWrapper.Instance;
        }
        /// <summary>
        /// サポートファイルディレクトリパス取得
        /// </summary>
        /// <param name="path"> サポートファイルディレクトリパス </param>
        /// <returns> 判定</returns>
        public override bool GetSupportFileDirectoryPath(ref string path)
        {
            // The driver fills path through ref; the return value reports whether the lookup
            // succeeded, and path should not be relied on when it is false.
            return _api.GetSupportFileDirectoryPath(ref path);
        }

        /// <summary>
        /// 列挙対象の機種数を取得
        /// </summary>
        /// <returns>列挙対象の機種数</returns>
        public override int EnumMachines()
        {
            // Returns the number of machines the driver lists; valid indexes for GetMachineName
            // are 0 to this count minus one, assuming the driver indexes from zero.
            return _api.EnumMachines();
        }

        /// <summary>
        /// 列挙対象の機種名を取得
        /// </summary>
        /// <param name="index">列挙対象のインデックス値</param>
        /// <param name="name">戻り値の文字列</param>
        /// <returns>判定</returns>
        public override bool GetMachineName(int index, ref string name)
        {
            // The name is returned through ref and is meaningful only when the call returns true.
            return _api.GetMachineName(index, ref name);
        }

        /// <summary>
        /// コントローラーオブジェクトを作成する
        /// </summary>
        /// <param name="name">接続機種</param>
        /// <returns>コントローラーオブジェクト</returns>
        public override RemoteController CreateController(string name)
        {
            // The driver's controller is wrapped so callers see a RemoteController;
            // DeleteController later unwraps the same object, so controllers for this adapter
            // should come only from here.
            return new DWX52DCController(_api.CreateController(name));
        }

        /// <summary>
        /// コントローラーオブジェクトを削除する
        /// </summary>
        /// <param name="controller">コントローラーオブジェクト</param>
        public override bool DeleteController(RemoteController controller)
        {
            if (controller == null)
            {
                return true;
            }
            // A null controller counts as already deleted and succeeds without calling the driver.
            // Any other controller must be a DWX52DCController, since the cast throws for other
            // RemoteController types; only its wrapped driver handle is passed on.
            return _api.DeleteController(((DWX52DCController)controller)._controller);
        }
        /// <summary>
        /// 機種名判定
        /// </summary>
        /// <param name="machineName"> 機種名 </param>
        /// <returns> 判定</returns>
        public override bool IsValidMachineName(string machineName)
        {
            // The name check is left entirely to the driver; MODEL_NAME is not compared here.
            return _api.IsValidMachineName(machineName);
        }
    }
}
