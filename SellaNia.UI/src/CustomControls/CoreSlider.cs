/*
 * A Xamarin.Forms control for replaying an ordered list of snapshots: a slider whose positions are
 * list indices, above a row with back-to-start, previous, play/pause, next and speed controls.
 * Every selection path goes through SetCurrentSliderPointTo: slider drags, taps, the bound
 * SelectedSliderPointId and the play loop. It records the previous and current point, moves the
 * slider without re-entering its handler, raises SelectedSliderPointChanged and refreshes the
 * prev/next images. Playback is an async loop stepping one point per delay, derived from the
 * chosen speed. ReactiveUI watches the bindable theme, item source and selected id, recolouring,
 * resizing or reselecting when they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SellaNia.Models;
using SellaNia.UI.Colors;
using SellaNia.UI.Themes;
using ReactiveUI;
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
    /// <summary>
    /// Generic over snapshot types so the event args carry the caller's own type. Only a subclass
    /// can create it, because the constructor is protected.
    /// </summary>
    public class CoreSlider<T> : StackLayout
    where T : AbstractSnapshot
    {
        #region Constants

        /// <summary>
        /// Non-integer start value assigned whenever a new item source arrives.
        /// SliderControl_ValueChanged checks for this exact value and maps it to index 0, so the
        /// first point is selected.
        /// </summary>
        const double DEFAULT_SLIDER_INIT_VALUE = 0.123456789;
        const int DEFAULT_SLIDER_MIN_VALUE = 0;
        /// <summary>
        /// Not referenced in the code shown here.
        /// </summary>
        const int DEFAULT_THROTTLE_IN_MILLISECONDS = 500;
        /// <summary>
        /// Base time per step at 1.0x speed. Play divides it by the chosen speed, so 0.5x gives
        /// 2000 ms, 1.5x gives 667 ms and 2.0x gives 500 ms.
        /// </summary>
        const int DEFAULT_PLAY_SPEED_IN_MILLISECONDS = 1000;

        const int DEFAULT_CORE_SLIDER_HEIGHT_ANDROID = 98;
        const int DEFAULT_CORE_SLIDER_HEIGHT_IOS = 108;
        const int DEFAULT_SLIDER_HEIGHT_ANDROID = 26;
        const int DEFAULT_SLIDER_HEIGHT_IOS = 36;

        const int DEFAULT_PLAY_CONTROL_HEIGHT = 60;
        const int DEFAULT_BUTTON_HEIGHT = 40;
        const int DEFAULT_BUTTON_WIDTH = 40;
        const int DEFAULT_ICON_WIDTH = 18;
        const int DEFAULT_ICON_HEIGHT = 18;

        #region Bindable Properties

        public static readonly BindableProperty ThemeStyleProperty = BindableProperty.Create(
            nameof(ThemeStyle),
            typeof(FCTheme),
            typeof(CoreSlider<T>),
            default(FCTheme),
            BindingMode.TwoWay
        );

        /// <summary>
        /// The default is one list instance created when the property is registered. It is empty,
        /// so the item-source and selected-id subscriptions do nothing until a real list is bound.
        /// </summary>
        public static readonly BindableProperty SliderPointItemSourceProperty = BindableProperty.Create(
            nameof(SliderPointItemSource),
            typeof(List<T>),
            typeof(CoreSlider<T>),
            new List<T>(),
            BindingMode.TwoWay
        );

        /// <summary>
        /// Two-way, but this control never writes it. Setting it selects the first point in the
        /// source whose SnapshotId matches; an id with no match is ignored.
        /// </summary>
        public static readonly BindableProperty SelectedSliderPointIdProperty = BindableProperty.Create(
            nameof(SelectedSliderPointId),
            typeof(Guid),
            typeof(CoreSlider<T>),
            Guid.Empty,
            BindingMode.TwoWay
        );

        #endregion Bindable Properties

        #region Binding Reactive Properties

        private const string THEME_STYLE_PROPERTY_NAME = nameof(ThemeStyle);
        private const string SLIDER_POINT_ITEM_SOURCE_PROPERTY_NAME = nameof(SliderPointItemSource);
        private const string SELECTED_SLIDER_POINT_ID_PROPERTY_NAME = nameof(SelectedSliderPointId);

        #endregion Binding Reactive Properties

        /// <summary>
        /// Multipliers offered in the speed sheet. Each is shown as its "N1" text plus " X", so 1.5
        /// appears as "1.5 X".
        /// </summary>
        const double SPEED_TYPE_SLOWER = 0.5;
        const double SPEED_TYPE_NORMAL = 1.0;
        const double SPEED_TYPE_FASTER = 1.5;
        const double SPEED_TYPE_FASTEST = 2.0;
        const string SPEED_OPTION_POSTFIX = " X";

        const string ONE_DECIMAL_PLACE_STRING_FORMAT = "N1";

        #endregion Constants

        /// <summary>
        /// True until the first call to SetCurrentSliderPointTo has raised its event. That event's
        /// args carry IsFirstTime = true exactly once per control instance.
        /// </summary>
        bool _isSliderFirstTime { get; set; } = true;

        private bool _isPlaying;
        /// <summary>
        /// Incremented by each Play call. A running loop keeps advancing only while its captured
        /// value still matches. A quick pause and replay can leave an older loop waiting in
        /// Task.Delay, and this check stops it, so only the newest loop moves the slider.
        /// </summary>
        private int _playGeneration;

        ColoredSlider _sliderControl { get; set; }
        StackLayout _playControlStackLayout { get; set; }
        StackLayout _backHomeButton { get; set; }
        TintedImage _backHomeButtonImage { get; set; }
        TintedImage _playButton { get; set; }
        TintedImage _pauseButton { get; set; }
        TintedImage _nextButtonImage { get; set; }
        TintedImage _nextDisabledButtonImage { get; set; }
        StackLayout _nextButton { get; set; }
        TintedImage _prevButtonImage { get; set; }
        TintedImage _prevDisabledButtonImage { get; set; }
        StackLayout _prevButton { get; set; }
        Label _playSpeedButton { get; set; }

        public FCTheme ThemeStyle
        {
            get { return (FCTheme)GetValue(ThemeStyleProperty); }
            set { SetValue(ThemeStyleProperty, value); }
        }

        public List<T> SliderPointItemSource
        {
            get { return (List<T>)GetValue(SliderPointItemSourceProperty); }
            set { SetValue(SliderPointItemSourceProperty, value); }
        }

        public Guid SelectedSliderPointId
        {
            get { return (Guid)GetValue(SelectedSliderPointIdProperty); }
            set { SetValue(SelectedSliderPointIdProperty, value); }
        }

        /// <summary>
        /// Every assignment raises PlayStatusChanged, even if the value is unchanged. The handler
        /// in LoadCoreSlider swaps the play/pause images and disables the slider while playing.
        /// Setting false is also how the taps and the end of the list stop the Play loop.
        /// </summary>
        public bool IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                _isPlaying = value;
                PlayStatusChanged?.Invoke(null, new PlayStatusChangedEventArgs { IsPlayingNow = _isPlaying });
            }
        }

        /// <summary>
        /// Set by the PlaySpeedChanged handler and cleared by the Play loop, which then recomputes
        /// its delay. A speed change mid-playback therefore takes effect from the next step.
        /// </summary>
        private bool SpeedChanged { get; set; }
        private double _currentPlaySpeedValue = SPEED_TYPE_NORMAL;
        /// <summary>
        /// The setter raises PlaySpeedChanged, which rewrites the speed label. So the label must
        /// exist before the first assignment in LoadPlaySpeedButton.
        /// </summary>
        private double CurrentPlaySpeed
        {
            get { return _currentPlaySpeedValue; }
            set
            {
                _currentPlaySpeedValue = value;
                PlaySpeedChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        Subject<SelectedSliderPointChangedEventArgs<T>> _selectedSliderPointChanged { get; } = new Subject<SelectedSliderPointChangedEventArgs<T>>();

        double _sliderMinValue { get; set; }
        double _sliderMaxValue { get; set; }
        /// <summary>
        /// Guards SliderControl_ValueChanged. SetSliderTo clears it around programmatic moves so
        /// they do not re-select a point. It starts false and only becomes true after SetSliderTo's
        /// main-thread callback runs.
        /// </summary>
        bool _isSetOnTouch { get; set; }

        public event EventHandler<PlayStatusChangedEventArgs> PlayStatusChanged;
        public event EventHandler PlaySpeedChanged;
        public event EventHandler<SelectedSliderPointChangedEventArgs<T>> SelectedSliderPointChanged;

        #region Slider point properties

        /// <summary>
        /// Reported as PrevSliderPoint in SelectedSliderPointChanged. It can equal the current
        /// point on the first selection, and it is the last point when playback restarts from the
        /// beginning.
        /// </summary>
        T _prevSliderPoint { get; set; }
        T _currentSliderPoint { get; set; }

        #endregion Slider point properties

        protected CoreSlider()
        {
            Init();
        }

        #region Init

        /// <summary>
        /// The order matters. The reactive subscriptions emit the current property values as soon
        /// as they are made, and their callbacks use the controls built by InitView.
        /// </summary>
        public void Init()
        {
            InitView();
            InitReactiveProperties();
        }

        void InitView()
        {
            LoadCoreSlider();
            LoadSlider();
            LoadPlayControl();
        }

        /// <summary>
        /// Each WhenAnyValue subscription fires once immediately with the current value, then on
        /// every change of that bindable property.
        /// </summary>
        void InitReactiveProperties()
        {
            this.WhenAnyValue(x => x.ThemeStyle)
                .Subscribe((themeStyle) =>
            {
                // A null theme leaves the current colours in place. Each colour is a hex string
                // read from the theme and applied only to controls that already exist.
                if (themeStyle is not null)
                {
                    if (_sliderControl is not null)
                        _sliderControl.SliderBarTintColor = Color.FromHex(themeStyle.TripReplaySliderBackgroundColor);

                    if (_backHomeButtonImage is not null)
                        _backHomeButtonImage.TintColor = Color.FromHex(ThemeStyle?.TripReplayBackToHomeButtonBackgroundColor);

                    if (_prevButtonImage is not null)
                        _prevButtonImage.TintColor = Color.FromHex(ThemeStyle?.TripReplayPrevButtonBackgroundColor);

                    if(_prevDisabledButtonImage is not null)
                        _prevDisabledButtonImage.TintColor = Color.FromHex(ThemeStyle?.TripReplayPrevDisabledButtonBackgroundColor);
                    
                    if (_playButton is not null && _pauseButton is not null)
                    {
                        _playButton.TintColor = Color.FromHex(ThemeStyle?.TripReplayPlayButtonBackgroundColor);
                        _pauseButton.TintColor = Color.FromHex(ThemeStyle?.TripReplayPlayButtonBackgroundColor);
                    }

                    if (_nextButtonImage is not null)
                        _nextButtonImage.TintColor = Color.FromHex(ThemeStyle?.TripReplayNextButtonBackgroundColor);

                    if(_nextDisabledButtonImage is not null)
                        _nextDisabledButtonImage.TintColor = Color.FromHex(ThemeStyle?.TripReplayNextDisabledButtonBackgroundColor);

                    if (_playSpeedButton is not null)
                        _playSpeedButton.TextColor = Color.FromHex(ThemeStyle?.TripReplayPlaySpeedTextColor);
                }
            });

            this.WhenAnyValue(x => x.SliderPointItemSource).Subscribe((sliderPointItemSource) =>
            {
                // A null or empty list leaves the slider range untouched. Otherwise the range
                // covers list indices, with a floor of 1 so the minimum and maximum differ. For
                // example, 5 points give 0..4, and 1 point gives 0..1.
                if (sliderPointItemSource != null && sliderPointItemSource.Count > 0)
                {
                    _sliderMinValue = DEFAULT_SLIDER_MIN_VALUE;
                    _sliderMaxValue = sliderPointItemSource.Count <= 1 ? 1 : sliderPointItemSource.Count - 1;
                    _sliderControl.Minimum = _sliderMinValue;
                    _sliderControl.Maximum = _sliderMaxValue;
                    // Because this value is not an integer, ValueChanged still fires even when the
                    // slider was at 0. The handler then selects index 0, but only if _isSetOnTouch
                    // is already true.
                    _sliderControl.Value = DEFAULT_SLIDER_INIT_VALUE;
                }
            });

            this.WhenAnyValue(x => x.SelectedSliderPointId).Subscribe((selectedSliderPointId) =>
            {
                // The id is ignored until a non-empty source is bound. Setting the id before the
                // list therefore selects nothing until the id changes again.
                if (SliderPointItemSource?.Count > 0)
                {
                    var selectedSliderPoint = SliderPointItemSource
                        .Where(x => x.SnapshotId == selectedSliderPointId)
                        .FirstOrDefault();

                    if (selectedSliderPoint is not null)
                    {
                        SetCurrentSliderPointTo(selectedSliderPoint);
                    }
                }
            });
        }

        void LoadCoreSlider()
        {
            Orientation = StackOrientation.Vertical;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            // Android gets its own outer height; every other platform uses the iOS value.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    HeightRequest = DEFAULT_CORE_SLIDER_HEIGHT_ANDROID;
                    break;
                default:
                    HeightRequest = DEFAULT_CORE_SLIDER_HEIGHT_IOS;
                    break;
            }

            Padding = 0;
            Spacing = 0;
            Margin = 0;

            // Wired here, before any control exists. The slider null check covers that gap, since
            // IsPlaying is not set during construction.
            PlayStatusChanged += (sender, e) =>
            {
                TogglePlayPauseButton(e.IsPlayingNow);

                if (_sliderControl != null)
                    _sliderControl.IsEnabled = !e.IsPlayingNow;
            };

            PlaySpeedChanged += (sender, e) =>
            {
                // Formats with "N1" plus " X", so 0.5 becomes "0.5 X". This runs on every speed
                // set, including the initial 1.0 in LoadPlaySpeedButton.
                _playSpeedButton.Text = CurrentPlaySpeed.ToString(ONE_DECIMAL_PLACE_STRING_FORMAT) + SPEED_OPTION_POSTFIX;
                SpeedChanged = true;
            };
        }

        void LoadSlider()
        {
            _sliderControl = new ColoredSlider
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                BackgroundColor = Color.White,
                AutomationId = "Slider"
            };

            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    _sliderControl.HeightRequest = DEFAULT_SLIDER_HEIGHT_IOS;
                    break;
                default:
                    _sliderControl.HeightRequest = DEFAULT_SLIDER_HEIGHT_IOS;
                    break;
            }

            _sliderControl.ValueChanged += SliderControl_ValueChanged;

            // Queues a main-thread move to 0. When it runs, it also turns on _isSetOnTouch, so
            // user drags start selecting points only from then on.
            SetSliderTo(0);

            Children.Add(_sliderControl);
        }

        void LoadPlayControl()
        {
            LoadBackHomeButton();
            LoadPrevButton();
            LoadPlayPauseTripReplayButton();
            LoadNextButton();
            LoadPlaySpeedButton();

            // Children are added left to right in the visual order. The play and pause images both
            // sit in the row, and only one is visible at a time.
            _playControlStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = DEFAULT_PLAY_CONTROL_HEIGHT,
                Margin = 0,
                Padding = new Thickness(10, 0),
                BackgroundColor = Color.White
            };

            _playControlStackLayout.Children.Add(_backHomeButton);
            _playControlStackLayout.Children.Add(_prevButton);
            _playControlStackLayout.Children.Add(_playButton);
            _playControlStackLayout.Children.Add(_pauseButton);
            _playControlStackLayout.Children.Add(_nextButton);
            _playControlStackLayout.Children.Add(_playSpeedButton);

            Children.Add(_playControlStackLayout);
        }

        void LoadBackHomeButton()
        {
            _backHomeButton = new StackLayout
            {
                HeightRequest = DEFAULT_BUTTON_HEIGHT,
                WidthRequest = DEFAULT_BUTTON_WIDTH,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                AutomationId = "BackToStart"
            };

            _backHomeButtonImage = new TintedImage
            {
                TintColor = Color.FromHex(CustomColors.Black),
                HeightRequest = DEFAULT_ICON_HEIGHT,
                WidthRequest = DEFAULT_ICON_WIDTH,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("ic_backhome") as FileImageSource,
                BackgroundColor = Color.Transparent
            };

            _backHomeButton.Children.Add(_backHomeButtonImage);

            var backHomeGesture = new TapGestureRecognizer();
            // Stops playback before jumping, so a running Play loop exits at its next check
            // instead of advancing past the first point.
            backHomeGesture.Tapped += (sender, e) =>
            {
                IsPlaying = false;
                JumpBackHome();
            };
            _backHomeButton.GestureRecognizers.Add(backHomeGesture);
        }

        void LoadPrevButton()
        {
            _prevButton = new StackLayout
            {
                HeightRequest = DEFAULT_BUTTON_HEIGHT,
                WidthRequest = DEFAULT_BUTTON_WIDTH,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                AutomationId = "PrevSnapshot"
            };

            var prevButtonGesture = new TapGestureRecognizer();
            prevButtonGesture.Tapped += PrevGesture_Tapped;

            _prevButton.GestureRecognizers.Add(prevButtonGesture);

            _prevButtonImage = new TintedImage()
            {
                TintColor = Color.FromHex(CustomColors.Black),
                HeightRequest = DEFAULT_ICON_HEIGHT,
                WidthRequest = DEFAULT_ICON_WIDTH,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("ic_previous") as FileImageSource,
                BackgroundColor = Color.Transparent
            };

            _prevButton.Children.Add(_prevButtonImage);

            // Hidden at first. TogglePrevButton shows it in place of the normal image when there
            // is no earlier point.
            _prevDisabledButtonImage = new TintedImage()
            {
                HeightRequest = DEFAULT_ICON_HEIGHT,
                WidthRequest = DEFAULT_ICON_WIDTH,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("ic_previous_disabled") as FileImageSource,
                BackgroundColor = Color.Transparent,
                IsVisible = false
            };

            _prevButton.Children.Add(_prevDisabledButtonImage);
        }

        void LoadPlayPauseTripReplayButton()
        {
            // A single recognizer is shared by the play and pause images. Only one of them is
            // visible, so one tap handler toggles playback either way.
            var playPauseButtonGesture = new TapGestureRecognizer();
            playPauseButtonGesture.Tapped += PlayPauseTapGesture_Tapped;

            _playButton = new TintedImage
            {
                IsVisible = true,
                TintColor = Color.FromHex(CustomColors.Black),
                HeightRequest = DEFAULT_BUTTON_HEIGHT,
                WidthRequest = DEFAULT_BUTTON_WIDTH,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("ic_play") as FileImageSource,
                BackgroundColor = Color.Transparent,
                AutomationId = "PlayPause"
            };

            _playButton.GestureRecognizers.Add(playPauseButtonGesture);

            _pauseButton = new TintedImage
            {
                IsVisible = false,
                TintColor = Color.FromHex(CustomColors.Black),
                HeightRequest = DEFAULT_BUTTON_HEIGHT,
                WidthRequest = DEFAULT_BUTTON_WIDTH,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("ic_pause") as FileImageSource,
                BackgroundColor = Color.Transparent,
                AutomationId = "PlayPause"
            };

            _pauseButton.GestureRecognizers.Add(playPauseButtonGesture);
        }

        void LoadNextButton()
        {
            _nextButton = new StackLayout
            {
                HeightRequest = DEFAULT_BUTTON_HEIGHT,
                WidthRequest = DEFAULT_BUTTON_WIDTH,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                AutomationId = "NextSnapshot"
            };

            var nextButtonGesture = new TapGestureRecognizer();
            nextButtonGesture.Tapped += NextGesture_Tapped;

            _nextButton.GestureRecognizers.Add(nextButtonGesture);

            _nextButtonImage = new TintedImage()
            {
                TintColor = Color.FromHex(CustomColors.Black),
                HeightRequest = DEFAULT_ICON_HEIGHT,
                WidthRequest = DEFAULT_ICON_WIDTH,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("ic_next") as FileImageSource,
                BackgroundColor = Color.Transparent
            };

            _nextButton.Children.Add(_nextButtonImage);

            _nextDisabledButtonImage = new TintedImage()
            {
                HeightRequest = DEFAULT_ICON_HEIGHT,
                WidthRequest = DEFAULT_ICON_WIDTH,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("ic_next_disabled") as FileImageSource,
                BackgroundColor = Color.Transparent,
                IsVisible = false
            };

            _nextButton.Children.Add(_nextDisabledButtonImage);
        }

        void LoadPlaySpeedButton()
        {
            _playSpeedButton = new Label
            {
                HeightRequest = 24,
                WidthRequest = 42,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                TextColor = Color.FromHex(CustomColors.Black),
                FontSize = 18,
                FontFamily = "Roboto",
                FontAttributes = FontAttributes.None,
                AutomationId = "TripSpeed"
            };

            // Sets the initial "1.0 X" text through the property setter. It also sets
            // SpeedChanged, which the first Play loop iteration clears after recomputing the same
            // delay.
            CurrentPlaySpeed = SPEED_TYPE_NORMAL;

            var playSpeedButtonGesture = new TapGestureRecognizer();
            playSpeedButtonGesture.Tapped += (sender, e) =>
            {
                ShowSpeedOption();
            };

            _playSpeedButton.GestureRecognizers.Add(playSpeedButtonGesture);
        }

        /// <summary>
        /// Uses the Acr.UserDialogs action sheet. Each option's action assigns its multiplier to
        /// CurrentPlaySpeed, which updates the label and flags the change for the play loop.
        /// </summary>
        void ShowSpeedOption()
        {
            ActionSheetConfig speedOptionsSheet = new ActionSheetConfig();

            speedOptionsSheet.Add(SPEED_TYPE_SLOWER.ToString(ONE_DECIMAL_PLACE_STRING_FORMAT) + SPEED_OPTION_POSTFIX, () =>
            {
                CurrentPlaySpeed = SPEED_TYPE_SLOWER;
            });

            speedOptionsSheet.Add(SPEED_TYPE_NORMAL.ToString(ONE_DECIMAL_PLACE_STRING_FORMAT) + SPEED_OPTION_POSTFIX, () =>
            {
                CurrentPlaySpeed = SPEED_TYPE_NORMAL;
            });

            speedOptionsSheet.Add(SPEED_TYPE_FASTER.ToString(ONE_DECIMAL_PLACE_STRING_FORMAT) + SPEED_OPTION_POSTFIX, () =>
            {
                CurrentPlaySpeed = SPEED_TYPE_FASTER;
            });

            speedOptionsSheet.Add(SPEED_TYPE_FASTEST.ToString(ONE_DECIMAL_PLACE_STRING_FORMAT) + SPEED_OPTION_POSTFIX, () =>
            {
                CurrentPlaySpeed = SPEED_TYPE_FASTEST;
            });

            UserDialogs.Instance.ActionSheet(speedOptionsSheet);
        }

        #endregion Init

        #region Event Handlers

        void SliderControl_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Programmatic moves from SetSliderTo arrive with this flag false and are ignored,
                // so selecting a point does not select it a second time.
                if (!_isSetOnTouch)
                    return;

                int currentSliderValue = 0;

                // The initial marker value maps to index 0. Any other value is truncated to an
                // index, so a drag reporting 3.7 selects the point at index 3.
                if (e.NewValue.Equals(DEFAULT_SLIDER_INIT_VALUE))
                    currentSliderValue = 0;
                else
                    currentSliderValue = (int)e.NewValue;

                // Indexing into the source can throw. Any exception here is logged with the method
                // name instead of propagating out of the UI event.
                SetCurrentSliderPointTo(SliderPointItemSource[currentSliderValue]);
            }
            catch (Exception ex)
            {
                var properties = new Dictionary<string, string>();
                properties.Add("Method", nameof(SliderControl_ValueChanged));
                properties.Add("Info", "Something went wrong when slider value changed");

                Extensions.LogException(ex, properties);
            }
        }

        #endregion Event Handlers

        /// <summary>
        /// Runs on the main thread, where the flag is cleared, the value set, then the flag
        /// restored. Because it is queued, callers on other threads return before the slider
        /// actually moves.
        /// </summary>
        void SetSliderTo(int value)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _isSetOnTouch = false;
                _sliderControl.Value = value;
                _isSetOnTouch = true;
            });
        }

        /// <summary>
        /// The central selection step used by every navigation path. It returns early on a null or
        /// empty source. IndexOf uses the list's equality, so the point should be an element of
        /// SliderPointItemSource.
        /// </summary>
        void SetCurrentSliderPointTo(T currentSliderPoint, bool restartSlider = false)
        {
            if (this.SliderPointItemSource is null || this.SliderPointItemSource.Count() == 0)
                return;

            var sliderIndex = SliderPointItemSource.IndexOf(currentSliderPoint);

            // On a playback restart, the previous point is reported as the last item, so listeners
            // see a wrap from end to start.
            if (restartSlider)
            {
                _prevSliderPoint = SliderPointItemSource.Last();
            }
            else
            {
                // On the very first selection of index 0, the previous point is reported as that
                // same first item rather than null. Otherwise it is whatever was current before
                // this call.
                if (sliderIndex == 0 && _currentSliderPoint is null)
                    _prevSliderPoint = SliderPointItemSource.First();
                else
                    _prevSliderPoint = _currentSliderPoint;
            }

            _currentSliderPoint = currentSliderPoint;

            SetSliderTo(sliderIndex);

            SelectedSliderPointChangedEventArgs<T> selectedSliderPointChangedEventArgs = new SelectedSliderPointChangedEventArgs<T>
            {
                CurrentSliderPoint = _currentSliderPoint,
                PrevSliderPoint = _prevSliderPoint,
                IsFirstTime = _isSliderFirstTime
            };

            // Raised after the slider move has been queued. Listeners may therefore observe the
            // event before the slider visually moves.
            SelectedSliderPointChanged?.Invoke(this, selectedSliderPointChangedEventArgs);

            if (_isSliderFirstTime)
            {
                _isSliderFirstTime = false;
            }

            // Refreshes the enabled or disabled arrow images from the new position; both are
            // disabled-looking at the corresponding end of the list.
            TogglePrevButton(_currentSliderPoint);
            ToggleNextButton(_currentSliderPoint);
        }

        /// <summary>
        /// Runs until IsPlaying is false, the list ends, or a newer call bumps _playGeneration. The
        /// delay is rounded milliseconds: at 1.5x, 1000 / 1.5 = 666.67 rounds to 667.
        /// </summary>
        async Task Play()
        {
            if (SliderPointItemSource?.Count() > 0)
            {
                int delayInMilliseconds = (int)Math.Round((double)DEFAULT_PLAY_SPEED_IN_MILLISECONDS / _currentPlaySpeedValue);
                var generation = ++_playGeneration;

                // If playback starts on the last point, clearing the current point makes the loop
                // start over from the first point.
                if (SliderPointItemSource.IndexOf(_currentSliderPoint) == SliderPointItemSource.Count() - 1)
                {
                    _currentSliderPoint = default(T);
                }

                var currentSliderPoint = _currentSliderPoint ?? SliderPointItemSource.First();
                // Starting from the first point re-selects it with restartSlider, so its event
                // reports the last point as previous. Starting mid-list selects nothing yet; the
                // first step moves to the next point.
                if (currentSliderPoint.SnapshotId == SliderPointItemSource.First().SnapshotId)
                    SetCurrentSliderPointTo(currentSliderPoint, restartSlider: true);

                // Waits one step before the first advance, so the starting point stays visible for
                // a full interval.
                await Task.Delay(delayInMilliseconds);

                while (IsPlaying == true && generation == _playGeneration)
                {
                    var nextSliderPoint = GetNextSliderPoint(currentSliderPoint);

                    // Reaching the end stops playback through the IsPlaying setter, which swaps
                    // back to the play image and re-enables the slider.
                    if (nextSliderPoint is null)
                    {
                        IsPlaying = false;
                        break;
                    }

                    if (SpeedChanged)
                    {
                        SpeedChanged = false;

                        delayInMilliseconds = (int)Math.Round((double)DEFAULT_PLAY_SPEED_IN_MILLISECONDS / _currentPlaySpeedValue);
                    }

                    SetCurrentSliderPointTo(nextSliderPoint);

                    await Task.Delay(delayInMilliseconds);

                    // The loop tracks its own position instead of reading _currentSliderPoint. A
                    // selection made elsewhere during playback does not redirect the next step.
                    currentSliderPoint = nextSliderPoint;
                }
            }
        }

        void JumpBackHome()
        {
            if (SliderPointItemSource?.Count() > 0)
            {
                SetCurrentSliderPointTo(SliderPointItemSource.First());
            }
        }

        void JumpToPrev()
        {
            if (SliderPointItemSource?.Count() > 0)
            {
                // With nothing selected yet, the first point has no predecessor, so the tap does
                // nothing.
                var currentSliderPoint = _currentSliderPoint ?? SliderPointItemSource.First();

                var prevSliderPoint = GetPrevSliderPoint(currentSliderPoint);
                if (prevSliderPoint != null)
                {
                    SetCurrentSliderPointTo(prevSliderPoint);
                }
            }
        }

        void JumpToNext()
        {
            if (SliderPointItemSource?.Count() > 0)
            {
                // With nothing selected yet, "next" selects the first point instead of the second.
                if (_currentSliderPoint is null)
                {
                    SetCurrentSliderPointTo(SliderPointItemSource.First());
                }
                else
                {
                    var nextSliderPoint = GetNextSliderPoint(_currentSliderPoint);

                    if (nextSliderPoint != null)
                    {
                        SetCurrentSliderPointTo(nextSliderPoint);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null (default) at the last index, or when the source is empty or the point is
        /// null. For 5 points, index 4 gives null and index 2 gives the point at 3.
        /// </summary>
        T GetNextSliderPoint(T currentSliderPoint)
        {
            T nextSliderPoint = default(T);
            var sliderTotalCount = SliderPointItemSource?.Count();

            if (sliderTotalCount > 0 && currentSliderPoint is not null)
            {
                var maxCountIndex = sliderTotalCount - 1;

                var sliderIndex = SliderPointItemSource.IndexOf(currentSliderPoint);

                if (sliderIndex < maxCountIndex)
                    nextSliderPoint = SliderPointItemSource[sliderIndex + 1];
            }

            return nextSliderPoint;
        }

        /// <summary>
        /// Mirror of GetNextSliderPoint. It returns null at index 0, or when the source is empty or
        /// the point is null; otherwise it returns the item one index lower.
        /// </summary>
        T GetPrevSliderPoint(T currentSliderPoint)
        {
            T prevSliderPoint = default(T);
            var sliderTotalCount = SliderPointItemSource?.Count();

            if (sliderTotalCount > 0 && currentSliderPoint is not null)
            {
                var minCountIndex = 0;

                var sliderIndex = SliderPointItemSource.IndexOf(currentSliderPoint);

                if (sliderIndex > minCountIndex)
                    prevSliderPoint = SliderPointItemSource[sliderIndex - 1];
            }

            return prevSliderPoint;
        }

        #region View Controller

        /// <summary>
        /// Exactly one of the two images is visible, which is what lets them share one tap
        /// recognizer.
        /// </summary>
        void TogglePlayPauseButton(bool isPlaying)
        {
            _playButton.IsVisible = !isPlaying;
            _pauseButton.IsVisible = isPlaying;
        }

        void TogglePrevButton(T currentSliderPoint)
        {
            if (_prevButton is not null)
            {
                // The enabled image shows only when an earlier point exists; otherwise the
                // disabled image replaces it.
                var hasPrevSliderPoint = GetPrevSliderPoint(currentSliderPoint) is not null ? true : false;

                _prevButtonImage.IsVisible = hasPrevSliderPoint;
                _prevDisabledButtonImage.IsVisible = !hasPrevSliderPoint;
            }
        }

        void ToggleNextButton(T currentSliderPoint)
        {
            if (_nextButton is not null)
            {
                var hasNextSliderPoint = GetNextSliderPoint(currentSliderPoint) is not null ? true : false;

                _nextButtonImage.IsVisible = hasNextSliderPoint;
                _nextDisabledButtonImage.IsVisible = !hasNextSliderPoint;
            }
        }

        #endregion View Controller

        #region UI Events

        /// <summary>
        /// Toggles playback and, when it turns on, awaits the loop; when it turns off, the running
        /// loop stops at its next check. Being async void, any exception from Play is not returned
        /// to a caller.
        /// </summary>
        async void PlayPauseTapGesture_Tapped(object sender, EventArgs e)
        {
            IsPlaying = !IsPlaying;

            if (_playButton != null && IsPlaying == true)
            {
                await Play();
            }
        }

        void PrevGesture_Tapped(object sender, EventArgs e)
        {
            // Manual stepping always stops playback first, so the loop does not move the slider
            // again after the jump.
            IsPlaying = false;
            JumpToPrev();
        }

        void NextGesture_Tapped(object sender, EventArgs e)
        {
            IsPlaying = false;
            JumpToNext();
        }

        #endregion UI Events
    }
}
