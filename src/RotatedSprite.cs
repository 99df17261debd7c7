/*
 * Pre-renders a bitmap at evenly spaced angles as animation frames, and maps any angle to the
 * frame at or below it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace MicroGame
{
    class RotatedSprite : AnimatedSprite
    {
        int angleStep;
        int nSteps;

        
        /// <summary>
        /// a = 360 / nSteps
        /// </summary>
        public RotatedSprite( Bitmap b, int nSteps )
        {
            this.nSteps = nSteps;
            this.angleStep = 360 / nSteps;
            // Only the local loop bound changes. For 48 steps, angleStep is 7 by integer division
            // and the bound is 52, so 53 frames at 0..364 degrees are made; the field keeps 48.
            nSteps = (int)Math.Ceiling(360 / (float) angleStep);
            for (int i = 0; i <= nSteps; ++i)
            {
                Bitmap c = SpriteHelper.RotateBitmap(b, i * angleStep);
                AddFrame(new Sprite(c) );
            }
        }


        public void SetAngle(int angle)
        {
            angle %= 360;
            if (angle < 0)
                angle += 360;
            int frame = angle / angleStep;
            SetCurrentFrame(frame);

        }

        public int LimitAngle(int angle)
        {
            angle %= 360;
            if (angle < 0)
                angle += 360;

            int frame = angle / angleStep;
            return frame * angleStep;
        }
    }
}
