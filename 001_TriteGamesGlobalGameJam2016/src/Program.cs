/*
 * Starts the game by loading the sound files, then configuring the engine for a 192x108 back
 * buffer at 60 frames per second. The XNA graphics adapter is passed before the GDI+ one, and the
 * first scene is a LogoScene given the MenuScene. TriteEngine.Run has to return before
 * Application.Run starts the window's message loop, which keeps the process running until the
 * window closes.
 */
using System;
using System.Windows.Forms;
using Trite.Engine;
using Trite.Engine.Config;
using Trite.Engine.Content.Formats;
using Trite.Engine.Input;
using Trite.Engine.Rendering.GdiPlus;
using Trite.Engine.Rendering.Initialization;
using Trite.Engine.Rendering.Xna;
using Trite.Games.GlobalGameJam2016.Scenes;

namespace Trite.Games.GlobalGameJam2016
{
    /// <summary>
    /// Project entry point.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point of the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            LoadSounds();

            MainWindow window = new MainWindow();

            FluentConfiguration configuration = Fluently.Configure().Title("GGJ 2016").EnableSplashScreen().BackBuffer(192, 108).ContentFormat(Format.Binary).ContentCache().FrameRate(60).
                    Graphics(GraphicsAdapter.Priorize(new XnaGraphicsAdapter(), new GdiGraphicsAdapter())).Input(InputType.Xna | InputType.WindowsForms).Surface(window).Scenes(new LogoScene(new MenuScene()));

            TriteEngine.Run(configuration);

            Application.Run(window);
        }

        private static void LoadSounds()
        {
            Sounds.Load("./Sounds/bird_fly-away.wav");
            Sounds.Load("./Sounds/score.wav");
            Sounds.Load("./Sounds/reward.wav");
            Sounds.Load("./Sounds/camera_take-photo.wav");
            for (int i = 0; i < 11; i++)
            {
                // Loads birds_000.wav through birds_010.wav; PadLeft turns 7 into 007.
                Sounds.Load("./Sounds/birds_" + i.ToString().PadLeft(3, '0') + ".wav");
            }
        }
    }
}
