using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.ViewTasks
{
    /// <summary>
    /// Each contact method has a Can check and an action. Call the check first so an action is
    /// never offered for a method the driver does not allow.
    /// </summary>
    public interface IDriverContactTask
    {
        /// <summary>
        /// Returns true if any of contact methods (phone, text, email) is allowed for the driver
        /// </summary>
        bool CanContact(ResourceContactInfo resource);
        /// <summary>
        /// Contact itself is guarded by CanContact, which is true when any of phone, text or email
        /// is allowed.
        /// </summary>
        void Contact(ResourceContactInfo resource);
        bool CanEmail(ResourceContactInfo resource);
        bool CanPhone(ResourceContactInfo resource);
        bool CanText(ResourceContactInfo resource);
        void Email(ResourceContactInfo resource);
        void Phone(ResourceContactInfo resource);
        void Text(ResourceContactInfo resource);
    }
}
