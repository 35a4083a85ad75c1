/*
 * Holds an unbounded tile map split into chunks, each generated on a background task the first
 * time one of its tiles is read; until then, reads return Air or null. Tick moves the camera and
 * entities. It then puts each chunk's entities into the entity manager while the chunk overlaps
 * the camera bounds, and takes them out when it doesn't. Render walks the visible tiles, drawing
 * each as four half-tile corner pieces, then draws the entities under the same camera translation.
 */
using System;
using Trite.Engine;
using Trite.Engine.Common.Collections;
using Trite.Engine.Math;
using Trite.Engine.Rectastic;
using Trite.Engine.Common.References;
using Trite.Engine.Rendering;
using Trite.Games.GlobalGameJam2016.Entities;

namespace Trite.Games.GlobalGameJam2016.Worlds
{
    public class World
    {
        /// <summary>
        /// Keyed by chunk coordinates and filled only by the generator's callback, so a missing
        /// cell means the chunk is not generated yet.
        /// </summary>
        private readonly Grid<Chunk> _chunks;

        public World(string seed, int chunkSize, IReference<ITexture> tileset, int tileSize)
        {
            Camera = new Camera();
            Camera.Position = new Vector2(50000, 50000);
            Generator = new WorldGenerator(this, seed, chunkSize);
            Tileset = tileset;
            TileSize = tileSize;

            EntityManager = new WorldEntityManager(this);
            EntityManager.Add(new CollisionSystem());

            _chunks = new Grid<Chunk>();
        }

        public Camera Camera { get; set; }
        public IReference<ITexture> Tileset { get; set; }
        public int TileSize { get; set; }
        public WorldGenerator Generator { get; private set; }
        public WorldEntityManager EntityManager { get; private set; }

        private void EnableChunk(Chunk chunk)
        {
            // Tick calls this every frame for each visible chunk; the IsEnabled guard keeps its
            // entities from being added again.
            if(chunk.IsEnabled)
            {
                return;
            }

            foreach(var entity in chunk.Entities)
            {
                EntityManager.Add(entity);
            }

            chunk.IsEnabled = true;
        }

        private void DisableChunk(Chunk chunk)
        {
            if (!chunk.IsEnabled)
            {
                return;
            }

            foreach (var entity in chunk.Entities)
            {
                EntityManager.Remove(entity);
            }

            chunk.IsEnabled = false;
        }

        private void Generate(int cx, int cy)
        {
            // Only one task runs per chunk, so reads repeated over several frames before it
            // finishes request the chunk once. The callback stores the chunk from the worker task.
            if (!Generator.IsGenerating(cx, cy))
            {
                Generator.GenerateChunk(cx, cy, chunk =>
                {
                    _chunks[cx, cy] = chunk;
                });
            }
        }

        public Chunk GetChunkAt(int x, int y)
        {
            // With ChunkSize 8, tile (20, 9) lies in chunk (2, 1); while that chunk is missing,
            // this returns null and requests it.
            int cx = x / Generator.ChunkSize;
            int cy = y / Generator.ChunkSize;

            if (!_chunks.Contains(cx, cy))
            {
                Generate(cx, cy);
                return null;
            }

            return _chunks[cx, cy];
        }

        public int GetTile(int x, int y)
        {
            int cx = x / Generator.ChunkSize;
            int cy = y / Generator.ChunkSize;

            if (!_chunks.Contains(cx, cy))
            {
                Generate(cx, cy);
                // A missing chunk reads as Air, which Render skips and RenderTile treats as an
                // open side.
                return Tile.Air;
            }

            // Local coordinates subtract the chunk origin: tile (20, 9) reads (4, 1) of chunk (2,
            // 1).
            return _chunks[cx, cy].GetTile(x - cx * Generator.ChunkSize, y - cy * Generator.ChunkSize);
        }

        public void Tick(float elapsed)
        {
            Camera.Tick(elapsed);
            EntityManager.Tick(elapsed);

            // Calculate al the chunks in the camera bounds to decide whether or not they should be disabled or not.
            foreach (var chunk in _chunks)
            {
                // A chunk covers chunk.Width * TileSize pixels, for example 8 * 16 = 128.
                if (Camera.Bounds.Intersects(new Rectangle(chunk.X * Generator.ChunkSize * TileSize, chunk.Y * Generator.ChunkSize * TileSize, chunk.Width * TileSize, chunk.Height * TileSize)))
                {
                    // A chunk's entities join the manager on the first frame its pixel rectangle
                    // overlaps the camera bounds; new chunks start disabled.
                    EnableChunk(chunk);
                }
                else
                {
                    DisableChunk(chunk);
                }
            }
        }

