/*
 * Drives the software-update dialog by comparing the running application's version with the
 * release information it is given, then setting a message, release notes and an availability flag
 * for the view. A private update checker downloads the installer. Its progress and completion
 * events copy the checker's progress into DownloadProgress and refresh IsDownloading and the
 * dismiss-button caption. UpdateNowCommand downloads the installer, closes the cameras, starts the
 * installer and shuts the application down. Cancelling the dialog during a download stops the
 * download first.
 */
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System;
using System.Net;
using System.Windows;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.Common;

namespace VPDWX.ViewModels
{
	public class SoftwareUpdateNotificationViewModel : ViewModelBase
	{
		/// <summary>
		/// Read for the installer URI, the version string and both release-note URIs.
		/// </summary>
		private readonly CyneviaAppUpdateChecker.LatestAppInformation _latestAppInfo;
		/// <summary>
		/// Used only for downloading; its IsDownloading and DownloadProgress are the source of the
		/// matching view properties.
		/// </summary>
		private readonly CyneviaAppUpdateChecker _updateChecker = new CyneviaAppUpdateChecker();

		private bool _IsUpdateAvailable;
		private string _updateMessage = "";
		private int _downloadProgress;
		private string _releaseNoteFileContent = string.Empty;

		public SoftwareUpdateNotificationViewModel(CyneviaAppUpdateChecker.LatestAppInformation latestAppInfo)
		{
			_latestAppInfo = latestAppInfo;
			Initialize();
		}

		private void Initialize()
		{
			// Both handlers do the same refresh. IsDownloading and NotInstallButtonText are
			// computed and have no setters to raise notifications, so they are re-raised here to
			// switch the button between its cancel and normal captions as a download starts and
			// ends.
			_updateChecker.DownloadProgressChanged += (s, e) =>
			{
				DownloadProgress = _updateChecker.DownloadProgress;
				RaisePropertyChanged(nameof(IsDownloading));
				RaisePropertyChanged(nameof(NotInstallButtonText));
			};

			_updateChecker.DownloadFileCompleted += (s, e) =>
			{
				DownloadProgress = _updateChecker.DownloadProgress;
				RaisePropertyChanged(nameof(IsDownloading));
				RaisePropertyChanged(nameof(NotInstallButtonText));
			};

			// With no installer URI nothing is set, so IsUpdateAvailable stays false and
			// UpdateMessage stays empty.
			if (! string.IsNullOrWhiteSpace(_latestAppInfo.InstallerUri))
			{
				// An unparsable current or latest version returns early and leaves the same
				// untouched state.
				var currentVer = CyneviaAppVersion.CreateFrom(ApplicationAttribute.VersionFull);
				if (currentVer.IsInvalid())
					return;
				var lastVer = CyneviaAppVersion.CreateFrom(_latestAppInfo.Version);
				if (lastVer.IsInvalid())
					return;

				// Only a strictly newer release offers an update; an equal or older one gets the
				// up-to-date message. The latest version's display string is format argument 0 and
				// the current one is argument 1.
				if (currentVer.IsLessThan(lastVer)) {
					string message = StringTable.Get(StringTableFileType.SoftwareUpdate, "SoftwareUpdate_UpdateIsAvailable");
                    UpdateMessage = string.Format(message, lastVer.UserStr, currentVer.UserStr);
					// Release notes are fetched only when an update is offered, and synchronously
					// inside this constructor path.
					ReleaseNoteFileContent = GetReleaseNoteFileContent();
					IsUpdateAvailable = true;
				}
				else {
					UpdateMessage = StringTable.Get(StringTableFileType.SoftwareUpdate, "SoftwareUpdate_UpToDate");
					IsUpdateAvailable = false;
				}
			}
		}

		protected override bool OnPreCancel()
		{
			// The download is stopped before the base class decides whether the dialog may close.
			if (IsDownloading) {
				_updateChecker.CancelDownloading();
			}
			return base.OnPreCancel();
		}

		public string Title => ApplicationAttribute.Title + " - " + StringTable.Get(StringTableFileType.SoftwareUpdate, "SoftwareUpdate_Title");

		public bool IsUpdateAvailable {
			get => _IsUpdateAvailable;
			set {
				if (_IsUpdateAvailable == value)
					return;

				_IsUpdateAvailable = value;
				RaisePropertyChanged();
				RaisePropertyChanged(nameof(NotInstallButtonText));
			}
		}

