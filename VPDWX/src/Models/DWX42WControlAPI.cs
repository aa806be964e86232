// ※DWX-42Wコントローラーの DLL に依存した実装なので、当ファイルを DLL から分離する際には一緒に移動してください。
using DWX42wControllerWrapper = CYNEVIA.DWX42W;

namespace VPDWX.Models
{
    /// <summary>
    /// [インスタンスの取得方法]
    /// ControlAPIFactory インスタンスを生成し、戻り値で帰ってくるオペレーターの種類に従って設定したいオペレーターのインスタンスを生成する。
    /// オペレーターのインスタンスはそれぞれの機種に対応したクラスが返される
    /// 
    /// [概要]
    /// 当クラスは ControlAPI で定義されたインターフェースに則り、DWX-42Wコントローラーを制御するためのクラス
    /// インスタンスの生成は ControlAPIFactory クラスを通じて ControlAPI を呼び、帰ってきたキャストしたもの
    /// （キャスト先は呼び出し方によって限定される。例えば DWX-42WController は DWX-52WController や DW10-iController にキャストできない）。
    /// 通常は DWX-42WController に対しての ControlAPI の生成となる。
    /// 
    /// </summary>
    public class DWX42WControlAPI : ControllerAPI
    {
        private const string MODEL_NAME = "DWX-42W";        //モデル名
        private const int TOOL_TYPE_SIZE = 20;              //ツールのサイズ
        /// <summary>
        /// Kept below TOOL_TYPE_SIZE; these three slide tools carry spares.
        /// </summary>
        private const int SAME_TOOL_TYPE_SIZE = 3;          //スペア付きのスライド工具の数
        private const int MILLINGBUR_STOCKER_SIZE = 7;//技工用バーストッカーのサイズ
        /// <summary>
        /// Equals MILLINGBUR_STOCKER_SIZE, so every burr stocker slot is fitted. This value is
        /// exposed only on this class, not through ControllerAPI.
        /// </summary>
        private const int STOCKER_NUMBER_OF_DUMMY_PIN = 7;  //技工用バーストッカーの実装数
        /// <summary>
        /// All members delegate to this single library instance, so every DWX42WControlAPI object
        /// shares the same vendor state.
        /// </summary>
        private DWX42wControllerWrapper.CControlAPIWrapper _api = DWX42wControllerWrapper.CControlAPIWrapper.Instance;       //インスタンス

        /// <summary>
        /// モデル名
        /// </summary>
        public override string ModelName { get { return MODEL_NAME; } }

        /// <summary>
        /// ツールのサイズ
        /// </summary>
        public override int ToolTypeSize { get { return TOOL_TYPE_SIZE; } }

        /// <summary>
        /// スペア付きのスライド工具の数
        /// </summary>
        public override int SameToolTypeSize { get { return SAME_TOOL_TYPE_SIZE; } }

        /// <summary>
        /// 技工用バーストッカーのサイズ
        /// </summary>
        public override int MillingburStockerSize { get { return MILLINGBUR_STOCKER_SIZE; } }

        /// <summary>
        /// クリーニングツールストッカー実装数
        /// </summary>
        public override int StockerNumberOfCleaningTool { get { return 0; } }

        /// <summary>
        /// 技工用バーストッカーの実装数
        /// </summary>
        public int StockerNumberOfDummyPin { get { return STOCKER_NUMBER_OF_DUMMY_PIN; } }

        /// <summary>
        /// クリーニング工具の種類数
        /// </summary>
        public override int TypeNumberOfCleaningTool { get { return 0; } }

        /// <summary>
        /// ディスクアダプタストッカーのサイズ
        /// </summary>
        public override int DiscAdapterStockerSize { get { return 0; } }
        
        /// <summary>
        /// LAN対応フラグ
        /// </summary>
        public override bool IsLANSupport { get { return true; } }
        
        /// <summary>
        /// ジョルとファイルの保存先を取得
        /// </summary>
        /// <param name="path">取得したパスが返る</param>
        /// <returns>true: 取得成功, false: 取得失敗</returns>
        public override bool GetSupportFileDirectoryPath(ref string path)
        {
            // The path is only meaningful when this returns true.
            return _api.GetSupportFileDirectoryPath(ref path);
        }
        
        /// <summary>
        /// 設定に登録されたマシンの数を取得する
        /// </summary>
        /// <returns>取得成功の場合は 0 以上、失敗の場合は負</returns>
        public override int EnumMachines()
        {
            // A negative result means failure, not an empty list; zero means no machines are
            // configured. Check the sign before looping over GetMachineName.
            return _api.EnumMachines();
        }
        
        /// <summary>
        /// マシン名を取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="name">マシン名が返る</param>
        /// <returns>取得成功の場合は true、失敗の場合は false</returns>
        /// <remarks>インデックスは 0 から EnumMachines の戻り値 - 1 の範囲</remarks>
        public override bool GetMachineName(int index, ref string name)
        {
            // Valid indices run from 0 to the EnumMachines count minus one.
            return _api.GetMachineName(index, ref name);
        }
        
        /// <summary>
        /// マシンとの通信を行うコントローラーを作成する
        /// </summary>
        /// <param name="name">マシン名</param>
        /// <returns>マシンとの通信を行うコントローラー</returns>
        public override RemoteController CreateController(string name)
        {
            // Each call wraps a fresh vendor controller; release it through DeleteController of
            // this same class so the inner controller reaches the library.
            return new DWX42WController(_api.CreateController(name));
        }

        /// <summary>
        /// マシンとの通信を行うコントローラーを破棄する
        /// </summary>
        /// <param name="controller">コントローラー</param>
        /// <returns>true: 成功、false: 失敗</returns>
        public override bool DeleteController(RemoteController controller)
        {
            // A null controller counts as already released, so the method reports success without
            // calling the library.
            if (controller == null) return true; // キャストに失敗して null が渡されていたらすでに破棄されている
            // The cast throws InvalidCastException for a controller not made by CreateController
            // here; only the wrapped vendor controller is handed back to the library for release.
            return _api.DeleteController( ((DWX42WController)controller)._controller );
        }
        
        /// <summary>
        /// 所定のマシン名は有効であるかを検証する
        /// </summary>
        /// <param name="machineName">マシン名</param>
        /// <returns>true: 有効, false: 無効</returns>
        public override bool IsValidMachineName(string machineName)
        {
            return _api.IsValidMachineName(machineName);
        }
    }
}
