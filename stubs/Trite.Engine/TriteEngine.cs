// Stand-in for the studio's engine (not in this repo): starts the engine's parts, the plugins and
// the frame loop on a Windows Forms surface.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Trite.Engine.Components;
using Trite.Engine.Config;
using Trite.Engine.Content;
using Trite.Engine.Events;
using Trite.Engine.Game;
using Trite.Engine.Input;
using Trite.Engine.Plugins;
using Trite.Engine.Rendering;
using Trite.Engine.Rendering.Initialization;
using Trite.Engine.Scenes;

namespace Trite.Engine
{
    public static class TriteEngine
    {
        public static ComponentRegistry Components { get; } = new ComponentRegistry();

        /// <summary>
        /// Starts everything and returns at once; the frames come from a timer on the surface's
        /// thread, so Application.Run must follow.
        /// </summary>
        public static void Run(FluentConfiguration fluentConfiguration)
        {
            Configuration config = fluentConfiguration.Configuration;
            List<IPlugin> plugins = FindPlugins(config.Surface.GetType().Assembly);
            plugins.ForEach(plugin => plugin.OnEngineStartup(config));

            Components.Clear();
            Components.Register(new ContentManager());
            GraphicsDevice device = config.Graphics.CreateDevice(config);
            Components.Register(device);
            SceneManager scenes = new SceneManager();
            Components.Register(scenes);
            InputManager input = new InputManager(config.Surface);
            Components.Register(input);
            Components.Register(new EventManager());
            GameLoop loop = new GameLoop(config.FrameRate, scenes, input, device, config.Surface);
            Components.Register(loop);

            plugins.ForEach(plugin => plugin.OnAfterEngineStartup(config));

            foreach (Scene scene in config.Scenes)
            {
                scenes.Add(scene);
            }

            config.Surface.Text = config.Title;
            config.Surface.Paint += (sender, e) => device.Present(e.Graphics, config.Surface.ClientSize);
            loop.Start();
        }

        /// <summary>
        /// The program's assembly and the assemblies it references that build on the engine.
        /// </summary>
        private static List<IPlugin> FindPlugins(Assembly program)
        {
            string engine = typeof(TriteEngine).Assembly.GetName().Name;
            IEnumerable<Assembly> assemblies = new[] { program }.Concat(program.GetReferencedAssemblies()
                .Where(name => name.Name != engine)
                .Select(Assembly.Load)
                .Where(assembly => assembly.GetReferencedAssemblies().Any(name => name.Name == engine)));

            return assemblies.SelectMany(assembly => assembly.GetTypes())
                .Where(type => typeof(IPlugin).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
                .Select(type => (IPlugin) Activator.CreateInstance(type))
                .ToList();
        }
    }
}

namespace Trite.Engine.Components
{
    /// <summary>
    /// The engine's parts, asked for by type.
    /// </summary>
    public class ComponentRegistry
    {
        private readonly List<object> _parts = new List<object>();

        public T Require<T>() where T : class
        {
            return _parts.OfType<T>().FirstOrDefault() ??
                   throw new InvalidOperationException("The engine has no " + typeof(T).Name + ".");
        }

        internal void Register(object part)
        {
            _parts.Add(part);
        }

        internal void Clear()
        {
            _parts.Clear();
        }
    }
}

namespace Trite.Engine.Config
{
    public class Configuration
    {
        public string Title { get; internal set; }
        public int BackBufferWidth { get; internal set; }
        public int BackBufferHeight { get; internal set; }
        public int FrameRate { get; internal set; }
        public GraphicsAdapter Graphics { get; internal set; }
        public Form Surface { get; internal set; }
        public Scene[] Scenes { get; internal set; } = new Scene[0];
    }

    public static class Fluently
    {
        public static FluentConfiguration Configure()
        {
            return new FluentConfiguration();
        }
    }

    /// <summary>
    /// Records one setting a call; the splash screen, content format, cache and input type change nothing here.
    /// </summary>
    public class FluentConfiguration
    {
        internal Configuration Configuration { get; } = new Configuration();

        public FluentConfiguration Title(string title) => Set(() => Configuration.Title = title);
        public FluentConfiguration EnableSplashScreen() => this;
        public FluentConfiguration ContentFormat(Content.Formats.Format format) => this;
        public FluentConfiguration ContentCache() => this;
        public FluentConfiguration FrameRate(int frameRate) => Set(() => Configuration.FrameRate = frameRate);
        public FluentConfiguration Graphics(GraphicsAdapter adapter) => Set(() => Configuration.Graphics = adapter);
        public FluentConfiguration Input(InputType input) => this;
        public FluentConfiguration Surface(Form surface) => Set(() => Configuration.Surface = surface);
        public FluentConfiguration Scenes(params Scene[] scenes) => Set(() => Configuration.Scenes = scenes);

        public FluentConfiguration BackBuffer(int width, int height)
        {
            Configuration.BackBufferWidth = width;
            Configuration.BackBufferHeight = height;
            return this;
        }

        private FluentConfiguration Set(Action set)
        {
            set();
            return this;
        }
    }
}

namespace Trite.Engine.Plugins
{
    public interface IPlugin
    {
        void OnEngineStartup(Configuration config);
        void OnAfterEngineStartup(Configuration config);
    }
}

namespace Trite.Engine.Game
{
    public interface IGameLoop
    {
        int FramesPerSecond { get; }
    }

    /// <summary>
    /// A Windows Forms timer at the configured rate: elapsed seconds, input, scenes' Tick, scenes'
    /// Render, present.
    /// </summary>
    internal class GameLoop : IGameLoop
    {
        private readonly Timer _timer;
        private readonly Stopwatch _clock = new Stopwatch();
        private readonly SceneManager _scenes;
        private readonly InputManager _input;
        private readonly GraphicsDevice _device;
        private int _frames;
        private float _second;

        internal GameLoop(int frameRate, SceneManager scenes, InputManager input, GraphicsDevice device, Form surface)
        {
            _scenes = scenes;
            _input = input;
            _device = device;
            _timer = new Timer { Interval = System.Math.Max(1, 1000 / frameRate) };
            _timer.Tick += (sender, e) =>
            {
                float elapsed = (float) _clock.Elapsed.TotalSeconds;
                _clock.Restart();
                Frame(elapsed);
                surface.Invalidate();
            };
        }

        public int FramesPerSecond { get; private set; }

        internal void Start()
        {
            _clock.Start();
            _timer.Start();
        }

        internal void Frame(float elapsed)
        {
            _frames++;
            _second += elapsed;
            if (_second >= 1)
            {
                FramesPerSecond = _frames;
                _frames = 0;
                _second -= 1;
            }

            _input.Update();
            _scenes.Tick(elapsed);
            _scenes.Render();
        }
    }
}

namespace Trite.Engine.Logging
{
    public static class LogManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Logger GetCurrentClassLogger()
        {
            return new Logger(new StackFrame(1, false).GetMethod().DeclaringType.Name);
        }
    }

    public class Logger
    {
        private readonly string _name;

        internal Logger(string name)
        {
            _name = name;
        }

        public void Debug(string format, params object[] args)
        {
            Console.WriteLine("DEBUG " + _name + ": " + string.Format(format, args));
        }
    }
}
