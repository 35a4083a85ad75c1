using System.Threading;
using System.Windows.Forms;
using Trite.Engine;
using Trite.Engine.Config;
using Trite.Engine.Content.Formats;
using Trite.Engine.Game;
using Trite.Engine.Input;
using Trite.Engine.Math;
using Trite.Engine.Rendering.GdiPlus;
using Trite.Engine.Rendering.Initialization;
using Trite.Engine.Rendering.Xna;
using Trite.Engine.Scenes;
using Trite.Games.GlobalGameJam2016;
using Trite.Games.GlobalGameJam2016.Scenes;
using Trite.Games.GlobalGameJam2016.Worlds;
using Xunit;
using Keys = System.Windows.Forms.Keys;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Trite.Tests
{
    /// <summary>
    /// The game started as Program.Main starts it, on a window whose keys a test presses, with the
    /// frames run one by one at 60 a second.
    /// </summary>
    internal class Game : MainWindow
    {
        public Game()
        {
            TriteEngine.Run(Fluently.Configure().Title("GGJ 2016").EnableSplashScreen().BackBuffer(192, 108).ContentFormat(Format.Binary).ContentCache().FrameRate(60).
                Graphics(GraphicsAdapter.Priorize(new XnaGraphicsAdapter(), new GdiGraphicsAdapter())).Input(InputType.Xna | InputType.WindowsForms).Surface(this).
                Scenes(new LogoScene(new MenuScene())));
        }

        public SceneManager Scenes => TriteEngine.Components.Require<SceneManager>();
        public WorldScene WorldScene => Scenes.GetScene<WorldScene>();

        /// <summary>
        /// The shelter's top left corner, in pixels.
        /// </summary>
        public Vector2 Shelter => WorldGenerator.Shelter * 8 * 16;

        /// <summary>
        /// Past the logo, X on the menu, then frames until the shelter chunk is there.
        /// </summary>
        public static Game InWorld()
        {
            Game game = new Game();
            game.Frames(121);
            game.Tap(Keys.X);
            game.Chunk((int) WorldGenerator.Shelter.X, (int) WorldGenerator.Shelter.Y);
            game.Frames(1);
            return game;
        }

        /// <summary>
        /// The world's chunk at these chunk coordinates, once its task has stored it.
        /// </summary>
        public Chunk Chunk(int x, int y)
        {
            Chunk chunk = null;
            SpinWait.SpinUntil(() => (chunk = WorldScene.World.GetChunkAt(x * 8, y * 8)) != null, 5000);
            return chunk;
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                ((GameLoop) TriteEngine.Components.Require<IGameLoop>()).Frame(1 / 60f);
            }
        }

        public void Down(Keys key)
        {
            OnKeyDown(new KeyEventArgs(key));
        }

        public void Up(Keys key)
        {
            OnKeyUp(new KeyEventArgs(key));
        }

        public void Hold(Keys key, int frames)
        {
            Down(key);
            Frames(frames);
            Up(key);
        }

        public void Tap(Keys key)
        {
            Hold(key, 1);
        }

        public System.Drawing.Color Pixel(int x, int y)
        {
            return TriteEngine.Components.Require<Trite.Engine.Rendering.GraphicsDevice>().Pixels.GetPixel(x, y);
        }
    }
}
