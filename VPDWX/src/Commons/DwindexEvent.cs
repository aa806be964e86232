/*
 * Enumerates machine event codes: connection changes, job lifecycle steps, disc and tool
 * acquisition and release for a job, a reserved code, and three error severities. None is zero, so
 * a default value means no event. The rest number upward in declaration order, from Online 1 to
 * ResumableError 15, so inserting a member shifts every later value.
 */
using System.Windows;
using System.Windows.Interop;

namespace VPDWX.Commons
{
    /////////////////////////////////////////////////////////////////////////////////////////
    public enum DwindexEvent
    {
        None = 0,

        Online,           // オンラインイベントを表すコード
        Offline,          // オフラインイベントを表すコード

        JobStart,         // ジョブ開始イベントを表すコード
        JobEnd,           // ジョブ終了イベントを表すコード
        JobPause,         // ジョブ一時停止イベントを表すコード
        JobResume,        // ジョブ再開イベントを表すコード
        JobCancel,        // ジョブキャンセルイベントを表すコード

        DiscGet,          // Jobで使用するディスク取得イベントを表すコード
        DiscRelease,      // Jobで使用していたディスク開放イベントを表すコード
        ToolGet,          // Jobで使用するツール取得イベントを表すコード
        ToolRelease,      // Jobで使用していたツール開放イベントを表すコード

        Reserved,         // リザーブを表すコード

        FatalError,       // 材料除去できないエラーイベントを表すコード
        RecoverableError, // 材料除去できるエラーイベントを表すコード
        ResumableError,   // すぐに対応してリカバリできるエラーイベントを表すコード
    }
}
