/*
 * An enemy robot that turns toward the player and walks at it on each update, and sometimes fires
 * a bullet from one of its two arms into the game's enemy bullet list; Create spawns one just off
 * a random edge of the 640x480 field.
 */
using System;
using System.Drawing;

namespace MicroGame
{
    class EvilRobot : Robot
    {
        static Random rand = new Random();
        Point direction = new Point(0, 0);

        public EvilRobot(RotatedSprite sprite)
            : base(sprite)
        {
            type = 666;
        }

        public void Update(Game game)
        {
            Point playerPosition = game.player.Position;
            LookAt(playerPosition);

            int dx = playerPosition.X - Position.X;  
            int dy = playerPosition.Y - Position.Y;

            double dist = Math.Sqrt(dx * dx + dy * dy);
            // Scales the offset to length 2 and then truncates, so dx 30, dy 40 (dist 50) becomes
            // a step of (1, 1); the check avoids dividing by zero when the robot sits on the
            // player.
            if (dist > 0)
            {
                dx = (int)(dx * (2 / dist));
                dy = (int)(dy * (2 / dist));
            }

            direction = new Point(dx, dy);
            Translate(direction.X, direction.Y);


            // About 10 of every 1000 updates fire, and the arm is picked roughly half and half.
            if (rand.Next() % 1000 < 10)
            {
                int arm = (rand.Next() % 32) > 15 ? 0 : 1;
                int angle = Angle;
                PointF start = Arm(arm);
                PointF velocity = SpriteHelper.RotatePoint(new PointF(0f, -4),angle );
                game.bullets.Add(new Bullet(game.bulletSprite, start, velocity, angle));
            }

        }

        public static EvilRobot Create( RotatedSprite sprite )
        {
            EvilRobot e = new EvilRobot(sprite);
            int xo = rand.Next() % 128;
            // xo / 32 is 0..3 and selects the edge; every spawn point lies 50 px outside the
            // field.
            if (xo / 32 == 0) // leftwall
                e.Position = new Point(-50, rand.Next() % 480);
            else if (xo / 32 == 1) // rightwall
                e.Position = new Point(690, rand.Next() % 480);
            else if (xo / 32 == 2) // upwall
                e.Position = new Point(rand.Next() % 640, -50);
            else // downwall
                e.Position = new Point(rand.Next() % 640, 530);
            return e;
        }
    }
}
