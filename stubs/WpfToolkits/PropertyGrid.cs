// Stand-in for the third-party Xceed WPF toolkit (not served by any registry): only PropertyGrid.
// One row per public browsable read/write property of SelectedObject (label = DisplayName, tooltip
// = Description), each editor bound TwoWay to the object, which is edited in place.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.PropertyGrid")]

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyGrid : UserControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            nameof(SelectedObject), typeof(object), typeof(PropertyGrid),
            new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Build()));

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        void Build()
        {
            var grid = new Grid { Margin = new Thickness(4) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            object obj = SelectedObject;
            if (obj != null)
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(obj))
                {
                    // Read-only properties are left out here, while Xceed's grid lists them with a
                    // read-only editor. Category attributes are also ignored, whereas Xceed groups
                    // rows by category by default.
                    if (!p.IsBrowsable || p.IsReadOnly) continue;
                    Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    FrameworkElement editor;
                    DependencyProperty target;
                    if (t == typeof(bool)) { editor = new CheckBox { VerticalAlignment = VerticalAlignment.Center }; target = ToggleButton.IsCheckedProperty; }
                    else if (t.IsEnum) { editor = new ComboBox { ItemsSource = Enum.GetValues(t) }; target = Selector.SelectedItemProperty; }
                    else { editor = new TextBox(); target = TextBox.TextProperty; }
                    editor.Margin = new Thickness(2);
                    editor.SetBinding(target, new Binding(p.Name)
                    {
                        Source = obj, Mode = BindingMode.TwoWay, ValidatesOnExceptions = true,
                        ConverterCulture = CultureInfo.CurrentCulture // decimal comma as the user types it
                    });
                    var label = new TextBlock
                    {
                        Text = p.DisplayName, Margin = new Thickness(2, 2, 12, 2), VerticalAlignment = VerticalAlignment.Center,
                        ToolTip = string.IsNullOrEmpty(p.Description) ? null : p.Description
                    };
                    int row = grid.RowDefinitions.Count;
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    Grid.SetRow(label, row);
                    Grid.SetRow(editor, row);
                    Grid.SetColumn(editor, 1);
                    grid.Children.Add(label);
                    grid.Children.Add(editor);
                }
            Content = new ScrollViewer { Content = grid, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }
    }
}
