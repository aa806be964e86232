/*
 * View model for a dialog that chooses which stocker slots of one milling machine get a tool
 * change test. The constructor builds one DoTestInfo entry per slot of the millingbur stocker,
 * leaving out cleaning tool and dummy pin slots. Initialize must be called so that the OK command
 * is re-evaluated whenever the machine's SimpleStatus changes. On OK the checked entries are
 * packed into a bit mask and sent to the machine's remote controller, and Result records 1 for OK
 * or 0 for Cancel.
 */
namespace VPDWX.ViewModels
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Drawing;

    using Livet.EventListeners;
    using Livet.Messaging;
    using Livet.Messaging.Windows;
    using Livet.Commands;
    using Livet;

    #endregion

    public class VmMillingburChangeTestWindow : VPDWX.Common.ViewModelBase
    {
        /// <summary>
        /// 対象フライス盤インスタンスへの参照.
        /// </summary>
        private Models.MillingMachine _machine = null;

        /// <summary>
        /// 警告アイコン.
        /// </summary>
        private ImageSource _iconExclamation = null;
        
        /// <summary>
        /// One entry per testable slot, in slot order; because some slots are skipped, an entry's
        /// position in this list can differ from its slot index.
        /// </summary>
        private ObservableSynchronizedCollection<DoTestInfo> _listDoTest = new ObservableSynchronizedCollection<DoTestInfo>();

        public VmMillingburChangeTestWindow(Models.MillingMachine machine)
        {
            // 対象フライス盤のインスタンスを取得.
            _machine = machine;

            // The window title is the localized table title followed by the printer name of the
            // target machine.
            Title = Utilities.StringTable.Get("MillingburChangeTestTable", "MillingburChangeTestTable_Title") + " - " + _machine.PrinterName;
            Icon icon = SystemIcons.Exclamation;
            // Converts the system exclamation icon handle into a WPF ImageSource so the view can
            // bind it through ExclamationIcon.
            _iconExclamation = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

            // テストをするワークストッカを用意
            for (int index = 0; index < AtcMagazineInfoManager.MillingburStockerSize; index++)
            {
                // Cleaning tool and dummy pin slots are never offered for the test.
                if (AtcMagazineInfoManager.IsCleaningToolIndex(index))
                {
                    continue;
                }
                if (AtcMagazineInfoManager.IsDummyPinIndex(index))
                {
                    continue;
                }

                DoTestInfo info = new DoTestInfo();
                info.DoTest = false;
                // ItemNumber is the 1-based slot number; if slot index 0 is the cleaning tool, the
                // first entry gets ItemNumber 2.
                info.ItemNumber = index + 1;
                _listDoTest.Add(info);
            }
        }

        /// <summary>
        /// The listener is added to CompositeDisposable so it is released with the view model.
        /// </summary>
        public void Initialize()
        {
            //　対象のフライス盤のプロパティの変更に追従
            CompositeDisposable.Add(new PropertyChangedEventListener(_machine)
            {
                { () => _machine.SimpleStatus , (s, e) =>
                    {
                        OKCommand.RaiseCanExecuteChanged();
                    }
                },
            });
        }

        public string Title { get; set; }

        public ObservableSynchronizedCollection<DoTestInfo> ListDoTest { get { return _listDoTest; } }
        public ImageSource ExclamationIcon { get { return _iconExclamation; } }

        /// <summary>
        /// メッセージ結果.
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        /// ワークのストッカ情報を取得
        /// </summary>
        private Models.ATCMagazineInfoManager AtcMagazineInfoManager
        {
            // Read through _machine on every access, so it always returns the machine's current
            // manager.
            get
            {
                return _machine.ATCMagazineInfoManager;
            }
        }

        /// <summary>
        /// OKコマンドが実行できる状態かどうかを返す.
        /// </summary>
        /// <returns>OKコマンドが実行できる場合にTrue、しない場合にFalse。</returns>
        protected override bool CanOK()
        {
            //「Ready」と「Finish」状態しかバーチャンジテストを受け付けない
            return _machine.IsReadyForMaintenance;
        }

        /// <summary>
        /// OKの後処理
        /// </summary>
        protected override void OnPostOK()
        {
            // OKで閉じる
            Result = 1;

            // ビットで保持してます
            UInt32 testList = 0;
            // Iterates every listed entry; unchecked entries and skipped slots leave their bits at
            // 0.
            for (int index = 0; index < ListDoTest.Count; index++)
            {
                if (ListDoTest[index].DoTest)
                {
                    // The bit position is the slot index (ItemNumber - 1), not the position in ListDoTest.
                    // Checking slot indices 0 and 2 gives 0b101 = 5.
                    testList |= (UInt32)(1 << (ListDoTest[index].ItemNumber - 1));
                }
            }

            // Testをしたいものがあるか？
            if (testList > 0)
            {
                // Only when both the left and right Ctrl keys are down at the moment of OK are the
                // infinite loop flag and the slot mask stored in the maintenance status; the test
                // request below is sent either way.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    _machine.MaintenanceStatus.IsInfiniteLoop = true;
                    _machine.MaintenanceStatus.StockerList = testList;
                }
                // フライス盤にツールチェンジテストを要求
                _machine.RemoteController.BeginToolChangeTest(testList);
            }

            // Result is set before the base OK handling runs.
            base.OnPostOK();
        }

        /// <summary>
        /// Cancelの後処理
        /// </summary>
        protected override void OnPostCancel()
        {
            Result = 0;

            base.OnPostCancel();
        }

        public class DoTestInfo
        {
            public bool DoTest { set; get; }
            public int ItemNumber { set; get; }

            /// <summary>
            /// Display label for the slot, for example ItemNumber 3 gives "#3".
            /// </summary>
            public string ItemNumberWithPrefix { get { return "#" + ItemNumber.ToString(); } }
        }
    }
}
