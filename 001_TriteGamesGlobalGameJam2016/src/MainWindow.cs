using System.Drawing;
using System.Windows.Forms;

namespace Trite.Games.GlobalGameJam2016
{
    /// <summary>
    /// The surface the engine draws on: the 192x108 back buffer five times over.
    /// </summary>
    public class MainWindow : Form
    {
        public MainWindow()
        {
            ClientSize = new Size(192 * 5, 108 * 5);
            DoubleBuffered = true;
        }
    }
}
