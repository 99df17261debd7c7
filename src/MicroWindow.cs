/*
 * Hosts the game in a 640x480 double-buffered form and drives it with a 16 ms timer. It keeps a
 * stack of game states: paint, mouse and key events go to the top state, and each tick calls OnKey
 * for every held key, then OnUpdate, then applies queued pops and pushes and repaints. States
 * change the stack only through PushGameState and PopGameState, which take effect after the
 * current update returns. It also exposes a static instance, a window Graphics for text measuring,
 * the mouse position and bitmap loading from the assets folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MicroGame
{
    public partial class MicroWindow : Form
    {
        #region Fields

        /// <summary>
        /// The empty GameState pushed first stays at the bottom, so Peek always has a state.
        /// </summary>
        private Stack<GameState> states = new Stack<GameState>();
        private List<GameState> statesToPush = new List<GameState>();
        private Timer timer = new Timer();
        private Point mousePosition = new Point(0, 0);
        /// <summary>
        /// Used as a set of held keys.
        /// </summary>
        private Dictionary<Keys, Boolean> keysDown = new Dictionary<Keys, Boolean>();
        #endregion

        #region Constructor
        public MicroWindow()
        {
            InitializeComponent();
            instance = this;
            states.Push(new GameState());

            ClientSize = new Size(640, 480);
            this.DoubleBuffered = true;
            this.MouseDown += new MouseEventHandler(Micro_MouseDown);
            this.MouseUp += new MouseEventHandler(Micro_MouseUp);
            this.MouseMove += new MouseEventHandler(Micro_MouseMove);

            this.KeyDown += new KeyEventHandler(Micro_KeyDown);
            this.KeyUp += new KeyEventHandler(Micro_KeyUp);

            timer.Interval = 16;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Enabled = true;

            this.Paint += new PaintEventHandler(Micro_Paint);

            // create the graphics
            graphics = CreateGraphics();

            // find application path
            applicationPath = Path.GetDirectoryName(Application.ExecutablePath) + Path.DirectorySeparatorChar;

            // launch game
            Main();
        }
        #endregion

        #region EventHandler
        private void Micro_Paint(Object sender, PaintEventArgs e)
        {
            states.Peek().Render(e.Graphics);
        }

        private void Micro_MouseDown(Object sender, MouseEventArgs e)
        {
            mousePosition = e.Location;
            states.Peek().OnMouseDown(mousePosition);
        }

        private void Micro_MouseUp(Object sender, MouseEventArgs e)
        {
            mousePosition = e.Location;
            states.Peek().OnMouseUp(mousePosition);
        }

        private void Micro_MouseMove(Object sender, MouseEventArgs e)
        {
            mousePosition = e.Location;
            states.Peek().OnMouseMove(mousePosition);
        }

        private void Micro_KeyDown(Object sender, KeyEventArgs e)
        {
            // KeyDown repeats while a key is held, and this check keeps a second Add from
            // throwing.
            if (!keysDown.ContainsKey(e.KeyCode))
                keysDown.Add(e.KeyCode, true);
            states.Peek().OnKeyDown(e.KeyCode);
        }
        private void Micro_KeyUp(Object sender, KeyEventArgs e)
        {
            if (keysDown.ContainsKey(e.KeyCode))
                keysDown.Remove(e.KeyCode);
            states.Peek().OnKeyUp(e.KeyCode);
        }
        private void timer_Tick(Object sender, EventArgs e)
        {
            GameState state = states.Peek();
            foreach (var kv in keysDown)
                state.OnKey(kv.Key);
            state.OnUpdate();
            UpdateStates();
            this.Invalidate();
        }
        #endregion

        #region Game Management
        int nStatePop = 0;

        public void PushGameState(GameState state)
        {
            statesToPush.Add(state);
        }
        public void PopGameState()
        {
            nStatePop++;
        }

        void UpdateStates()
        {
            // Pops run before pushes and never remove the bottom state, and extra pop requests are
            // dropped. So a Pop followed by a Push in one tick replaces the top state.
            while (nStatePop > 0 && states.Count > 1)
            {
                states.Pop();
                --nStatePop;
            }
            nStatePop = 0;
            GC.Collect();
            foreach (GameState state in statesToPush)
                states.Push(state);
            statesToPush.Clear();
        }
        #endregion

        #region Working directories
        private Graphics graphics;
        private String applicationPath;

        /// <summary>
        /// Returns the client point from the last mouse event, not the screen-based static
        /// Control.MousePosition that it hides.
        /// </summary>
        public Point MousePosition { get { return mousePosition; } }
        public Graphics Graphics { get { return graphics; } }
        public string AssetsDirectory { get { return applicationPath + "assets" + Path.DirectorySeparatorChar; } }

        public Bitmap LoadBitmap(String name)
        {
            // Image.FromFile throws if the file is missing under the assets folder next to the
            // executable.
            return Image.FromFile(AssetsDirectory + name) as Bitmap;
        }
#endregion

        private static MicroWindow instance;
        public static MicroWindow Instance { get { return instance; } }

        private void Main()
        {
            // Intro's constructor measures text through Instance.Graphics, so this call must come
            // after both are set in the constructor; the intro becomes the top state only at the
            // end of the first tick.
            this.PushGameState(new Intro("3h compo -- dorrilix"));
        }
    }
}
