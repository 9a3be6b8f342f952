namespace ZENLANIX.Auth.Api.Client.Contracts
{
    /// <summary>
    /// A client account as support staff look it up.
    /// </summary>
    public class ClientDetails
    {
        public CompanyDetails CompanyDetails { get; set; }
    }

    public class CompanyDetails
    {
        public string CompanyName { get; set; }
    }
}