		public string UpdateMessage {
			get => _updateMessage;
			set {
				_updateMessage = value;
				RaisePropertyChanged();
			}
		}

		public bool IsDownloading => _updateChecker.IsDownloading;

		/// <summary>
		/// The equality guard means repeated events carrying the same percentage raise nothing.
		/// DownloadProgressText is re-raised because it is derived; 42 becomes "42%".
		/// </summary>
		public int DownloadProgress {
			get => _downloadProgress;
			set {
				if (_downloadProgress == value)
					return;

				_downloadProgress = value;
				RaisePropertyChanged();
				RaisePropertyChanged(nameof(DownloadProgressText));
			}
		}

		public string DownloadProgressText => $"{DownloadProgress}%";

		public string ReleaseNoteFileContent {
			get => _releaseNoteFileContent;
			set {
				if (_releaseNoteFileContent == value)
					return;

				_releaseNoteFileContent = value;
				RaisePropertyChanged();
			}
		}

		private ViewModelCommand _UpdateNowCommand;

		public ViewModelCommand UpdateNowCommand
		{
			get
			{
				if (_UpdateNowCommand == null)
				{
					_UpdateNowCommand = new ViewModelCommand(UpdateNow);
				}
				return _UpdateNowCommand;
			}
		}

		/// <summary>
		/// If the download reports false, nothing more happens and the dialog stays open. The
		/// dispatcher is captured before any await. Cameras are closed and awaited before the
		/// installer starts, and shutdown runs on the main window's dispatcher. An exception from
		/// closing, starting or shutting down is sent to telemetry and the dialog is closed with
		/// "cancel" on the UI dispatcher; exceptions from the download call itself are outside this
		/// try.
		/// </summary>
		private async void UpdateNow()
		{
			var dispatcher = Application.Current.MainWindow.Dispatcher;				// UIスレッド用

			if (await _updateChecker.DownloadInstallerAsync(_latestAppInfo)) {
				try {
					// ダウンロード終了後にインストーラを起動
					await Model.CloseAllCameras();				// 開いているカメラを閉じる
					System.Diagnostics.Process.Start(_updateChecker.InstallerPath);
					dispatcher.Invoke(() =>
					{
						Application.Current.Shutdown();
					});
				}
				catch (Exception e) {
					ApplicationInsightsTelemetry.TrackException(e);
					System.Console.WriteLine(e.Message);
					await Livet.DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
					{
						Messenger.Raise(new WindowActionMessage(WindowAction.Close, "cancel"));
					}));
				}
			}
		}

		private string GetReleaseNoteFileContent()
		{
			// Both URIs must be present, even though only one is fetched.
			if (string.IsNullOrEmpty(_latestAppInfo?.ReleaseNoteJpUri) || string.IsNullOrEmpty(_latestAppInfo?.ReleaseNoteEnUri))
				return string.Empty;

			try
			{
				using (var wc = new System.Net.WebClient())
				{
					wc.Encoding = System.Text.Encoding.UTF8;
					// The Japanese note is chosen when the current UI culture is Japanese,
					// otherwise the English one, and the text is decoded as UTF-8.
					return CultureCollection.IsCurrentUICulture_JP ? wc.DownloadString(_latestAppInfo?.ReleaseNoteJpUri) : wc.DownloadString(_latestAppInfo?.ReleaseNoteEnUri);
				}
			}
			catch (Exception ex)
			{
				// Any download error becomes a localized failure text, so the view still receives
				// a string.
				ApplicationInsightsTelemetry.TrackException(ex);
				return StringTable.Get(StringTableFileType.SoftwareUpdate, "SoftwareUpdate_FailedToAcquireReleaseNote");
			}
		}

		public string NotInstallButtonText
		{
			get {
				// Priority order: Cancel while downloading, then "update later" when an update is
				// offered, otherwise OK.
				if (IsDownloading)
					return StringTable.Get(StringTableFileType.SoftwareUpdate, "SoftwareUpdate_Cancel");
				else if (IsUpdateAvailable)
					return StringTable.Get(StringTableFileType.SoftwareUpdate, "SoftwareUpdate_UpdateLater");
				else
					return StringTable.Get(StringTableFileType.SoftwareUpdate, "SoftwareUpdate_OK");
			}
		}
	}
}
