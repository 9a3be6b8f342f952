/*
 * Loads breadcrumb snapshots for one asset, page by page, and turns each into a list row. The time
 * window ends at the selected date plus time of day and reaches back the selected number of hours.
 * Init, or any later change of date, time or hour span, cancels the pending web request, resets
 * the lists and page counter, and reloads page zero on a background task. Scrolling near the end
 * through OnItemAppearingAsync loads further pages. The raw snapshots build up next to the rows
 * and are handed to the map playback screen when a row is chosen.
 */
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using SellaNia.Models;
using SellaNia.Services;
using SellaNia.Utils;
using SellaNia.Utils.BreadcrumbTrailUtils;
using SellaNia.Utils.Helpers;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Collections.ObjectModel;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;
using Acr.UserDialogs;

namespace SellaNia.ViewModels
{
	public class BreadcrumbTrailListViewModel : CoreViewModel
	{
		private readonly ICoreServices _services;

		public Guid CurrentAssetId { get; set; }

		private Dictionary<int, string> HoursSelectDictionary { get; set; }

		/// <summary>
		/// Raw snapshots in load order, kept next to ItemsSource and passed whole to the map screen
		/// on selection.
		/// </summary>
		private List<BreadcrumbSnapshotDto> _breadcrumbSnapshotDtoList { get; set; }

		/// <summary>
		/// Zero-based page index sent to the service; only ClearList resets it and only
		/// OnItemAppearingAsync increments it.
		/// </summary>
		private int _pageNr;

		/// <summary>
		/// Becomes true when a page comes back short or overlaps rows already shown, which stops
		/// further paging.
		/// </summary>
		private bool _isLastBatch;

		/// <summary>
		/// Keeps repeated appearing events from starting overlapping page loads.
		/// </summary>
		private bool _isLoadingPage;

		#region Properties

		[Reactive]
		public ObservableCollection<BreadcrumbItemViewModel> ItemsSource { get; set; }

		[Reactive]
		public DateTime DateSelectMaximum { get; set; }

		[Reactive]
		public DateTime DateSelect { get; set; }

		[Reactive]
		public TimeSpan TimeSelect { get; set; }

		[Reactive]
		public string HoursSelect { get; set; }

		[Reactive]
		public bool IsFooterVisible { get; set; } = false;

		[Reactive]
		public bool IsFooterSpinnerVisible { get; set; } = false;

		[Reactive]
		public bool IsLoadingMessageVisible { get; private set; } = false;

		[Reactive]
		public bool IsLoadingFirstData { get; private set; } = false;

		[Reactive]
		public string LoadingDataMessage { get; private set; }

		public ImageSource SpeedImage => ImageSource.FromFile("ic_speed");

		#endregion

		#region Constructor

		public BreadcrumbTrailListViewModel(ICoreServices services)
			: base(services)
		{
			_services = services;

			SetupObservables();

			ItemsSource = new ObservableCollection<BreadcrumbItemViewModel>();
			_breadcrumbSnapshotDtoList = new List<BreadcrumbSnapshotDto>();

			var now = DateTime.Now;
			// Last second of today, so any time today stays selectable.
			DateSelectMaximum = now.Date.AddDays(1).AddSeconds(-1);
			DateSelect = now.Date;
			TimeSelect = now.TimeOfDay; //now
			InitHoursSelect();
		}

		#endregion

		#region Public Methods

		public void Init(BreadcrumbTrailNavArgs args)
		{
			CurrentAssetId = args.AssetId;

			ClearList();

			_ = Task.Run(LoadBreadcrumbsAsync);
		}

		public async Task OnItemAppearingAsync(int start)
		{
			// Start is compared against a fixed threshold that does not grow with the page count;
			// any index below it is ignored.
			if (start < BreadcrumbTrailConstants.PageElementsCount - BreadcrumbTrailConstants.ElementsCountBeforeLoading)
			{
				return;
			}

			if (!_isLastBatch && !_isLoadingPage)
			{
				// The flag and page number change before the await, so an appearing event during
				// the load cannot request the same page again.
				_isLoadingPage = true;
				_pageNr++;

				try
				{
					await LoadBreadcrumbsAsync();
				}
				finally
				{
					_isLoadingPage = false;
				}
			}
		}

