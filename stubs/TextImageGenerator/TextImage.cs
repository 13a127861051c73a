// Stand-in for the TextImageGenerator package, which is not served: draws a text as a bitmap
// with System.Drawing, with only the members the site calls.
using System;
using System.Drawing;

namespace TextImageGenerator
{
    /// <summary>
    /// Draws Text in Font and FontColor on a white bitmap sized to the text.
    /// </summary>
    public class TextImage
    {
        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 12f);
        public string Text { get; set; } = string.Empty;
        public Color FontColor { get; set; } = Color.Black;

        public Bitmap GenerateBMP()
        {
            SizeF size;
            using (var probe = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(probe))
                size = g.MeasureString(Text, Font);

            var bmp = new Bitmap(Math.Max(1, (int)Math.Ceiling(size.Width)), Math.Max(1, (int)Math.Ceiling(size.Height)));
            using (var g = Graphics.FromImage(bmp))
            using (var brush = new SolidBrush(FontColor))
            {
                g.Clear(Color.White);
                g.DrawString(Text, Font, brush, 0, 0);
            }
            return bmp;
        }
    }
}
