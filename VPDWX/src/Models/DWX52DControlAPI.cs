/*
 * Adapts the DWX-52D control library to the ControllerAPI base class. Fixed constants, exposed
 * through overridden properties, give this model's tool, bur stocker and cleaning-tool limits.
 * Every method forwards to one shared wrapper instance. A controller returned by CreateController
 * is a DWX52DController wrapping the library's handle, and DeleteController unwraps that same
 * type, so it only accepts controllers made here or null.
 */
namespace VPDWX.Models
{
    public class DWX52DControlAPI : ControllerAPI
    {
        /// <summary>
        /// Every call in this class goes through this one instance, taken from the wrapper's
        /// Instance property.
        /// </summary>
        private CYNEVIA.DWX52D.CControlAPIWrapper _api = CYNEVIA.DWX52D.CControlAPIWrapper.Instance;

        private const string MODEL_NAME = "DWX-52D";
        
        /// <summary>
        /// These limits are returned unchanged by the properties below. The disc adapter stocker
        /// size is reported as zero and LAN support as false.
        /// </summary>
        private const int TOOL_TYPE_SIZE = 21;
        private const int SAME_TOOL_TYPE_SIZE = 3;
        private const int MILLINGBUR_STOCKER_SIZE = 16;
        private const int STOCKER_NUMBER_OF_CLEANING_TOOL = 16;
        private const int TYPE_NUMBER_OF_CLEANING_TOOL = 21;
        #region プロパティ
        /// <summary>対象機種名</summary>
        public override string ModelName => MODEL_NAME;
        /// <summary>ツールマガジン上の工具種類の最大数</summary>
        public override int ToolTypeSize => TOOL_TYPE_SIZE;
        /// <summary>同種工具の最大数</summary>
        public override int SameToolTypeSize => SAME_TOOL_TYPE_SIZE;
        /// <summary>バーストッカの最大段数</summary>
        public override int MillingburStockerSize => MILLINGBUR_STOCKER_SIZE;
        /// <summary>クリーニング工具ストッカに設定できる最大数</summary>
        public override int StockerNumberOfCleaningTool => STOCKER_NUMBER_OF_CLEANING_TOOL;
        /// <summary>クリーニング工具種類の最大数</summary>
        public override int TypeNumberOfCleaningTool => TYPE_NUMBER_OF_CLEANING_TOOL;
        /// <summary>ディスクアダプタストッカの最大段数</summary>
        public override int DiscAdapterStockerSize => 0;
        /// <summary>LAN(Wi-Fi)対応機種かどうか</summary>
        public override bool IsLANSupport => false;
        #endregion
        #region コンストラクタ
        public DWX52DControlAPI() : base()
        {

        }
        #endregion

        #region メソッド
        /// <summary>
        /// サポートファイルの格納先を返す
        /// </summary>
        /// <param name="path">サポートファイルの格納先</param>
        /// <returns>trueの場合、取得に成功。falseの場合は取得に失敗</returns>
        public override bool GetSupportFileDirectoryPath(ref string path)
        {
            // The wrapper fills the path through the ref argument, and its boolean result is
            // passed back to the caller.
            return _api.GetSupportFileDirectoryPath(ref path);
        }

        /// <summary>
        /// 使用可能なマシン数をカウントする
        /// </summary>
        /// <returns>使用可能なマシン数</returns>
        public override int EnumMachines()
        {
            return _api.EnumMachines();
        }

        /// <summary>
        /// カウントしたマシンの名称を返す
        /// </summary>
        /// <param name="index">マシンの番号(0基底)</param>
        /// <param name="name">マシンの名称(文字列型 長さは255で固定)</param>
        /// <returns>有効なマシン名称が返された場合はtrue</returns>
        public override bool GetMachineName(int index, ref string name)
        {
            // The index is meant to be zero-based and to fall within the count returned by
            // EnumMachines.
            return _api.GetMachineName(index, ref name);
        }

        /// <summary>
        /// 遠隔操作コントローラのインスタンスを生成し、空開口箇所の探索を行う
        /// </summary>
        /// <param name="name">対象マシン名称</param>
        /// <returns>遠隔操作コントローラのハンドル</returns>
        public override RemoteController CreateController(string name)
        {
            // The library's handle is kept inside DWX52DController so that DeleteController can
            // later read it back through _controller.
            return new DWX52DController(_api.CreateController(name));
        }

        /// <summary>
        /// 遠隔操作コントローラのインスタンス破棄
        /// 遠隔操作コントローラの破棄を行えるのは本関数のみである
        /// 遠隔操作コントローラを使用しないとき(キャンセル時など)は必ず本関数を呼び出すこと
        /// デストラクタによる遠隔操作コントローラの自動破棄を仕様としている言語(Managed c++, c#, VBなど)は本関数の呼び出しを省略可能
        /// </summary>
        /// <param name="controller">遠隔操作コントローラのインスタンス</param>
        public override bool DeleteController(RemoteController controller)
        {
            // A null controller has nothing to release, so it counts as a successful delete.
            if (controller == null)
                return true;
            // The cast throws an InvalidCastException if the controller is some other
            // RemoteController type.
            return _api.DeleteController(((DWX52DController)controller)._controller);
        }
        /// <summary>
        /// マシン名として文字列が使用可能によう検証
        /// </summary>
        public override bool IsValidMachineName(string machineName)
        {
            return _api.IsValidMachineName(machineName);
        }
        #endregion
    }
}
