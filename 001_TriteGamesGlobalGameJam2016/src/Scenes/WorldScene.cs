/*
 * Runs the game world: it builds the world with a fixed seed, chunk size 8 and 16-pixel tiles,
 * places the player in the shelter chunk and points the camera at it. Each tick advances the
 * world, and Back replaces all scenes with a new menu.
 */
using Trite.Engine.Content.Loading;
using Trite.Engine.Game;
using Trite.Engine.Math;
using Trite.Engine.Rendering;
using Trite.Engine.Scenes;
using Trite.Games.GlobalGameJam2016.Entities;
using Trite.Games.GlobalGameJam2016.Worlds;
using Trite.Engine;
using Trite.Engine.Components;
using Trite.Engine.Logging;

namespace Trite.Games.GlobalGameJam2016.Scenes
{
    public class WorldScene : Scene
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private IGameLoop _gameLoop;
        private int _lastFps;

        public World World { get; set; }

        public Player Player { get; private set; }

        public override void OnEnter()
        {
            Sounds.PlayMusic("./Sounds/bgm.wav");
        }

        public override void LoadContent(IContentLoader loader)
        {
            _gameLoop = TriteEngine.Components.Require<IGameLoop>();

            World = new World("AIRY", 8, Content.Get<ITexture>("Sprites/tileset.png"), 16);

            Player player = new Player();
            // The player starts at tile (4, 4) of the shelter chunk: (2048 * 8 + 4) * 16 = 262208
            // pixels on each axis.
            player.Transform.Position = (WorldGenerator.Shelter * World.Generator.ChunkSize + new Vector2(4, 4)) * World.TileSize;
            // The player goes into the entity manager directly rather than into a chunk's list, so
            // chunk disabling never removes it.
            World.EntityManager.Add(player);
            Player = player;

            World.Camera = new EntityCamera(player);
        }

        public override void Tick(float elapsed)
        {
            World.Tick(elapsed);

            if (Input.IsPressed(Keys.Back))
            {
                // Clear also drops the UI and shelter helper scenes that the menu added along with
                // this one.
                SceneManager.Clear();
                SceneManager.Add(new MenuScene());
            }
        }

        public override void Render()
        {
            GraphicsDevice.Clear(new Color(32 / 255f, 167 / 255f, 245 / 255f, 1f));
            World.Render();

            // Logs only when the rate changes, not every frame.
            if (_gameLoop.FramesPerSecond != _lastFps)
            {
                logger.Debug("{0}fps", _gameLoop.FramesPerSecond);
                _lastFps = _gameLoop.FramesPerSecond;
            }
        }
    }
}
