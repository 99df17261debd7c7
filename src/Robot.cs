/*
 * A rotating robot with a position, an angle snapped to its sprite's steps, and two arm points
 * that follow both. Setting Position or Angle recomputes the arms by rotating their offsets and
 * adding the position; until one of them is set, Arm returns (0,0). Colides is a 25 px radius test
 * against a bullet.
 */
using System;
using System.Drawing;

namespace MicroGame
{
    class Robot
    {
        int angle;
        Point position = new Point(0, 0);
        Point[] armsOffset;
        Point[] armsOffsetTransformated = new Point[2];
        RotatedSprite sprite;
        public int type;


        public Point Arm(int i)
        {
            return armsOffsetTransformated[i];
        }

        public Point Position
        {
            get { return position; }

            set
            {
                position = value;
                // Re-setting the angle moves the arm points along with the body.
                Angle = angle;
            }
        }

        /**
         * @param lA left arm offset relative to the center of the sprite
         * @param rA right arm offset relative to the center of the sprite
         */
        public Robot(RotatedSprite sprite, Point lA, Point rA)
        {
            Init( sprite,  lA,  rA );
        }

        private void Init(RotatedSprite sprite, Point lA, Point rA)
        {
            this.sprite = sprite;
            armsOffset = new Point[] { lA, rA };
            angle = 0;
        }


        public Robot(RotatedSprite sprite)
        {
            Init(sprite, new Point(-28, -25), new Point(27, -25));
        }

        public Int32 Angle
        {
            get { return angle; }
            set 
            {
                angle = sprite.LimitAngle(value);
                for (int i = 0; i < 2; ++i)
                {
                    armsOffsetTransformated[i] = SpriteHelper.RotatePoint(armsOffset[i], angle);
                    armsOffsetTransformated[i].X += position.X;
                    armsOffsetTransformated[i].Y += position.Y;
                }
            }
        }

        public void Draw(Graphics g)
        {
            sprite.SetAngle(angle);
            sprite.Draw(g, position);
        }

        public void Translate(int dx, int dy)
        {
            Position = new Point(position.X + dx, position.Y + dy);
        }

        public void LookAt(Point p)
        {
            int dx = p.X - position.X;
            int dy = p.Y - position.Y;
            // Atan2 gives 0 for a target to the right, while the sprite faces up at angle 0;
            // adding 90 aligns them, since rotating (0,-4) by 90 gives (4,0).
            Angle = (int)(Math.Atan2(dy, dx) * 180 / Math.PI) + 90;
        }

        public bool Colides(Bullet b)
        {
            float dx = (this.position.X - b.position.X);
            float dy = (this.position.Y - b.position.Y);
            float dist2 = dx * dx + dy * dy;
            // 625 is 25 squared, so a hit is any bullet within 25 px of the center.
            return dist2 < 625;
        }
    }
}
