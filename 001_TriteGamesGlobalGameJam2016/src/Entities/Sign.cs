/*
 * Builds the sign from one idle strip and a small collider, so only a narrow band at the bottom
 * stops movement.
 */
using Trite.Engine.Entities;
using Trite.Engine.Math;
using Trite.Engine.Rectastic;
using Trite.Games.GlobalGameJam2016.Components;

namespace Trite.Games.GlobalGameJam2016.Entities
{
    /// <summary>
    /// The sign beside the shelter; its post blocks.
    /// </summary>
    public class Sign : Entity
    {
        public Sign()
        {
            AnimatorComponent animator = new AnimatorComponent();
            animator.Animations.Add(new Animation("Idle", "./Sprites/Animations/Shelter/sign.png", 16, 1));
            animator.Play("Idle");
            AddComponent(animator);
            // The box spans x from -6 to 6 and y from -4 to 0, 12 by 4 in all.
            AddComponent(new ColliderComponent(new Rectangle(-6, -4, 12, 4), false, true));
        }
    }
}
