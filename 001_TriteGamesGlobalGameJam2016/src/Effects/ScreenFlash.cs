/*
 * Shows a full-screen flash on request. Flash adds a new instance of this scene to the engine's
 * SceneManager, Tick fades its alpha, and Render stretches the flash texture over the back buffer
 * at that alpha.
 */
using Trite.Engine;
using Trite.Engine.Content.Loading;
using Trite.Engine.Math;
using Trite.Engine.Rendering;
using Trite.Engine.Scenes;

namespace Trite.Games.GlobalGameJam2016.Effects
{
    /// <summary>
    /// A white screen that fades out in a quarter of a second, then removes itself.
    /// </summary>
    public class ScreenFlash : Scene
    {
        private ITexture _white;
        private float _alpha = 1;

        /// <summary>
        /// Each call adds its own scene, so two calls close together give two flashes drawn
        /// together.
        /// </summary>
        public static void Flash()
        {
            TriteEngine.Components.Require<SceneManager>().Add(new ScreenFlash());
        }

        public override void LoadContent(IContentLoader loader)
        {
            _white = Content.Query<ITexture>("./Sprites/Assets/UI/flash.png");
        }

        public override void Tick(float elapsed)
        {
            // Alpha starts at 1 and drops 4 per unit of elapsed, so it reaches 0 after 0.25; a 0.1
            // tick leaves 0.6.
            _alpha -= elapsed * 4;
            if (_alpha <= 0)
            {
                Remove();
            }
        }

        public override void Render()
        {
            // A large last tick can push alpha below 0, and the clamp keeps the tint's alpha at 0
            // or more.
            using (GraphicsDevice.Tint(new Color(1, 1, 1, System.Math.Max(_alpha, 0))))
            {
                GraphicsDevice.Render(_white, new Rectangle(0, 0, GraphicsDevice.BackBuffer.Width, GraphicsDevice.BackBuffer.Height));
            }
        }
    }
}