		public async Task LoadBreadcrumbsAsync()
		{
			// With no hour span chosen there is no window to query.
			if (HoursSelect == string.Empty)
			{
				return;
			}

			// Keeps the collections current at call time; if ClearList swaps them during the
			// request, these results go into the old ones, not the new list.
			var targetItems = ItemsSource;
			var targetSnapshots = _breadcrumbSnapshotDtoList;

			ShowLoadingMessage(isNoData: false, isPaging: _pageNr > 0);

			var response = await _services.BreadcrumbTrailService.GetAllBreadcrumSnapshotsAsync(CurrentAssetId, GetStartDate(), GetEndDate(), BreadcrumbTrailConstants.PageElementsCount, _pageNr);

			// With null Data the lifted comparison yields false. With a page size of 20, a reply
			// of 12 items marks the last batch and 20 does not.
			_isLastBatch = response.Data?.Count < BreadcrumbTrailConstants.PageElementsCount;

			if (response.IsCanceled || response.Data is null || response.Data.Count is 0)
			{
				HideLoadingMessage();

				// Only an empty first page shows the no-snapshots message; an empty later page
				// just hides the footer.
				if (_pageNr < 1)
				{
					ShowLoadingMessage(isNoData: true, false);
				}

				return;
			}

			var snapshotList = response.Data;

			// Snapshots already shown mean the server returned an overlapping page, so paging ends
			// and the duplicates are dropped.
			var isFirstInNextBatch = snapshotList.Where(x => ItemsSource.Any(y => y.SnapshotId == x.SnapshotID));

			if (isFirstInNextBatch != null && isFirstInNextBatch.Count() > 0)
			{
				_isLastBatch = true;
				snapshotList = snapshotList.Where(x => ItemsSource.All(y => y.SnapshotId != x.SnapshotID)).ToList();
			}

			if (snapshotList != null && snapshotList.Count > 0)
			{
				targetSnapshots.AddRange(snapshotList);

				var itemsToBeAdded = new List<BreadcrumbItemViewModel>();

				foreach (var snapshot in snapshotList)
				{
					var itemViewModel = await GetItemViewModelAsync(snapshot);
					itemsToBeAdded.Add(itemViewModel);
				}

				// Rows are built off the UI thread, but the bound collection is changed on the
				// main thread.
				Device.BeginInvokeOnMainThread(() =>
				{
					foreach(var item in itemsToBeAdded)
					{
						targetItems.Add(item);
					}
				});
			}

			HideLoadingMessage();
		}

		public void QuickHoursSelect()
		{
			var dialogConfig = new ActionSheetConfig();

			foreach (var hour in HoursSelectDictionary.Values)
			{
				// Each action captures its own label, and the lookup returns that same string.
				dialogConfig.Add(hour, () => HoursSelect = HoursSelectDictionary.Where(x => x.Value.Equals(hour)).FirstOrDefault().Value);
			}

			dialogConfig.SetCancel(Strings.Cancel);

			_services.Dialogs.ActionSheet(dialogConfig);
		}

		public DateTime GetStartDate()
		{
			// A label missing from the dictionary gives the default pair with key 0, so start
			// equals end. Example: date 10 March, time 14:30, "24 h" gives 9 March 14:30 to 10
			// March 14:30.
			int hours = HoursSelectDictionary.Where(x => x.Value.Equals(HoursSelect)).FirstOrDefault().Key;

			DateTime startTime = DateSelect;
			startTime = startTime.AddTicks(TimeSelect.Ticks);
			return startTime.AddHours(hours * -1);
		}

		public DateTime GetEndDate()
		{
			DateTime time = DateSelect;
			return time.AddTicks(TimeSelect.Ticks);
		}

		public void OnSnapshotSelected(BreadcrumbItemViewModel selectedItem)
		{
			var navigationArgs = new BreadcrumbTrailNavArgs
			{
				AssetId = CurrentAssetId,
				TripStartTime = GetStartDate(),
				TripEndTime = GetEndDate(),
				FirstTripDate = selectedItem.DateText,
				InitialLat = selectedItem.Latitude,
				InitialLng = selectedItem.Longitude,
				InitialSnapshotId = selectedItem.SnapshotId,
				Breadcrumbs = _breadcrumbSnapshotDtoList
			};

			Services.ViewModelNavigator.Push<BreadcrumbTrailMapPlayViewModel>(navigationArgs, true);
		}
		#endregion

		#region Private Methods
		private void ClearList()
		{
			// New instances rather than Clear, so a load still in flight keeps writing to the
			// lists it captured.
			ItemsSource = new ObservableCollection<BreadcrumbItemViewModel>();
			_breadcrumbSnapshotDtoList = new List<BreadcrumbSnapshotDto>();
			_pageNr = 0;
		}

		private void ShowLoadingMessage(bool isNoData, bool isPaging = false)
		{
			IsFooterVisible = isPaging;
			IsFooterSpinnerVisible = isPaging;
			IsLoadingMessageVisible = !isPaging;
			// True only for a first-page load that is not the no-data case.
			IsLoadingFirstData = isPaging ? false : (isNoData ? false : true);
			LoadingDataMessage = isNoData ? _services.Strings.NoSnapshotsMessage : _services.Strings.LoadingData;
		}

