using System;
using System.Security.Principal;
using System.Threading;

namespace VPDWX.Utilities
{
    /// <summary>
    /// The part of OpenH264dllManager that RALTEMEX's older copy of the class held.
    /// </summary>
    public static partial class OpenH264dllManager
    {
        //  昇格プロセス動作確認
        static private bool PerformElevationCheck()
        {
            AppDomain domain = Thread.GetDomain();
            domain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

            WindowsPrincipal principal = (WindowsPrincipal)Thread.CurrentPrincipal;
            bool ret = false;
            if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                ret = true;
            }
            return ret;
        }
    }
}
