namespace ZentaTro.SellaNia.API.Contracts.Poi
{
    /// <summary>
    /// No DataContract attribute here, so serializers fall back to public properties by name.
    /// </summary>
    public class AddPoiContactDto
    {
        /// <summary>
        /// Full Name Initialization to Empty.
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// Email initialization to Empty.
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// Mobile Initialization to Empty.
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// Fields start empty rather than null, so callers can concatenate or measure them without
        /// a null check.
        /// </summary>
        public AddPoiContactDto()
        {
            FullName = string.Empty;
            Email = string.Empty;
            Mobile = string.Empty;
        }
    }
}