		private void HideLoadingMessage()
		{
			IsLoadingMessageVisible = false;
			IsLoadingFirstData = false;
			IsFooterVisible = false;
			IsFooterSpinnerVisible = false;
		}

		private void SetupObservables()
		{
			// The two skipped emissions match the value on subscribe and the constructor's
			// assignment, so only later changes trigger a reload.
			this.WhenAnyValue(x => x.DateSelect)
				.Skip(2)
				.Subscribe(x =>
				{
					// A cancelled reply comes back with IsCanceled set, and LoadBreadcrumbsAsync
					// returns early for it.
					_services.BreadcrumbTrailWebRepo.CancelSellaNiaHttpClientRequest();
					ClearList();
					_ = Task.Run(() => LoadBreadcrumbsAsync());
				});

			this.WhenAnyValue(x => x.TimeSelect)
				.Skip(2)
				.Subscribe(x =>
				{
					_services.BreadcrumbTrailWebRepo.CancelSellaNiaHttpClientRequest();
					ClearList();
					_ = Task.Run(() => LoadBreadcrumbsAsync());
				});

			this.WhenAnyValue(x => x.HoursSelect)
				.Skip(2)
				.Subscribe(x =>
				{
					_services.BreadcrumbTrailWebRepo.CancelSellaNiaHttpClientRequest();
					ClearList();
					_ = Task.Run(() => LoadBreadcrumbsAsync());
				});
		}

		private void InitHoursSelect()
		{
			HoursSelectDictionary = new Dictionary<int, string>();

			// Keys 1 to 24; only 1 uses the singular label.
			for (int i = 1; i < 25; i++)
			{
				string hourString = i > 1 ? Strings.HoursShort : Strings.HourShort;
				HoursSelectDictionary.Add(i, $"{i} {hourString}");
			}
			// Defaults to the widest span, 24.
			HoursSelect = HoursSelectDictionary.LastOrDefault().Value;
		}

		private async Task<BreadcrumbItemViewModel> GetItemViewModelAsync(BreadcrumbSnapshotDto snapshot)
		{
			// Starts the image fetch before building the item; it is awaited inside the
			// initializer.
			var imageTask = _services.BreadcrumbTrailService.GetImageWithNameAsync(snapshot.StatusImageName);

			// SpeedLimit is shown without a unit, SpeedLimitText from SpeedLimitMI with one, and
			// three-digit limits get the smaller font.
			var itemViewModel = new BreadcrumbItemViewModel
			{
				DateText = snapshot.LocalTimestamp.ToDefaultDateFormat(),
				TimeText = snapshot.LocalTimestamp.To12hTimeFormat(),
				EndTimeText = snapshot.EndTimeStamp?.To12hTimeFormat(),
				EndTimeTextVisible = snapshot.EndTimeStamp != null,
				StatusImage = await imageTask,
				StatusText = BreadcrumbHelper.GetStatusText(snapshot.Status, _services.Strings),
				SpeedLimit = GetSpeedString(snapshot.SpeedLimit, false),
				SpeedLimitText = GetSpeedString(snapshot.SpeedLimitMI),
				SpeedLimitFontSize = snapshot.SpeedLimit >= 100 ? 14 : 16,
				SpeedImage = SpeedImage,
				SpeedText = GetSpeedString(snapshot.Speed),
				AddressText = snapshot.Address,
				ReasonCodeText = $"{Strings.ReasonCode}: {snapshot.ReasonCode}",
				PTO_Text = BreadcrumbHelper.GetPTODescription(snapshot.IsPTO, Strings),
				ResourceText = snapshot.ResourceName,
				IsBusiness = snapshot.Status != BreadcrumSnapshotStatusEnum.NotBusiness,
				Longitude = snapshot.Longitude,
				Latitude = snapshot.Latitude,
				SnapshotId = snapshot.SnapshotID
			};

			return itemViewModel;
		}

		private string GetSpeedString(byte speed, bool withUnit = true)
		{
			// Unit is empty when withUnit is false; otherwise the user's metric setting picks km/h
			// or mph.
			string speedUnit = !withUnit ? "" : _services.UserSettings.IsMetric ? _services.Strings.KilometerPerHour : _services.Strings.MilePerHour;

			if (!String.IsNullOrEmpty(speedUnit))
			{
				speedUnit = " " + speedUnit;
			}

			if (_services.UserSettings.IsMetric)
			{
				return $"{speed}{speedUnit}";
			}
			else
			{
				// In the non-metric case the byte is passed to the km-to-miles helper, so it is
				// taken to be km/h.
				return $"{ConverterHelper.GetMilesFromKm(speed)}{speedUnit}";
			}
		}
		#endregion
	}
}
