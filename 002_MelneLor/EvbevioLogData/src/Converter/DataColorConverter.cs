using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace EvbevioLogData.Converter
{
    /// <summary>
    /// Turns a catalog entry's LogType text into the small icon of its grid cell: "-" (no event of
    /// that type) gives no image, any other value a red square.
    /// </summary>
    public class DataColorConverter : MarkupExtension, IValueConverter
    {
        private static readonly ImageSource EventImage = CreateEventImage();

        private static ImageSource CreateEventImage()
        {
            DrawingImage image = new DrawingImage(new GeometryDrawing(Brushes.Red, null, new RectangleGeometry(new Rect(0, 0, 10, 10))));
            image.Freeze();
            return image;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strValue = value as string;
            if (string.IsNullOrEmpty(strValue) || strValue == "-")
            {
                return null;
            }
            return EventImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
