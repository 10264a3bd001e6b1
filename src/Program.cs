using System;
using System.Windows.Forms;

namespace JalveNix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // The batch selection form is the first screen; the message loop ends when it closes.
            Application.Run(new FormSelectBatch());
        }
    }
}
