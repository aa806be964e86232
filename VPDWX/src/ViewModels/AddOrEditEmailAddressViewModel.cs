/*
 * Backs the dialog for adding a new email address or editing an existing one. Every assignment to
 * InputEmailAddress, including the one in each constructor, runs validation. It then updates the
 * field's error entry and refreshes both the test-mail and OK commands. Because of that, the
 * dialog starts in the correct state: in add mode the empty field is flagged at once and both
 * buttons are disabled. Sending a test mail calls MailV2Sender with the current address and
 * reports the result in a message box.
 */
using JalreTra.Utilities;
using Livet.Commands;
using Livet.Messaging.Windows;
using VPDWX.Utilities;
using VPDWX.ViewModels;
using VPDWX.Models;
using VPDWX.Models.MailServices;
using VPDWX.Common;
using System.Windows;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// EditEmailAddress.xamlのViewModel
    /// </summary>
    public sealed class AddOrEditEmailAddressViewModel : ViewModelBase
    {
        /// <summary>
        /// テストメールを送信コマンド
        /// </summary>
        private ViewModelCommand _sendTestEmailCommand;
        /// <summary>
        /// メールアドレスエラーメッセージ
        /// </summary>
        private string _emailValidationErrorMessage = string.Empty;
        /// <summary>
        /// 入力されたEmailのアドレス
        /// </summary>
        private string _inputEmailAddress = string.Empty;

        /// <summary>
        /// メールアドレス追加時のコンストラクタ
        /// </summary>
        public AddOrEditEmailAddressViewModel()
        {
            // Add mode goes through the property setter with an empty string, so validation marks
            // the field as an error from the start.
            Title = $"{JalreTra.Utilities.ApplicationAttribute.Title} - {StringTable.Get("MailTable", "MailTable_AddEmailAddress")}";
            InputEmailAddress = string.Empty;
        }

        /// <summary>
        /// メールアドレス編集時のコンストラクタ
        /// </summary>
        public AddOrEditEmailAddressViewModel(string emailAddress)
        {
            Title = $"{JalreTra.Utilities.ApplicationAttribute.Title} - {StringTable.Get("MailTable", "MailTable_EditEmailAddress")}";
            // Edit mode runs the supplied address through the same validation, so an invalid
            // stored address leaves OK disabled until it is corrected.
            InputEmailAddress = emailAddress;
        }

        /// <summary>
        /// タイトルを取得・設定します。
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// メールアドレス入力欄に入力された値を取得・設定します。
        /// </summary>
        public string InputEmailAddress
        {
            get
            {
                return _inputEmailAddress;
            }

            set
            {
                _inputEmailAddress = value;
                RaisePropertyChanged("InputEmailAddress");

                // Validation must run before the error update, because
                // UpdateEmailAddressErrorToolTip reads HasEmailValidationError and the message
                // that validation sets.
                ValidateInputEmailAddress();
                UpdateEmailAddressErrorToolTip();
                // The command getter creates the command lazily, so this works even during
                // construction; the CanExecute results read HasEmailValidationError and would go
                // stale without these calls.
                SendTestEmailCommand.RaiseCanExecuteChanged();
                OKCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// メールアドレス入力欄のバリデーションエラーの有無を取得します。
        /// </summary>
        public bool HasEmailValidationError
        {
            get;
            private set;
        }

        /// <summary>
        /// メールアドレス入力欄のバリデーションの結果に応じて、メールアドレス入力欄のツールチップを更新します。
        /// </summary>
        private void UpdateEmailAddressErrorToolTip()
        {
            if (HasEmailValidationError)
            {
                // Registers the current validation message as the error for InputEmailAddress
                // through the base class, so the view can show it.
                AddError(nameof(InputEmailAddress), _emailValidationErrorMessage);
                return;
            }

            RemoveError(nameof(InputEmailAddress));
        }

        /// <summary>
        /// メールアドレス入力欄のバリデーションを実施します。
        /// </summary>
        private void ValidateInputEmailAddress()
        {
            // Null or empty input is treated as missing, and the message comes from the
            // MailTable_MailTo entry.
            if (string.IsNullOrEmpty(_inputEmailAddress))
            {
                HasEmailValidationError = true;
                _emailValidationErrorMessage = StringTable.Get("MailTable", "MailTable_MailTo");
                return;
            }

            // Input that Utility.IsValidEmailAddress rejects gets the CheckEmailAddress format
            // text with the typed address inserted into it.
            if (!Utility.IsValidEmailAddress(_inputEmailAddress))
            {
                HasEmailValidationError = true;
                _emailValidationErrorMessage =
                    string.IsNullOrEmpty(_inputEmailAddress)
                        ? StringTable.Get("MailTable", "MailTable_MailTo")
                        : string.Format(StringTable.Get("MailTable", "MailTable_CheckEmailAddress"), _inputEmailAddress);

                return;
            }

            // Both the flag and the message are reset, so a later tooltip update removes the error
            // rather than showing an old message.
            HasEmailValidationError = false;
            _emailValidationErrorMessage = string.Empty;
        }

        /// <summary>
        /// テストメールを送信コマンド
        /// </summary>
        public ViewModelCommand SendTestEmailCommand
        {
            get
            {
                if (_sendTestEmailCommand is null)
                {
                    _sendTestEmailCommand = new ViewModelCommand(SendTestMail, CanSendTestMail);
                }

                return _sendTestEmailCommand;
            }
        }

        /// <summary>
        /// テストメールを送信に満たすかどうか
        /// </summary>
        /// <returns>条件を満たすばあいは<b>true</b></returns>
        private bool CanSendTestMail()
        {
            // The command is only re-queried because the InputEmailAddress setter raises
            // CanExecuteChanged.
            return HasEmailValidationError is false;
        }

        /// <summary>
        /// テストメールを送信
        /// </summary>
        private void SendTestMail()
        {
            // The bool result selects the dialog: true shows the MailSent information box, and
            // false shows the FailedToSend warning.
            var result = MailV2Sender.SendTestMail(InputEmailAddress);
            string title = $"{JalreTra.Utilities.ApplicationAttribute.Title} - {StringTable.Get("MailTable", "MailTable_Mail")}";

            if (result)
            {
                string message = StringTable.Get("MailTable", "MailTable_MailSent");
                ShowMessageUtility.ShowInformationMessage(message, title, ShowMessageUtility.GetActiveWindow(), MessageBoxButton.OK);
            }
            else
            {
                string message = StringTable.Get("MailTable", "MailTable_FailedToSend");
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, message, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// OKボタン制御可能かどうか
        /// </summary>
        /// <returns></returns>
        protected override bool CanOK()
        {
            // The OK button stays disabled while the address fails validation.
            return !HasEmailValidationError;
        }

    }
}
