/*
 * Success depends only on ErrorMessage being null, so an empty message still fails. Successful is
 * one shared instance.
 */
namespace ZENLANIX.Auth
{
    public class ValidateResult
    {
        public ValidateResult(string errorMessage = null)
        {
            ErrorMessage = errorMessage;
        }

        public static ValidateResult Successful { get; } = new ValidateResult(null);

        public bool Success => ErrorMessage == null;

        public string ErrorMessage { get; set; }
    }
}
