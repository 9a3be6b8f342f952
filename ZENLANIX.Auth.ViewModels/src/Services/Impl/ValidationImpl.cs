/*
 * Validates sign-in form input and returns a ValidateResult that holds a localized error message.
 * It checks email format, a basic or full password check, and a password against a server
 * composition policy. It also checks that a new password and its confirmation match. For each
 * input, the first rule that fails decides the message, so at most one error is reported.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZENLANIX.Auth.Localization;

namespace ZENLANIX.Auth.ViewModels.Services.Impl
{
    public class ValidationImpl : IValidation
    {
        /// <summary>
        /// Local part from word and listed symbols, dot separated; domain with a final label of at
        /// least 2 letters, or a dotted IPv4 form whose parts are not range checked.
        /// </summary>
        private readonly Regex EmailRegex = new Regex(@"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$");
     
        private readonly IFCAuthStrings Strings;

        public ValidationImpl(IFCAuthStrings strings)
        {
            Strings = strings;
        }

        public ValidateResult Email(string email)
        {
            // Both an empty value and a pattern mismatch give the same format message.
            if(email.IsEmpty())
            {
                return new ValidateResult(Strings.EmailFormatInvalid);
            }

            if (!EmailRegex.IsMatch(email))
            {
                return new ValidateResult(Strings.EmailFormatInvalid);
            }

            return ValidateResult.Successful;
        }

        public ValidateResult Password(string password, bool full)
        {
            var result = ValidateResult.Successful;

            // A whitespace-only password counts as missing and skips the full check.
            if (string.IsNullOrWhiteSpace(password))
                result = new ValidateResult(Strings.PleaseEnterYourPassword);

            else if (full)
                result = ValidatePasswordFull(password);

            return result;            
        }

        public ValidateResult ValidatePasswordPolicy(string password, string email,
            PasswordPolicyModel passwordPolicy)
        {
            // The policy checks form one else-if chain, so only the first failing rule sets
            // ErrorMessage. Example: "abc" with MinLength 8 reports the length error, even though
            // it also lacks a digit.
            var result = new ValidateResult();

            if (passwordPolicy == null)
            {
                return result;
            }

            var policy = passwordPolicy.CompositionPolicy;

            if (string.IsNullOrWhiteSpace(password))
            {
                result.ErrorMessage = Strings.PleaseEnterYourNewPassword;
            }
            else if (!HasMinLength(password, policy.MinLength))
            {
                result.ErrorMessage = string.Format(Strings.PasswordPolicyMinLengthMsg, policy.MinLength);
            }
            else if (!HasMaxLength(password, policy.MaxLength))
            {
                result.ErrorMessage = string.Format(Strings.PasswordPolicyMaxLengthMsg, policy.MaxLength);
            }
            else if (policy.RequireNumericChar && !HasNumbericChar(password))
            {
                result.ErrorMessage = Strings.PasswordPolicyReqNumCharMsg;
            }
            else if (policy.RequireUppercaseChar && !HasUppercaseChar(password))
            {
                result.ErrorMessage = Strings.PasswordPolicyReqUppCMsg;
            }
            else if (policy.RequireLowercaseChar && !HasLowercaseChar(password))
            {
                result.ErrorMessage = Strings.PasswordPolicyReqLowCMsg;
            }
            else if (policy.RequirePunctuationChar && !HasPunctuationChar(password))
            {
                result.ErrorMessage = Strings.PasswordPolicyReqPuncMsg;
            }
            else if (!policy.AllowSpaces && HasSpaces(password))
            {
                result.ErrorMessage = Strings.PasswordPolicyConSpaceMsg;
            }
            else if (!policy.AllowNonAscii && HasNonAsciiCharacters(password))
            {
                result.ErrorMessage = Strings.PasswordPolicyConNonAsciiMsg;
            }
            else if (policy.RegExp != null && string.IsNullOrEmpty(policy.RegExp) == false &&
                     CheckRegex(new Regex(policy.RegExp), password) == false)
            {
                result.ErrorMessage = Strings.PasswordPolicyRegExpErrorMsg;
            }
            else if (policy.ShouldNotMatchUserId && MatchUserId(password, email))
            {
                result.ErrorMessage = Strings.PasswordPolicyShouldNotMatchUserIdErrorMsg;
            }

            return result;
        }

        public ValidateResult MatchNewPassword(string newPassword, string passwordConfirm)
        {
            var result = ValidateResult.Successful;

            if (string.IsNullOrWhiteSpace(passwordConfirm))
            {
                result = new ValidateResult(Strings.PleaseConfirmYourNewPassword);
            }
            else if (string.Compare(newPassword, passwordConfirm ?? string.Empty, StringComparison.CurrentCulture) != 0)
            {
                result = new ValidateResult(Strings.PasswordNotMatchedErrorMessage);
            }

             return result;

        }

        private ValidateResult ValidatePasswordFull(string password)
        {
            var result = ValidateResult.Successful;

            // The order of these checks sets the message. Example: "abc!" fails the digit check
            // first, while "abc1!" passes digit and letter but fails the letters-or-digits check.
            // The char tests are Unicode-aware, so accented letters count as letters.
            if (!password.ToCharArray().Any(char.IsDigit))
            {
                result = new ValidateResult(Strings.PasswordNoNumberErrorMessage);
            }
            else if (!password.ToCharArray().Any(char.IsLetter))
            {
                result = new ValidateResult(Strings.PasswordNoLetterErrorMessage);
            }
            else if (!password.ToCharArray().All(char.IsLetterOrDigit))
            {
                result = new ValidateResult(Strings.PasswordSpecialCharacterErrorMessage);
            }
            else
            {
                result = ValidateResult.Successful;
            }

            return result;
        }

        private bool CheckRegex(Regex regex, string input)
        {
            var match = regex.Match(input);
            return match.Success;
        }

        /// <summary>
        /// Both bounds are inclusive and count UTF-16 code units. Example: "Passw0rd" has 8, so it
        /// passes MinLength 8.
        /// </summary>
        private bool HasMinLength(string input, int minLength)
        {
            return input.Length >= minLength;
        }

        private bool HasMaxLength(string input, int maxLength)
        {
            return input.Length <= maxLength;
        }

        private bool HasNumbericChar(string input)
        {
            var regex = new Regex(@"\d");
            return CheckRegex(regex, input);
        }

        private bool HasUppercaseChar(string input)
        {
            // This and the lowercase check match ASCII letters only, so "É" satisfies neither.
            var regex = new Regex("[A-Z]");
            return CheckRegex(regex, input);
        }

        private bool HasLowercaseChar(string input)
        {
            var regex = new Regex("[a-z]");
            return CheckRegex(regex, input);
        }

        private bool HasPunctuationChar(string input)
        {
            // \p{P} is Unicode punctuation. ^ ~ ` < > $ are symbols, not punctuation, so they are
            // listed separately. Other symbols such as + = | still don't count, so "abc+1" has no
            // punctuation.
            var regex = new Regex(@"[\p{P}\^\~\`\<\>\$]");
            return CheckRegex(regex, input);
        }

        private bool HasSpaces(string input)
        {
            // \s also matches tabs and line breaks, not only the space character.
            var regex = new Regex(@"\s");
            return CheckRegex(regex, input);
        }

        private bool HasNonAsciiCharacters(string input)
        {
            // Any char above U+007F matches.
            var regex = new Regex(@"[^\u0000-\u007F]+");
            return CheckRegex(regex, input);
        }

        private bool MatchUserId(string input, string email)
        {
            // ToLower uses the current culture, so the case-insensitive match follows its casing
            // rules.
            return input.ToLower() == email.ToLower();
        }
    }
}
