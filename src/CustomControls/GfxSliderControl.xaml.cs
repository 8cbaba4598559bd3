/*
 * Provides a labelled slider with a value readout, plus the view model it binds to. The view
 * forwards each slider movement to GfxSliderControlViewModel.SliderChanged, which passes the
 * rounded value to a caller-supplied delegate; setting the model's Value does the same. The
 * SmallChange step fixes how many decimals Value is rounded to, and TickFrequency selects how
 * CurrentValue is formatted. Title drives the automation name and whether the slider takes over
 * the label's row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using GfxUI.Display;

namespace GfxUI.CustomControls
{
    /// <summary>
    /// Interaction logic for GfxSliderControl.xaml
    /// </summary>
    public partial class GfxSliderControl
    {

        public GfxSliderControl()
        {
            InitializeComponent();
            // Under the Hebrew UI culture the value readout is forced left-to-right, and under the
            // Arabic (Saudi Arabia) culture right-to-left. Other cultures keep the inherited
            // direction.
            if(Thread.CurrentThread.CurrentUICulture.Name == "he-IL")
            {
                Value.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            }
            if (Thread.CurrentThread.CurrentUICulture.Name == "ar-SA")
            {
                Value.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

        }

        public void HideValue()
        {
            Value.Visibility = Visibility.Collapsed;
        }

        public void Disable()
        {
            sliderName.IsEnabled = false;
            Value.IsEnabled = false;
            lblText.IsEnabled = false;
        }

        /// <summary>
        /// Acts only when the label text is empty: the label is collapsed and the slider grid moves
        /// up into row 0, taking the label's place. A non-empty label leaves the layout unchanged.
        /// </summary>
        public void AdjustSpaceWithoutLabel()
        {
            if (lblText.Text.Equals(""))
            {
                lblText.Visibility = Visibility.Collapsed;
                Grid.SetRow(gridSlider, 0);
            }

        }



        public void Enable()
        {
            sliderName.IsEnabled = true;
            Value.IsEnabled = true;
            lblText.IsEnabled = true;

        }

        private void SliderNameValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            GfxSliderControlViewModel gfxsvm = DataContext as GfxSliderControlViewModel;
            // Ignored unless the data context is a GfxSliderControlViewModel.
            if (null != gfxsvm)
            {
                gfxsvm.SliderChanged();
            }
        }
    }

    public class GfxSliderControlViewModel : BaseViewModel
    {
        private string title;
        private double sliderMinimum;
        private double sliderMaximum;
        private double currentSelectedIndex;
        /// <summary>
        /// Callback that receives the rounded Value each time SliderChanged runs; when it is null,
        /// no one is notified.
        /// </summary>
        public GfxUtils.ValueChangedDelegate ValueChanged;
        private float tickFrequency;
        private float smallChange;
        private double _largeChange;
        /// <summary>
        /// Number of decimal places Value is rounded to. It starts at 0 and is raised by the
        /// SmallChange setter.
        /// </summary>
        private int decimalValue;

        /// <summary>
        /// The step sets both the tick frequency and the small change, so the rounding precision is
        /// fixed before Value is assigned. The delegate is stored last, so assigning the initial
        /// value runs SliderChanged with no callback, and the caller is not notified during
        /// construction.
        /// </summary>
        public GfxSliderControlViewModel(string label, double minimum, double maximum, double currentVal, GfxUtils.ValueChangedDelegate valueChangedDelegate, float stepChange)
        {

            this.Title = label;
            this.TickFrequency = stepChange;
            this.SmallChange = stepChange;
            this.LargeChange = 1;
            this.SliderMinimum = minimum;
            this.SliderMaximum = maximum;
            this.Value = currentVal;
            this.ValueChanged = valueChangedDelegate;
        }
        /// <summary>
        /// Constructor method.
        /// </summary>
        /// 
        public GfxSliderControlViewModel()
        {

            // Whole-number steps leave decimalValue at 0, so Value is rounded to an integer.
            TickFrequency = 1;
            SmallChange = 1;
            LargeChange = 1;


        }

        /// <summary>
        /// The title of the control.
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                // AutomationName and SliderPosition are computed from Title, so bindings to them
                // are told to refresh as well.
                this.NotifyPropertyChanged("Title");
                this.NotifyPropertyChanged("AutomationName");
                this.NotifyPropertyChanged("SliderPosition");

            }
        }

        /// <summary>
        /// The minimum value of the slider.
        /// </summary>
        public double SliderMinimum
        {
            get { return this.sliderMinimum; }
            set
            {
                this.sliderMinimum = value;
                this.NotifyPropertyChanged("SliderMinimum");
            }
        }

        /// <summary>
        /// The maximum value of the slider.
        /// </summary>
        public double SliderMaximum
        {
            get { return this.sliderMaximum; }
            set
            {
                this.sliderMaximum = value;
                this.NotifyPropertyChanged("SliderMaximum");
            }
        }

        /// <summary>
        /// The current value of the slider.
        /// </summary>
        public double Value
        {
            get
            {
                // The stored value stays unrounded and only reads are rounded. For example, 2.46
                // with decimalValue 1 reads as 2.5.
                return Math.Round(currentSelectedIndex, decimalValue);
            }
            set
            {
                this.currentSelectedIndex = value;
                this.NotifyPropertyChanged("Value");
                // CurrentValue is the formatted text of Value, so it is refreshed along with it.
                // SliderChanged then pushes the new value to the callback.
                this.NotifyPropertyChanged("CurrentValue");

                this.SliderChanged();
            }
        }

        public string CurrentValue
        {
            get
            {
                string val = "";
                // The format depends on the exact tick step: 0.01 uses the culture's default
                // fixed-point digits, 0.1 uses one decimal, and 1 uses the plain number. Any other
                // step gives an empty string.
                if (0.01f == tickFrequency)
                    val = Value.ToString("F", System.Globalization.CultureInfo.CurrentCulture);
                else if (0.1f == tickFrequency)
                    val =  Value.ToString("F1", System.Globalization.CultureInfo.CurrentCulture);
                else if (1 == tickFrequency)
                    val =  Value.ToString(System.Globalization.CultureInfo.CurrentCulture);
                return val;
            }
                
        }

        /// <summary>
        /// The frequency of the ticks used to move the slider point.
        /// </summary>
        public float TickFrequency
        {
            get { return this.tickFrequency; }
            set
            {
                this.tickFrequency = (float)value;
                this.NotifyPropertyChanged("TickFrequency");
            }
        }

        /// <summary>
        /// The small change property for the slider.
        /// Determines the number of digits of value to be visible on the Value text
        /// </summary>
        public float SmallChange
        {
            get
            {
                return smallChange;
            }
            set
            {
                smallChange = value;
                // Counts decimals for steps below 1 by multiplying by 10 until the magnitude
                // exceeds 1. For example, 0.5 becomes 5 after one pass, so decimalValue grows by
                // 1. Steps of 1 or more leave decimalValue as it is.
                float tempVal = smallChange;
                if (smallChange < 1)
                {
                   while (Math.Abs(tempVal) <= 1)
                     {
                        tempVal = tempVal * 10;
                        decimalValue++;
                     }
                }
                this.NotifyPropertyChanged("SmallChange");
            }
        }

        public string AutomationName
        {
            get
            {
                // Returns the resource text for the title with the suffix appended, or the suffix
                // alone when there is no title.
                if (this.Title != null)
                    return Utils.LoadENUResource(this.Title) + "SliderValue";
                else
                    return "SliderValue";
            }
        }

        public double LargeChange
        {
            get { return _largeChange; }
            set
            {
                _largeChange = value;
                this.NotifyPropertyChanged("LargeChange");
            }
        }

        public double SliderPosition
        {
            get
            {
                // Returns 0 without a title and 1 with one, while SliderRowSpan returns 2 without
                // a title and 1 with one.
                if (Title == null || Title.Equals(""))
                    return 0.0;
                return 1.0;
            }

        }
        public double SliderRowSpan
        {
            get
            {
                if (Title == null || Title.Equals(""))
                    return 2.0;
                return 1.0;
            }

        }

        /// <summary>
        /// Call the value changed delegate.
        /// </summary>
        public void SliderChanged()
        {
            // The callback receives the rounded Value, not the raw stored number.
            if (this.ValueChanged != null)
                this.ValueChanged(this.Value);
        }

    }
}
