namespace GooglePlayGames {
    using System;

    internal interface TokenClient {
        // Get an email address from the client.
        string GetEmail();

        // Get an auth code from the client.
        string GetAuthCode();

        // Get the ID Token
        string GetIdToken();

        // Remove default account from client.
        void Signout();

        /// <summary>
        /// The Set and Add methods configure what FetchTokens requests, so they are called before
        /// it. Its int callback carries the result.
        /// </summary>
        void SetRequestAuthCode(bool flag, bool forceRefresh);

        void SetRequestEmail(bool flag);

        void SetRequestIdToken(bool flag);

        void SetWebClientId(string webClientId);

        void SetAccountName(string accountName);

        void AddOauthScopes(string[] scopes);

        void SetHidePopups(bool flag);

        bool NeedsToRun();

        void FetchTokens(Action<int> callback);
    }
}
