using System;

namespace ZentaTro.SellaNia.API.Contracts
{
    /// <summary>
    /// One user setting sent to the server: the setting's fixed key and its value as text.
    /// </summary>
    public class UserSettingDto
    {
        public Guid UserId { get; set; }
        public Guid Key { get; set; }
        public string Value { get; set; }
    }
}
