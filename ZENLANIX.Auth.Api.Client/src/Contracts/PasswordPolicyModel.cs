namespace ZENLANIX.Auth.Api.Client.Contracts
{
    /// <summary>
    /// The rules a new password must meet.
    /// </summary>
    public class PasswordPolicyModel
    {
        public PasswordCompositionPolicy CompositionPolicy { get; set; }
    }

    /// <summary>
    /// Length limits and required kinds of character. RegExp, when set, must match the password;
    /// ShouldNotMatchUserId forbids the password being the user's email.
    /// </summary>
    public class PasswordCompositionPolicy
    {
        public int MinLength { get; set; }

        public int MaxLength { get; set; }

        public bool RequireNumericChar { get; set; }

        public bool RequireUppercaseChar { get; set; }

        public bool RequireLowercaseChar { get; set; }

        public bool RequirePunctuationChar { get; set; }

        public bool AllowSpaces { get; set; }

        public bool AllowNonAscii { get; set; }

        public string RegExp { get; set; }

        public bool ShouldNotMatchUserId { get; set; }
    }
}
