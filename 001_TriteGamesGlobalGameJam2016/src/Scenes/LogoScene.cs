/*
 * Shows a splash for a fixed time and then hands over. Tick adds up elapsed time, and once the
 * total reaches 2 it adds the scene given to the constructor and removes itself. Render clears to
 * black and draws the logo centred.
 */
using Trite.Engine.Content.Loading;
using Trite.Engine.Math;
using Trite.Engine.Rendering;
using Trite.Engine.Scenes;

namespace Trite.Games.GlobalGameJam2016.Scenes
{
    /// <summary>
    /// The studio logo on black for two seconds, then the next scene.
    /// </summary>
    public class LogoScene : Scene
    {
        private readonly Scene _next;
        private ITexture _logo;
        private float _elapsed;

        public LogoScene(Scene next)
        {
            _next = next;
        }

        public override void LoadContent(IContentLoader loader)
        {
            _logo = Content.Query<ITexture>("./Sprites/Assets/logo.png");
        }

        public override void Tick(float elapsed)
        {
            _elapsed += elapsed;
            // The >= lets a tick that overshoots still switch; ticks of 0.3 reach 2.1 on the
            // seventh.
            if (_elapsed >= 2)
            {
                SceneManager.Add(_next);
                Remove();
            }
        }

        public override void Render()
        {
            GraphicsDevice.Clear(Color.Black);
            // Half the leftover space on each side centres it: a 100-wide logo on the 192-wide
            // buffer starts at x 46.
            GraphicsDevice.Render(_logo, new Vector2(GraphicsDevice.BackBuffer.Width - _logo.Width, GraphicsDevice.BackBuffer.Height - _logo.Height) * 0.5f);
        }
    }
}
