/*
 * Holds one terms text tagged with EULA flags, which may combine. Content counts as plain text
 * unless isHtml is true.
 */
namespace ZENLANIX.Auth
{
    public class TermsOfServiceModel
    {
        public string Content { get; set; }

        public EULATypes EULAType { get; set; }

        public bool IsContentHtml { get; set; }

        public TermsOfServiceModel(string content, EULATypes type, bool isHtml = false)
        {
            Content = content;
            EULAType = type;
            IsContentHtml = isHtml;
        }
    }
}
