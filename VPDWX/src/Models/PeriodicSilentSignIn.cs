/*
 * Repeats a silent sign-in every hour through a System.Timers.Timer and raises
 * AutomaticSignOutEvent whenever the account is still not signed in afterwards.
 */
using System;
using System.Timers;
using JalreTra.Utilities;

namespace VPDWX.Models
{
    public static class PeriodicSilentSignIn
    {
        static private readonly TimeSpan _silentSignInInterval = new TimeSpan(1, 0, 0); // 1 hour
        static private System.Timers.Timer _silentSignInTimer;

        static public event Action AutomaticSignOutEvent;

        static public void StartSilentSignInTimer()
        {
            _silentSignInTimer = new System.Timers.Timer(_silentSignInInterval.TotalMilliseconds);

            // Hook up the Elapsed event for the timer. 
            _silentSignInTimer.Elapsed += OnTimedSilentSignIn;
            // AutoReset keeps the timer firing each hour until StopSilentSignInTimer is called.
            // Elapsed runs on a thread-pool thread, so event handlers must not assume the UI
            // thread.
            _silentSignInTimer.AutoReset = true;
            _silentSignInTimer.Start();
        }

        static public void StopSilentSignInTimer()
        {
            _silentSignInTimer?.Stop();
        }

        static private async void OnTimedSilentSignIn(Object source, ElapsedEventArgs e)
        {
            await CyneviaAccountManager.SilentSignIn();

            if (!CyneviaAccountManager.IsSignedIn)
            {
                AutomaticSignOutEvent?.Invoke();
            }
        }
    }
}
