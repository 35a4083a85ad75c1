/*
 * String identifiers passed to Input.IsPressed; X starts play from the menu, and Back returns from
 * the world to a new menu.
 */
namespace Trite.Games.GlobalGameJam2016
{
    public static class Keys
    {
        public const string Up = "key.up";
        public const string Down = "key.down";
        public const string Left = "key.left";
        public const string Right = "key.right";

        public const string X = "key.x";
        public const string C = "key.c";
        public const string V = "key.v";

        public const string Back = "key.escape";
    }
}
