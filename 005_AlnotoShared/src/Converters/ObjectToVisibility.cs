/*
 * Turns any bound value into a visibility: non-null shows the element and null collapses it, with
 * IsInverted swapping the two.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Alnoto.Shared.Converters
{
    public class ObjectToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isVisible = value != null;
            if (IsInverted)
            {
                isVisible = !isVisible;
            }
            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        /// <summary>
        /// Set on the converter instance, so every binding sharing it gets the same inversion.
        /// </summary>
        public bool IsInverted { get; set; }
    }
}
