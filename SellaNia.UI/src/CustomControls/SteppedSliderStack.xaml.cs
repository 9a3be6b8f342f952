/*
 * Stepped integer slider: each slider position stands for a multiple of StepValue between MinValue
 * and MaxValue, and a grid of labels below shows every value that can be chosen. The range is set
 * when the slider's Renderer or Width changes. Moving the thumb snaps it to a whole position and
 * writes the matching multiple back to Value. Building throws unless MaxValue, MinValue and Value
 * are all multiples of StepValue.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SteppedSliderStack
    {
        /// <summary>
        /// All of these bindable properties are two-way; the defaults give steps of 5 from 10 to
        /// 30, with Value starting at 30.
        /// </summary>
        public static readonly BindableProperty StepValueProperty = BindableProperty.Create("StepValue", typeof(int),
            typeof(SteppedSliderStack), 5, BindingMode.TwoWay);

        public static readonly BindableProperty MinValueProperty = BindableProperty.Create("MinValue", typeof(int),
            typeof(SteppedSliderStack), 10, BindingMode.TwoWay);

        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create("MaxValue", typeof(int),
            typeof(SteppedSliderStack), 30, BindingMode.TwoWay);

        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(int),
            typeof(SteppedSliderStack), 30, BindingMode.TwoWay);

        public static readonly BindableProperty SliderThumbColorProperty = BindableProperty.Create("SliderThumbColor", typeof(string),
            typeof(SteppedSliderStack), "#20C3F3", BindingMode.TwoWay);

        /// <summary>
        /// Values in slider order; null until the first BuildSlider call fills it.
        /// </summary>
        List<int> _values;

        public int StepValue
        {
            get => (int) GetValue(StepValueProperty);
            set => SetValue(StepValueProperty, value);
        }

        public int MinValue
        {
            get => (int) GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public int MaxValue
        {
            get => (int) GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public int Value
        {
            get => (int) GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
     
        public string SliderThumbColor
        {
            get => (string)GetValue(SliderThumbColorProperty);
            set => SetValue(SliderThumbColorProperty, value);
        }
    
        public SteppedSliderStack()
        {
            InitializeComponent();

            slider.BindingContext = this;
            // Building on Renderer or Width changes waits until the slider is being laid out, and
            // each such change applies the range and value again.
            slider.PropertyChanged +=
                (sender, e) =>
                {
                    if (e.PropertyName == "Renderer" || e.PropertyName == "Width")
                    {
                        BuildSlider();
                    }
                };
        }

        void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Ignores changes until the value list exists, including the slider.Value set inside
            // the first BuildSlider call.
            if (_values == null)
            {
                return;
            }

            // Position p maps to list index p - Minimum; with the defaults, position 1 gives index
            // 0 (10) and position 5 gives index 4 (30). Writing the rounded position back snaps
            // the thumb.
            int result = (int) Math.Round(e.NewValue);

            Value = _values[result - (int) slider.Minimum];

            slider.Value = result;

            if (slider.Value != result)
            {
                slider.Value = result;
            }
        }

        List<int> GetValues()
        {
            List<int> values = new List<int>();

            // Walks multiples of StepValue from 0 up to and including MaxValue and keeps those at
            // or above MinValue; the defaults give 10, 15, 20, 25, 30.
            for (int i = 0; i <= MaxValue / StepValue; i++)
            {
                int value = i * StepValue;

                if (value >= MinValue)
                {
                    values.Add(value);
                }
            }
            return values;
        }

        void BuildSlider()
        {
            CheckBindingValues();
            // A position is value/StepValue - 1, so the defaults give a range of 1 to 5 starting
            // at 5; list entry k holds (Minimum + k + 1) * StepValue.
            slider.Maximum = (MaxValue / StepValue) - 1;
            slider.Minimum = (MinValue / StepValue) - 1;
            slider.Value = (Value / StepValue) - 1;

            if (Device.RuntimePlatform == Device.Android)
            {
                slider.ThumbImage = new FileImageSource { File = "ic_moving_general_blue" };
            }

            if (!string.IsNullOrEmpty(SliderThumbColor))
            {
                slider.ThumbColor = Color.FromHex(string.IsNullOrEmpty(SliderThumbColor) ? string.Empty : SliderThumbColor);
            }

            // The value list and labels are built only once; later calls only set range, value and
            // thumb again.
            if (_values != null)
            {
                return;
            }

            _values = GetValues();

            // One equal star column per value spaces the labels evenly in row 0.
            var col = new ColumnDefinitionCollection();
            for (var n = 0; n < _values.Count; n++)
            {
                col.Add(new ColumnDefinition { Width = GridLength.Star });
            }
            labeledGrid.ColumnDefinitions = col;

            for (var i = 0; i < _values.Count; i++)
            {
                int tick = _values[i];
                var label = new Label { Text = tick.ToString(), HorizontalTextAlignment = TextAlignment.Center, HeightRequest = 25, TextColor = Color.Black, LineBreakMode = LineBreakMode.NoWrap };
                labeledGrid.Children.Add(label, i, 0);
            }
        }

        public void CheckBindingValues()
        {
            // A StepValue of zero makes these modulo checks throw DivideByZeroException before any
            // range is set.
            if ((MaxValue % StepValue) != 0)
            {
                throw new Exception(string.Format("Slider's MaxValue: {0} should be a multiplier of StepValue: {1}", MaxValue, StepValue));
            }

            if ((Value % StepValue) != 0)
            {
                throw new Exception(string.Format("Slider's Value: {0} should be a multiplier of StepValue: {1}", Value, StepValue));
            }

            if ((MinValue % StepValue) != 0)
            {
                throw new Exception(string.Format("Slider's MinValue: {0} should be a multiplier of StepValue: {1}", MinValue, StepValue));
            }
        }
    }
}
