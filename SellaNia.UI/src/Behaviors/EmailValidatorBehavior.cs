using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace SellaNia.UI.Behaviors
{
    /// <summary>
    /// Shows an entry's text in red while it is not an email address, by the same pattern the
    /// account form checks before it lets the user continue. Empty text is left as it is.
    /// </summary>
    public class EmailValidatorBehavior : Behavior<Entry>
    {
        const string EmailPattern = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" + @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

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
            var isValid = string.IsNullOrEmpty(text) || Regex.IsMatch(text, EmailPattern, RegexOptions.IgnoreCase);
            ((Entry)sender).TextColor = isValid ? Color.Default : Color.Red;
        }
    }
}
