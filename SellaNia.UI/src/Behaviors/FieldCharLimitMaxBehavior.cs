using Xamarin.Forms;

namespace SellaNia.UI.Behaviors
{
    /// <summary>
    /// Keeps an entry's text no longer than MaxLength: any text past it, typed or set through a
    /// binding, is cut off, and the shortened text flows back through a two-way binding. A
    /// MaxLength of zero or less sets no limit.
    /// </summary>
    public class FieldCharLimitMaxBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(
            nameof(MaxLength),
            typeof(int),
            typeof(FieldCharLimitMaxBehavior),
            0);

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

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
            if (MaxLength > 0 && e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
        }
    }
}
