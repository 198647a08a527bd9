/*
 * Turns a bound BitmapImage into an ImageBrush so an image can be used where a brush is expected;
 * it works for one-way bindings only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace groupSMS
{
    public class ImageBrushConverter: IValueConverter
    {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value of any other type throws InvalidCastException here; null gives a
            // brush with no image source.
            BitmapImage image = (BitmapImage)value;
            ImageBrush brush = new ImageBrush();
            if (image != null)
                brush.ImageSource = image;

            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
