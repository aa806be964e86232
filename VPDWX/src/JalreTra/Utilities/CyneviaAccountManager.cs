/*
 * Supplies the sign-in settings for the current Windows region to ADB2CSignInManager and passes
 * its account data and sign-in calls through. Two fixed sets of tenant, client ID, policy names
 * and scopes exist, and each selector property picks one set on every read by checking
 * WindowsSystemRegionSettings.IsSystemRegionChina. The static constructor hands the selected
 * values to ADB2CSignInManager.SetProperties once, before the first member of this class is used.
 * All public members then read or await ADB2CSignInManager, so they see the settings fixed at that
 * moment.
 */
using System;
using System.Net;
using System.Threading.Tasks;

using JalreTra.Cloud.Azure;
using JalreTra.Utilities;

namespace JalreTra.Utilities
{
    public static class CyneviaAccountManager
    {
        private static readonly string _Tenant_AzureCloud = "portal-tenant.example";
        private static readonly string _ClientId_AzureCloud = "YOUR_CLIENT_ID_AZURE_CLOUD";
        private static readonly string _PolicySignIn_AzureCloud = "b2c_1_signin";
        private static readonly string _PolicyEditProfile_AzureCloud = "";
        private static readonly string _PolicyResetPassword_AzureCloud = "b2c_1_password_reset";
        private static readonly string[] _ApiScopes_AzureCloud = new string[] { "https://portal-tenant.example/login/Login.Read" };

        private static readonly string _Tenant_AzureChinaCloud = "portal-tenant-cn.example";
        private static readonly string _ClientId_AzureChinaCloud = "YOUR_CLIENT_ID_AZURE_CHINA_CLOUD";
        private static readonly string _PolicySignIn_AzureChinaCloud = "b2c_1_signin";
        private static readonly string _PolicyEditProfile_AzureChinaCloud = "";
        private static readonly string _PolicyResetPassword_AzureChinaCloud = "b2c_1_password_reset";
        private static readonly string[] _ApiScopes_AzureChinaCloud = new string[] { "https://portal-tenant-cn.example/login/Login.Read" };

        /// <summary>
        /// Each selector reads the registry region again when accessed, but the sign-in manager
        /// only sees these values once, through the static constructor.
        /// </summary>
        private static string Tenant => WindowsSystemRegionSettings.IsSystemRegionChina ? _Tenant_AzureChinaCloud : _Tenant_AzureCloud;

        private static string ClientId => WindowsSystemRegionSettings.IsSystemRegionChina ? _ClientId_AzureChinaCloud : _ClientId_AzureCloud;

        private static string PolicySignIn => WindowsSystemRegionSettings.IsSystemRegionChina ? _PolicySignIn_AzureChinaCloud : _PolicySignIn_AzureCloud;

        private static string PolicyEditProfile => WindowsSystemRegionSettings.IsSystemRegionChina ? _PolicyEditProfile_AzureChinaCloud : _PolicyEditProfile_AzureCloud;

        private static string PolicyResetPassword => WindowsSystemRegionSettings.IsSystemRegionChina ? _PolicyResetPassword_AzureChinaCloud : _PolicyResetPassword_AzureCloud;

        private static string[] ApiScopes => WindowsSystemRegionSettings.IsSystemRegionChina ? _ApiScopes_AzureChinaCloud : _ApiScopes_AzureCloud;

        /// <summary>
        /// Runs once per application domain, on first use of the class, so a region change made
        /// later while the program runs does not reconfigure sign-in.
        /// </summary>
        static CyneviaAccountManager()
        {
            ADB2CSignInManager.SetProperties(Tenant, ClientId, PolicySignIn, PolicyEditProfile, PolicyResetPassword, ApiScopes);
        }

        public static string CompanyId => ADB2CSignInManager.GetObjectId();

        public static string CompanyName => ADB2CSignInManager.GetAccountName();

        public static string Country => ADB2CSignInManager.GetCountryName();

        public static bool IsSignedIn => ADB2CSignInManager.IsSignedIn;

        public static async Task<bool> SignIn()
        {
            return await ADB2CSignInManager.SignIn();
        }

        public static async Task<bool> SilentSignIn()
        {
            return await ADB2CSignInManager.SilentSignIn();
        }

        /// <summary>
        /// Passes true to ADB2CSignInManager.SignOut; its meaning is defined by that method.
        /// </summary>
        public static async Task SignOut()
        {
            await ADB2CSignInManager.SignOut(true);
        }

        /// <summary>
        /// Returns the status code ADB2CSignInManager recorded for sign-in, so a caller can inspect
        /// why a SignIn or SilentSignIn result was false.
        /// </summary>
        public static HttpStatusCode GetSignInHttpStatusCode()
        {
            return ADB2CSignInManager.SignInHttpStatusCode;
        }
    }
}
