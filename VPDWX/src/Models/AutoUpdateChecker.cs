/*
 * Periodically checks whether a newer build of the application is published, and exposes the
 * answer as a change-notifying property. StartTimer runs one check at once on a thread-pool task,
 * then arms an eight-hour DispatcherTimer whose ticks start further checks the same way. StopTimer
 * only disarms the timer. Each check overwrites the stored latest information and the
 * IsUpdateAvailable flag, which GetLatestAppInformation and bindings then read.
 */
using JalreTra.Utilities;
using Livet;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace VPDWX.Models
{
    /// <summary>
    /// 自動更新チェックモジュール
    /// </summary>
    public class AutoUpdateChecker :NotificationObject
    {
        private bool _isUpdateAvailable;
        private CyneviaAppUpdateChecker _updateChecker = new CyneviaAppUpdateChecker();

        private CyneviaAppUpdateChecker.LatestAppInformation _latestAppInformation = new CyneviaAppUpdateChecker.LatestAppInformation();

        /// <summary>
        /// Built in a field initializer on Application.Current's dispatcher, so an instance can
        /// only be created while a WPF Application exists; ticks arrive on that dispatcher at
        /// background priority.
        /// </summary>
        private DispatcherTimer _autoCheckUpdateTimer = new DispatcherTimer(DispatcherPriority.Background, Application.Current.Dispatcher)
        {
            Interval = new TimeSpan(8, 0, 0)
        };

        public AutoUpdateChecker()
        {
            _autoCheckUpdateTimer.Tick += AutomaticCheckUpdate;
        }

        public bool IsUpdateAvailable
        {
            get => _isUpdateAvailable;
            set
            {
                // Skipping equal values stops a repeated result from raising PropertyChanged on
                // every check.
                if (_isUpdateAvailable == value)
                {
                    return;
                }
                _isUpdateAvailable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 更新チェックのタイマー処理を開始する
        /// </summary>
        public void StartTimer()
        {
            // When the timer is already running, this avoids both a second immediate check and a
            // restart of the interval.
            if (_autoCheckUpdateTimer.IsEnabled)
            {
                return;
            }

            Task.Run(() => { CheckUpdate(); });
            _autoCheckUpdateTimer.Start();
        }

        /// <summary>
        /// 更新チェックのタイマー処理を停止する
        /// </summary>
        public void StopTimer()
        {
            if (_autoCheckUpdateTimer.IsEnabled)
            {
                _autoCheckUpdateTimer.Stop();
            }
            return;
        }

        /// <summary>
        /// 更新情報を取得する
        /// </summary>
        /// <returns>
        /// 最新の更新確認済み情報
        /// </returns>
        public CyneviaAppUpdateChecker.LatestAppInformation GetLatestAppInformation()
        {
            return _latestAppInformation;
        }

        private void CheckUpdate()
        {
            // Resetting first means every early return below leaves the flag false; because this
            // runs on a pool thread, the notification is raised there.
            IsUpdateAvailable = false;
            _latestAppInformation = _updateChecker.GetLatestAppInformation(ApplicationAttribute.ProductName);
            // A blank installer URI counts as no update, yet the fetched information has already
            // replaced the stored one.
            if (string.IsNullOrWhiteSpace(_latestAppInformation.InstallerUri))
            {
                return;
            }

            var current = CyneviaAppVersion.CreateFrom(ApplicationAttribute.VersionFull);
            if (current.IsInvalid())
            {
                return;
            }
            var latest = CyneviaAppVersion.CreateFrom(_latestAppInformation.Version);
            if (latest.IsInvalid())
            {
                return;
            }
            // Only a strictly newer published version sets the flag; an equal or older one leaves
            // it false.
            if (current.IsLessThan(latest))
            {
                IsUpdateAvailable = true;
            }
        }

        private void AutomaticCheckUpdate(object sender, EventArgs e)
        {
            Task.Run(() => { CheckUpdate(); });
        }
    }
}
