/*
 * Entry point: turns on visual styles and GDI text rendering, then runs Form1 as the main window
 * until it closes.
 */
using System;
using System.Windows.Forms;

namespace sf2edit
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
