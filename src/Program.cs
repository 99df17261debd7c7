using System;
using System.Windows.Forms;

namespace MicroGame
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The window creates its own first state, so nothing is pushed here.
            Application.Run(new MicroWindow());
        }
    }
}