        /// <summary>
        /// Draws one tile as four half-size corner pieces, each chosen from the two edge neighbours
        /// that meet at that corner and the diagonal between them. A neighbour counts as solid when
        /// its code is at least tileIndex, so the same or a higher type joins up, while lower types
        /// and Air leave an edge. In each RenderSubTile call, the two numbers after x and y pick
        /// the quadrant, and the last two pick the piece's column and row in this type's tileset
        /// block.
        /// </summary>
        private void RenderTile(GraphicsDevice graphicsDevice, int x, int y, int tileIndex)
        {
            int tl = GetTile(x - 1, y - 1);
            int tm = GetTile(x, y - 1);
            int tr = GetTile(x + 1, y - 1);
            int ml = GetTile(x - 1, y);
            int mr = GetTile(x + 1, y);
            int bl = GetTile(x - 1, y + 1);
            int bm = GetTile(x, y + 1);
            int br = GetTile(x + 1, y + 1);

            #region Main

            // only left far corner
            if (tm >= tileIndex && mr >= tileIndex && tr < tileIndex)
            {
                // The inner-corner test has to come first: both edges solid with the diagonal open
                // would otherwise reach the else and get the plain interior piece.
                RenderSubTile(graphicsDevice, tileIndex, x, y, 1, 0, 4, 0);
            }
            // all around
            else if (tm < tileIndex && mr < tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 1, 0, 2, 0);
            }
            // only right (top)
            else if (tm >= tileIndex && mr < tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 1, 0, 2, 1);
            }
            // only left (top)
            else if (tm < tileIndex && mr >= tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 1, 0, 1, 0);
            }
            else
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 1, 0, 1, 1);
            }

            // only right far corner
            if (tm >= tileIndex && ml >= tileIndex && tl < tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 0, 0, 3, 0);
            }
            // all around
            else if (tm < tileIndex && ml < tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 0, 0, 0, 0);
            }
            // only left (top)
            else if (tm >= tileIndex && ml < tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 0, 0, 0, 1);
            }
            // only right (top)
            else if (tm < tileIndex && ml >= tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 0, 0, 1, 0);
            }
            else
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 0, 0, 1, 1);
            }

            // only left far corner
            if (bm >= tileIndex && mr >= tileIndex && br < tileIndex)
            {
                // The bottom corners read bm with br or bl; their open-bottom pieces come from row
                // 2 of the block.
                RenderSubTile(graphicsDevice, tileIndex, x, y, 1, 1, 4, 1);
            }
            // all around
            else if (bm < tileIndex && mr < tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 1, 1, 2, 2);
            }
            // only right (top)
            else if (bm >= tileIndex && mr < tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 1, 1, 2, 1);
            }
            // only left (top)
            else if (bm < tileIndex && mr >= tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 1, 1, 1, 2);
            }
            else
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 1, 1, 1, 1);
            }

            // only right far corner
            if (bm >= tileIndex && ml >= tileIndex && bl < tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 0, 1, 3, 1);
            }
            // all around
            else if (bm < tileIndex && ml < tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 0, 1, 0, 2);
            }
            // only left (top)
            else if (bm >= tileIndex && ml < tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 0, 1, 0, 1);
            }
            // only right (top)
            else if (bm < tileIndex && ml >= tileIndex)
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 0, 1, 1, 2);
            }
            else
            {
                RenderSubTile(graphicsDevice, tileIndex, x, y, 0, 1, 1, 1);
            }

            #endregion
        }

        /// <summary>
        /// The source column is tileIndex * 5 + tileX in half-tiles, so each type owns a block five
        /// half-tiles wide. With TileSize 16, Grass (1) piece (2, 1) in quadrant (1, 0) of tile (3,
        /// 4) copies the 8x8 area at (56, 8) to (56, 64).
        /// </summary>
        private void RenderSubTile(GraphicsDevice graphicsDevice, int tileIndex, int x, int y, int offsetX, int offsetY, int tileX, int tileY)
        {
            graphicsDevice.Render(Tileset.Value, new Rectangle(x * TileSize + offsetX * TileSize / 2, y * TileSize + offsetY * TileSize / 2, TileSize / 2, TileSize / 2), new Rectangle((tileIndex * 5 + tileX) * TileSize / 2, tileY * TileSize / 2, TileSize / 2, TileSize / 2));
        }

        public void Render()
        {
            GraphicsDevice graphicsDevice = TriteEngine.Components.Require<GraphicsDevice>();

            using (graphicsDevice.Translate(-Camera.Position))
            {
                int px = (int)Camera.Position.X;
                int py = (int)Camera.Position.Y;

                // With the 192x108 back buffer and TileSize 16 this gives 13 and 7. The inclusive
                // loops below then cover 14 columns and 8 rows, including tiles cut by the view's
                // edges.
                int cwidth = graphicsDevice.BackBuffer.Width / TileSize + 1;
                int cheight = graphicsDevice.BackBuffer.Height / TileSize + 1;
                int csx = px / TileSize;
                int csy = py / TileSize;

                for (int x = csx; x <= csx + cwidth; x++)
                {
                    for (int y = csy; y <= csy + cheight; y++)
                    {
                        // This read is what requests chunks in view; tiles of a chunk still being
                        // generated draw nothing this frame.
                        int tileIndex = GetTile(x, y);
                        if (tileIndex >= 0)
                        {
                            int t = GetTile(x, y - 1);
                            int l = GetTile(x - 1, y);
                            int r = GetTile(x + 1, y);
                            int b = GetTile(x, y + 1);

                            int used = 0;
                            if (t != tileIndex) used++;
                            if (l != tileIndex) used++;
                            if (r != tileIndex) used++;
                            if (b != tileIndex) used++;

                            // A tile with any differing edge neighbour, unless it is Cloud (0),
                            // first gets the next-lower type drawn beneath it with that type's own
                            // edges. For example, Rock (2) beside Grass draws a Grass layer, then
                            // Rock over it.
                            if (used > 0 && tileIndex > 0)
                            {
                                RenderTile(graphicsDevice, x, y, tileIndex - 1);
                            }

                            RenderTile(graphicsDevice, x, y, tileIndex);
                        }
                    }
                }

                // Entities draw after all tiles and inside the same translation, so they sit over
                // the terrain in world pixels.
                EntityManager.Render();
            }
        }
    }
}
