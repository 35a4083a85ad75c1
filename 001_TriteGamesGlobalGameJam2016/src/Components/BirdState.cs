/*
 * Named behaviour states for a bird, from None to FlyAway.
 */
namespace Trite.Games.GlobalGameJam2016.Components
{
    public enum BirdState
    {
        None,
        WalkRandomly,
        LookRandomly,
        NoticePlayer,
        FlyAway
    }
}
