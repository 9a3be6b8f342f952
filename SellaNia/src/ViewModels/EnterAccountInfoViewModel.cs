/*
 * View model for an onboarding form that collects business contact and address details before
 * handing a new account to device setup. On construction, the country list loads in the
 * background. Every change to Country re-marks the required fields and reloads the province/state
 * picker. Continue is enabled only while the required fields pass the rules. When pressed, it
 * checks that the email is not already a user, validates the address remotely and, on success,
 * makes AddDeviceViewModel the navigation root with an AccountUser built from the fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Windows.Input;
using ZENLANIX.Auth;
using ZENLANIX.Auth.Repositories;
using SellaNia.Models;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.Utils.UtilsServices;
using SellaNia.Utilities;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class EnterAccountInfoViewModel : CoreViewModel
    {
        #region Constants

        /// <summary>
        /// -1 means nothing is selected in a picker; SetProvinceStatePicker does nothing while the
        /// country index is still -1.
        /// </summary>
        private const int DEFAULT_PROVINCE_STATE_SELECTED_INDEX = -1;
        private const int DEFAULT_COUNTRY_SELECTED_INDEX = -1;

        /// <summary>
        /// These exact display strings make the province/state and postal code required and fill
        /// the province picker; any other spelling or casing is treated as a country without
        /// provinces.
        /// </summary>
        private const string USA_COUNTRY_STRING = "United States";
        private const string CANADA_COUNTRY_STRING = "Canada";

        #endregion

        #region Fields

        private readonly ICoreServices _services;
        private readonly IAuthManager _authManager;
        private readonly AppDialogServices _appDialogServices;

        private readonly IProvisioningWebRepoImpl _provWebRepo;
        private readonly IGoogleMapsWebRepository _googleMapsWebRepo;
        private readonly IGeoserviceWebRepoImpl _geoserviceWebRepo;

        /// <summary>
        /// Replaced on every country change; only their display values reach the view, through
        /// ProvinceStateItems.
        /// </summary>
        private List<BaseSimpleJsonModel> ProvinceStateModels { get; set; }
        private List<BaseSimpleJsonModel> CountryModels { get; set; }

        #endregion

        #region Bindable properties

        public ImageSource HeaderImageSource => ImageSource.FromFile("ic_onboarding_info");

        public ImageSource DropDownGrayImageSource => ImageSource.FromFile("ic_mainmenu_dropdown_dark_gray");

        [Reactive] public string BusinessName { get; set; }

        [Reactive] public string ContactName { get; set; }

        [Reactive] public string PhoneNumber { get; set; }

        [Reactive] public string Email { get; set; }

        [Reactive] public string StreetNumberName { get; set; }

        [Reactive] public string Unit { get; set; }

        [Reactive] public string City { get; set; }

        [Reactive] public string ProvinceState { get; set; }

        [Reactive] public string Country { get; set; }

        [Reactive] public string PostalZipCode { get; set; }

        [Reactive] public string ProvinceStatePlaceholder { get; set; }

        [Reactive] public string PostalZipCodePlaceholder { get; set; }

        [Reactive] public List<string> ProvinceStateItems { get; set; }

        [Reactive] public int ProvinceStateSelectedIndex { get; set; }

        [Reactive] public bool IsProvincePickerVisible { get; set; }

        [Reactive] public List<string> CountryItems { get; set; }

        [Reactive] public int CountrySelectedIndex { get; set; }

        #endregion

        #region Commands

        public ICommand CancelCommand { get; set; }
        public ICommand ContinueCommand { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the placeholders and picker indices before subscribing, because the Country
        /// observer fires straight away with the current value and reassigns the placeholders.
        /// </summary>
        public EnterAccountInfoViewModel(ICoreServices services, IAuthManager authManager, IProvisioningWebRepoImpl provWebRepo, IGoogleMapsWebRepository googleMapsWebRepo, AppDialogServices appDialogServices, IGeoserviceWebRepoImpl geoserviceWebRepo) : base(services)
        {
            _services = services;
            _authManager = authManager;
            _provWebRepo = provWebRepo;
            _googleMapsWebRepo = googleMapsWebRepo;
            _geoserviceWebRepo = geoserviceWebRepo;
            _appDialogServices = appDialogServices;

            ProvinceStatePlaceholder = Strings.ProvinceState;
            PostalZipCodePlaceholder = Strings.PostalZipCode;
            ProvinceStateSelectedIndex = DEFAULT_PROVINCE_STATE_SELECTED_INDEX;
            CountrySelectedIndex = DEFAULT_COUNTRY_SELECTED_INDEX;

            SetupObservables();
            SetupCommands();

            // Not awaited, so CountryItems stays null until the file load finishes, and any
            // exception thrown there goes unobserved.
            Task.Run(() => SetupCountryCollection());
        }

        #endregion

        #region Private methods

        private void SetupCommands()
        {
            // A form where every field is blank goes straight back to login; anything typed leads
            // to a discard confirmation first.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                if (AreFieldsEmpty())
                {
                    _authManager.NavigateToLoginScreen(LoginReason.Cancel);
                    return;
                }
                ShowDiscardAccountInfoDialog();
            });

            ContinueCommand = ReactiveCommand.Create<Task>(async () =>
            {
                // Disposing the loading indicator at the end of the using block hides it on every
                // exit path, including the early return and the catch.
                using (UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, _appDialogServices))
                {
                    try
                    {
                        // The duplicate-user check runs first, so an existing email stops the flow
                        // before any address lookup.
                        if (await _provWebRepo.IsFcUser(Email))
                        {
                            UserDialogsHelper.ShowAlert(_services.Dialogs, Strings.UserAlreadyExists, _appDialogServices);
                            return;
                        }

                        // The country display name is turned into a code here, and again for the
                        // AccountUser below, before the address goes to the geoservice.
                        var fc_address = new FCAddress
                        {
                            Street = StreetNumberName,
                            Street2 = Unit,
                            City = City,
                            Province = ProvinceState,
                            Country = await UtilsFileHelper.GetCountryCodeAsync(Country),
                            PostalCode = PostalZipCode
                        };

                        if (await _geoserviceWebRepo.IsAddressValid(fc_address))
                        {
                            // Replacing the root clears this screen from the stack, so the account
                            // data travels only inside this AccountUser.
                            _services.ViewModelNavigator.SetRoot<AddDeviceViewModel>(new AccountUser
                            {
                                Name = BusinessName,
                                ContactName = ContactName,
                                Email = Email,
                                Phone = PhoneNumber,
                                Street = StreetNumberName,
                                Street2 = Unit,
                                City = City,
                                Province = ProvinceState,
                                Country = await UtilsFileHelper.GetCountryCodeAsync(Country),
                                PostalCode = PostalZipCode
                            }, false);
                        }
                        else
                        {
                            UserDialogsHelper.ShowAlert(_services.Dialogs, Strings.InvalidAddress, _appDialogServices);
                        }

                    }
                    catch (Exception)
                    {
                        UserDialogsHelper.ShowAlert(_services.Dialogs, Strings.ErrorCreatingAccount, _appDialogServices);
                    }
                }
            }, this.WhenAny(x => x.BusinessName, x => x.ContactName, x => x.Email, x => x.StreetNumberName, x => x.City, x => x.Country, x => x.ProvinceState, x => x.PostalZipCode, (businessName, contactName, email, streetNumberName, city, country, provinceState, postalZipCode) =>
            {
                // Decides whether Continue can run. Business name, contact name, email, street and
                // city must be non-blank, and the email must match the pattern case-insensitively.
                // PhoneNumber and Unit are never checked.
                if (!string.IsNullOrWhiteSpace(businessName.Value) && !string.IsNullOrWhiteSpace(contactName.Value) && !string.IsNullOrWhiteSpace(email.Value) && Regex.IsMatch(email.Value, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" + @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase) && !string.IsNullOrWhiteSpace(streetNumberName.Value) && !string.IsNullOrWhiteSpace(city.Value) && !string.IsNullOrWhiteSpace(country.Value))
                {
                    // For example, Country "Canada" with a blank PostalZipCode gives false, while
                    // any other country with both fields blank gives true.
                    return (country.Value == CANADA_COUNTRY_STRING || country.Value == USA_COUNTRY_STRING) ? !string.IsNullOrWhiteSpace(provinceState.Value) && !string.IsNullOrWhiteSpace(postalZipCode.Value) : true;
                }
                return false;
            }));
        }

        private void SetupObservables()
        {
            // The subscription is async void, so a failure in SetProvinceStatePicker is not passed
            // back to any caller.
            this.WhenAnyValue(x => x.Country).Subscribe(async x =>
           {
               if (x == CANADA_COUNTRY_STRING || x == USA_COUNTRY_STRING)
               {
                   // The trailing asterisk marks the two fields as required, matching the rule
                   // that enables Continue.
                   ProvinceStatePlaceholder = $"{Strings.ProvinceState} *";
                   PostalZipCodePlaceholder = $"{Strings.PostalZipCode} *";
               }
               else
               {
                   ProvinceStatePlaceholder = $"{Strings.ProvinceState}";
                   PostalZipCodePlaceholder = $"{Strings.PostalZipCode}";
               }
               // Runs after the placeholder update, so the labels change even when the picker
               // reload is skipped.
               await SetProvinceStatePicker();
           });
        }

        /// <summary>
        /// Fills the province/state picker for the current country. It loads state or province
        /// entries for the United States and Canada, and hides the picker for any other country.
        /// The whole step is skipped until the country list has loaded and a country index is set.
        /// </summary>
        private async Task SetProvinceStatePicker()
        {
            if (CountryItems != null && CountryItems.Count > 0 && CountrySelectedIndex != DEFAULT_COUNTRY_SELECTED_INDEX)
            {
                if (string.Compare(Country, USA_COUNTRY_STRING, StringComparison.CurrentCulture) == 0)
                {
                    ProvinceStateModels = await UtilsFileHelper.GetUSAStateFromJsonAsync();
                    IsProvincePickerVisible = true;
                }
                else if (string.Compare(Country, CANADA_COUNTRY_STRING, StringComparison.CurrentCulture) == 0)
                {
                    ProvinceStateModels = await UtilsFileHelper.GetCanadaProvinceFromJsonAsync();
                    IsProvincePickerVisible = true;
                }
                else
                {
                    ProvinceStateModels = new List<BaseSimpleJsonModel>();
                    IsProvincePickerVisible = false;
                }
                // Clearing the index and ProvinceState stops a province picked for the previous
                // country from being kept after the country changes.
                ProvinceStateItems = UtilsFileHelper.GetValuesFromBaseSimpleModel(ProvinceStateModels);
                ProvinceStateSelectedIndex = DEFAULT_PROVINCE_STATE_SELECTED_INDEX;
                ProvinceState = string.Empty;
            }
        }

        /// <summary>
        /// Loads country entries from file and exposes only their display strings to the picker.
        /// </summary>
        private async Task SetupCountryCollection()
        {
            CountryModels = await UtilsFileHelper.GetCountriesFromJsonAsync();
            CountryItems = UtilsFileHelper.GetValuesFromBaseSimpleModel(CountryModels);
        }

        private void ShowDiscardAccountInfoDialog()
        {
            // The async dialog runs on the UI thread; answering no leaves the user on the form
            // with its contents intact.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var discard = await _services.UIAlertService.ShowDiscardDialogAsync(Strings.AccountDiscardMsg);
                if (discard)
                {
                    _authManager.NavigateToLoginScreen(LoginReason.Cancel);
                }
            });
        }

        /// <summary>
        /// True only when all ten fields are reported blank; a single non-blank field makes Cancel
        /// ask for confirmation.
        /// </summary>
        private bool AreFieldsEmpty()
        {
            return BusinessName.IsEmptyOrWhiteSpace()
                && ContactName.IsEmptyOrWhiteSpace()
                && PhoneNumber.IsEmptyOrWhiteSpace()
                && Email.IsEmptyOrWhiteSpace()
                && StreetNumberName.IsEmptyOrWhiteSpace()
                && Unit.IsEmptyOrWhiteSpace()
                && City.IsEmptyOrWhiteSpace()
                && ProvinceState.IsEmptyOrWhiteSpace()
                && Country.IsEmptyOrWhiteSpace()
                && PostalZipCode.IsEmptyOrWhiteSpace();
        }

        #endregion
    }
}
