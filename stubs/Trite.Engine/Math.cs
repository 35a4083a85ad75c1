// Stand-in for the studio's engine (not in this repo): vectors, rectangles, random numbers and
// Perlin noise.
using System;
using System.Linq;

namespace Trite.Engine.Math
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero => new Vector2(0, 0);
        public static Vector2 Up => new Vector2(0, -1);
        public static Vector2 Down => new Vector2(0, 1);
        public static Vector2 Left => new Vector2(-1, 0);
        public static Vector2 Right => new Vector2(1, 0);

        public float LengthSquared => X * X + Y * Y;

        /// <summary>
        /// Makes it one long; a zero vector stays zero.
        /// </summary>
        public void Normalize()
        {
            float length = (float) System.Math.Sqrt(LengthSquared);
            if (length > 0)
            {
                X /= length;
                Y /= length;
            }
        }

        public void Floor()
        {
            X = (float) System.Math.Floor(X);
            Y = (float) System.Math.Floor(Y);
        }

        /// <summary>
        /// The one of Up, Down, Left and Right nearest the vector's direction; a tie goes to Up or
        /// Down.
        /// </summary>
        public static Vector2 FourWay(Vector2 vector)
        {
            if (System.Math.Abs(vector.X) > System.Math.Abs(vector.Y))
            {
                return vector.X > 0 ? Right : Left;
            }

            return vector.Y > 0 ? Down : Up;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.X, -a.Y);
        public static Vector2 operator *(Vector2 a, float scale) => new Vector2(a.X * scale, a.Y * scale);
        public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector2 other && this == other;
        public override int GetHashCode() => X.GetHashCode() * 31 + Y.GetHashCode();
    }

    public struct Rectangle
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public Rectangle(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// True only when they overlap by more than an edge.
        /// </summary>
        public bool Intersects(Rectangle other)
        {
            return X < other.X + other.Width && other.X < X + Width &&
                   Y < other.Y + other.Height && other.Y < Y + Height;
        }

        /// <summary>
        /// The shortest move of this rectangle, along one axis, that ends its overlap with other;
        /// normal is the unit vector of that move. Both are zero when they don't overlap.
        /// </summary>
        public Vector2 Separate(Rectangle other, out Vector2 normal)
        {
            normal = Vector2.Zero;
            if (!Intersects(other))
            {
                return Vector2.Zero;
            }

            float x = Shortest(other.X + other.Width - X, other.X - (X + Width));
            float y = Shortest(other.Y + other.Height - Y, other.Y - (Y + Height));
            if (System.Math.Abs(x) < System.Math.Abs(y))
            {
                normal = new Vector2(System.Math.Sign(x), 0);
                return new Vector2(x, 0);
            }

            normal = new Vector2(0, System.Math.Sign(y));
            return new Vector2(0, y);
        }

        private static float Shortest(float forward, float backward)
        {
            return System.Math.Abs(forward) < System.Math.Abs(backward) ? forward : backward;
        }

        public static Rectangle operator +(Rectangle rectangle, Vector2 offset)
        {
            return new Rectangle(rectangle.X + offset.X, rectangle.Y + offset.Y, rectangle.Width, rectangle.Height);
        }
    }

    public static class Mathematics
    {
        public static float Abs(float value) => System.Math.Abs(value);
        public static float Round(float value) => (float) System.Math.Round(value);
        public static float Sin(float value) => (float) System.Math.Sin(value);
    }
}

namespace Trite.Engine.Math.Randomization
{
    public interface IRandom
    {
        float NextFloat();
        int Next(int min, int max);
        bool NextBoolean(double chance);
    }

    /// <summary>
    /// One seed always gives one sequence; safe to share between threads.
    /// </summary>
    public class SimpleRandom : IRandom
    {
        private readonly Random _random;

        public SimpleRandom() : this(Environment.TickCount)
        {
        }

        public SimpleRandom(int seed)
        {
            _random = new Random(seed);
        }

        public float NextFloat()
        {
            lock (_random)
            {
                return (float) _random.NextDouble();
            }
        }

        public int Next(int min, int max)
        {
            lock (_random)
            {
                return _random.Next(min, max);
            }
        }

        public bool NextBoolean(double chance)
        {
            return NextFloat() < chance;
        }
    }

    /// <summary>
    /// Fractal Perlin noise: the sum of Octaves layers, each at twice the frequency and Persistence
    /// times the weight of the one before, moved from around -1..1 to 0..1, times Amplitude. Offset
    /// moves the sampled point, so whole coordinates do not fall on the lattice, where it is 0.
    /// </summary>
    public class PerlinNoise
    {
        private readonly int[] _permutation = new int[512];

        public PerlinNoise(string seed)
        {
            int hash = seed.Aggregate(17, (value, character) => value * 31 + character);
            SimpleRandom random = new SimpleRandom(hash);
            int[] shuffled = Enumerable.Range(0, 256).OrderBy(i => random.NextFloat()).ToArray();
            for (int i = 0; i < 512; i++)
            {
                _permutation[i] = shuffled[i & 255];
            }
        }

        public int Octaves { get; set; }
        public float Amplitude { get; set; }
        public float Frequency { get; set; }
        public float Persistence { get; set; }
        public float Offset { get; set; }

        public double Generate(double x, double y)
        {
            double total = 0;
            double frequency = Frequency;
            double amplitude = 1;
            for (int i = 0; i < Octaves; i++)
            {
                total += Noise((x + Offset) * frequency, (y + Offset) * frequency) * amplitude;
                frequency *= 2;
                amplitude *= Persistence;
            }

            return (total + 1) / 2 * Amplitude;
        }

        private double Noise(double x, double y)
        {
            int cellX = (int) System.Math.Floor(x);
            int cellY = (int) System.Math.Floor(y);
            x -= cellX;
            y -= cellY;
            cellX &= 255;
            cellY &= 255;
            double u = Fade(x);
            double v = Fade(y);
            int a = _permutation[cellX] + cellY;
            int b = _permutation[cellX + 1] + cellY;

            return Lerp(v,
                Lerp(u, Gradient(_permutation[a], x, y), Gradient(_permutation[b], x - 1, y)),
                Lerp(u, Gradient(_permutation[a + 1], x, y - 1), Gradient(_permutation[b + 1], x - 1, y - 1)));
        }

        private static double Fade(double t) => t * t * t * (t * (t * 6 - 15) + 10);

        private static double Lerp(double t, double a, double b) => a + t * (b - a);

        private static double Gradient(int hash, double x, double y)
        {
            switch (hash & 3)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                default: return -x - y;
            }
        }
    }
}
