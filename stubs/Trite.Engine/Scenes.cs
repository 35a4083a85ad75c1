// Stand-in for the studio's engine (not in this repo): keyboard input from the surface, and the
// scenes that the loop ticks and renders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Trite.Engine.Content;
using Trite.Engine.Content.Loading;
using Trite.Engine.Input;
using Trite.Engine.Rendering;

namespace Trite.Engine.Input
{
    [Flags]
    public enum InputType
    {
        Xna = 1,
        WindowsForms = 2
    }

    /// <summary>
    /// Keys by name: "key." and the key's name in lower case, such as "key.up" or "key.escape".
    /// </summary>
    public class InputManager
    {
        private readonly HashSet<string> _held = new HashSet<string>();
        private HashSet<string> _wentDown = new HashSet<string>();
        private HashSet<string> _pressed = new HashSet<string>();

        internal InputManager(Form surface)
        {
            surface.KeyDown += (sender, e) =>
            {
                // A held key repeats KeyDown; only the first one counts as a press.
                if (_held.Add(Name(e.KeyCode)))
                {
                    _wentDown.Add(Name(e.KeyCode));
                }
            };
            surface.KeyUp += (sender, e) => _held.Remove(Name(e.KeyCode));
        }

        /// <summary>
        /// Held now.
        /// </summary>
        public bool IsActive(string name) => _held.Contains(name);

        /// <summary>
        /// Went down since the last frame.
        /// </summary>
        public bool IsPressed(string name) => _pressed.Contains(name);

        internal void Update()
        {
            _pressed = _wentDown;
            _wentDown = new HashSet<string>();
        }

        private static string Name(Keys key) => "key." + key.ToString().ToLowerInvariant();
    }
}

namespace Trite.Engine.Scenes
{
    public class Scene
    {
        public ContentManager Content => TriteEngine.Components.Require<ContentManager>();
        public InputManager Input => TriteEngine.Components.Require<InputManager>();
        public GraphicsDevice GraphicsDevice => TriteEngine.Components.Require<GraphicsDevice>();
        public SceneManager SceneManager => TriteEngine.Components.Require<SceneManager>();

        public virtual void OnEnter()
        {
        }

        public virtual void LoadContent(IContentLoader loader)
        {
        }

        public virtual void Tick(float elapsed)
        {
        }

        public virtual void Render()
        {
        }

        public void Remove()
        {
            SceneManager.Remove(this);
        }
    }

    /// <summary>
    /// Ticks and renders the scenes in the order they were added. A scene added, removed or cleared
    /// during a tick takes effect at once; one added starts ticking with the next frame.
    /// </summary>
    public class SceneManager
    {
        private readonly List<Scene> _scenes = new List<Scene>();

        public void Add(Scene scene)
        {
            scene.LoadContent(TriteEngine.Components.Require<ContentManager>());
            scene.OnEnter();
            _scenes.Add(scene);
        }

        public void Clear()
        {
            _scenes.Clear();
        }

        public T GetScene<T>() where T : Scene
        {
            return _scenes.OfType<T>().FirstOrDefault();
        }

        internal void Remove(Scene scene)
        {
            _scenes.Remove(scene);
        }

        internal void Tick(float elapsed)
        {
            foreach (Scene scene in _scenes.ToArray().Where(_scenes.Contains))
            {
                scene.Tick(elapsed);
            }
        }

        internal void Render()
        {
            foreach (Scene scene in _scenes.ToArray())
            {
                scene.Render();
            }
        }
    }
}
