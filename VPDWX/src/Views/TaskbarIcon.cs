using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Hardcodet.Wpf.TaskbarNotification;
using JalreTra.Common;
using Livet.Messaging;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The tray icon of a TaskbarIconViewModel, as a Windows Forms NotifyIcon: its icon and tooltip
    /// follow the view model, its menu and double click run the show and exit commands, and a
    /// BalloonTipMessage on the view model's messenger shows a balloon.
    /// </summary>
    public sealed class TaskbarIcon : IDisposable
    {
        /// <summary>The longest tooltip a NotifyIcon takes.</summary>
        private const int ToolTipLength = 63;

        private readonly NotifyIcon _notifyIcon = new NotifyIcon();
        private readonly TaskbarIconViewModel _viewModel;

        public TaskbarIcon(TaskbarIconViewModel viewModel)
        {
            _viewModel = viewModel;
            _notifyIcon.ContextMenuStrip = new ContextMenuStrip();
            _notifyIcon.ContextMenuStrip.Items.Add("Show", null, (sender, e) => viewModel.ShowMainWindowCommand.Execute());
            _notifyIcon.ContextMenuStrip.Items.Add("Exit", null, (sender, e) => viewModel.ExitCommand.Execute());
            _notifyIcon.DoubleClick += (sender, e) => viewModel.ShowMainWindowCommand.Execute();
            viewModel.PropertyChanged += OnPropertyChanged;
            viewModel.Messenger.Raised += OnMessageRaised;
            ShowIcon();
            _notifyIcon.Visible = true;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            System.Windows.Application.Current?.Dispatcher.BeginInvoke((Action)ShowIcon);
        }

        private void ShowIcon()
        {
            // The view model names the icon by a path beside the views; the icons are built in as
            // resources under Views/images.
            var uri = new Uri("pack://application:,,,/Views/images/" + Path.GetFileName(_viewModel.TaskTrayIconPath));
            using (Stream stream = System.Windows.Application.GetResourceStream(uri).Stream)
            {
                _notifyIcon.Icon = new Icon(stream);
            }
            string toolTip = _viewModel.ToolTipText ?? string.Empty;
            _notifyIcon.Text = toolTip.Length > ToolTipLength ? toolTip.Substring(0, ToolTipLength) : toolTip;
        }

        private void OnMessageRaised(object sender, InteractionMessageRaisedEventArgs e)
        {
            if (e.Message is BalloonTipMessage balloon)
            {
                System.Windows.Application.Current?.Dispatcher.BeginInvoke((Action)(() =>
                    _notifyIcon.ShowBalloonTip(0, balloon.Title, balloon.Message, ToToolTipIcon(balloon.Icon))));
            }
        }

        private static ToolTipIcon ToToolTipIcon(BalloonIcon icon)
        {
            switch (icon)
            {
                case BalloonIcon.Info: return ToolTipIcon.Info;
                case BalloonIcon.Warning: return ToolTipIcon.Warning;
                case BalloonIcon.Error: return ToolTipIcon.Error;
                default: return ToolTipIcon.None;
            }
        }

        public void Dispose()
        {
            _viewModel.PropertyChanged -= OnPropertyChanged;
            _viewModel.Messenger.Raised -= OnMessageRaised;
            _notifyIcon.Dispose();
        }
    }
}
