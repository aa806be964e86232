/*
 * Progress window view model for spindle run-in work, built on VmProgressWindow with an empty
 * third base argument. CloseWindow sends the close through the inherited CancelCommand, so closing
 * behaves like pressing cancel.
 */
using System;
using VPDWX.Models;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// 機械情報（主軸慣らし運転）画面
    /// </summary>
    public class VmSpindleRunInLongManualWork : VmProgressWindow
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VmSpindleRunInLongManualWork()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="action"></param>
        /// <param name="cancelAction"></param>
        public VmSpindleRunInLongManualWork(Action action, Action cancelAction) : base(action, cancelAction, "")
        {
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// キャンセルボタンを押したときの動作
        /// </summary>
        public void CloseWindow()
        {
            // Executing the command keeps the cancel button and this method on one shared path.
            CancelCommand.Execute();
        }

        #endregion
    }
}
