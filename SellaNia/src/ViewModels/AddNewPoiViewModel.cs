/*
 * Drives a form that creates a point of interest from a map item, filling in the address by
 * geocoding the item's description. Init stores the item, resets the form and then, on the main
 * thread, loads the country data and the geocoded address. A change of country index reloads the
 * province or state list. A change of title triggers a throttled server check that the title is
 * not already used, and only that check turns Continue on. Continue creates the point on the
 * server, fetches it back by id, stores it locally, navigates back and reports the addition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using SellaNia.Data;
using SellaNia.Data.DataObjects;
using SellaNia.Models;
using SellaNia.Services;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.Utils.UtilsServices;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;
using Splat;
using SellaNia.Localization;

namespace SellaNia.ViewModels
{
    public class AddNewPoiViewModel: CoreViewModel
    {
        /// <summary>
        /// Province or state entries for the selected country, replaced on every country reload; a
        /// Key is what gets saved as the province code when a picker entry is selected.
        /// </summary>
        List<BaseSimpleJsonModel> ProvinceStateModels { get; set; }

        /// <summary>
        /// Country entries: a Key is what CountryText holds and is sent as the country code, while
        /// a Value is the name compared with the United States and Canada constants.
        /// </summary>
        List<BaseSimpleJsonModel> CountryModels { get; set; }

        /// <summary>
        /// Maps a geocoder country code to a CountryModels key; codes not in it fall back to
        /// DefaultCountry.
        /// </summary>
        Dictionary<string, string> AddressDictionary { get; set; }

        [Reactive]
        public string PoiTitleText { get; set; }

        [Reactive]
        public string StreetNumberNameText { get; set; }

        [Reactive]
        public string UnitText { get; set; }

        [Reactive]
        public string CityText { get; set; }

        [Reactive]
        public string ProvinceStateText { get; set; }

        [Reactive]
        public string CountryText { get; set; }

        [Reactive]
        public string PostalZipCodeText { get; set; }

        [Reactive]
        public string PoiTitleDescriptionError { get; set; }

        [Reactive]
        public List<string> ProvinceStateItems { get; set; }

        [Reactive]
        public List<string> CountryItems { get; set; }

        [Reactive]
        public int ProvinceStateSelectedIndex { get; set; }

        [Reactive]
        public int CountrySelectedIndex { get; set; }

        [Reactive]
        public bool IsContinueEnabled { get; set; }

        [Reactive]
        public bool IsProvincePickerVisible { get; set; }

        [Reactive]
        public bool IsProvinceEntryVisible { get; set; }

        [Reactive]
        public bool IsErrorVisible { get; set; }

        public ImageSource BackButtonImageSource => ImageSource.FromFile(Theme.BackButtonFileName);

        public ImageSource DropDownGrayImageSource => ImageSource.FromFile(Theme.DarkGrayDropDownImageFileName);

        /// <summary>
        /// Fallback CountryModels key used when the geocoded country code is not in
        /// AddressDictionary.
        /// </summary>
        private const string DefaultCountry = "CAN";
        private const int DEFAULT_PROVINCE_STATE_SELECTED_INDEX = -1;
        private const int DEFAULT_COUNTRY_SELECTED_INDEX = -1;
        /// <summary>
        /// Compared with country Values to decide whether a province picker is shown and whether
        /// the saved province code comes from the picker.
        /// </summary>
        private const string USA_COUNTRY_STRING = "United States";
        private const string CANADA_COUNTRY_STRING = "Canada";
        private MapItemDbo mapItem;

        /// <summary>
        /// Name of the country last passed to SetSelectedCountry; it is empty until the first pick,
        /// which is why that first pick does not reset the fields.
        /// </summary>
        private string _lastCountrySelected;
        /// <summary>
        /// Province code from geocoding, selected again after every province list reload.
        /// </summary>
        private string _pendingProvinceCode;
        private readonly AppDialogServices _appDialogServices;

        public ICommand ContinueCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Guards isInCall so that a second Continue tap returns at once while a save is still
        /// running.
        /// </summary>
        readonly object syncLock = new object();
        bool isInCall = false;
        public readonly ICoreServices _services;

        public AddNewPoiViewModel(ICoreServices services, AppDialogServices appDialogServices): base(services)
        {
            _services = services;
            _appDialogServices = appDialogServices;

            // These defaults are set before SetupObservables subscribes, so they are the first
            // values the subscriptions see, and Skip(1) drops the initial country index.
            SetDescriptionState(isSaveEnabled: false);
            ProvinceStateSelectedIndex = DEFAULT_PROVINCE_STATE_SELECTED_INDEX;
            CountrySelectedIndex = DEFAULT_COUNTRY_SELECTED_INDEX;

            IsContinueEnabled = false;
            IsErrorVisible = false;

            SetupObservables();
            SetupCommands();
        }

        public void Init(NewPoiNavArgs args)
        {
            // The map item supplies the description to geocode and the coordinates saved with the
            // new point.
            mapItem = args.mapItem;

            SetDefaultUI();

            SetupObservables();
            SetupCommands();

            // The collections load after Init returns, so on a first Init CountryModels and
            // AddressDictionary are still unset until this finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await SetupCollections();
            });
        }

        /// <summary>
        /// Receives the picked name and its index, and GetProviceCodeKey later maps that index to a
        /// code for the United States or Canada; the free-text entry is hidden.
        /// </summary>
        public void SetSelectedState(string selectedState, int selectedIndex)
        {
            ProvinceStateText = selectedState;
            ProvinceStateSelectedIndex = selectedIndex;
            IsProvinceEntryVisible = false;
        }

        public void SetSelectedCountry(string selectedCountry)
        {
            // Names not found among the CountryModels values are ignored and leave the form
            // untouched.
            if (!CountryModels.Any(x => x.Value == selectedCountry))
            {
                return;
            }

            CountryText = CountryModels.Where(x => x.Value == selectedCountry).FirstOrDefault().Key;

            // Only a change between two different picks clears the fields: Canada then Canada
            // again keeps them, while Canada then United States clears them.
            if (string.IsNullOrEmpty(_lastCountrySelected))
            {
                _lastCountrySelected = selectedCountry;
                return;
            }

            if (_lastCountrySelected == selectedCountry)
                return;

            _lastCountrySelected = selectedCountry;
            ResetFieldsText();
        }

        public void ShowDiscardPoiDialog()
        {
            // The view is popped only if the discard dialog is confirmed.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await _services.UIAlertService.ShowDiscardDialogAsync(Strings.PoiDiscardMsg))
                {
                    await _services.ViewModelNavigator.Pop();
                }
            });
        }

        #region Private Methods

        void SetupCommands()
        {
            ContinueCommand = ReactiveUI.ReactiveCommand.Create(async () =>
            {

                // The flag is checked and set inside one lock, so two taps cannot both start a
                // save.
                lock (syncLock)
                {
                    if (isInCall)
                    {
                        return;
                    }
                     
                    isInCall = true;
                }

                try
                {
                    await SaveNewPoiAsync();
                }
                catch
                {
                    _services.UIAlertService.ShowAddPoiError();
                }
                finally
                {
                    // The flag is reset in finally, so a failed save still allows another attempt.
                    lock (syncLock)
                    {
                        isInCall = false;
                    }
                }
            });

            CancelCommand = ReactiveCommand.Create(() =>
            {
                ShowDiscardPoiDialog();
            });
        }

        private void SetupObservables()
        {
            // Skip(1) drops the value that WhenAnyValue emits on subscribing, so only later index
            // changes reload the province list.
            this.WhenAnyValue(x => x.CountrySelectedIndex).Skip(1).Subscribe(async (x) =>
            {
                await SetProvinceStatePicker();
            });

            // A null title compares false, so it ends the skipping just as a title of three or
            // more characters does, and after that every value passes, shorter ones too. Throttle
            // waits for 200 ms without a change, so typing quickly checks only the final text.
            this.WhenAnyValue(x => x.PoiTitleText).SkipWhile(x => x?.Length < 3).Throttle(TimeSpan.FromMilliseconds(200)).Subscribe(async (x) =>
            {
                await VerifyPoiDescriptionAsync(x);
            });
        }

        async Task SetupCollections()
        {
            // Both AddressDictionary and CountryModels must be loaded before
            // UpdateCurrentViewModelAsync, which reads them.
            AddressDictionary = await UtilsFileHelper.GetAddressHelperFromFileAsync();
            CountryModels = await UtilsFileHelper.GetCountriesFromJsonAsync();
            CountryItems = UtilsFileHelper.GetValuesFromBaseSimpleModel(CountryModels);

            await UpdateCurrentViewModelAsync();
        }

        async Task UpdateCurrentViewModelAsync()
        {
            // When geocoding returns nothing, the fields keep the cleared values from
            // SetDefaultUI.
            PoiDto poiDetails = await GeocodingHelper.GetPoiDetailFromGeocodingAsync(mapItem.Description);
            if (poiDetails == null)
                return;

            // Clearing the title leaves Continue off until the user enters one and the check
            // passes.
            PoiTitleText = string.Empty;
            StreetNumberNameText = poiDetails.Street;
            CityText = poiDetails.City;
            PostalZipCodeText = poiDetails.PostalCode;
            _pendingProvinceCode = poiDetails.ProvinceCode;
            // Setting CountrySelectedIndex fires the observer that reloads ProvinceStateModels,
            // but without waiting for it. That reload selects the pending province code once the
            // new list is loaded.
            GetCountryFromCode(poiDetails.CountryCode);
            // The geocoded code is also kept as typed text, which is what gets saved when no
            // picker entry is selected.
            ProvinceStateText = poiDetails.ProvinceCode;

            // The ?? gives -1 while no province list has been loaded yet.
            int index = ProvinceStateModels?.FindIndex(x => x.Key == poiDetails.ProvinceCode) ?? DEFAULT_PROVINCE_STATE_SELECTED_INDEX;
            ProvinceStateSelectedIndex = index;
        }

        void GetCountryFromCode(string countryCode)
        {
            // A code found in AddressDictionary becomes its CountryModels key, and any other code
            // becomes DefaultCountry. A key missing from CountryModels gives index -1, which
            // SetProvinceStatePicker ignores.
            if (AddressDictionary.ContainsKey(countryCode))
            {
                CountryText = AddressDictionary[countryCode];
            }
            else
            {
                CountryText = DefaultCountry;
            }

            int index = CountryModels.FindIndex(x => x.Key == CountryText);
            // Setting the index fires the CountrySelectedIndex observer, which reads the same
            // index from CountryItems.
            CountrySelectedIndex = index;
        }

        bool IsCanadaOrUsa(string country)
        {
            if (string.IsNullOrEmpty(country))
            {
                return false;
            }

            // Looks the country up by Key, the form CountryText holds, and then decides by the
            // entry's Value.
            var countryType = CountryModels.FirstOrDefault(x => x.Key.Equals(country));
            if (countryType == null)
            {
                return false;
            }

            if (countryType.Value.Equals(USA_COUNTRY_STRING) || countryType.Value.Equals(CANADA_COUNTRY_STRING))
            {
                return true;
            }

            return false;
        }

        string GetProviceCodeKey()
        {
            // An unselected index (-1), or one past the end of the current list, falls back to the
            // typed text; otherwise, for index 2, the Key of the third entry is returned.
            if (ProvinceStateSelectedIndex == DEFAULT_PROVINCE_STATE_SELECTED_INDEX || ProvinceStateSelectedIndex > ProvinceStateModels.Count - 1)
            {
                return ProvinceStateText;
            }

            return ProvinceStateModels[ProvinceStateSelectedIndex].Key;
        }

        async Task SetProvinceStatePicker()
        {
            // An index of -1, such as the one SetDefaultUI sets, or an empty country list leaves
            // the province list unchanged.
            if (CountryItems != null && CountryItems.Count() > 0 && CountrySelectedIndex != DEFAULT_COUNTRY_SELECTED_INDEX)
            {
                string country = CountryItems[CountrySelectedIndex];

                // The entry is shown for any valid country index, and SetSelectedState hides it
                // once a picker entry is chosen.
                IsProvinceEntryVisible = true;

                // Uses a current-culture comparison against the country names.
                if (string.Compare(country, USA_COUNTRY_STRING, StringComparison.CurrentCulture) == 0)
                {
                    ProvinceStateModels = await UtilsFileHelper.GetUSAStateFromJsonAsync();
                    IsProvincePickerVisible = true;
                }
                else if (string.Compare(country, CANADA_COUNTRY_STRING, StringComparison.CurrentCulture) == 0)
                {
                    ProvinceStateModels = await UtilsFileHelper.GetCanadaProvinceFromJsonAsync();
                    IsProvincePickerVisible = true;
                }
                else
                {
                    // Other countries get an empty list, so the selection resets to -1 and the
                    // typed province text is saved as it is.
                    ProvinceStateModels = new List<BaseSimpleJsonModel>();
                    IsProvincePickerVisible = false;
                }

                ProvinceStateItems = UtilsFileHelper.GetValuesFromBaseSimpleModel(ProvinceStateModels);

                // A new list invalidates the old index, so the geocoded province is selected if the
                // list has it, and selection is cleared otherwise.
                ProvinceStateSelectedIndex = ProvinceStateModels.FindIndex(x => x.Key == _pendingProvinceCode);
            }
        }

        async Task VerifyPoiDescriptionAsync(string description)
        {
            // An empty title disables Continue without calling the server.
            if (string.IsNullOrEmpty(description))
            {
                SetDescriptionState(isSaveEnabled: false);
                return;
            }

            // If any point already has this description, the title counts as taken and the error
            // message is shown.
            PoiDto poiDto = await _services.AssetDetailWebRepository.GetPoiDetailByDescriptionAsync(description);
            if (poiDto != null)
            {
                SetDescriptionState(isSaveEnabled: false, errorMsg: _services.Strings.PoiDescriptionErrorMsg);
                return;
            }

            SetDescriptionState(isSaveEnabled: true);
        }

        void SetDescriptionState(bool isSaveEnabled, string errorMsg = " ")
        {
            PoiTitleDescriptionError = errorMsg;
            // The error flag is set to the opposite of Continue, so a disabled state shows the
            // error area with the given message.
            IsErrorVisible = !isSaveEnabled;
            IsContinueEnabled = isSaveEnabled;
        }

        async Task SaveNewPoiAsync()
        {
            // The title state is checked again, so a run of the command without a passed title
            // check saves nothing.
            if (!IsContinueEnabled)
            {
                return;
            }
            // Every exit path below hides this dialog, the rethrow path included.
            var loadingDialog = UserDialogsHelper.ShowLoading(_services.Dialogs, _services.Strings.Creating, _appDialogServices);

            try
            {
                LimitResult limitResult = await _services.AssetDetailWebRepository.DidExceedPoiLimitAsync();
                // A null limit result ends the save quietly, with no alert.
                if (limitResult == null)
                {
                    loadingDialog.Hide();
                    return;
                }

                if (limitResult.DidExceedLimit)
                {
                    loadingDialog.Hide();
                    _services.UIAlertService.ShowPoiLimitAlert();
                    return;
                }

                // For the United States or Canada the province code comes from the picker through
                // GetProviceCodeKey, and other countries send the typed text. Coordinates fall
                // back to 0 when there is no map item.
                PoiDto newPoi = new PoiDto
                {
                    Description = PoiTitleText,
                    Street = StreetNumberNameText,
                    City = CityText,
                    CountryCode = CountryText,
                    Street2 = UnitText,
                    ProvinceCode = IsCanadaOrUsa(CountryText) ? GetProviceCodeKey() : ProvinceStateText,
                    PostalCode = PostalZipCodeText,
                    Latitude = mapItem?.LastKnownLatitude ?? default(double),
                    Longitude = mapItem?.LastKnownLongitude ?? default(double),
                    Buffer = 100
                };

                // The point is read back by its new id, so the copy stored locally is the server's
                // version rather than the form values.
                Guid newPoiId = await _services.AssetDetailWebRepository.SetNewPoiDetailAsync(newPoi);
                PoiDto poiDetails = await _services.AssetDetailWebRepository.GetPoiDetailByPoiId(newPoiId);

                if (poiDetails == null)
                {
                    loadingDialog.Hide();
                    _services.UIAlertService.ShowAddPoiError();
                    return;
                }

                // The point is stored locally before OnBackPressed reports the addition.
                PoiRepository.SaveOrUpdate(poiDetails.ToData());
                loadingDialog.Hide();
                OnBackPressed(didAddNewPoi: true);
            }
            catch
            {
                loadingDialog.Hide();
                // The exception is rethrown so that the Continue command shows its add error.
                throw;
            }
        }

        void SetDefaultUI()
        {
            // Setting -1 fires the country observer, but SetProvinceStatePicker ignores that
            // index.
            CountrySelectedIndex = DEFAULT_COUNTRY_SELECTED_INDEX;
            ResetFieldsText();
            SetDescriptionState(isSaveEnabled: false);
        }

        void OnBackPressed(bool didAddNewPoi = false)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The addition is reported only after the pop has finished.
                await _services.ViewModelNavigator.Pop();

                _services.CommonStateService.OnDidAddNewPoi(didAddNewPoi);
            });
        }

        void ResetFieldsText()
        {
            // The reset is posted to the main thread, so the fields are cleared after the caller
            // returns; the country text and the typed province text are left as they are.
            Device.BeginInvokeOnMainThread(() =>
            {
                PoiTitleText = string.Empty;
                StreetNumberNameText = string.Empty;
                UnitText = string.Empty;
                CityText = string.Empty;
                ProvinceStateSelectedIndex = DEFAULT_PROVINCE_STATE_SELECTED_INDEX;
                PostalZipCodeText = string.Empty;
            });
        }

        #endregion
    }
}
