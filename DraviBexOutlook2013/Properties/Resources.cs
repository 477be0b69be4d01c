/*
 * Supplies the ribbon's named images as plain light-gray 32×32 bitmaps. Each property initializer
 * calls Blank once when the class is first used, so every name holds its own bitmap and repeated
 * reads return that same instance.
 */
using System.Drawing;

namespace DraviBexOutlook2013.Properties
{
    /// <summary>
    /// The ribbon's images: one blank placeholder for each name, created once.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap about { get; } = Blank();
        internal static Bitmap cloud { get; } = Blank();
        internal static Bitmap cloud_down { get; } = Blank();
        internal static Bitmap cloud_sync { get; } = Blank();
        internal static Bitmap cloud_up { get; } = Blank();
        internal static Bitmap configuration { get; } = Blank();
        internal static Bitmap error { get; } = Blank();
        internal static Bitmap ok { get; } = Blank();
        internal static Bitmap syncronize { get; } = Blank();
        internal static Bitmap warning { get; } = Blank();
        internal static Bitmap web { get; } = Blank();

        private static Bitmap Blank()
        {
            Bitmap bitmap = new Bitmap(32, 32);
            // The using block disposes only the Graphics; the bitmap it drew on is returned
            // intact.
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.LightGray);
            }
            return bitmap;
        }
    }
}
