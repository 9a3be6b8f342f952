namespace SellaNia.Repositories
{
    /// <summary>
    /// A resource's (driver's) contact details and picture, any of which may be missing.
    /// </summary>
    public class ResourcePersonalInformation
    {
        public string Email { get; set; }

        public string Phone { get; set; }

        public byte[] Picture { get; set; }
    }
}
