using Trite.Engine.Content.Loading;
using Trite.Engine.Math;
using Trite.Engine.Rendering;
using Trite.Engine.Scenes;

namespace Trite.Games.GlobalGameJam2016.Scenes
{
    /// <summary>
    /// Title screen. Pressing X swaps it for the game scenes.
    /// </summary>
    public class MenuScene : Scene
    {
        private ITexture _title;

        public override void OnEnter()
        {
            Sounds.PlayMusic("./Sounds/menu-bgm.wav");
        }

        public override void LoadContent(IContentLoader loader)
        {
            _title = Content.Query<ITexture>("./Sprites/Assets/title.png");
        }

        public override void Tick(float elapsed)
        {
            if (Input.IsPressed(Keys.X))
            {
                // The world, the shelter helper and the UI are added in this order before the menu
                // removes itself; the UI shows the world's player.
                WorldScene worldScene = new WorldScene();
                SceneManager.Add(worldScene);
                SceneManager.Add(new ShelterHelperScene());
                SceneManager.Add(new UIScene { Player = worldScene.Player });
                Remove();
            }
        }

        public override void Render()
        {
            GraphicsDevice.Clear(Color.Black);
            GraphicsDevice.Render(_title, Vector2.Zero);
        }
    }
}
