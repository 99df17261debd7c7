/*
 * Runs one round. Each tick it spawns red robots at a shrinking interval, aims the player at the
 * mouse, updates robots, bakes pending debris into the background, then moves and collides all
 * bullets. Enemy bullets cost the player 10 life, and player bullets remove the robots they touch
 * and leave debris there. Held keys move the player 6 px per tick, and a mouse press fires a shot.
 * When life drops below 0, a GAME OVER intro replaces the round.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MicroGame
{
    class Game : GameState
    {
        RotatedSprite redSprite;
        List<EvilRobot> robots = new List<EvilRobot>();

        int playerLife = 100;

        public Robot player;
        public RotatedSprite bulletSprite;
        public List<Bullet> bullets = new List<Bullet>();
        public List<Bullet> playerBullets = new List<Bullet>();

        Bitmap bg;
        Sprite debrisSprite;
        /// <summary>
        /// Positions of robots killed this tick; OnUpdate stamps them onto bg and then clears the
        /// list.
        /// </summary>
        public List<Point> debris = new List<Point>();

        int nUpdates = 0;
        /// <summary>
        /// Updates left before the next spawn; it shrinks 5% per spawn, so 300, 285, 270, ... down
        /// to the floor of 20.
        /// </summary>
        int toNextRobot = 300;

        Font f = new Font("Tahoma", 12, FontStyle.Bold);

        public Game()
        {

            RotatedSprite rs = new RotatedSprite(Micro.LoadBitmap("robot_green.png"), 48);
            player = new Robot(rs);
            player.Position = new Point(100, 100);
            debrisSprite = new Sprite(Micro.LoadBitmap("debris0.png"));
            bg = new Bitmap(640, 480);
            using (Graphics gfx = Graphics.FromImage(bg)) 
                gfx.DrawImage(Micro.LoadBitmap("bg.jpg"), 0, 0);
            redSprite = new RotatedSprite(Micro.LoadBitmap("robot_red.png"), 48);
            bulletSprite = new RotatedSprite(Micro.LoadBitmap("bullet.png"), 48);
            robots.Add(EvilRobot.Create(redSprite));
        }

        public override void Render(Graphics g)
        {
            // Draw order sets layering: background, player, robots, bullets, then the life text on
            // top.
            g.DrawImage(bg, 0, 0);
            player.Draw(g);
            foreach (Robot r in robots)
                r.Draw(g);
            foreach (Bullet b in bullets)
                b.Draw(g);
            foreach (Bullet b in playerBullets)
                b.Draw(g);

            g.DrawString("Life: " + playerLife + "/100", f, Brushes.YellowGreen, 10, 10);
        }

        private Random rand = new Random();

        public override void OnKey(Keys key)
        {
            Point p = new Point(0,0);
            switch (key)
            {
                case Keys.Up: case Keys.W:
                    p.Y--;
                    break;

                case Keys.Down: case Keys.S:
                    p.Y++;
                    break;

                case Keys.Left: case Keys.A:
                    p.X--;
                    break;

                case Keys.Right: case Keys.D:
                    p.X++;
                    break;
            }

            // Called once per held key per tick, so two held keys add both steps and give diagonal
            // movement.
            if (p.X != 0 || p.Y != 0)
                player.Translate(p.X * 6, p.Y * 6);
        }

        public override void OnUpdate()
        {
            ++nUpdates;
            if (nUpdates > toNextRobot)
            {
                robots.Add(EvilRobot.Create(redSprite));
                nUpdates = 0;
                toNextRobot = (int)(toNextRobot * 0.95f);
                if (toNextRobot < 20)
                    toNextRobot = 20;
            }


            player.LookAt(Micro.MousePosition);
            foreach (EvilRobot r in robots)
                r.Update(this);

            if (debris.Count > 0)
            {
                // Drawing debris into bg makes it permanent, so the points need not be kept or
                // redrawn later.
                using (Graphics gfx = Graphics.FromImage(bg))
                {
                    foreach(Point p in debris)
                        debrisSprite.Draw(gfx, p.X, p.Y);
                }
                debris.Clear();
            }
            
            UpdateBullets();
        }

        private void UpdateBullets()
        {
            // Removals are gathered and done after the loops because a List must not change while
            // it is being enumerated.
            List<Bullet> toDestroy = new List<Bullet>();
            foreach (Bullet b in bullets) 
            {
                b.Update();
                if (player.Colides(b))
                {
                    playerLife -= 10;
                    toDestroy.Add(b);
                }
                else if (b.position.X < -50 || b.position.X > 690 || b.position.Y < -50 || b.position.Y > 530)
                    toDestroy.Add(b);
            }

            foreach (Bullet b in toDestroy)
                bullets.Remove(b);
            toDestroy.Clear();


            List<EvilRobot> robotsToDestroy = new List<EvilRobot> ();
            foreach (Bullet b in playerBullets)
            {
                b.Update();
                // One bullet may hit several robots in the same tick, and each is removed;
                // repeated entries in the removal lists are harmless because Remove just returns
                // false once the item is gone.
                foreach (EvilRobot tr in robots)
                {
                    if (tr.Colides(b))
                    {
                        debris.Add(tr.Position);
                        toDestroy.Add(b);
                        robotsToDestroy.Add(tr);
                    }
                }
                if (b.position.X < -50 || b.position.X > 690 || b.position.Y < -50 || b.position.Y > 530)
                    toDestroy.Add(b);
            }

            foreach (Bullet b in toDestroy)
                playerBullets.Remove(b);

            foreach (EvilRobot r in robotsToDestroy)
                robots.Remove(r);

            // Only a value below 0 ends the round: from 100 at 10 per hit, the tenth hit leaves 0
            // and the eleventh ends it. The pop and push take effect at the end of the window's
            // tick.
            if (playerLife < 0)
            {
                Micro.PopGameState();
                Micro.PushGameState(new Intro("GAME OVER"));
            }
        }

        public override void OnMouseDown(Point p)
        {
            // p is not used; the shot starts at an arm and flies along the player's facing, as
            // enemy shots do.
            int arm = (rand.Next() % 32) > 15 ? 0 : 1;
            int angle = player.Angle;
            PointF start = player.Arm(arm);
            PointF velocity = SpriteHelper.RotatePoint(new PointF(0f, -4), angle);
            playerBullets.Add(new Bullet(bulletSprite, start, velocity, angle ));
        }

    }
}
