/*
 * Saves the icon into a memory stream and decodes that stream as a Bitmap. The static Converter
 * instance serves bindings, and the conversion only runs one way.
 */
using System;
using System.Globalization;
using System.IO;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Media.Imaging;

namespace AvalonStudio.Shell.Converters
{
    /// <summary>
    /// Turns a window's icon into an image that the title bar can show.
    /// </summary>
    public class IconImageConverter : IValueConverter
    {
        public static readonly IconImageConverter Converter = new IconImageConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, null included, yields no image.
            if (value is not WindowIcon icon)
                return null;
            var stream = new MemoryStream();
            icon.Save(stream);
            // Rewind, since Save leaves the position at the end.
            stream.Position = 0;
            return new Bitmap(stream);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
