/*
 * Builds the shelter house from one looping idle strip and a collider that covers only the lower
 * band of the building.
 */
using Trite.Engine.Entities;
using Trite.Engine.Math;
using Trite.Engine.Rectastic;
using Trite.Games.GlobalGameJam2016.Components;

namespace Trite.Games.GlobalGameJam2016.Entities
{
    /// <summary>
    /// The shelter's house; only its bottom blocks.
    /// </summary>
    public class House : Entity
    {
        public House()
        {
            AnimatorComponent animator = new AnimatorComponent();
            animator.Animations.Add(new Animation("Idle", "./Sprites/Animations/Shelter/house.png", 48, 1));
            animator.Play("Idle");
            AddComponent(animator);
            // The box spans x from -24 to 24 and y from -16 to 0, so it is 48 across but only 16
            // deep.
            AddComponent(new ColliderComponent(new Rectangle(-24, -16, 48, 16), false, true));
        }
    }
}
