/*
 * Supplies the DWX-52DCi model's fixed capacities to the ControllerAPI base and routes its machine
 * operations to the CAPIW wrapper. Each override either returns a model constant or forwards its
 * arguments to the wrapper object taken from CAPIW.Instance. CreateController wraps the wrapper's
 * result in a DWX52DCiController, and DeleteController expects such an object back so it can pass
 * that object's _controller to the wrapper.
 */
using System;

namespace VPDWX.Models
{
    using CYNEVIA.DWX52DCi;
    using CAPIW = CYNEVIA.DWX52DCi.CControlAPIWrapper;


    /// <summary>
    /// Apart from the constants and the fixed false IsLANSupport, every member delegates to _api,
    /// so this class keeps no per-machine state of its own.
    /// </summary>
    public class DWX52DCiControlAPI : ControllerAPI
    {
        #region  DWX-52DCi 固有定数
        /// <summary>
        /// 機種名
        /// </summary>
        private const String MODEL_NAME = "DWX-52DCi";

        /// <summary>
        /// 工具タイプ数（同一工具タイプ含む）
        /// </summary>
        private const Int32 TOOL_TYPE_SIZE = 21;

        /// <summary>
        /// 同一工具タイプ数
        /// </summary>
        private const Int32 SAME_TOOL_TYPE_SIZE = 3;

        /// <summary>
        /// フライスバーストッカサイズ
        /// </summary>
        private const Int32 MILLINGBUR_STOCKER_SIZE = 16;

        /// <summary>
        /// 洗浄用ツールストッカの数
        /// </summary>
        private const Int32 STOCKER_NUMBER_OF_CLEANING_TOOL = 16;

        /// <summary>
        /// 洗浄用ツールストッカに登録できる工具タイプ数
        /// </summary>
        private const Int32 TYPE_NUMBER_OF_CLEANING_TOOL = 21;

        /// <summary>
        /// ディスクアダプタストックサイズ
        /// </summary>
        private const Int32 DISC_ADAPTER_STOCK_SIZE = 6;

        /// <summary>
        /// 自動補正処理が必要な積算運転時間（秒）
        /// </summary>
        private const Int32 AUTOMATIC_CORRECTION_NECESSARY_TIME = 1500;

        /// <summary>
        /// スピンドルランインが必要な積算運転時間（秒）
        /// </summary>
        private const Int32 SPINDLE_RUN_IN_NECESSARY_TIME = 60 * 60;
        #endregion

        #region インスタンス変数
        /// <summary>
        /// Read once when the object is built; all instance methods below go through this
        /// reference.
        /// </summary>
        private CAPIW _api = CAPIW.Instance;
        #endregion

        #region ControllerAPI抽象プロパティ オーバライド
        /// <summary>
        /// 機種名
        /// </summary>
        public override String ModelName { get { return MODEL_NAME; } }
        /// <summary>
        /// 工具タイプ数（同一工具タイプ含む）
        /// </summary>
        public override Int32 ToolTypeSize { get { return TOOL_TYPE_SIZE; } }

        /// <summary>
        /// 同一工具タイプ数
        /// </summary>
        public override Int32 SameToolTypeSize { get { return SAME_TOOL_TYPE_SIZE; } }

        /// <summary>
        /// フライスバーストッカサイズ
        /// </summary>
        public override Int32 MillingburStockerSize { get { return MILLINGBUR_STOCKER_SIZE; } }

        // 洗浄用ツールストッカの数
        public override Int32 StockerNumberOfCleaningTool { get { return STOCKER_NUMBER_OF_CLEANING_TOOL; } }

        // 洗浄用ツールストッカに登録できる工具タイプ数
        public override Int32 TypeNumberOfCleaningTool { get { return TYPE_NUMBER_OF_CLEANING_TOOL; } }

        // ディスクアダプタストックサイズ
        public override Int32 DiscAdapterStockerSize { get { return DISC_ADAPTER_STOCK_SIZE; } }

        /// <summary>
        /// LANサポート可否
        /// </summary>
        public override Boolean IsLANSupport { get { return false; } }
        #endregion

        #region ControllerAPIメソッド オーバライド
        public override Boolean GetSupportFileDirectoryPath(ref String path)
        {
            // The path comes back through the ref argument; on a false return it holds whatever
            // the wrapper leaves there.
            return _api.GetSupportFileDirectoryPath(ref path);
        }

        public override Int32 EnumMachines()
        {
            return _api.EnumMachines();
        }

        /// <summary>
        /// The index is forwarded without a range check, so its limits are whatever the wrapper
        /// enforces.
        /// </summary>
        public override Boolean GetMachineName(Int32 index, ref String name)
        {
            return _api.GetMachineName(index, ref name);
        }

        public override RemoteController CreateController(String name)
        {
            // The wrapper's result is wrapped without a null check, so whatever it returns ends up
            // inside the new DWX52DCiController.
            return new DWX52DCiController(_api.CreateController(name));
        }

        public override Boolean DeleteController(RemoteController controller)
        {
            if (controller == null)
            {
                // A null controller means there is nothing to delete, and that is reported as
                // success.
                return true;
            }

            // The cast requires a controller of type DWX52DCiController; a RemoteController of any
            // other type throws InvalidCastException here.
            return _api.DeleteController(((DWX52DCiController)controller)._controller);
        }

        public override Boolean IsValidMachineName(String machineName)
        {
            // Whether a name is valid is decided entirely by the wrapper.
            return _api.IsValidMachineName(machineName);
        }

        #endregion
    }
}
