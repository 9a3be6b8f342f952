namespace ZENLANIX.Auth.Api.Client
{
    /// <summary>
    /// Body of the application-token refresh: the refresh token of the current ApplicationModel.
    /// </summary>
    public class RefreshTokenArgs
    {
        public RefreshTokenArgs(string refreshToken)
        {
            RefreshToken = refreshToken;
        }

        public string RefreshToken { get; set; }
    }
}
