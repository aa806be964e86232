/*
 * Polls a wet milling machine's remote controller and mirrors what it reports into properties that
 * raise change notifications. Update is the polling entry point: it pushes machine info to the job
 * manager, reads an update counter, and only when that counter has advanced runs a fixed chain of
 * refresh steps that stops at the first failure. Maintenance requirements for spindle run-in (long
 * and short), collet, body and coolant are read as requirement flags plus elapsed and life times.
 * Most helpers cast RemoteController to WetModelRemoteController. ResetDataForOfflineStatus puts
 * the mirrored state back to its offline defaults.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using DWX42WControllerWrapper = CYNEVIA.DWX42W;

namespace VPDWX.Models {
	public abstract class WetModelMillingMachine : MillingMachine {

		#region フィールド

		private bool _isRequirementSpindleRunInLong;

		private bool _isRequirementSpindleRunInShort;

		/// <summary>
		/// Starts as SHORT and keeps that value until the property setter is given another type.
		/// </summary>
		private SpindleRunInType _lastSpindleRunInType = SpindleRunInType.SHORT;

		private bool _isRequirementColletMaintenance;

		private bool _isRequirementBodyMaintenance;

		private uint _colletMaintenanceElapsedTime;

		private uint _colletMaintenanceLifeTime;

		private bool _isRequirementCoolantFilterMaintenance;

		private bool _isRequirementCoolantMaintenance;

		private uint _coolantFilterWorkTime;

		private uint _coolantElapsedTime;

		private uint _coolantFilterLifeTime;

		private uint _coolantLifeTime;

		private uint _spindleRuninLongElapsedTime;

		private bool _bUnexpectedPowerOff;

		private uint _spindleRuninLongLifeTime;

		private uint _spindleRuninShortElapsedTime;

		private uint _spindleRuninShortLifeTime;

		private bool _lastColletMaintenanceFlowNormal;

		/// <summary>
		/// Upper bound of five seconds on how long WaitUpdateUpdateCount keeps retrying.
		/// </summary>
		private static readonly TimeSpan _timeoutCreateControllerWait = new TimeSpan(0, 0, 5);
		#endregion フィールド

		/// <summary>
		/// Sealed at -1, so no class deriving from this one can supply a different value.
		/// </summary>
		protected sealed override long ColletTighteningLifeTimeSec { get; } = -1;

		#region コンストラクタ
		protected WetModelMillingMachine() {

		}

		public override void Initialize() {
			base.Initialize();
		}

		// ジョブイベント登録
		protected void RegisterJobEvent() {
			// Subscribes with +=, so each extra call adds a second handler; pair every call with
			// RemoveJobEvent.
			_jobManager.MillingInfoExtractedEvent += OnMillingInfoExtractedEvent;	// 加工情報入手
			_jobManager.JobEndEvent += OnEndJob;									// ジョブ終了
			_jobManager.JobCancelEvent += OnCancelJob;								// ジョブキャンセル
			_jobManager.SkipJobEvent += OnSkipJob;									// ジョブスキップ
		}

		// ジョブイベント除外
		protected void RemoveJobEvent() {
			// Returns early when no job manager exists, so removal can run before registration
			// without throwing; RegisterJobEvent has no such check.
			if (_jobManager == null) { return; }
			_jobManager.MillingInfoExtractedEvent -= OnMillingInfoExtractedEvent;	// 加工情報入手
			_jobManager.JobEndEvent -= OnEndJob;									// ジョブ終了
			_jobManager.JobCancelEvent -= OnCancelJob;								// ジョブキャンセル
			_jobManager.SkipJobEvent -= OnSkipJob;									// ジョブスキップ
		}
		#endregion コンストラクタ

		#region 更新
		// 機械情報を更新します
		public override bool Update() {
			try {
				// Runs before the counter check, so job machine info is refreshed on every poll,
				// even when nothing else changed.
				_jobManager.MachineInfo = GetMachineInfo(this);	// ジョブ用の機械情報更新

				// v40でUpdateCountの取得を追加
				uint newUpdateCount = 0;
				// When RemoteController is null, the ?. chain yields null and ?? true turns it
				// into an early false; a read that fails also returns false. Only a successful
				// read continues.
				if (!RemoteController?.GetUpdateCount(out newUpdateCount) ?? true) {
					return false;
				}

				// The counter has not advanced past _lastUpdateCount, so nothing is refreshed and
				// the poll counts as a success. Example: last 12, new 12 gives true with no reads.
				if (newUpdateCount <= _lastUpdateCount) {
					return true;
				}

				// Each step runs only if the one before it succeeded, so the properties of later
				// steps keep their previous values after a failure. Connection state and simple
				// status come first because the offline check below depends on them.
				if (!UpdateConnectingState()) {
					return false;
				}

				if (!UpdateSimpleStatus()) {
					return false;
				}

				if (!UpdateJobInformation()) {
					return false;
				}

				if (!UpdateOperationStatus()) {
					return false;
				}

				if (!UpdateMaintenanceInformation()) {
					return false;
				}

				if (!UpdateMaintenanceRequirement()) {
					return false;
				}

				// オフラインの場合以降の情報取得は行わない
				if (IsSimpleStatusOffline) {
					return true;
				}

				if (!UpdateStockerToolInformation()) {
					return false;
				}

				// スピンドル情報更新
				if (!UpdateSpindleInformation()) {
					return false;
				}

				// ネットワークにつながっている場合のみ、IoTDeviceClientを再接続する
				if (!IsSimpleStatusOffline && this.EnabledIoTFunction && this.IotDeviceClient.IsNetworkConnectionDisabled) {
					// Reopens the IoT device only when IoT is enabled and the client reports its
					// network connection as disabled.
					this.IotDeviceClient.OpenDevice();
				}
			} catch (Exception ex) {
				// Exceptions are logged here and then swallowed, and the method falls through to
				// return true, so a caller sees the same result as a successful poll.
				ApplicationInsightsTelemetry.TrackException(ex);
				Utility.DebugPrint(this.GetType().Name, ex.StackTrace);
			}
			return true;
		}

		// オフライン時のデータ初期化
		public override void ResetDataForOfflineStatus() {
			// Clears every mirrored value, using "-" for the port ID and -1 for times and the
			// system switch. Values set through property setters raise change notifications only
			// if they differ from the current value.
			VersionInfo.Clear();					// バージョン情報初期化
			NCCodeCalculationType = NCCalcType.UNDEFINED;	// SNC原点種別初期化

			PortID = "-";							// ポートID設定
			ProductSerialNumber = string.Empty;		// 製品IDクリア
			Nickname = string.Empty;				// ニックネームクリア

			// 自動校正、スケジュールドランイン、ドランイン状態クリア
			IsRequirementBodyMaintenance = false;
			IsRequirementColletMaintenance = false;
			IsRequirementCoolantFilterMaintenance = false;
			IsRequirementCoolantMaintenance = false;
			IsRequirementSpindleRunInLong = false;
			IsRequirementSpindleRunInShort = false;
			IsAutomaticCorrectionRequired = false;

			ATCMagazineInfoManager.ClearATCMagazineInfo();     // 機械側からの送信がないので、空で初期化。（クリアではない）
			SpindleSpeed = 0;                       // スピンドル回転数クリア
			CurrentStockerNumber = 0;               // ストッカー番号クリア

			SetErrorOccurrenceState(false);         // エラー発生状態クリア
			IsErrorCanceled = false;                // エラーキャンセル解除
			
			IsMaintenanceCanceling = false;         // メンテナンスキャンセル中クリア
			IsMaintenanceCanceled = false;          // メンテナンスキャンセル結果クリア

			IsMillingCanceling = false;             // 加工キャンセル中、完了、加工完了クリア
			IsMillingCanceled = false;
			IsMillingFinished = false;

			IsUnexpectedPowerOff = false;			// 給電モード異常ステータスクリア
			SpindleUnitWorkTime = -1;             // スピンドルユニット使用時間初期化
			TotalWorkTimeSec = -1;                // 機械総使用時間初期化
			// Raises the notification without setting a value, so bindings re-read IsLANSupport
			// after the reset.
			RaisePropertyChanged("IsLANSupport");	// 回線対応? 
			SystemSwitch = -1;						// システムスイッチ初期化

			// Unlike RemoveJobEvent, this line does not check for null, so a job manager must
			// exist whenever this method runs.
			_jobManager.Clear();							// ジョブ管理部クリア

			ErrorInformation.Clear();				// エラー管理部クリア
		}

		public bool IsCoolantElapsedDefault() {
			// True only when elapsed time strictly exceeds the life time and no coolant
			// maintenance requirement is set. Example: elapsed 3600, life 3000, requirement false
			// gives true; elapsed equal to life gives false.
			if ((CoolantElapsedTime > CoolantLifeTime) && !IsRequirementCoolantMaintenance) {
				return true;
			}
			return false;
		}

		// メンテナンス要求状態更新
		protected override bool UpdateMaintenanceRequirement() {
			// The && chain short-circuits: if the spindle run-in step fails, none of the
			// correction, collet, body or coolant steps run during this poll.
			return UpdateSpindleRunInRequirement() && UpdateAutomaticCorrectionRequirement() && UpdateColletMaintenanceRequirement() && UpdateBodyMaintenanceRequirement() && UpdateCoolantMaintenanceRequirement();
		}

		// スピンドルのメンテナンス要求状態更新
		protected override bool UpdateSpindleRunInRequirement() {
			// ドランイン要求（使用時間超過）
			bool bResult = false;
			// A null controller becomes false through ?? false. The long values are fully read
			// before the short ones, so any failure leaves the short values from the previous
			// poll.
			if (!(RemoteController?.GetSpindleRunInRequirement(SpindleRunInType.LONG, out bResult) ?? false)) {
				return false;
			}
			IsRequirementSpindleRunInLong = bResult;

			// ドランイン経過時間とドランイン寿命
			uint elapsedTime = 0;
			uint lifeTime = 0;
			// This is an explicit cast, so a controller of another type throws
			// InvalidCastException, which Update catches.
			if (!(((WetModelRemoteController)RemoteController)?.GetElapsedTimeSinceLastSpindleRunIn(SpindleRunInType.LONG, out elapsedTime, out lifeTime) ?? false)) {
				return false;
			}
			SpindleRunInLongElapsedTime = elapsedTime;
			SpindleRunInLongLifeTime = lifeTime;

			// ドランイン要求（放置時間超過）
			bResult = false;
			// The flag is reset to false before the short read so the previous value is not
			// carried into it.
			if (!(RemoteController?.GetSpindleRunInRequirement(SpindleRunInType.SHORT, out bResult) ?? false)) {
				return false;
			}
			IsRequirementSpindleRunInShort = bResult;

			// ドランイン経過時間とドランイン寿命
			elapsedTime = 0;
			lifeTime = 0;
			if (!(((WetModelRemoteController)RemoteController)?.GetElapsedTimeSinceLastSpindleRunIn(SpindleRunInType.SHORT, out elapsedTime, out lifeTime) ?? false)) {
				return false;
			}
			SpindleRunInShortElapsedTime = elapsedTime;
			SpindleRunInShortLifeTime = lifeTime;
			return true;
		}

		//コレットメンテナンス要求状態更新
		private bool UpdateColletMaintenanceRequirement() {
			//コレットメンテナンス要求
			bool bResult = false;
			// Reads the flag first and then the times, so a failed time read leaves a fresh flag
			// next to stale times.
			if (!(((WetModelRemoteController)RemoteController)?.GetColletMaintenanceRequirement(out bResult) ?? false)) {
				return false;
			}
			IsRequirementColletMaintenance = bResult;

            //コレットメンテナンス経過時間、寿命取得
            uint elapsedTime = 0;
			uint lifeTime = 0;
			if (!(((WetModelRemoteController)RemoteController)?.GetElapsedTimeSinceLastColletMaintenance(out elapsedTime, out lifeTime) ?? false)) {
				return false;
			}
			ColletMaintenanceElapsedTime = elapsedTime;
			ColletMaintenanceLifeTime = lifeTime;
			return true;
		}

        //ボディメンテナンス要求状態更新
        private bool UpdateBodyMaintenanceRequirement() {
            //ボディメンテナンス要求
            bool bResult = false;
            // Only a flag is read for the body; no elapsed or life time is tracked for it.
            if (!(((WetModelRemoteController)RemoteController)?.GetBodyMaintenanceRequirement(out bResult) ?? false)) {
                return false;
            }
            IsRequirementBodyMaintenance = bResult;
            return true;
        }

		//クーラントメンテナンス要求状態更新
		private bool UpdateCoolantMaintenanceRequirement() {
			//クーラント濾過装置作動時間／寿命取得
			uint iLifeTime = 0;
			uint iTime = 0;
			// Unlike the other requirement helpers, any failed read here also clears
			// MaintenanceStatus before returning false.
			if (!(((WetModelRemoteController)RemoteController)?.GetCoolantTankFilterWorkTimeSinceReplacement(out iTime, out iLifeTime) ?? false)) {
				MaintenanceStatus.Clear();
				return false;
			}
			CoolantFilterWorkTime = iTime;
			CoolantFilterLifeTime = iLifeTime;

			//クーラントメンテナンス経過時間、寿命取得
			uint elapsedTime = 0;
			// iLifeTime is reused for the coolant life time; the filter life time was already
			// copied at 282, so its value is kept.
			if (!(((WetModelRemoteController)RemoteController)?.GetCoolantElapsedTimeSinceMaintenance(out elapsedTime, out iLifeTime) ?? false)) {
				MaintenanceStatus.Clear();
				return false;
			}
			CoolantElapsedTime = elapsedTime;
			CoolantLifeTime = iLifeTime;

			//クーラント濾過装置メンテナンス要求状態取得
			bool bResult = false;
			if (!(((WetModelRemoteController)RemoteController)?.GetCoolantFilterMaintenanceRequirement(out bResult) ?? false)) {
				MaintenanceStatus.Clear();
				return false;
			}
			IsRequirementCoolantFilterMaintenance = bResult;

			//クーラントメンテナンス要求状態取得
			bResult = false;
			if (!(((WetModelRemoteController)RemoteController)?.GetCoolantMaintenanceRequirement(out bResult) ?? false)) {
				MaintenanceStatus.Clear();
				return false;
			}
			IsRequirementCoolantMaintenance = bResult;
			return true;
		}

		// メンテナンス情報更新
		protected override bool UpdateMaintenanceInformation() {
			//機械から実行中のメンテナンスシーケンスを取得
			MaintenanceId maintenanceId = MaintenanceId.NONE;
			MaintenanceState maintenanceState = MaintenanceState.NOT_STARTED;
			// The machine's current sequence is read into locals first. MaintenanceStatus.ID still
			// holds the previous poll's ID, so the switch below acts on the sequence that was
			// running last time, which lets a sequence that has just ended report its result.
			if (!(RemoteController?.GetCurrentSequence(out maintenanceId, out maintenanceState) ?? false)) {
				return false;
			}

			// The return values of the per-sequence helpers are not checked, so a failed read
			// inside them still lets this method return true.
			switch (MaintenanceStatus.ID) {
			case MaintenanceId.AUTOMATIC_CORRECTION: {
				UpdateAutomaticCorrectionInformation();
				break;
			}
			case MaintenanceId.TOOL_CHANGE_TEST: {
				UpdateToolChangeTest();
				break;
			}
			case MaintenanceId.SPINDLE_RUN_IN: {
				UpdateSpindleRunInInformation();
				break;
			}
			case MaintenanceId.COLLET_MAINTENANCE: {
				UpdateColletMaintenaceInformation();
				break;
			}
			default: {
				// When no tracked sequence was running, the stored result is set to NOT_COMPLETED.
				MaintenanceStatus.UpdateResult(MaintenanceResult.NOT_COMPLETED);
				break;
			}
			}

			//機械から取得したメンテナンスシーケンスを反映
			//前回メンテナンスから現在までの間にIDが切り替わった場合は終了状態にセットする。
			MaintenanceStatus.ID = maintenanceId;
			MaintenanceStatus.State = maintenanceState;
			return true;
		}

		// コレットメンテナンス情報更新
		private bool UpdateColletMaintenaceInformation() {
			// 最後に実行されたコレットメンテナンスのメンテナンス結果
			MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
			// The result is recorded first, then the requirement flag is read again so it reflects
			// the maintenance that just finished without waiting for the requirement chain.
			if (!(((WetModelRemoteController)RemoteController)?.GetLastColletMaintenanceResult(out result) ?? false)) {
				return false;
			}
			MaintenanceStatus.UpdateResult(result);

			// コレットメンテナンス要求状態再取得
			bool bResult = false;
			if (!(((WetModelRemoteController)RemoteController)?.GetColletMaintenanceRequirement(out bResult) ?? false)) {
				return false;
			}
			IsRequirementColletMaintenance = bResult;
			return true;
		}

		// ストッカーおよび工具情報更新
		private bool UpdateStockerToolInformation() {
			// 工具最適寿命到達状態を更新
			uint[] arrStockNumber = null;
			// An entry of 0 in the returned array marks that stocker's tool as optimal. Array
			// index i maps directly onto MillingBurStockerInformations[i].
			if (!(RemoteController?.GetStockerToolPriority(out arrStockNumber) ?? false)) {
				return false;
			}

			// アクティブでない工具のIndexだった場合、Update処理を行わない
			for (int i = 0; i < arrStockNumber.Length; ++i) {
				// Dummy pin positions keep whatever IsOptimal value they already had.
				if (ATCMagazineInfoManager.IsDummyPinIndex(i)) {
					continue;
				}
				ATCMagazineInfoManager.MillingBurStockerInformations[i].IsOptimal = (arrStockNumber[i] == 0);   // 最適
			}

			// 現在取り付けられているストッカー番号取得
			uint iStockerNumber = 0;
			if (!(RemoteController?.GetCurrentStockerNumber(out iStockerNumber) ?? false)) {
				return false;
			}
			// ストッカー番号が異なった場合は記録部に通知
			if (CurrentStockerNumber != iStockerNumber) {
				var job = GetMillingJob();
				if (CurrentStockerNumber != 0) {
					job?.CalculateBurWorkTime();
				}
				CurrentStockerNumber = iStockerNumber;
				if (iStockerNumber != 0) {
					//Number ストッカー番号（= シーケンス番号）
					//Name 工具名
					string strName = string.Empty;
					if (0 < iStockerNumber) {
						// Stocker numbers start at 1, so stocker 5 reads entry 4. A TypeNumber of
						// 0 means no tool type is assigned, and the name stays empty; type 2 reads
						// MillingBurInformations[1].
						int iToolType = (int)ATCMagazineInfoManager.MillingBurStockerInformations[(int)(CurrentStockerNumber - 1)].TypeNumber;
						if (0 < iToolType) {
							//iToolTypeが1開始なのでNumber（=シーケンス番号）が付与されていない場合は空
							strName = ATCMagazineInfoManager.MillingBurInformations[iToolType - 1].Name;
						}
					}
					job?.RecordBurGet(CurrentStockerNumber, strName);
				}
			}

			return true;
		}

		// スピンドル情報更新
		private bool UpdateSpindleInformation() {
			// スピンドル回転数の取得
			uint iActualSpindleSpeed = 0;
			// Spindle speed is required: a failed read fails the whole poll.
			if (!(RemoteController?.GetActualSpindleSpeed(out iActualSpindleSpeed) ?? false)) {
				return false;
			}
			SpindleSpeed = iActualSpindleSpeed;

			// スピンドルユニットの使用時間を取得
			uint iSpindleUnitWorkTime = 0;
			// Work time is optional: a failed read keeps the previous value and does not fail the
			// method.
			if (RemoteController?.GetSpindleUnitWorkTime(out iSpindleUnitWorkTime) ?? false) {
				SpindleUnitWorkTime = iSpindleUnitWorkTime;
			}

			return true;
		}

		// UpdateCountの取得に時間がかかる場合は、取得できる状態になるまで一定時間待てるようにします
		protected bool WaitUpdateUpdateCount() {
			// Retries until the controller reports a count above 0, which returns true. A failed
			// read, or more than five seconds since the first try, returns false. The timeout is
			// checked after each read, so the total wait can run slightly past five seconds.
			DateTime riseTime = DateTime.Now;
			while (true) {
				uint status = 0;
				if (!(RemoteController?.GetUpdateCount(out status) ?? false)) {
					break;
				}

				if (0 < status) {
					return true;
				}
				if (_timeoutCreateControllerWait < DateTime.Now - riseTime) {
					break;
				}

				// Pauses for the control API interval between reads instead of polling
				// continuously.
				Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
			}
			return false;
		}
		/// <summary>
		/// クーラント設定
		/// </summary>
		/// <param name="coolantFilterLifeTimeSec">フィルター寿命時間(秒)</param>
		/// <param name="coolantMaintenanceIntervalSec">クーラントメンテナンス要求経過時間(秒)</param>
		public void SetCoolantSetting(uint coolantFilterLifeTimeSec, uint coolantMaintenanceIntervalSec) {
			((WetModelRemoteController)this.RemoteController).SetCoolantFilterLifeTime(coolantFilterLifeTimeSec);
			((WetModelRemoteController)this.RemoteController).SetCoolantMaintenanceInterval(coolantMaintenanceIntervalSec);
			// IoTDeviceに設定値反映
			UpdateCoolantSettingDeviceTwinProperties(coolantFilterLifeTimeSec,coolantMaintenanceIntervalSec);
		}
		#endregion 更新

		#region IoTデバイス系処理
		/// <summary>
		/// After the base properties, sends the last polled coolant values to the device twin, so
		/// the twin mirrors what the machine reports rather than the arguments last passed to
		/// SetCoolantSetting.
		/// </summary>
		public override async Task UpdateDeviceTwinReportedProperties() {
			await base.UpdateDeviceTwinReportedProperties();
			// CoolantLifeTime, the life value read alongside the coolant elapsed time, is what is
			// sent as the maintenance interval.
			await UpdateCoolantSettingDeviceTwinProperties(this.CoolantFilterLifeTime, this.CoolantLifeTime);
			await this.IotDeviceClient?.SetCoolantFilterWorkTimeSecAsync(this.CoolantFilterWorkTime);
		}

		private async Task UpdateCoolantSettingDeviceTwinProperties(uint coolantFilterLifeTimeSec,uint coolantMaintenanceIntervalSec) {
			// The two values are sent one after the other; the interval is not sent until the
			// filter life time call has completed.
			await this.IotDeviceClient?.SetCoolantFilterLifeTimeSecAsync(coolantFilterLifeTimeSec);
			await this.IotDeviceClient?.SetCoolantMaintenanceIntervalSecAsync(coolantMaintenanceIntervalSec);
		}
		#endregion IoTデバイス系処理

		#region プロパティ
		/// <summary>
		/// Every property below follows the same pattern: the setter returns early when the value
		/// is unchanged, so repeated polls with identical readings raise no PropertyChanged events.
		/// </summary>
		public bool IsRequirementSpindleRunInLong {
			get {
				return _isRequirementSpindleRunInLong;
			}
			set {
				if (_isRequirementSpindleRunInLong == value) {
					return;
				}
				_isRequirementSpindleRunInLong = value;
				RaisePropertyChanged("IsRequirementSpindleRunInLong");
			}
		}

		public bool IsRequirementSpindleRunInShort {
			get {
				return _isRequirementSpindleRunInShort;
			}
			set {
				if (_isRequirementSpindleRunInShort == value) {
					return;
				}
				_isRequirementSpindleRunInShort = value;
				RaisePropertyChanged("IsRequirementSpindleRunInShort");
			}
		}

		public bool IsRequirementColletMaintenance {
			get {
				return _isRequirementColletMaintenance;
			}
			set {
				if (_isRequirementColletMaintenance == value) {
					return;
				}
				_isRequirementColletMaintenance = value;
				RaisePropertyChanged("IsRequirementColletMaintenance");
			}
		}

		public bool IsRequirementBodyMaintenance {
			get {
				return _isRequirementBodyMaintenance;
			}
			set {
				if (_isRequirementBodyMaintenance == value) {
					return;
				}
				_isRequirementBodyMaintenance = value;
				RaisePropertyChanged("IsRequirementBodyMaintenance");
			}
		}

		public uint ColletMaintenanceElapsedTime {
			get {
				return _colletMaintenanceElapsedTime;
			}
			set {
				if (_colletMaintenanceElapsedTime == value) {
					return;
				}
				_colletMaintenanceElapsedTime = value;
				RaisePropertyChanged("ColletMaintenanceElapsedTime");
			}
		}

		public uint ColletMaintenanceLifeTime {
			get {
				return _colletMaintenanceLifeTime;
			}
			set {
				if (_colletMaintenanceLifeTime == value) {
					return;
				}
				_colletMaintenanceLifeTime = value;
				RaisePropertyChanged("ColletMaintenanceLifeTime");
			}
		}

		public bool IsRequirementCoolantFilterMaintenance {
			get {
				return _isRequirementCoolantFilterMaintenance;
			}
			set {
				if (_isRequirementCoolantFilterMaintenance == value) {
					return;
				}
				_isRequirementCoolantFilterMaintenance = value;
				RaisePropertyChanged("IsRequirementCoolantFilterMaintenance");
			}
		}

		public bool IsRequirementCoolantMaintenance {
			get {
				return _isRequirementCoolantMaintenance;
			}
			set {
				if (_isRequirementCoolantMaintenance == value) {
					return;
				}
				_isRequirementCoolantMaintenance = value;
				RaisePropertyChanged("IsRequirementCoolantMaintenance");
			}
		}

		public uint CoolantFilterWorkTime {
			get {
				return _coolantFilterWorkTime;
			}
			set {
				if (_coolantFilterWorkTime == value) {
					return;
				}
				_coolantFilterWorkTime = value;
				RaisePropertyChanged("CoolantFilterWorkTime");
			}
		}

		public uint CoolantElapsedTime {
			get {
				return _coolantElapsedTime;
			}
			set {
				if (_coolantElapsedTime == value) {
					return;
				}
				_coolantElapsedTime = value;
				RaisePropertyChanged("CoolantElapsedTime");
			}
		}

		public uint CoolantFilterLifeTime {
			get {
				return _coolantFilterLifeTime;
			}
			set {
				if (_coolantFilterLifeTime == value) {
					return;
				}
				_coolantFilterLifeTime = value;
				RaisePropertyChanged("CoolantFilterLifeTime");
			}
		}

		public uint CoolantLifeTime {
			get {
				return _coolantLifeTime;
			}
			set {
				if (_coolantLifeTime == value) {
					return;
				}
				_coolantLifeTime = value;
				RaisePropertyChanged("CoolantLifeTime");
			}
		}

		public uint SpindleRunInLongElapsedTime {
			get {
				return _spindleRuninLongElapsedTime;
			}
			set {
				if (_spindleRuninLongElapsedTime == value) {
					return;
				}
				_spindleRuninLongElapsedTime = value;
				RaisePropertyChanged("SpindleRunInLongElapsedTime");
			}
		}

		public bool IsUnexpectedPowerOff {
			get {
				return _bUnexpectedPowerOff;
			}
			set {
				if (_bUnexpectedPowerOff == value) {
					return;
				}
				_bUnexpectedPowerOff = value;
				RaisePropertyChanged("IsUnexpectedPowerOff");
			}
		}

		public uint SpindleRunInLongLifeTime {
			get {
				return _spindleRuninLongLifeTime;
			}
			set {
				if (_spindleRuninLongLifeTime == value) {
					return;
				}
				_spindleRuninLongLifeTime = value;
				RaisePropertyChanged("SpindleRunInLongLifeTime");
			}
		}

		public uint SpindleRunInShortElapsedTime {
			get {
				return _spindleRuninShortElapsedTime;
			}
			set {
				if (_spindleRuninShortElapsedTime == value) {
					return;
				}
				_spindleRuninShortElapsedTime = value;
				RaisePropertyChanged("SpindleRunInShortElapsedTime");
			}
		}

		public uint SpindleRunInShortLifeTime {
			get {
				return _spindleRuninShortLifeTime;
			}
			set {
				if (_spindleRuninShortLifeTime == value) {
					return;
				}
				_spindleRuninShortLifeTime = value;
				RaisePropertyChanged("SpindleRunInShortLifeTime");
			}
		}

		public SpindleRunInType LastSpindleRunInType {
			get {
				return _lastSpindleRunInType;
			}
			set {
				if (_lastSpindleRunInType == value) {
					return;
				}
				_lastSpindleRunInType = value;
				RaisePropertyChanged("LastSpindleRunInType");
			}
		}

		// コレットメンテナンス本体が何かしらの理由でエラー終了したかどうか
		public bool LastColletMaintenanceFlowNormal {
			get {
				return _lastColletMaintenanceFlowNormal;
			}
			set {
				if (_lastColletMaintenanceFlowNormal == value) {
					return;
				}
				_lastColletMaintenanceFlowNormal = value;
				RaisePropertyChanged("LastColletMaintenanceFlowNormal");
			}
		}

		#endregion プロパティ

		/// <summary>
		/// For each error ID, returns whatever IsWetTargetErrorForMillingFileUpload decides, in
		/// place of the base class rule.
		/// </summary>
		public override bool IsTargetErrorForMillingFileUpload(ushort errorId) {
			return IsWetTargetErrorForMillingFileUpload(errorId);
		}
	}
}
