using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace SellaNia.UI.Behaviors
{
    /// <summary>
    /// Shows an entry's text in red while it is not a phone number: an optional leading +, then
    /// digits with spaces, dots, dashes or brackets between them, 7 to 15 digits in all. Empty
    /// text is left as it is, since the number is optional.
    /// </summary>
    public class PhoneValidatorBehavior : Behavior<Entry>
    {
        const string PhonePattern = @"^\+?[0-9 ().\-]+$";

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = ((Entry)sender).Text;
            var digits = text?.Count(char.IsDigit) ?? 0;
            var isValid = string.IsNullOrEmpty(text) || (Regex.IsMatch(text, PhonePattern) && digits >= 7 && digits <= 15);
            ((Entry)sender).TextColor = isValid ? Color.Default : Color.Red;
        }
    }
}
