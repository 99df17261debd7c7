/*
 * Shows a text as bouncing letters for 50 updates, then either starts a new Game in its place or,
 * for the text GAME OVER, quits the application.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MicroGame
{
    class Intro : GameState
    {
        int nUpdate = 0;
        Sprite[] sprites;
        string text;
        
        public Intro( string text )
        {
            this.text = text;
            using( Font f = new Font("Tahoma", 12, FontStyle.Bold) )
            {
                // One bitmap per character; spaces give a null bitmap, which Sprite draws as
                // nothing.
                sprites = new Sprite[text.Length];
                for (int i = 0; i < text.Length; ++i)
                    sprites[i] = new Sprite(SpriteHelper.CharToBitmap(text[i], f, Brushes.YellowGreen));
            }
        }

        public override void OnUpdate()
        {
            nUpdate++;
            if (nUpdate > 50)
            {
                if (text != "GAME OVER")
                {
                    Micro.PopGameState();
                    Micro.PushGameState(new Game());
                }
                else
                    Application.Exit();
            }
        }

        public override void Render(Graphics g)
        {
            g.Clear(Color.Black);

            int y = (Micro.Height - 14) / 2;
            int x = (Micro.Width - sprites.Length * 14) / 2;
            for (int i = 0; i < sprites.Length; ++i)
            {
                // Each letter rides a sine wave of amplitude 8 px, shifted 0.5 rad from its
                // neighbor, so the wave travels along the text.
                int yo = (int) (Math.Sin(nUpdate * 0.3  + 0.5 * i) * 8);
                sprites[i].Draw(g, x + i * 12, y + yo);
            }
        }
    }
}
