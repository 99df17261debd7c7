/*
 * Draws a bitmap centered on a point and keeps half the width and height in step with its size; a
 * null bitmap gives a 0x0 sprite that draws nothing.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace MicroGame
{
    class Sprite
    {
        private int width;
        private int height;
        int widthHalf;
        int heightHalf;
        Bitmap bitmap;

        /// <summary>
        /// For subclasses that draw by other means and leave bitmap null.
        /// </summary>
        protected Sprite() { }

        public Sprite(Bitmap b)
        {
            bitmap = b; 

            if (b == null)
            {
                Width = Height = 0;
                return;
            }

            Width = b.Width;
            Height = b.Height;    
        }

        public virtual int Width
        {
            get { return width; }
            set
            {
                width = value;
                widthHalf = width / 2;
            }
        }

        public virtual int Height
        {
            get { return height; }
            set
            {
                height = value;
                heightHalf = height / 2;
            }
        }

        public virtual void Draw(Graphics g, int x, int y)
        {
            if (bitmap != null)
                g.DrawImage(bitmap, x - widthHalf, y - heightHalf);
        }

        public void Draw(Graphics g, Point p)
        {
            Draw(g, p.X, p.Y);
        }

    }
}
