/*
 * Keeps an ordered list of sprites and forwards drawing and size to the one selected frame;
 * RotatedSprite fills it with one frame per angle step. When no frame is selected (index -1), Draw
 * does nothing and Width and Height read as -1.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MicroGame
{
    class AnimatedSprite : Sprite
    {
        List<Sprite> frames = new List<Sprite>();
        /// <summary>
        /// -1 means no frame is selected, and it stays so until SetCurrentFrame gets an index in
        /// range.
        /// </summary>
        int currentFrame = -1;
        int nFrames = 0;

        public override void Draw(Graphics g, int x, int y)
        {
            if (currentFrame >= 0)
                frames[currentFrame].Draw(g, x, y);
        }

        public override int Height
        {
            get
            {
                if (currentFrame >= 0)
                    return frames[currentFrame].Height;
                return -1;
            }

            set
            {
                if (currentFrame >= 0)
                    frames[currentFrame].Height = value;
            }
        }

        public override int Width
        {
            get
            {
                if (currentFrame >= 0)
                    return frames[currentFrame].Width;
                return -1;
            }

            set
            {
                if (currentFrame >= 0)
                     frames[currentFrame].Width = value;
            }
        }

        public void SetCurrentFrame(int n)
        {
            // Any index outside 0..nFrames-1 clears the selection instead of throwing.
            if (n >= 0 && n < nFrames)
                currentFrame = n;
            else
                currentFrame = -1;
        }

        public int FramesCount { get { return nFrames; } }

        public void AddFrame(Sprite sprite)
        {
            frames.Add(sprite);
            nFrames++;
        }
    }
}
