/*
 * Holds one square of the tile map as a row-major int array, plus the entities that belong to that
 * square.
 */
using Trite.Engine.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Trite.Games.GlobalGameJam2016.Worlds
{
    public class Chunk
    {
        public Chunk(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;

            // A new array is all 0, which is Tile.Cloud rather than Air, so a fresh chunk is not
            // IsEmpty until its tiles are set.
            Tiles = new int[width * height];
            Entities = new List<Entity>();
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public bool IsEnabled { get; set; }
        public bool IsEmpty
        {
            get
            {
                return Tiles.All(tile => tile == Tile.Air);
            }
        }

        public int[] Tiles { get; set; }
        public List<Entity> Entities { get; private set; }

        public int GetTile(int x, int y)
        {
            if (x < 0 || x >= Width || y < 0 || y >= Height) return Tile.Air;

            // Row-major: (3, 2) in an 8-wide chunk is index 2 * 8 + 3 = 19. Reads outside the
            // chunk give Air, and SetTile ignores such writes.
            return Tiles[y * Width + x];
        }
        public void SetTile(int x, int y, int tile)
        {
            if (x < 0 || x >= Width || y < 0 || y >= Height) return;

            Tiles[y * Width + x] = tile;
        }
    }
}
