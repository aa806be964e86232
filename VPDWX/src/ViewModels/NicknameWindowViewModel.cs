/*
 * Backs the nickname dialog. It copies the machine's nickname, model name and serial number into
 * bindable properties and reports whether the nickname is non-empty. On OK, it sends the edited
 * nickname as the device name through the machine's IoT client. The machine's own nickname is
 * refreshed only after that remote update reports success. Without a client, or when the update
 * returns false, nothing further happens and no message is shown.
 */
using System;
using System.Threading.Tasks;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// ニックネーム設定画面のViewModel
    /// </summary>
    public sealed class NicknameWindowViewModel : ViewModelBase
    {
        #region "Private fields"
        //・・・・・・フィールド定義ここから・・・・・・

        /// <summary>
        /// 対象のマシン
        /// </summary>
        private readonly MillingMachine _machine = null;

        /// <summary>
        /// ニックネーム
        /// </summary>
        private string _nickname = string.Empty;
        /// <summary>
        /// キャビネット・モデル名
        /// </summary>
        private string _modelName = null;
        /// <summary>
        /// キャビネット・シリアルナンバー
        /// </summary>
        private string _serialNumber = null;

        //・・・・・・フィールド定義ここまで・・・・・・
        #endregion

        #region "Constructor"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NicknameWindowViewModel(VPDWX.Models.MillingMachine machine)
            : base()
        {
            // 対象マシンを保存
            this._machine = machine;
            // The values go through the property setters, so change notifications fire.
            // IsNicknameValid reflects the starting nickname from the first binding.
            this.Nickname = this._machine.Nickname;
            this.ModelName = this._machine.ModelName;
            // SerialNumber is filled from the machine's ProductSerialNumber.
            this.SerialNumber = this._machine.ProductSerialNumber;
        }

        #endregion

        #region "Public properties"
        /// <summary>
        /// ウィンドウタイトル
        /// </summary>
        public string Title
        {
            get
            {
                // Built on every read, so it follows the current printer name.
                return StringTable.Get("NicknameTable", "Nickname_Title") + " - " + _machine.PrinterName;
            }
        }

        /// <summary>
        /// ニックネーム
        /// </summary>
        public string Nickname
        {
            get
            {
                return this._nickname;
            }
            set
            {
                if (this._nickname == value)
                {
                    return;
                }
                this._nickname = value;
                RaisePropertyChanged();
                // IsNicknameValid is derived from Nickname and has no setter, so its change is
                // announced here by name.
                RaisePropertyChanged("IsNicknameValid");
            }
        }

        /// <summary>
        /// キャビネット・モデル名
        /// </summary>
        public string ModelName
        {
            get
            {
                return this._modelName;
            }
            set
            {
                if (this._modelName == value)
                {
                    return;
                }
                this._modelName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// キャビネット・シリアルナンバー
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return this._serialNumber;
            }
            set
            {
                if (this._serialNumber == value)
                {
                    return;
                }
                this._serialNumber = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// ニックネームが有効か
        /// </summary>
        public bool IsNicknameValid
        {
            get
            {
                // Only null and "" are invalid. A nickname of just a space, " ", counts as valid.
                return !string.IsNullOrEmpty(this.Nickname);
            }
        }
        #endregion

        #region "Protected methods"
        /// <summary>
        /// [OKボタンが押された後]
        /// </summary>
        protected override void OnPostOK()
        {
            // Runs the base OK handling first, then starts the device-name update. The returned
            // task is not awaited.
            base.OnPostOK();
            // デバイス 名称設定
            SetDeviceName();
        }
        #endregion

        #region "Private methods"
        /// <summary>
        /// デバイスの名称を設定する。
        /// </summary>
        private async Task SetDeviceName()
        {
            // With no IoT client, the "?." yields null and "??" substitutes a completed false
            // task, so updateOK is false and no refresh follows. The value sent is the field as
            // edited in the dialog, with the machine's DeviceID.
            bool updateOK = await (_machine.IotDeviceClient?.UpdateDeviceNameAsync(_machine.DeviceID, _nickname) ?? Task.FromResult(false));
            if (updateOK)
            {
                // Called only after the remote device-name update has returned true.
                await _machine.UpdateNicknameAsync();
            }
        }
        #endregion
    }
}
