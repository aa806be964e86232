/*
 * Signs the user in to an Azure AD B2C tenant through MSAL and keeps the returned ID token so its
 * claims can be read by the rest of the application. Callers first call SetProperties to supply
 * tenant, client ID, policy names and scopes, which the authority properties substitute into a
 * settings URL template chosen by system region. SignIn tries a silent forced refresh when a
 * decryptable cache file exists and otherwise opens the interactive dialog. Each attempt rebuilds
 * the shared client application and hooks the nested TokenCacheHelper, so the MSAL cache is loaded
 * from and saved to a per-user DPAPI-encrypted file. A failed attempt removes the in-memory
 * accounts but keeps the file, except when silent sign-in failed for lack of network.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Identity.Client;

namespace JalreTra.Cloud.Azure
{
  public static class ADB2CSignInManager
  {
    private const string Tag = "ADB2CSignInManager";
    /// <summary>
    /// Authority URL templates from application settings; the Replace calls below fill any
    /// {tenantname}, {tenant} and {policy} placeholders in whichever template is chosen.
    /// </summary>
    private static string _authorityBaseAzureCloud => VPDWX.Properties.Settings.Default.SignInAuthority;
    private static string _authorityBaseAzureChinaCloud => VPDWX.Properties.Settings.Default.SignInAuthorityChina;

    /// <summary>
    /// Evaluated on every access, so the region check runs again each time a client is built.
    /// </summary>
    private static string AuthorityBase => Utilities.WindowsSystemRegionSettings.IsSystemRegionChina ? _authorityBaseAzureChinaCloud : _authorityBaseAzureCloud;

    /// <summary>
    /// Before SetProperties runs the values are null, and String.Replace with a null replacement
    /// simply deletes the placeholder.
    /// </summary>
    private static string AuthoritySingIn => AuthorityBase.Replace("{tenantname}", _tenantName).Replace("{tenant}", Tenant).Replace("{policy}", PolicySignIn);
    private static string AuthorityEditProfile => AuthorityBase.Replace("{tenantname}", _tenantName).Replace("{tenant}", Tenant).Replace("{policy}", PolicyEditProfile);
    private static string AuthorityResetPassword => AuthorityBase.Replace("{tenantname}", _tenantName).Replace("{tenant}", Tenant).Replace("{policy}", PolicyResetPassword);

    public static string Tenant = null;
    private static string _tenantName = null;
    public static string ClientId = null;
    public static string PolicySignIn = null;
    public static string PolicyEditProfile = null;
    public static string PolicyResetPassword = null;
    public static string[] ApiScopes = new string[0]; // ApiScope1,ApiScope2,...

    /// <summary>
    /// Parsed ID token of the current user; null means signed out, which IsSignedIn and the claim
    /// getters test.
    /// </summary>
    private static JwtSecurityToken UserInformation { get; set; } = null;
    public static bool IsSignedIn => UserInformation != null;
    private static JwtPayload JwtPayload => UserInformation?.Payload; // claims

    /// <summary>
    /// Shared by all methods and replaced by every sign-in attempt; while it is still null, SignOut
    /// and GetUserAccountsAsync do nothing.
    /// </summary>
    private static IPublicClientApplication _publicClientApplication = null;

    /// <summary>
    /// Status of the last interactive attempt; reset to OK at its start and changed only when an
    /// HttpRequestException wraps a WebException that has an HTTP response.
    /// </summary>
    public static HttpStatusCode SignInHttpStatusCode = HttpStatusCode.OK;

    /// <summary>
    /// Has a side effect: a cache file that exists but cannot be decrypted for the current user is
    /// deleted here, while a missing file just yields false.
    /// </summary>
    public static bool HasSignInHistory
    {
      get
      {
        var cacheFilePath = TokenCacheHelper.CacheFilePath;

        if (!IsValidSignInCacheFile(cacheFilePath))
        {
          DeleteSignInCacheFile(cacheFilePath);
          return false;
        }

        return true;
      }
    }

    public static void SetProperties(string tenant, string clientId, string policySignIn, string policyEditProfile, string policyResetPassword, string[] apiScope)
    {
      Tenant = tenant;
      // Takes the text before the first dot, e.g. "abc.onmicrosoft.com" gives "abc"; a tenant
      // without a dot is used whole, and a null tenant throws.
      _tenantName = Tenant.Split('.')[0];
      ClientId = clientId;
      PolicySignIn = policySignIn;
      PolicyEditProfile = policyEditProfile;
      PolicyResetPassword = policyResetPassword;
      ApiScopes = apiScope;
    }

    /// <summary>
    /// Silent sign-in is tried only when the cache file is present and decryptable; if it fails,
    /// the dialog is shown as a second attempt.
    /// </summary>
    public static async Task<bool> SignIn()
    {
      if (HasSignInHistory)
      {
        if (await SilentSignIn()) { return true; }
      }

      if (await SignInWithDialog()) { return true; }

      return false;
    }

    public static async Task SignOut(bool removeHistoryFile = true)
    {
      // Nothing to sign out before any sign-in attempt has built a client.
      if (_publicClientApplication == null) { return; }

      try
      {
        var accounts = await GetUserAccountsAsync();
        if (accounts != null && accounts.Count() > 0)
        {
          foreach (var account in accounts)
          {
            // Removing an account changes the MSAL cache, so the after-access callback rewrites
            // the encrypted file with the reduced contents.
            await _publicClientApplication.RemoveAsync(account);
          }
        }

        ResetUserInformation();
        // The single & evaluates HasSignInHistory even when removeHistoryFile is false, so its
        // getter still deletes an undecryptable file.
        if (HasSignInHistory & removeHistoryFile)
        {
          DeleteSignInCacheFile(TokenCacheHelper.CacheFilePath);
        }
      }
      catch (Exception ex)
      {
        ApplicationInsightsTelemetry.TrackException(ex);
        Utilities.Utility.DebugPrint(Tag, ex.Message);
      }

    }

    private static async Task<bool> SignInWithDialog()
    {
      AuthenticationResult authResult = null;
      SignInHttpStatusCode = HttpStatusCode.OK;

      try
      {

        // A fresh client has an empty memory cache; the before-access callback fills it from the
        // file on the next cache read.
        _publicClientApplication = PublicClientApplicationBuilder.Create(ClientId)
                                                                         .WithB2CAuthority(AuthoritySingIn)
                                                                         .Build();

        TokenCacheHelper.SetTokenCacheAccessCallback(_publicClientApplication?.UserTokenCache);

        authResult = await _publicClientApplication?.AcquireTokenInteractive(ApiScopes)?.ExecuteAsync();
      }
      catch (HttpRequestException httpRequestEx)
      {
        // Only a WebException carrying an HttpWebResponse yields a status; other causes leave
        // SignInHttpStatusCode at OK and the method returns false.
        var innerExType = httpRequestEx?.InnerException?.GetType()?.Name;
        if (innerExType == "WebException")
        {
          var webResponse = (httpRequestEx?.InnerException as WebException)?.Response as HttpWebResponse;
          if (webResponse != null)
          {
            SignInHttpStatusCode = webResponse.StatusCode;
          }
        }
      }
      catch (MsalException msalException)
      {
        try
        {
          // When this B2C error code appears in the message, the interactive flow is run again
          // with a new client built on the reset-password policy.
          if (msalException.Message != null && msalException.Message.Contains("AADB2C90118"))
          {
            _publicClientApplication = PublicClientApplicationBuilder.Create(ClientId)
                                                                               .WithB2CAuthority(AuthorityResetPassword)
                                                                               .Build();

            TokenCacheHelper.SetTokenCacheAccessCallback(_publicClientApplication?.UserTokenCache);

            authResult = await _publicClientApplication?.AcquireTokenInteractive(ApiScopes)?.ExecuteAsync();
          }
          else
          {
            var users = await GetUserAccountsAsync();
            // With a single string argument, string.Join logs just the first account's identifier,
            // or an empty string when there is no account.
            Utilities.Utility.DebugPrint(Tag, $"Users: {string.Join(",", users?.FirstOrDefault()?.HomeAccountId?.Identifier)}");
            Utilities.Utility.DebugPrint(Tag, $"Error Acquiring Token: {Environment.NewLine}{msalException.Message}");
          }
        }
        catch (HttpRequestException httpReqEx)
        {
          // Same status capture as the outer handler, here for failures during the reset-password
          // retry.
          if (httpReqEx?.InnerException?.GetType()?.Name == "WebException")
          {
            var webResponse = (httpReqEx?.InnerException as WebException)?.Response as HttpWebResponse;
            if (webResponse != null)
            {
              SignInHttpStatusCode = webResponse.StatusCode;
            }
          }
          var users = await GetUserAccountsAsync();
          Utilities.Utility.DebugPrint(Tag, $"Users: {string.Join(",", users?.FirstOrDefault()?.HomeAccountId?.Identifier)}");
          Utilities.Utility.DebugPrint(Tag, $"Error Acquiring Token: {Environment.NewLine}{httpReqEx.Message}");
        }
        catch (Exception ex)
        {
          ApplicationInsightsTelemetry.TrackException(ex);
          var users = await GetUserAccountsAsync();
          Utilities.Utility.DebugPrint(Tag, $"Users: {string.Join(",", users?.FirstOrDefault()?.HomeAccountId?.Identifier)}");
          Utilities.Utility.DebugPrint(Tag, $"Error Acquiring Token: {Environment.NewLine}{ex}");
        }
      }
      catch (Exception ex)
      {
        ApplicationInsightsTelemetry.TrackException(ex);
        var users = await GetUserAccountsAsync();
        Utilities.Utility.DebugPrint(Tag, $"Users: {string.Join(",", users?.FirstOrDefault()?.HomeAccountId?.Identifier)}");
        Utilities.Utility.DebugPrint(Tag, $"Error Acquiring Token: {Environment.NewLine}{ex}");
      }
      finally
      {
        // Runs after whichever handler fired: either the claims are stored, or the accounts are
        // removed while the cache file is kept.
        if (authResult != null)
        {
          SetUserInformation(authResult);
        }
        else
        {
          await SignOut(false);
        }
      }

      return authResult != null;
    }

    /// <summary>
    /// Reads the accounts from the file-backed cache and asks for a token for the first one; public
    /// so callers can attempt it without the dialog fallback.
    /// </summary>
    public static async Task<bool> SilentSignIn()
    {
      AuthenticationResult authResult = null;

      bool isFailedToConnectInternet = false;

      try
      {
        _publicClientApplication = PublicClientApplicationBuilder.Create(ClientId)
                                                                 .WithB2CAuthority(AuthoritySingIn)
                                                                 .Build();
        TokenCacheHelper.SetTokenCacheAccessCallback(_publicClientApplication?.UserTokenCache);

        var accounts = await GetUserAccountsAsync();
        // With no cached account firstAccount is null and the silent request throws, which the
        // general handler catches.
        var firstAccount = accounts?.FirstOrDefault();

        // WithForceRefresh(true) bypasses any cached access token and contacts the service, so an
        // expired or revoked session is detected now rather than later.
        authResult = await _publicClientApplication?.AcquireTokenSilent(ApiScopes, firstAccount)
                                                    ?.WithForceRefresh(true)
                                                    ?.ExecuteAsync();


      }
      catch (HttpRequestException httpRequestEx)
      {
        // Remembers whether the network was unreachable so the finally block can keep the accounts
        // for a later retry.
        isFailedToConnectInternet = IsInternetConnectionError(httpRequestEx);
        ApplicationInsightsTelemetry.TrackException(httpRequestEx);
        Utilities.Utility.DebugPrint(Tag, httpRequestEx.Message);
      }
      catch (Exception ex)
      {
        ApplicationInsightsTelemetry.TrackException(ex);
        Utilities.Utility.DebugPrint(Tag, ex.Message);
      }
      finally
      {
        if (authResult != null)
        {
          SetUserInformation(authResult);
        }
        else
        {
          // Offline failures keep the cached accounts; any other failure removes them but leaves
          // the file in place.
          if (isFailedToConnectInternet == false)
          {
            await SignOut(removeHistoryFile: false);
          }
        }
      }

      return authResult != null;
    }

    /// <summary>
    /// True only for a WebException whose status is one of the four connection-level failures
    /// listed; an HTTP error response or any other inner exception gives false.
    /// </summary>
    private static bool IsInternetConnectionError(HttpRequestException ex)
    {
      if (ex?.InnerException == null) { return false; }

      if (ex.InnerException.GetType().Name != "WebException") { return false; }

      var innerEx = ex.InnerException as WebException;

      if (innerEx.Status == WebExceptionStatus.ConnectFailure
          || innerEx.Status == WebExceptionStatus.Timeout
          || innerEx.Status == WebExceptionStatus.NameResolutionFailure
          || innerEx.Status == WebExceptionStatus.ProxyNameResolutionFailure)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Persists the MSAL user token cache in a single file, encrypted with DPAPI in CurrentUser
    /// scope so only the same Windows user can decrypt it.
    /// </summary>
    private static class TokenCacheHelper
    {
      public static string CacheFilePath
      {
        get
        {
          // Reading this property creates the folder under LocalApplicationData when it is
          // missing, so callers can assume the directory exists.
          var folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CYNEVIA_Corporation", JalreTra.Utilities.ApplicationAttribute.ProductName);

          if (!Directory.Exists(folderPath))
          {
            Directory.CreateDirectory(folderPath);
          }

          return Path.Combine(folderPath, "auth.msalcache.bin");
        }
      }

      /// <summary>
      /// Serializes the load and save callbacks within this process so a load does not overlap a
      /// write.
      /// </summary>
      private static readonly object FileLock = new object();

      public static void SetTokenCacheAccessCallback(ITokenCache tokenCache)
      {
        tokenCache?.SetBeforeAccess(BeforeAccessNotification);
        tokenCache?.SetAfterAccess(AfterAccessNotification);
      }

      /// <summary>
      /// Throws when the file cannot be read or was encrypted by another user;
      /// IsValidSignInCacheFile relies on that to detect an unusable cache.
      /// </summary>
      public static byte[] DecryptCacheFile(string cacheFilePath)
      {
        var cache = File.ReadAllBytes(cacheFilePath);
        return ProtectedData.Unprotect(cache, null, DataProtectionScope.CurrentUser);
      }

      private static void BeforeAccessNotification(TokenCacheNotificationArgs args)
      {
        lock (FileLock)
        {
          var cacheFilePath = CacheFilePath;
          // A missing file passes null, which leaves MSAL with an empty cache.
          args?.TokenCache?.DeserializeMsalV3(File.Exists(cacheFilePath) ? DecryptCacheFile(cacheFilePath) : null);
        }
      }

      private static void AfterAccessNotification(TokenCacheNotificationArgs args)
      {
        // Writes only when MSAL reports a change, so plain lookups leave the file untouched.
        if (args.HasStateChanged)
        {
          lock (FileLock)
          {
            var cache = ProtectedData.Protect(args?.TokenCache?.SerializeMsalV3(), null, DataProtectionScope.CurrentUser);
            File.WriteAllBytes(CacheFilePath, cache);
          }
        }
      }
    }

    /// <summary>
    /// Valid means present and decryptable; the decrypted bytes are discarded, and an empty path or
    /// missing file returns false without logging.
    /// </summary>
    private static bool IsValidSignInCacheFile(string cacheFilePath)
    {
      if (string.IsNullOrEmpty(cacheFilePath)) { return false; }

      try
      {
        if (File.Exists(cacheFilePath))
        {
          TokenCacheHelper.DecryptCacheFile(cacheFilePath);
          return true;
        }
      }
      catch (Exception ex)
      {
        ApplicationInsightsTelemetry.TrackException(ex);
        Utilities.Utility.DebugPrint(Tag, ex.Message);
      }

      return false;
    }

    /// <summary>
    /// Errors such as a locked file are logged and swallowed, so callers continue as if the file
    /// were gone.
    /// </summary>
    private static void DeleteSignInCacheFile(string cacheFilePath)
    {
      try
      {
        if (File.Exists(cacheFilePath))
        {
          File.Delete(cacheFilePath);
        }
      }
      catch (Exception ex)
      {
        ApplicationInsightsTelemetry.TrackException(ex);
        Utilities.Utility.DebugPrint(Tag, ex.Message);
      }
    }

    private static void SetUserInformation(AuthenticationResult result)
    {
      // Only decodes the token into header and payload; no signature check happens here, and a
      // null or malformed token makes the constructor throw.
      UserInformation = new JwtSecurityToken(result?.IdToken);
    }

    private static void ResetUserInformation()
    {
      UserInformation = null;
    }

    /// <summary>
    /// Never returns null: the result is empty before the first client exists or when MSAL fails to
    /// read accounts.
    /// </summary>
    private static async Task<IEnumerable<IAccount>> GetUserAccountsAsync()
    {
      if (_publicClientApplication == null) { return new List<IAccount>(); }

      try
      {
        return await _publicClientApplication.GetAccountsAsync();
      }
      catch (MsalClientException msalClientEx)
      {
        ApplicationInsightsTelemetry.TrackException(msalClientEx);
        Utilities.Utility.DebugPrint(Tag, msalClientEx.Message);
      }
      catch (Exception ex)
      {
        ApplicationInsightsTelemetry.TrackException(ex);
        Utilities.Utility.DebugPrint(Tag, ex.Message);
      }

      return new List<IAccount>();
    }

    // JWT

    public static string GetObjectId()
    {
      object id = null;

      // A null payload makes the comparison false but leaves id null, so a signed-out user, an
      // absent claim and a null value all return an empty string.
      if ((JwtPayload?.TryGetValue("sub", out id) == false) || id == null) { return string.Empty; }

      return id.ToString();
    }

    public static string GetAccountName()
    {
      object name = null;

      if ((JwtPayload?.TryGetValue("name", out name) == false) || name == null) { return string.Empty; }

      return name.ToString();
    }

    /// <summary>
    /// Same pattern for the country claim; non-string claim values come back through ToString.
    /// </summary>
    public static string GetCountryName()
    {
      object country = null;

      if ((JwtPayload?.TryGetValue("country", out country) == false) || country == null) { return string.Empty; }

      return country.ToString();
    }
  }
}
