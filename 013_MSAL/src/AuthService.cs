/*
 * Gets a Microsoft access token with MSAL in a Xamarin app, trying a cached account silently first
 * and falling back to an interactive embedded-browser prompt. Each token it gets is stored in
 * SecureStorage under "AccessToken". The constructor copies MSAL_Config into fields and then
 * builds the client, whose redirect URI depends on the running platform. Sign-out clears the
 * cached accounts and the stored token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Xamarin.Essentials;

namespace MSAL
{
    public class AuthService
    {
        private readonly IPublicClientApplication _pca;
        /// <summary>
        /// Static so platform code can assign the activity or window once; it is read only by the
        /// interactive sign-in and must be set before that path runs.
        /// </summary>
        public static object ParentWindow { get; set; }

        private string AppId_iOS = "";
        private string AppId_Android = "";
        private string SecurityGroup = "";
        private string ClientID = "";
        private string Authority = "";
        private string SignatureHash = "";

        private readonly string[] Scopes = { "User.Read", "profile" };

        #region Configure RedirectUri
        string RedirectUri
        {
            get
            {
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    return $"msauth://{AppId_Android}/{SignatureHash}";
                }
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    return $"msauth.{AppId_iOS}://auth";
                }
                return string.Empty;
            }
        }
        #endregion

        public AuthService(MSAL_Config config)
        {
            AppId_Android = config.AppId_Android;
            AppId_iOS = config.AppId_iOS;
            SecurityGroup = config.SecurityGroup;
            ClientID = config.ClientID;
            Authority = config.Authority;
            SignatureHash = config.SignatureHash;

            // The fields must be assigned first, because RedirectUri reads AppId_Android,
            // AppId_iOS and SignatureHash while the builder runs.
            _pca = PublicClientApplicationBuilder.Create(ClientID)
                    .WithIosKeychainSecurityGroup(SecurityGroup)
                    .WithRedirectUri(RedirectUri)
                    .WithAuthority(Authority, true)
                    .Build();
        }

        public async Task<string> SignInAsync()
        {
            AuthenticationResult authResult;

            try
            {
                // When nothing is cached this is null, the silent call throws
                // MsalUiRequiredException, and control moves to the interactive prompt.
                var account = (await _pca.GetAccountsAsync()).FirstOrDefault();

                authResult = await _pca.AcquireTokenSilent(Scopes, account).ExecuteAsync();

                await SecureStorage.SetAsync("AccessToken", authResult?.AccessToken);

                return authResult != null ? authResult.AccessToken : null;
            }
            catch (MsalUiRequiredException)
            {
                try
                {
                    authResult = await _pca
                                       .AcquireTokenInteractive(Scopes)
                                       .WithParentActivityOrWindow(ParentWindow)
                                       .WithUseEmbeddedWebView(true)
                                       .ExecuteAsync();

                    await SecureStorage.SetAsync("AccessToken", authResult?.AccessToken);

                    return authResult != null ? authResult.AccessToken : null;
                }
                catch (Exception ex)
                {
                    // The exception is rethrown as a plain Exception whose message is the
                    // original's full text.
                    throw new Exception(ex.ToString());
                }

            }
            catch (Exception exception)
            {
                throw new Exception(exception.ToString());
            }
        }

        public async Task<bool> SignOutAsync()
        {
            try
            {
                var accounts = await _pca.GetAccountsAsync();

                // The list is fetched again after each removal, and the loop runs until the cache
                // reports no accounts.
                while (accounts.Any())
                {
                    await _pca.RemoveAsync(accounts.FirstOrDefault());

                    accounts = await _pca.GetAccountsAsync();
                }

                SecureStorage.Remove("AccessToken");

                return true;
            }
            catch (Exception)
            {
                // If a removal throws, the stored token stays in place and the caller gets false.
                return false;
            }
        }
    }
}
