/*
 * A ListView subclass that exposes tap and scroll events plus four bindable values for scroll
 * state. Its Invoke methods are public, so whichever code calls them raises ListViewTapped or
 * ListViewScrolled. The bindable properties are only stored here, and nothing in this class
 * updates them.
 */
using System;
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
    public class CustomListView : ListView
    {
        public CustomListView()
        {
        }

        public event EventHandler ListViewTapped;
        public event EventHandler<ListViewScrolledEventArgs> ListViewScrolled;

        public void InvokeListViewTapped()
        {
            // The event is raised with null args, so handlers must not read the second parameter.
            ListViewTapped?.Invoke(this, null);
        }
        public void InvokeListViewScrolled(double offset)
        {
            // Each call wraps the offset in a new args object; this method does not write
            // ScrollOffset or ScrollPosition from it.
            ListViewScrolled?.Invoke(this, new ListViewScrolledEventArgs() { offset = offset });
        }

        public static readonly BindableProperty IsScrollDirectionDownProperty = BindableProperty.Create(
            nameof(IsScrollDirectionDown),
            typeof(bool),
            typeof(CustomListView),
            false);
        public bool IsScrollDirectionDown
        {
            get => (bool)GetValue(IsScrollDirectionDownProperty);
            set => SetValue(IsScrollDirectionDownProperty, value);
        }

        public static readonly BindableProperty AtStartOfListProperty = BindableProperty.Create(
            nameof(AtStartOfList),
            typeof(bool),
            typeof(CustomListView),
            false);
        public bool AtStartOfList
        {
            get => (bool)GetValue(AtStartOfListProperty);
            set => SetValue(AtStartOfListProperty, value);
        }

        /// <summary>
        /// The default is double.MinValue rather than zero, so an offset that was never set can be
        /// told apart from a real offset of zero; ScrollPosition uses the same default.
        /// </summary>
        public static readonly BindableProperty ScrollOffsetProperty = BindableProperty.Create(
            nameof(ScrollOffset),
            typeof(double),
            typeof(CustomListView),
             double.MinValue);
        public double ScrollOffset
        {
            get => (double)GetValue(ScrollOffsetProperty);
            set => SetValue(ScrollOffsetProperty, value);
        }

        public static readonly BindableProperty ScrollPositionProperty = BindableProperty.Create(
            nameof(ScrollPosition),
            typeof(double),
            typeof(CustomListView),
            double.MinValue);
        public double ScrollPosition
        {
            get => (double)GetValue(ScrollPositionProperty);
            set => SetValue(ScrollPositionProperty, value);
        }

        /// <summary>
        /// This type does not derive from EventArgs, which the language permits as the type
        /// argument of EventHandler&lt;T&gt;.
        /// </summary>
        public class ListViewScrolledEventArgs
        {
            public double offset { get; set; }
        }
    }
}
