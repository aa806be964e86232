/*
 * Provides the shared base for adapter stocker view models: a fixed-length collection of slot
 * entries, the machine whose adapter data fills them, and the wiring that keeps each slot's
 * display current. The constructor creates the slots, subscribes to each slot's DiscAdapterID and
 * AdapterStatus changes, and then runs one initial refresh. Subclasses supply the slot count, the
 * mapping from machine data in UpdateDiscAdapterStockerInfo, and the text and icon rules in
 * UpdateDisplayID and UpdateImagePath.
 */
using Livet;
using Livet.EventListeners;
using System.ComponentModel;
using VPDWX.Common;
using VPDWX.Models;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// DiscAdapterStockerViewModelのクラスです
    /// </summary>
    public abstract class DiscAdapterStockerViewModel : ViewModelBase
    {
        #region プロパティ―
        /// <summary>
        /// Filled in the constructor; listeners are attached only to the entries present when
        /// InitializeEventListener runs, so an entry added later would not refresh its display.
        /// </summary>
        private ObservableSynchronizedCollection<DiscAdapterStockerUIInfo> _listDiscAdapterStockerInfo
            = new ObservableSynchronizedCollection<DiscAdapterStockerUIInfo>();

        private MillingMachine _millingMachine; //!< ツール保管庫のMillingMachine情報
        /// <summary>
        /// DiscAdapterStockerUIのリスト
        /// </summary>
        public ObservableSynchronizedCollection<DiscAdapterStockerUIInfo> DiscAdapterStockerUIInfos
        {
            get { return _listDiscAdapterStockerInfo; }
        }
        
        /// <summary>
        /// ツール保管庫のMillingMachine情報
        /// </summary>
        public MillingMachine MillingMachine
        {
            get { return _millingMachine; }
            // The setter only stores the value and notifies when the reference changes; it does
            // not refresh the slots, which is left to UpdateDiscAdapterStockerInfo.
            set
            {
                if (_millingMachine == value)
                    return;
                _millingMachine = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion


        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DiscAdapterStockerViewModel()
        {
            // DiscAdapterStockerSize is abstract and is read here, so the subclass override runs
            // before the subclass constructor body and must return a value that needs no state set
            // in that body.
            for (int i = 0; i < this.DiscAdapterStockerSize; i++)
            {
                _listDiscAdapterStockerInfo.Add(new DiscAdapterStockerUIInfo(string.Empty));
            }

            // Order matters: the slots must exist before listeners are attached, and the initial
            // refresh then gives every empty slot its display text and icon.
            this.InitializeEventListener();
            this.InitializeDiscAdapterPanelUI();
        }
        #endregion

        #region メソッド
        /// <summary>
        /// イベントリスナー初期化処理
        /// </summary>
        public virtual void InitializeEventListener()
        {
            foreach (DiscAdapterStockerUIInfo discAdapterStockerInfo in this.DiscAdapterStockerUIInfos)
            {
                // Each listener is added to CompositeDisposable so it is released together with
                // the view model; an ID change refreshes text and icon, a status change only the
                // icon.
                CompositeDisposable.Add(new PropertyChangedEventListener(discAdapterStockerInfo)
                {
                    { () => discAdapterStockerInfo.DiscAdapterID, OnDiscAdapterIDChanged },
                    { () => discAdapterStockerInfo.AdapterStatus, OnAdapterJobStatusChanged },
                });
            }
        }

        /// <summary>
        /// DiscAdapterStockerを更新する
        /// </summary>
        public abstract void UpdateDiscAdapterStockerInfo();

        /// <summary>
        /// DiscAdapterStockerPanelの初期化処理
        /// </summary>
        public virtual void InitializeDiscAdapterPanelUI()
        {
            foreach (DiscAdapterStockerUIInfo item in this.DiscAdapterStockerUIInfos)
            {
                // DiscAdapterStockerの表示を更新する
                this.UpdateDisplayID(item);
                // DiscAdapterStockerの画像を更新する
                this.UpdateImagePath(item);
            }
        }

        /// <summary>
        /// 加工Adapter情報が変更されたときの処理
        /// </summary>
        /// <param name="sender">変更された DiscAdapterStockerUIのインスタンス</param>
        /// <param name="eventArgs">プロパティ変更情報</param>
        protected virtual void OnDiscAdapterIDChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            DiscAdapterStockerUIInfo discAdapterStockerInfo = (DiscAdapterStockerUIInfo)sender;
            this.UpdateDisplayID(discAdapterStockerInfo);
            this.UpdateImagePath(discAdapterStockerInfo);
        }

        /// <summary>
        /// 加工Adapter稼働状態が変更されたときの処理
        /// </summary>
        /// <param name="sender">変更された DiscAdapterStockerUIのインスタンス</param>
        /// <param name="eventArgs">プロパティ変更情報</param>
        protected virtual void OnAdapterJobStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            DiscAdapterStockerUIInfo discAdapterStockerInfo = (DiscAdapterStockerUIInfo)sender;
            this.UpdateImagePath(discAdapterStockerInfo);
        }

        /// <summary>
        /// DiscAdapterStockerの表示を更新する
        /// </summary>
        /// <param name="discAdapterStockerInfo">更新したいDiscAdapterStockerUIInfo</param>
        protected abstract void UpdateDisplayID(DiscAdapterStockerUIInfo discAdapterStockerInfo);

        /// <summary>
        /// DiscAdapterのImage Pathを更新する
        /// </summary>
        /// <param name="discAdapterStockerInfo">更新したいDiscAdapterStockerUIInfo</param>
        protected abstract void UpdateImagePath(DiscAdapterStockerUIInfo discAdapterStockerInfo);

        public abstract int DiscAdapterStockerSize
        {
            get;
        }
        #endregion
    }
}
