/*
 * Loads the scenario definitions from GalaxyScenarioDef.txt beside the executable, then runs the
 * editor window until it closes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Ixlelia.Galaxy;

namespace GalaxyForge
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            GalaxyScenarioDef.Load(Path.Combine(Application.StartupPath, "GalaxyScenarioDef.txt"));
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
