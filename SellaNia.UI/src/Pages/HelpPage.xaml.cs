/*
 * Shows a localized help page in a web view. Each time the page appears, the current culture's
 * two-letter language picks one of five help folders, falling back to English, and the theme picks
 * the home file. That relative path is then joined to the view model's root path. The view model
 * comes from the binding context, so it must be set before the page appears. Gestures are enabled
 * while the page is shown and disabled when it leaves.
 */
using System;
using System.Globalization;
using System.IO;
using SellaNia.Utils.Constants;
using Xamarin.Forms;
using SellaNia.ViewModels;

namespace SellaNia.UI.Pages
{
	public partial class HelpPage : ContentPage
	{
        private const string ENGLISH_TWO_LETTER_ISO = "en";
        private const string FRENCH_TWO_LETTER_ISO = "fr";
        private const string SPANISH_TWO_LETTER_ISO = "es";
        private const string GERMAN_TWO_LETTER_ISO = "de";
        private const string DUTCH_TWO_LETTER_ISO = "nl";

        /// <summary>
        /// Becomes part of the folder name, as in Help_EN_v4.
        /// </summary>
        private const string THEME_VERSION = "v4";

		private HelpViewModel viewModel;

        private string GetHelpUrl(string lang)
        {
            // Keeps the first letter and lowercases the rest, so "FR" gives "Fr". This needs a
            // non-empty lang, or Substring throws.
            string extraLang = lang.Substring(0, 1) + lang.Substring(1).ToLower();
            // DALDEDEX has its own home page; every other theme, listed or not, uses Home.htm.
            switch(AppConstants.ThemeT)
            {
                case ThemeType.DALDEDEX:
                    return $"HelpFiles/Help_{lang}_{THEME_VERSION}/Content/{extraLang}/Home_DALDEDEX.htm";
                case ThemeType.TALTARIO:
                case ThemeType.DORRARIO:
                    return $"HelpFiles/Help_{lang}_{THEME_VERSION}/Content/{extraLang}/Home.htm";
                default:
                    return $"HelpFiles/Help_{lang}_{THEME_VERSION}/Content/{extraLang}/Home.htm";
            }
        }

        private string HelpWebViewURL
        {
            get
            {
                var helpPageUrl = string.Empty;
                // A culture such as fr-CA yields "fr", which maps to "FR". Any unlisted language,
                // such as "it", uses the English help.
                switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case ENGLISH_TWO_LETTER_ISO:
                        helpPageUrl = GetHelpUrl("EN");
                        break;
                    case FRENCH_TWO_LETTER_ISO:
                        helpPageUrl = GetHelpUrl("FR");
                        break;
                    case SPANISH_TWO_LETTER_ISO:
                        helpPageUrl = GetHelpUrl("ES");
                        break;
                    case GERMAN_TWO_LETTER_ISO:
                        helpPageUrl = GetHelpUrl("DE");
                        break;
                    case DUTCH_TWO_LETTER_ISO:
                        helpPageUrl = GetHelpUrl("NL");
                        break;
                    default:
                        helpPageUrl = GetHelpUrl("EN");
                        break;
                }
                return helpPageUrl;
            }
        }

        public HelpPage()
        {
			InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// The as cast yields null for any other context type, but OnAppearing and
			// OnDisappearing use viewModel without a check.
			viewModel = BindingContext as HelpViewModel;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The source is rebuilt on every appearance, so a culture change takes effect the next
			// time the page is shown.
			HelpWebView.Source = new UrlWebViewSource
			{
                Url = Path.Combine(viewModel.RootPath, HelpWebViewURL)
			};
			viewModel.EnableGestures();
		}

		protected override void OnDisappearing()
		{
			viewModel.DisableGestures();
			base.OnDisappearing();
		}
	}
}
