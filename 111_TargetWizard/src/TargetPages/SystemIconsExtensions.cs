/*
 * Converts System.Drawing icons into WPF ImageSource objects and provides a lookup from
 * MessageBoxImage values to the standard system icons.
 */
namespace TargetWizard.TargetPages
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public static class SystemIconsExtensions
    {
        /// <summary>
        /// Built once, when the class is first used. Warning, Error, Stop and Information share
        /// values with these four keys, so they find the same entries. None has no entry.
        /// </summary>
        public static readonly Dictionary<MessageBoxImage, ImageSource> MessagesIcons =
                             new Dictionary<MessageBoxImage, ImageSource>
                             {
                                 [MessageBoxImage.Exclamation] = ToImageSource(SystemIcons.Exclamation),
                                 [MessageBoxImage.Hand] = ToImageSource(SystemIcons.Error),
                                 [MessageBoxImage.Asterisk] = ToImageSource(SystemIcons.Information),
                                 [MessageBoxImage.Question] = ToImageSource(SystemIcons.Question)
                             };

        public static ImageSource ToImageSource(this Icon icon)
        {
            // Int32Rect.Empty takes the whole icon, and the empty size options keep its native
            // size.
            return Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
