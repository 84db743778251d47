/*
 * Turns on visual styles, then runs the message loop with a ConsoleForm as main window until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace Editor
{
    static class Program
    {
        /// <summary>
        /// Opens the console window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ConsoleForm());
        }
    }
}
