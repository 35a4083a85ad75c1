/*
 * Builds a world item whose only component is an animator playing one strip, found by the item
 * name under the Items folder. CanCollect starts true and can be changed by other code.
 */
using Trite.Engine.Entities;
using Trite.Games.GlobalGameJam2016.Components;

namespace Trite.Games.GlobalGameJam2016.Entities
{
    /// <summary>
    /// An item lying in the world, named after what it gives the player.
    /// </summary>
    public class Collectable : Entity
    {
        public Collectable(string itemName)
        {
            ItemName = itemName;
            CanCollect = true;

            SpriteAnimator = new CollectableAnimatorComponent();
            SpriteAnimator.Animations.Add(new Animation("Idle", "./Sprites/Animations/Items/" + itemName + ".png", 16, 4));
            // Idle starts here, so the item animates as soon as it ticks.
            SpriteAnimator.Play("Idle");
            AddComponent(SpriteAnimator);
        }

        public string ItemName { get; private set; }
        public bool CanCollect { get; set; }
        public CollectableAnimatorComponent SpriteAnimator { get; private set; }
    }
}
