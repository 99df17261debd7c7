/*
 * Bitmap and geometry helpers that render text or a single character to a tightly sized bitmap,
 * rotate a bitmap about its center and rotate points by degrees.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace MicroGame
{
    class SpriteHelper
    {
        public static Bitmap TextToBitmap(String text, Font font, Brush brush)
        {
            // Measures with the window's Graphics, so the window must already exist.
            Graphics g = MicroWindow.Instance.Graphics;
            SizeF boxSize = g.MeasureString(text, font);
            int w = (int) Math.Ceiling(boxSize.Width);
            int h = (int) Math.Ceiling(boxSize.Height);

            Bitmap bitmap = new Bitmap(w, h);
            using (Graphics gdst = Graphics.FromImage(bitmap))
            {
                gdst.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gdst.SmoothingMode = SmoothingMode.AntiAlias;
                gdst.DrawString(text, font, brush, 0, 0);
            }
            return bitmap;
        }

        public static Bitmap CharToBitmap(Char c, Font font, Brush brush)
        {
            // Spaces yield null, so Sprite treats them as empty.
            if (c == ' ')
                return null;
            return TextToBitmap("" + c, font, brush);
        }


        public static Bitmap RotateBitmap(Bitmap alpha, Single angle)
        {
            // A square of side about √2 times the longer edge holds the image at any angle; 48x48
            // gives 68x68.
            int n = (int)Math.Ceiling(Math.Max(alpha.Width, alpha.Height) * 1.414);
            Bitmap bmp = new Bitmap(n, n);

            using (Graphics gdst = Graphics.FromImage(bmp))
            {
                // Moves the origin to the canvas center, rotates, then shifts back by half the
                // image so it is drawn centered.
                gdst.TranslateTransform(bmp.Width * 0.5f, bmp.Height * 0.5f);
                gdst.RotateTransform(angle);
                gdst.TranslateTransform(-alpha.Width * 0.5f, -alpha.Height * 0.5f);
                gdst.DrawImage(alpha, 0, 0);
            }
            return bmp;
        }


        public static Point RotatePoint(Point p, Double angle)
        {
            angle *= Math.PI / 180;
            Double c = Math.Cos(angle);
            Double s = Math.Sin(angle);

            // Standard rotation; with y pointing down, positive angles turn clockwise on screen,
            // and results truncate toward zero.
            int x = (int)(p.X * c - p.Y * s);
            int y = (int)(p.X * s + p.Y * c);
            return new Point(x, y);
        }

        public static PointF RotatePoint(PointF p, Double angle)
        {
            angle *= Math.PI / 180;
            Double c = Math.Cos(angle);
            Double s = Math.Sin(angle);

            float x = (float)(p.X * c - p.Y * s);
            float y = (float)(p.X * s + p.Y * c);
            return new PointF(x, y);
        }
    }
}
