/*
 * Tile codes; World draws and merges edges by numeric order, skipping Air.
 */
namespace Trite.Games.GlobalGameJam2016.Worlds
{
    public static class Tile
    {
        public static int Air = -1;

        public static int Cloud = 0;
        public static int Grass = 1;
        public static int Rock = 2;
        public static int Peak = 3;
    }
}
