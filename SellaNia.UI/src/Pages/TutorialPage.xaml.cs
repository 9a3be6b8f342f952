/*
 * Runs a three-page tutorial carousel whose colors come from the bound view model's Theme values.
 * When the binding context changes, the page keeps the context as a TutorialViewModel and binds
 * each page's background, text colors and three step-indicator frames to Theme color strings
 * through a hex-to-color converter. Appearing jumps back to the first page and calls OnActivated
 * on the view model, and disappearing calls OnDeactivated. The Next and Back handlers move
 * CurrentPage between the pages, and the back button press is consumed without navigating.
 */
using System;
using SellaNia.Localization;
using SellaNia.Models;
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialPage : CarouselPage
    {
        /// <summary>
        /// Holds the binding context cast with `as`, so it is null when the context is some other
        /// type.
        /// </summary>
        TutorialViewModel viewModel;

        /// <summary>
        /// Expression-bodied, so each read builds a new converter and every binding in
        /// ApplyThemeBindings gets its own instance.
        /// </summary>
        HexToColorConverter HexToColorConverter => new HexToColorConverter();
        ImageConverter ImageConverter = new ImageConverter();

        public TutorialPage()
        {
            // 1) InitializeComponent is required to load user interface of the page from XML
            InitializeComponent();

            // 2) Global settings for this page, not depending on the data context
            NavigationPage.SetHasNavigationBar(this, false);
			// iOS alone gets a reduced scale and footers without shadows; other platforms keep the
			// XAML values.
			if (Device.RuntimePlatform == "iOS")
			{
				// Shrinks the whole carousel to 93% of its laid-out size.
				Scale = 0.93;
				// A chained assignment, so all three footer frames get false in one statement.
				page1Footer.HasShadow = page2Footer.HasShadow = page3Footer.HasShadow = false;
			}
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // `as` gives null instead of throwing when the context is not a TutorialViewModel.
            viewModel = BindingContext as TutorialViewModel;

            // Runs again on every context change; SetBinding on a property that already has a
            // binding replaces it, so repeated calls do not stack.
            ApplyThemeBindings();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            (BindingContext as ViewModels.Infrastructure.IViewModel)?.OnActivated();

            // Set on every appearance, so a user who returns to this page always starts again from
            // page 1.
            CurrentPage = page1;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            (BindingContext as ViewModels.Infrastructure.IViewModel)?.OnDeactivated();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so it neither pops this page nor moves
        /// the carousel.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            //Do nothing
            return true;
        }


        /// <summary>
        /// Every path is relative to the binding context, and the converter turns the Theme hex
        /// string into a Color. On each page's row of three indicator frames, the frame whose
        /// number matches the page takes the Selected key and the other two take the NotSelected
        /// key.
        /// </summary>
        void ApplyThemeBindings()
        {
            page1.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.TutorialPageBackground", Converter = HexToColorConverter });
            lblPage1InstallationTutorial.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialBodyTextColor", Converter = HexToColorConverter});
            lblPage1EjectSimStep.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialBodyTextColor", Converter = HexToColorConverter});
            // The Skip caption uses the previous-button color and the Next caption uses the
            // next-button color.
            btnPage1SkipCap.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialPrevButtonText", Converter = HexToColorConverter });
            btnPage1NextCap.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialNextButtonText", Converter = HexToColorConverter});

            // Page 1 indicator: the first frame is selected.
            frmPage1Step1.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.SelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage1Step2.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage1Step3.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});

            // The outline uses the same key as the background, so each indicator frame shows in
            // one solid color.
            frmPage1Step1.SetBinding(Frame.OutlineColorProperty, new Binding() { Path = "Theme.SelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage1Step2.SetBinding(Frame.OutlineColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage1Step3.SetBinding(Frame.OutlineColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});

            page2.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.TutorialPageBackground", Converter = HexToColorConverter});
            lblPage2InstallationTutorial.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialBodyTextColor", Converter = HexToColorConverter});
            lblPage2SimSlotStep.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialBodyTextColor", Converter = HexToColorConverter});
            // Page 2's Back button takes the "previous" button color.
            btnPage2BackCap.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialPrevButtonText", Converter = HexToColorConverter });
            btnPage2NextCap.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialNextButtonText", Converter = HexToColorConverter});

            // Page 2 indicator: the middle frame is selected.
            frmPage2Step1.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage2Step2.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.SelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage2Step3.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});

            frmPage2Step1.SetBinding(Frame.OutlineColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage2Step2.SetBinding(Frame.OutlineColorProperty, new Binding() { Path = "Theme.SelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage2Step3.SetBinding(Frame.OutlineColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});

            page3.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.TutorialPageBackground", Converter = HexToColorConverter});
            lblPage3InstallationTutorial.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialBodyTextColor", Converter = HexToColorConverter});
            lblPage3ConnectVehicleStep.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialBodyTextColor", Converter = HexToColorConverter});

            // The Back and Done captions follow the same previous/next color pairing as the
            // earlier pages.
            btnPage3BackCap.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialPrevButtonText", Converter = HexToColorConverter });
            btnPage3DoneCap.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.TutorialNextButtonText", Converter = HexToColorConverter});

            // Page 3 indicator: the third frame is selected.
            frmPage3Step1.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage3Step2.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage3Step3.SetBinding(BackgroundColorProperty, new Binding() { Path = "Theme.SelectedPageIndicatorBackground", Converter = HexToColorConverter});

            frmPage3Step1.SetBinding(Frame.OutlineColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage3Step2.SetBinding(Frame.OutlineColorProperty, new Binding() { Path = "Theme.NotSelectedPageIndicatorBackground", Converter = HexToColorConverter});
            frmPage3Step3.SetBinding(Frame.OutlineColorProperty, new Binding() { Path = "Theme.SelectedPageIndicatorBackground", Converter = HexToColorConverter});
        }

        /// <summary>
        /// The forward handlers step page 1 to 2 and page 2 to 3.
        /// </summary>
        void Page1Next_Clicked(object sender, EventArgs e)
        {
            CurrentPage = page2;
        }

        /// <summary>
        /// The backward handlers step page 2 to 1 and page 3 to 2.
        /// </summary>
        void Page2Back_Clicked(object sender, EventArgs e)
        {
            CurrentPage = page1;
        }

        void Page2Next_Clicked(object sender, EventArgs e)
        {
            CurrentPage = page3;
        }

        void Page3Back_Clicked(object sender, EventArgs e)
        {
            CurrentPage = page2;
        }
    }
}
