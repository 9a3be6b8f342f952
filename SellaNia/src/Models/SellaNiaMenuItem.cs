/*
 * Menu item that keeps its colours as hex strings and fills them from the theme given to the
 * constructor. ShowBorder picks the separator colour. ShowItemSelected switches text, icon tint
 * and background between the theme's selected and unselected values. A fixed light grey is used
 * for the border and the selected background. These properties raise no change notification of
 * their own.
 */
using SellaNia.Themes;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace SellaNia.Models
{
    public class SellaNiaMenuItem:MenuItem
    {
        /// <summary>
        /// Must be non-null: the unselected and no-border branches read it.
        /// </summary>
        private readonly ITheme theme;
        public string ItemTextColor { get; set; }
        public string ItemIconTintColor { get; set; }
        public string SeparatorColor { get; set; }
        public string ItemBackgroundColor { get; set; }

        public SellaNiaMenuItem(ITheme theme):base()
        {
            this.theme = theme;
        }

        /// <summary>
        /// function to show border in menu item item
        /// </summary>
        /// <param name="hasBorder"></param>
        public void ShowBorder(bool hasBorder)
        {
            if (hasBorder)
            {
                SeparatorColor = "#e1e1e1";
            }
            else
            {
                // Without a border, the separator takes the menu background colour and so does not
                // show.
                SeparatorColor = theme.SlidingMenuBackground;
            }
        }
        /// <summary>
        /// function to change menu item color if item is clicked
        /// </summary>
        /// <param name="isSelected"></param>
        public void ShowItemSelected(bool isSelected)
        {
            if (isSelected)
            {
                ItemTextColor = theme.SlidingMenuSelectedItemText;
                ItemIconTintColor = theme.SlidingMenuSelectedItemIconTint;
                ItemBackgroundColor = "#efefef";
            }
            else
            {
                ItemTextColor = theme.SlidingMenuUnselectedItemText;
                ItemIconTintColor = theme.SlidingMenuUnselectedItemIconTint;
                ItemBackgroundColor = theme.SlidingMenuBackground;
            }
        }

    }
}
