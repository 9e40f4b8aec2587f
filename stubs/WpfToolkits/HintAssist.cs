// Stand-in for the third-party MaterialDesignThemes WPF toolkit (not served by any registry): only
// HintAssist. The hint is the element's tooltip and, on a TextBox, grey text drawn inside it: as a
// placeholder while empty, and small at the right edge when IsFloating and text is present.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
            "Hint", typeof(object), typeof(HintAssist), new PropertyMetadata(null, Changed));
        public static readonly DependencyProperty IsFloatingProperty = DependencyProperty.RegisterAttached(
            "IsFloating", typeof(bool), typeof(HintAssist), new PropertyMetadata(false, Changed));
        static readonly DependencyProperty AdornerProperty = DependencyProperty.RegisterAttached(
            "HintAdorner", typeof(Adorner), typeof(HintAssist));

        public static object GetHint(DependencyObject d) => d.GetValue(HintProperty);
        public static void SetHint(DependencyObject d, object value) => d.SetValue(HintProperty, value);
        public static bool GetIsFloating(DependencyObject d) => (bool)d.GetValue(IsFloatingProperty);
        public static void SetIsFloating(DependencyObject d, bool value) => d.SetValue(IsFloatingProperty, value);

        static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Copying the hint into ToolTip is this stub's own doing; MaterialDesign's HintAssist
            // sets no tooltip and shows the hint only through its control styles.
            if (d is FrameworkElement fe) fe.ToolTip = GetHint(d);
            if (!(d is TextBox tb)) return;
            if (tb.GetValue(AdornerProperty) is Adorner a) a.InvalidateVisual();
            else if (tb.IsLoaded) Attach(tb);
            else tb.Loaded += (s, _) => Attach(tb);
        }

        static void Attach(TextBox tb)
        {
            var layer = AdornerLayer.GetAdornerLayer(tb);
            if (layer == null || tb.GetValue(AdornerProperty) != null) return;
            var a = new HintAdorner(tb);
            layer.Add(a);
            tb.SetValue(AdornerProperty, a);
            tb.TextChanged += (s, _) => a.InvalidateVisual();
            tb.IsVisibleChanged += (s, _) => a.InvalidateVisual();
            tb.SizeChanged += (s, _) => a.InvalidateVisual();
        }

        sealed class HintAdorner : Adorner
        {
            public HintAdorner(TextBox tb) : base(tb) { IsHitTestVisible = false; }

            protected override void OnRender(DrawingContext dc)
            {
                var tb = (TextBox)AdornedElement;
                string hint = GetHint(tb)?.ToString();
                bool empty = string.IsNullOrEmpty(tb.Text);
                if (string.IsNullOrEmpty(hint) || !tb.IsVisible || !empty && !GetIsFloating(tb)) return;
                var ft = new FormattedText(hint, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface(tb.FontFamily, FontStyles.Italic, FontWeights.Normal, FontStretches.Normal),
                    empty ? tb.FontSize : tb.FontSize * 0.75, Brushes.Gray, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                double x = empty ? tb.BorderThickness.Left + tb.Padding.Left + 2 : tb.ActualWidth - ft.Width - tb.BorderThickness.Right - 4;
                dc.DrawText(ft, new Point(x, (tb.ActualHeight - ft.Height) / 2));
            }
        }
    }
}
