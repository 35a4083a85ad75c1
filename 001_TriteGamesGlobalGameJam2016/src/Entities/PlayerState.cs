/*
 * Named states for the player, from walking to carrying something.
 */
namespace Trite.Games.GlobalGameJam2016.Entities
{
    public enum PlayerState
    {
        Walk,
        Crouch,
        Fly,
        Photograph,
        Carry
    }
}
