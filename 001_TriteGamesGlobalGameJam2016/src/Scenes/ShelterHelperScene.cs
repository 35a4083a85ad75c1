using System;
using Trite.Engine.Content.Loading;
using Trite.Engine.Math;
using Trite.Engine.Rendering;
using Trite.Engine.Scenes;
using Trite.Games.GlobalGameJam2016.Worlds;

namespace Trite.Games.GlobalGameJam2016.Scenes
{
    /// <summary>
    /// While the shelter is out of view, an arrow at the edge of the screen on the line from the
    /// player toward it.
    /// </summary>
    public class ShelterHelperScene : Scene
    {
        private ITexture _arrow;

        public override void LoadContent(IContentLoader loader)
        {
            _arrow = Content.Query<ITexture>("./Sprites/Assets/UI/shelter-arrow.png");
        }

        public override void Render()
        {
            WorldScene worldScene = SceneManager.GetScene<WorldScene>();
            World world = worldScene.World;
            Rectangle view = world.Camera.Bounds;

            // The middle of the shelter chunk, in world pixels.
            Vector2 shelter = (WorldGenerator.Shelter + new Vector2(0.5f, 0.5f)) * world.Generator.ChunkSize * world.TileSize;
            if (view.Intersects(new Rectangle(shelter.X, shelter.Y, 1, 1)))
            {
                return;
            }

            // Follows the line until it meets the edge, less room for the arrow.
            Vector2 from = worldScene.Player.Transform.AbsolutePosition - world.Camera.Position;
            Vector2 toward = shelter - worldScene.Player.Transform.AbsolutePosition;
            Vector2 half = new Vector2(_arrow.Width, _arrow.Height) * 0.5f;
            float scale = float.MaxValue;
            if (toward.X != 0)
            {
                scale = Math.Min(scale, ((toward.X > 0 ? view.Width - half.X : half.X) - from.X) / toward.X);
            }

            if (toward.Y != 0)
            {
                scale = Math.Min(scale, ((toward.Y > 0 ? view.Height - half.Y : half.Y) - from.Y) / toward.Y);
            }

            GraphicsDevice.Render(_arrow, from + toward * scale - half);
        }
    }
}
