/*
 * Moves a point by a fixed velocity on each update and draws it through a rotated sprite.
 */
using System.Drawing;

namespace MicroGame
{
    class Bullet
    {
        public PointF position;
        public PointF velocity;
        int angle;

        RotatedSprite sprite;

        public Bullet(RotatedSprite sprite, PointF position, PointF velocity, int angle )
        {
            this.position = position;
            this.velocity = velocity;
            this.angle = angle;
            this.sprite = sprite;
        }

        public void Draw(Graphics g)
        {
            // The sprite is shared by all bullets, so its frame must be set to this bullet's angle
            // right before each draw.
            sprite.SetAngle(angle);
            sprite.Draw(g, (int) position.X, (int) position.Y);
        }

        public void Update()
        {
            position.X += velocity.X;
            position.Y += velocity.Y;
        }
    }
}
