// Stand-in for the studio's engine (not in this repo): content loading (PNG textures only), the
// reference type and the grid of the engine's common library.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Trite.Engine.Common.References;
using Trite.Engine.Content.Loading;
using Trite.Engine.Rendering;

namespace Trite.Engine.Content
{
    /// <summary>
    /// Loads each file once, from any thread; paths are relative to the working folder.
    /// </summary>
    public class ContentManager : IContentLoader
    {
        private static readonly object LoadLock = new object();
        private readonly ConcurrentDictionary<string, Lazy<object>> _cache = new ConcurrentDictionary<string, Lazy<object>>();

        public T Query<T>(string path)
        {
            string fullPath = Path.GetFullPath(path);
            return (T) _cache.GetOrAdd(fullPath, key => new Lazy<object>(() => Load(key))).Value;
        }

        public IReference<T> Get<T>(string path)
        {
            return new Reference<T>(() => Query<T>(path));
        }

        private static object Load(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Content file not found: " + path, path);
            }

            // GDI+ is not made for loading on several threads at once.
            lock (LoadLock)
            {
                using (Image image = Image.FromFile(path))
                {
                    return new Texture(new Bitmap(image));
                }
            }
        }
    }
}

namespace Trite.Engine.Content.Loading
{
    public interface IContentLoader
    {
    }
}

namespace Trite.Engine.Content.Formats
{
    public enum Format
    {
        Binary
    }
}

namespace Trite.Engine.Common.References
{
    public interface IReference<T>
    {
        T Value { get; }
    }

    internal class Reference<T> : IReference<T>
    {
        private readonly Lazy<T> _value;

        internal Reference(Func<T> load)
        {
            _value = new Lazy<T>(load);
        }

        public T Value => _value.Value;
    }
}

namespace Trite.Engine.Common.Collections
{
    /// <summary>
    /// Values by cell, safe while other threads store, remove or enumerate; an empty cell reads as
    /// default(T).
    /// </summary>
    public class Grid<T> : IEnumerable<T>
    {
        private readonly ConcurrentDictionary<(int, int), T> _cells = new ConcurrentDictionary<(int, int), T>();

        public T this[int x, int y]
        {
            get
            {
                _cells.TryGetValue((x, y), out T value);
                return value;
            }
            set => _cells[(x, y)] = value;
        }

        public bool Contains(int x, int y)
        {
            return _cells.ContainsKey((x, y));
        }

        public void Remove(int x, int y)
        {
            _cells.TryRemove((x, y), out T _);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _cells.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
