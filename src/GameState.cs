/*
 * Base screen with no-op input and update handlers and a Render that clears to black; the window
 * forwards events to whichever state is on top of its stack.
 */
using System.Windows.Forms;
using System.Drawing;

namespace MicroGame
{
    public class GameState
    {
        public MicroWindow Micro { get { return MicroWindow.Instance; } }
        public virtual void OnUpdate() { }
        public virtual void Render(Graphics g) { g.Clear(Color.Black);  }

        public virtual void OnMouseDown(Point p) { }
        public virtual void OnMouseUp(Point p) { }
        public virtual void OnMouseMove(Point p) { }
        public virtual void OnKeyDown(Keys key) { }
        public virtual void OnKeyUp(Keys key) { }
        public virtual void OnKey(Keys key) { }
    }
}
