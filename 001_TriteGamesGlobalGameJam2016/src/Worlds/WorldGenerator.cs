/*
 * Builds chunks on background tasks. The chunk at Shelter gets a fixed layout with hand-placed
 * entities, and any other chunk is filled from Perlin noise, with birds on some grass tiles. A
 * flag per chunk marks a running task, and World checks it through IsGenerating before calling
 * GenerateChunk. Spawned entities are stored only in their chunk, and World moves them into its
 * entity manager when the chunk is in view.
 */
using System;
using System.Threading.Tasks;
using Trite.Engine.Common.Collections;
using Trite.Engine.Entities;
using Trite.Engine.Math;
using Trite.Games.GlobalGameJam2016.Entities;
using Trite.Engine.Math.Randomization;

namespace Trite.Games.GlobalGameJam2016.Worlds
{
    public class WorldGenerator
    {
        /// <summary>
        /// In chunk coordinates: GenerateChunk compares it with chunk indices, and WorldScene
        /// multiplies it by ChunkSize and TileSize.
        /// </summary>
        public static Vector2 Shelter = new Vector2(2048, 2048);

        private readonly World _world;
        /// <summary>
        /// Set when a chunk's task starts and removed when it ends, so an absent entry means no
        /// task is running.
        /// </summary>
        private readonly Grid<bool> _lookup;

        public WorldGenerator(World world, string seed, int chunkSize)
        {
            Noise = new PerlinNoise(seed)
            {
                Octaves = 5,
                Amplitude = 1f,
                Frequency = 0.1f, 
                Persistence = 0.5f,
                Offset = -0.4f,
            };

            ChunkSize = chunkSize;
            _world = world;
            _lookup = new Grid<bool>();
        }

        public PerlinNoise Noise { get; private set; }
        public int ChunkSize { get; private set; }

        private void GenerateShelter(int x, int y, Chunk chunk)
        {
            // Cloud forms the one-tile border and Grass the inside. The calls after the loop then
            // change single tiles, turning border tile (0, 6) to Grass.
            for (int i = 0; i < ChunkSize; i++)
            {
                for (int j = 0; j < ChunkSize; j++)
                {
                    if (i == 0 || j == 0 || i == ChunkSize - 1 || j == ChunkSize - 1)
                    {
                        chunk.SetTile(i, j, Tile.Cloud);
                    }
                    else
                    {
                        chunk.SetTile(i, j, Tile.Grass);
                    }
                }
            }

            chunk.SetTile(2, 6, Tile.Cloud);
            chunk.SetTile(6, 5, Tile.Cloud);
            chunk.SetTile(6, 6, Tile.Cloud);
            chunk.SetTile(1, 5, Tile.Cloud);
            chunk.SetTile(1, 6, Tile.Cloud);
            chunk.SetTile(0, 6, Tile.Grass);

            Bird bird = new Bird();
            // Only this bird carries IntroBirdComponent; the others below are plain.
            bird.AddComponent(new Components.IntroBirdComponent());

            SpawnEntity(chunk, 0, 6, bird);
            SpawnEntity(chunk, 4, 3, new House());
            SpawnEntity(chunk, 1, 3, new Sign());
            SpawnEntity(chunk, 3, 6, new Bird());
            SpawnEntity(chunk, 3, 6, new Bird());
            SpawnEntity(chunk, 2, 5, new Bird());
            SpawnEntity(chunk, 5, 6, new Collectable("camera"));
        }

        private void GenerateRandomChunk(int x, int y, Chunk chunk)
        {
            // Seeded from the chunk coordinates; for example, chunk (3, 2) uses 3 + 2 * 57 = 117.
            SimpleRandom random = new SimpleRandom(x + y * 57);

            for (int i = 0; i < ChunkSize; i++)
            {
                for (int j = 0; j < ChunkSize; j++)
                {
                    // Sampled at global tile coordinates, so terrain runs on across chunk borders;
                    // with ChunkSize 8, local (1, 2) of chunk (3, 2) samples (25, 18).
                    double noise = Noise.Generate(x * ChunkSize + i, y * ChunkSize + j);

                    // Bands are tested from the top down: 0.80 fails the Peak test and passes
                    // Rock, and 0.64 or less is Air.
                    if (noise > 0.85)
                    {
                        chunk.SetTile(i, j, Tile.Peak);
                    }
                    else if (noise > 0.78)
                    {
                        chunk.SetTile(i, j, Tile.Rock);
                    }
                    else if (noise > 0.70)
                    {
                        chunk.SetTile(i, j, Tile.Grass);
                    }
                    else if (noise > 0.64)
                    {
                        chunk.SetTile(i, j, Tile.Cloud);
                    }
                    else
                    {
                        chunk.SetTile(i, j, Tile.Air);
                    }
                }
            }

            for (int i = 0; i < ChunkSize; i++)
            {
                for (int j = 0; j < ChunkSize; j++)
                {
                    // A second pass gives each Grass tile one NextBoolean(0.1) draw, spawning a
                    // bird when it returns true.
                    if (chunk.GetTile(i, j) == Tile.Grass)
                    {
                        if (random.NextBoolean(0.1))
                        {
                            SpawnEntity(chunk, i, j, new Bird());
                        }
                    }
                }
            }
        }

        private void GenerateAirChunk(int x, int y, Chunk chunk)
        {
            for (int i = 0; i < ChunkSize; i++)
            {
                for (int j = 0; j < ChunkSize; j++)
                {
                    chunk.SetTile(i, j, Tile.Air);
                }
            }
        }

        private void SpawnEntity(Chunk chunk, int xx, int yy, Entity entity)
        {
            // Places the entity at the centre of tile (xx, yy) in world pixels. The House at (4,
            // 3) of the shelter chunk, with ChunkSize 8 and TileSize 16, lands at 262144 + 64 + 8
            // = 262216 and 262144 + 48 + 8 = 262200.
            entity.Transform.Position = new Vector2(chunk.X * ChunkSize * _world.TileSize + xx * _world.TileSize + _world.TileSize * 0.5f, chunk.Y * ChunkSize * _world.TileSize + yy * _world.TileSize + _world.TileSize * 0.5f);
            chunk.Entities.Add(entity);
        }

        public bool IsGenerating(int x, int y)
        {
            return _lookup.Contains(x, y) && _lookup[x, y];
        }

        public void GenerateChunk(int x, int y, Action<Chunk> action)
        {
            // Set on the calling thread before the task starts, so a second request for the same
            // chunk before the task runs already sees the flag.
            _lookup[x, y] = true;
            Task.Factory.StartNew(() =>
            {
                Chunk chunk = new Chunk(x, y, ChunkSize, ChunkSize);

                if (x == (int)Shelter.X && y == (int)Shelter.Y)
                {
                    GenerateShelter(x, y, chunk);
                }
                else
                {
                    GenerateRandomChunk(x, y, chunk);
                }

                // The callback stores the chunk before the mark is cleared, so there is no gap
                // where neither is set.
                action(chunk);
                _lookup.Remove(x, y);
            });
        }
    }
}
