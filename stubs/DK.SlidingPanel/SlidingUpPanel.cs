// Stand-in for DK.SlidingPanel's SlidingUpPanel: a panel that slides up over a page. No animation
// is drawn: the panel keeps its state and its parts, and raises the state event.
using System;
using Xamarin.Forms;

namespace DK.SlidingPanel.Interface
{
    /// <summary>
    /// A panel made of a picture, a title, a header, a body and a floating action button, resting
    /// Closed, MidAnchored or Expanded. It starts Closed. Every Show/Hide call raises
    /// WhenSlidingPanelStateChanging, even when the panel already rests there. The title tap
    /// toggles between Expanded and MidAnchored; a pan up expands it and a pan down from
    /// Expanded brings it back to MidAnchored. The page puts these gestures on its views.
    /// </summary>
    public class SlidingUpPanel : ContentView, ISlidingPanel
    {
        /// <summary>The default time of a move, in milliseconds.</summary>
        public const uint DefaultLength = 250;

        public static readonly BindableProperty PictureViewProperty = BindableProperty.Create(nameof(PictureView), typeof(View), typeof(SlidingUpPanel), propertyChanged: OnPartChanged);

        public static readonly BindableProperty TitleViewProperty = BindableProperty.Create(nameof(TitleView), typeof(View), typeof(SlidingUpPanel), propertyChanged: OnPartChanged);

        public static readonly BindableProperty HeaderViewProperty = BindableProperty.Create(nameof(HeaderView), typeof(View), typeof(SlidingUpPanel), propertyChanged: OnPartChanged);

        public static readonly BindableProperty BodyViewProperty = BindableProperty.Create(nameof(BodyView), typeof(View), typeof(SlidingUpPanel), propertyChanged: OnPartChanged);

        public static readonly BindableProperty PrimaryFloatingActionButtonProperty = BindableProperty.Create(nameof(PrimaryFloatingActionButton), typeof(View), typeof(SlidingUpPanel), propertyChanged: OnPartChanged);

        readonly StackLayout _parts = new StackLayout { Spacing = 0 };
        double _panTotalY;

        public SlidingUpPanel()
        {
            TitlePanelTapGesture.Tapped += (sender, e) =>
            {
                if (CurrentState == SlidingPanelState.Expanded)
                {
                    ShowCollapsedPanel();
                }
                else
                {
                    ShowExpandedPanel();
                }
            };
            PanelPanGesture.PanUpdated += OnPanUpdated;
            Content = _parts;
        }

        /// <summary>Raised on every move, with the state left and the state reached (already CurrentState).</summary>
        public event EventHandler<StateChangingEventArgs> WhenSlidingPanelStateChanging;

        public SlidingPanelState CurrentState { get; private set; } = SlidingPanelState.Closed;

        public TapGestureRecognizer TitlePanelTapGesture { get; } = new TapGestureRecognizer();

        public PanGestureRecognizer PanelPanGesture { get; } = new PanGestureRecognizer();

        public View PictureView
        {
            get => (View)GetValue(PictureViewProperty);
            set => SetValue(PictureViewProperty, value);
        }

        public View TitleView
        {
            get => (View)GetValue(TitleViewProperty);
            set => SetValue(TitleViewProperty, value);
        }

        public View HeaderView
        {
            get => (View)GetValue(HeaderViewProperty);
            set => SetValue(HeaderViewProperty, value);
        }

        public View BodyView
        {
            get => (View)GetValue(BodyViewProperty);
            set => SetValue(BodyViewProperty, value);
        }

        public View PrimaryFloatingActionButton
        {
            get => (View)GetValue(PrimaryFloatingActionButtonProperty);
            set => SetValue(PrimaryFloatingActionButtonProperty, value);
        }

        public void ShowCollapsedPanel(uint length = DefaultLength)
        {
            MoveTo(SlidingPanelState.MidAnchored);
        }

        public void ShowExpandedPanel(uint length = DefaultLength)
        {
            MoveTo(SlidingPanelState.Expanded);
        }

        public void HidePanel(uint length = DefaultLength)
        {
            MoveTo(SlidingPanelState.Closed);
        }

        void MoveTo(SlidingPanelState state)
        {
            var oldState = CurrentState;
            CurrentState = state;
            WhenSlidingPanelStateChanging?.Invoke(this, new StateChangingEventArgs(oldState, state));
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    _panTotalY = 0;
                    break;
                case GestureStatus.Running:
                    _panTotalY = e.TotalY;
                    break;
                case GestureStatus.Completed:
                    if (_panTotalY < 0 && CurrentState != SlidingPanelState.Expanded)
                    {
                        ShowExpandedPanel();
                    }
                    else if (_panTotalY > 0 && CurrentState == SlidingPanelState.Expanded)
                    {
                        ShowCollapsedPanel();
                    }
                    break;
            }
        }

        /// <summary>The parts stand one above the other, in this order, so they share the panel's binding context.</summary>
        static void OnPartChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var panel = (SlidingUpPanel)bindable;
            panel._parts.Children.Clear();
            foreach (var part in new[] { panel.PictureView, panel.TitleView, panel.HeaderView, panel.BodyView, panel.PrimaryFloatingActionButton })
            {
                if (part != null)
                {
                    panel._parts.Children.Add(part);
                }
            }
        }
    }
}
