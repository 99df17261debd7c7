/*
 * Plays a MicroWindow game by reflection: private fields are read by name, and private event
 * handlers are invoked with the window as sender and hand-built event arguments. The helpers build
 * on one another. NewWindow sets the asset path, StartGame runs the intro out, FireAt aims and
 * then clicks, and PlaceEnemy adds a robot and waits for it to go. Each fact then checks the state
 * on top of the window's state stack and the game's public lists or private fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MicroGame.Tests
{
    /// <summary>
    /// Drives a real MicroWindow through its own handlers; the window's timer never fires here, so
    /// each tick is one call of its timer handler. All tests share MicroWindow.Instance, so they
    /// stay in this one class, which xunit runs in sequence.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Both flags are needed, because a reflection lookup that names neither Instance nor
        /// Static matches nothing; public members such as player are read directly instead.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static T Get<T>(object o, string name)
        {
            // A misspelled name makes GetField return null and GetValue throw, and a wrong T fails
            // the cast, so either mistake fails the test at once.
            return (T)o.GetType().GetField(name, Private).GetValue(o);
        }

        static void Send(MicroWindow window, string handler, EventArgs e)
        {
            // Every handler takes (sender, args), so the window is passed as its own sender; an
            // exception thrown inside arrives wrapped in a TargetInvocationException.
            typeof(MicroWindow).GetMethod(handler, Private).Invoke(window, new object[] { window, e });
        }

        static void Tick(MicroWindow window, int n = 1)
        {
            // With n zero or less, the loop runs no ticks.
            for (int i = 0; i < n; ++i)
                Send(window, "timer_Tick", EventArgs.Empty);
        }

        static GameState Top(MicroWindow window)
        {
            // Peek reads the current state without popping it, so the window is left unchanged.
            return Get<Stack<GameState>>(window, "states").Peek();
        }

        static MicroWindow NewWindow()
        {
            MicroWindow window = new MicroWindow();
            // Under the test host the executable is not ours; the assets are copied beside the tests.
            typeof(MicroWindow).GetField("applicationPath", Private).SetValue(window, AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar);
            return window;
        }

        /// <summary>
        /// Runs the intro through to the game and takes away its first enemy, so nothing shoots.
        /// </summary>
        static Game StartGame(MicroWindow window)
        {
            // The intro is still on top after 51 ticks and the game takes over on the 52nd, so the
            // cast below expects a Game.
            Tick(window, 52);
            Game game = (Game)Top(window);
            Get<List<EvilRobot>>(game, "robots").Clear();
            return game;
        }

        static void MoveMouse(MicroWindow window, int x, int y)
        {
            Send(window, "Micro_MouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
        }

        /// <summary>
        /// Turns the player toward the given point, fires once and returns the new bullet.
        /// </summary>
        static Bullet FireAt(MicroWindow window, Game game, int x, int y)
        {
            MoveMouse(window, x, y);
            // This tick lets the player turn toward the mouse before the click, so the shot leaves
            // in that direction.
            Tick(window);
            Send(window, "Micro_MouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            // Assert.Single fails on zero bullets or on more than one, so the player's bullet list
            // must be empty before the call.
            return Assert.Single(game.playerBullets);
        }

        /// <summary>
        /// Puts an enemy there, then ticks until it is destroyed or 30 ticks pass.
        /// </summary>
        static List<EvilRobot> PlaceEnemy(MicroWindow window, Game game, Point position)
        {
            List<EvilRobot> robots = Get<List<EvilRobot>>(game, "robots");
            EvilRobot enemy = EvilRobot.Create(Get<RotatedSprite>(game, "redSprite"));
            enemy.Position = position;
            robots.Add(enemy);
            // The loop stops as soon as the list empties. The live list is returned, so callers
            // decide whether the enemy was destroyed.
            for (int i = 0; i < 30 && robots.Count > 0; ++i)
                Tick(window);
            return robots;
        }

        [Fact]
        public void IntroGivesWayToTheGameAfterFiftyTicks()
        {
            using (MicroWindow window = NewWindow())
            {
                Tick(window);
                Assert.IsType<Intro>(Top(window));
                // Ticks 2 to 51 keep the intro on top.
                Tick(window, 50);
                Assert.IsType<Intro>(Top(window));
                Tick(window);
                Assert.IsType<Game>(Top(window));
            }
        }

        [Fact]
        public void HeldMovementKeyMovesThePlayerSixPixelsATick()
        {
            using (MicroWindow window = NewWindow())
            {
                Game game = StartGame(window);
                Point start = game.player.Position;

                Send(window, "Micro_KeyDown", new KeyEventArgs(Keys.D));
                Tick(window, 2);
                // Two ticks at six pixels each move the player 12 pixels toward +X, with Y
                // unchanged.
                Assert.Equal(new Point(start.X + 12, start.Y), game.player.Position);

                Send(window, "Micro_KeyUp", new KeyEventArgs(Keys.D));
                // With D released and only Q held, one tick leaves the position where D put it.
                Send(window, "Micro_KeyDown", new KeyEventArgs(Keys.Q));
                Tick(window);
                Assert.Equal(new Point(start.X + 12, start.Y), game.player.Position);
            }
        }

        [Fact]
        public void PlayerTurnsToFaceTheMouse()
        {
            using (MicroWindow window = NewWindow())
            {
                Game game = StartGame(window);
                Point p = game.player.Position;
                // Screen Y grows downward, so this point lies straight below the player.
                MoveMouse(window, p.X, p.Y + 200);
                Tick(window);
                // Straight down is 180 degrees, snapped down to the sprite's 7 degree step.
                Assert.Equal(175, game.player.Angle);
            }
        }

        [Fact]
        public void ClickFiresFromAnArmAndAHitLeavesDebris()
        {
            using (MicroWindow window = NewWindow())
            {
                Game game = StartGame(window);
                Point p = game.player.Position;
                Bullet b = FireAt(window, game, p.X, p.Y + 200);
                // Rounding the bullet's float position must give one of the two arm points
                // exactly.
                Assert.Contains(Point.Round(b.position), new[] { game.player.Arm(0), game.player.Arm(1) });

                // The enemy sits 60 pixels below the fresh bullet, in its path straight down.
                List<EvilRobot> robots = PlaceEnemy(window, game, new Point((int)b.position.X, (int)b.position.Y + 60));
                Assert.Empty(robots);
                Assert.Empty(game.playerBullets);
                Assert.Single(game.debris);
            }
        }

        [Fact]
        public void PlayerBulletReachesAnEnemyAtTheLeftEdge()
        {
            using (MicroWindow window = NewWindow())
            {
                Game game = StartGame(window);
                Point p = game.player.Position;
                // Aiming at X 0 on the player's own row sends the shot straight left.
                Bullet b = FireAt(window, game, 0, p.Y);

                // The enemy sits on the left edge, so the bullet must cover the whole distance
                // within PlaceEnemy's 30 ticks.
                Assert.Empty(PlaceEnemy(window, game, new Point(0, (int)b.position.Y)));
            }
        }

        [Fact]
        public void EnemiesSpawnEverFasterAndChaseThePlayer()
        {
            using (MicroWindow window = NewWindow())
            {
                Game game = StartGame(window);
                List<EvilRobot> robots = Get<List<EvilRobot>>(game, "robots");
                // No enemy appears during the first 300 ticks, and one appears on the 301st.
                Tick(window, 300);
                Assert.Empty(robots);
                Tick(window);
                EvilRobot enemy = Assert.Single(robots);

                Point player = game.player.Position;
                Point before = enemy.Position;
                Tick(window);
                Func<Point, double> distance = q => Math.Sqrt(Math.Pow(q.X - player.X, 2) + Math.Pow(q.Y - player.Y, 2));
                // Both distances are measured to the player's position as read before the tick.
                Assert.True(distance(enemy.Position) < distance(before));

                // The next spawn comes 5% sooner: 285 ticks after the first.
                robots.Clear();
                // One tick short of the expected spawn, the list must still be empty.
                Tick(window, 284);
                Assert.Empty(robots);
                Tick(window);
                Assert.Single(robots);
            }
        }

        [Fact]
        public void EachHitCostsTenLifeAndTheEleventhEndsTheGame()
        {
            using (MicroWindow window = NewWindow())
            {
                Game game = StartGame(window);
                for (int hit = 1; hit <= 11; ++hit)
                {
                    Assert.Same(game, Top(window));
                    // The bullet starts 40 pixels above the player and moves 4 pixels down per
                    // tick, so five ticks bring it 20 pixels closer, and the assertion below
                    // expects a hit by then.
                    PointF above = new PointF(game.player.Position.X, game.player.Position.Y - 40);
                    game.bullets.Add(new Bullet(game.bulletSprite, above, new PointF(0, 4), 180));
                    Tick(window, 5);
                    // Life starts at 100, so after hit 10 it reads 0 and the game is still on top,
                    // and hit 11 leaves -10.
                    Assert.Equal(100 - 10 * hit, Get<int>(game, "playerLife"));
                    Assert.Empty(game.bullets);
                }
                // After the eleventh hit an Intro is back on top, carrying the game-over text.
                Intro over = Assert.IsType<Intro>(Top(window));
                Assert.Equal("GAME OVER", Get<string>(over, "text"));
            }
        }
    }
}
