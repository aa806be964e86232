/*
 * Provides a message-box-style progress window whose visible buttons and icon come from the WPF
 * MessageBoxButton and MessageBoxImage values, and which records the pressed button in Result. The
 * shorter constructors fill in defaults (OK button, no icon, application title as caption) and all
 * chain to the full constructor. That constructor hands the action, cancel action and message to
 * VmProgressWindow. Cancel, Yes and No each signal the inherited cancellation token source, which
 * is how the running action is told to stop.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Livet.Commands;
using VPDWX.Models;
using VPDWX.Utilities;
using JalreTra.Utilities;

namespace VPDWX.ViewModels
{
	public class VmAutoCloseWindow : VmProgressWindow
	{
		/// <summary>
		/// Assigned by the OK, Cancel, Yes and No handlers and left at its default until one of
		/// them runs.
		/// </summary>
		public MessageBoxResult Result { get; set; }

		public VmAutoCloseWindow()
		{
		}

		public VmAutoCloseWindow(Action action, Action cancelAction, string message)
			: this(action, cancelAction, message, MessageBoxButton.OK)
		{
		}

		public VmAutoCloseWindow(Action action, Action cancelAction, string message, string caption)
			: this(action, cancelAction, message, caption, MessageBoxButton.OK)
		{
		}

		public VmAutoCloseWindow(Action action, Action cancelAction, string message, MessageBoxButton button)
			: this(action, cancelAction, message, button, MessageBoxImage.None)
		{
		}

		public VmAutoCloseWindow(Action action, Action cancelAction, string message, string caption, MessageBoxButton button)
			: this(action, cancelAction, message, caption, button, MessageBoxImage.None)
		{
		}

		public VmAutoCloseWindow(Action action, Action cancelAction, string message, MessageBoxButton button, MessageBoxImage image)
			: this(action, cancelAction, message, ApplicationAttribute.Title, button, image)
		{
		}

		public VmAutoCloseWindow(Action action, Action cancelAction, string message, string caption, MessageBoxButton button, MessageBoxImage image)
			: base(action, cancelAction, message)
		{
			// Visibility, icon and caption are set once after the base constructor; these
			// auto-properties raise no change notification.
			SetButtonType(button);
			SetImageIcon(image);
			Caption = caption;
		}

		private void SetButtonType(MessageBoxButton button)
		{
			// The default branch covers OK and any unlisted value and shows only OK. YesNoCancel
			// is the only case showing Cancel together with Yes and No.
			switch (button)
			{
				case MessageBoxButton.OKCancel:
					IsVisibleOKButton = true;
					IsVisibleCancelButton = true;
					IsVisibleYesButton = false;
					IsVisibleNoButton = false;
					break;
				case MessageBoxButton.YesNo:
					IsVisibleOKButton = false;
					IsVisibleCancelButton = false;
					IsVisibleYesButton = true;
					IsVisibleNoButton = true;
					break;
				case MessageBoxButton.YesNoCancel:
					IsVisibleOKButton = false;
					IsVisibleCancelButton = true;
					IsVisibleYesButton = true;
					IsVisibleNoButton = true;
					break;
				default:
					IsVisibleOKButton = true;
					IsVisibleCancelButton = false;
					IsVisibleYesButton = false;
					IsVisibleNoButton = false;
					break;
			}
		}
		private void SetImageIcon(MessageBoxImage imageType)
		{
			String imagePath;
			// Only Warning and Information get an icon. Because Exclamation and Asterisk share
			// those enum values, they get the same icons. Any other value, including None, returns
			// without touching MessageIcon.
			switch (imageType) {
			case MessageBoxImage.Warning:
				imagePath = "/Views/images/icon_caution.png";
				break;
			case MessageBoxImage.Information:
				imagePath = "/Views/images/icon_information.png";
				break;
			default:
				return;
			}
			MessageIcon = new BitmapImage(new Uri(imagePath, UriKind.Relative));

		}
		public string Caption { get; set; }

		public bool IsVisibleOKButton { get; set; }

		public bool IsVisibleCancelButton { get; set; }

		public bool IsVisibleYesButton { get; set; }

		public bool IsVisibleNoButton { get; set; }

		public ImageSource MessageIcon { get; set; } 

		public void CloseWindow()
		{
			CancelCommand.Execute();
		}

		protected override void OnPostOK()
		{
			// Result is assigned after CloseWindow, so it ends up as OK even if the cancel path
			// run by CloseWindow set it to Cancel.
			CloseWindow();
			Result = MessageBoxResult.OK;
			base.OnPostOK();
		}

		/// <summary>
		/// Replaces the base decision: it always signals the token and lets cancellation go ahead
		/// without confirmation.
		/// </summary>
		protected override bool OnPreCancel()
		{
			_cancelTokenSource.Cancel();
			return true;
		}

		protected override void OnPostCancel()
		{
			Result = MessageBoxResult.Cancel;
			base.OnPostCancel();
		}

		#region YesCommand

		private ViewModelCommand _yesCommand;

		public ViewModelCommand YesCommand
		{
			get
			{
				if (_yesCommand == null)
				{
					_yesCommand = new ViewModelCommand(Yes, CanYes);
				}
				return _yesCommand;
			}
		}

		/// <summary>
		/// Yes and No only signal the token and record the answer; they do not call CloseWindow.
		/// </summary>
		protected void Yes()
		{
			_cancelTokenSource.Cancel();
			Result = MessageBoxResult.Yes;
		}

		/// <summary>
		/// Virtual so a subclass can disable the button; by default it is always enabled.
		/// </summary>
		protected virtual bool CanYes()
		{
			return true;
		}
		#endregion

		#region NoCommand

		private ViewModelCommand _noCommand;

		public ViewModelCommand NoCommand
		{
			get
			{
				if (_noCommand == null)
				{
					_noCommand = new ViewModelCommand(No, CanNo);
				}
				return _noCommand;
			}
		}

		protected void No()
		{
			_cancelTokenSource.Cancel();
			Result = MessageBoxResult.No;
		}

		protected virtual bool CanNo()
		{
			return true;
		}
		#endregion
	}
}
