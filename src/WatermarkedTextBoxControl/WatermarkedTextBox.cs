/*
 * A TextBox that shows watermark content while its text is empty and it does not have focus. It
 * finds the "watermarkContent" template part and shows or hides it when the template is applied,
 * the Watermark changes, the text changes while unfocused, and focus arrives or leaves. When
 * UpdateSource is true, which is the default, each text change is also pushed straight to the
 * source of the Text binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WatermarkedTextBoxControl
{
    public class WatermarkedTextBox : TextBox
    {
        /// <summary>
        /// Null until OnApplyTemplate finds the template part, and every visibility update checks
        /// for that. If the template has no ContentControl named "watermarkContent", no watermark
        /// ever shows.
        /// </summary>
        private ContentControl WatermarkContent;

        /// <summary>
        /// A change to Watermark re-evaluates visibility once the template part exists.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(object), typeof(WatermarkedTextBox),
            new PropertyMetadata(OnWatermarkPropertyChanged));

        public static readonly DependencyProperty WatermarkStyleProperty = DependencyProperty.Register("WatermarkStyle", typeof(Style), typeof(WatermarkedTextBox),
            null);

        //you have to use binding to be able to directly update source
        public static readonly DependencyProperty UpdateSourceProperty = DependencyProperty.Register("UpdateSource", typeof(bool), typeof(WatermarkedTextBox),
            new PropertyMetadata(true, UpdateSourcePropertyChanged));

        public Style WatermarkStyle
        {
            get
            {
                return (base.GetValue(WatermarkedTextBox.WatermarkStyleProperty) as Style);
            }
            set
            {
                base.SetValue(WatermarkedTextBox.WatermarkStyleProperty, value);
            }
        }

        public object Watermark
        {
            get
            {
                return base.GetValue(WatermarkedTextBox.WatermarkProperty);
            }
            set
            {
                base.SetValue(WatermarkedTextBox.WatermarkProperty, value);
            }
        }

        public bool UpdateSource
        {
            get
            {
                return (bool)base.GetValue(WatermarkedTextBox.UpdateSourceProperty);
            }
            set
            {
                base.SetValue(WatermarkedTextBox.UpdateSourceProperty, value);
            }
        }

        public WatermarkedTextBox()
            : base()
        {
            // Makes the control use its own default style and template, not the ones for TextBox.
            base.DefaultStyleKey = typeof(WatermarkedTextBox);

            base.TextChanged += new TextChangedEventHandler(WatermarkedTextBox_TextChanged);
        }

        public static void UpdateSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WatermarkedTextBox watermarkedTextBox = d as WatermarkedTextBox;
            bool newValue = (bool)e.NewValue;

            if (!newValue)
            {
                watermarkedTextBox.UpdateSource = false;
            }
        }

        //update source here
        void WatermarkedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var watermarkedTextBox = sender as WatermarkedTextBox;
            // A TextBox binding normally updates its source only when focus is lost; this pushes
            // every change at once. Text without a binding is skipped.
            if (watermarkedTextBox.UpdateSource)
            {
                var be = watermarkedTextBox.GetBindingExpression(TextBox.TextProperty);
                if (be != null)
                {
                    be.UpdateSource();
                }
            }
            // Text set or cleared in code while the box is not focused updates the watermark too.
            if ((WatermarkContent != null) && (FocusManager.GetFocusedElement() != this))
            {
                DetermineWatermarkContentVisibility();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The part must be a ContentControl named "watermarkContent"; otherwise the "as" cast
            // gives null and every visibility update is skipped.
            WatermarkContent = base.GetTemplateChild("watermarkContent") as ContentControl;
            if (WatermarkContent != null)
            {
                DetermineWatermarkContentVisibility();
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            //if the users have just got the focus to the watermaker textbox and there is no text entered, hide the watermark content
            if ((WatermarkContent != null) && (string.IsNullOrEmpty(this.Text)))
            {
                WatermarkContent.Visibility = Visibility.Collapsed;
            }

            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            //if the users have focus away without entering a text, we will show the watermarkContent again
            if ((WatermarkContent != null) && (string.IsNullOrEmpty(this.Text)))
            {
                WatermarkContent.Visibility = Visibility.Visible;
            }

            base.OnLostFocus(e);
        }

        private static void OnWatermarkPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            WatermarkedTextBox watermarkedTextBox = sender as WatermarkedTextBox;
            if (watermarkedTextBox != null)
            {
                if (watermarkedTextBox.WatermarkContent != null)
                {
                    watermarkedTextBox.DetermineWatermarkContentVisibility();
                }
            }
        }

        /// <summary>
        /// Callers must make sure WatermarkContent is not null. Null or empty Text shows the
        /// watermark, and any other text hides it.
        /// </summary>
        private void DetermineWatermarkContentVisibility()
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                this.WatermarkContent.Visibility = Visibility.Visible;
            }
            else
            {
                this.WatermarkContent.Visibility = Visibility.Collapsed;
            }
        }
    }
}
