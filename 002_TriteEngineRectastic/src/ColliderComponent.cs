/*
 * Holds an entity's rectangular collider with trigger and static flags, and passes collision
 * events to anyone subscribed to OnCollide.
 */
using Trite.Engine.Entities.Components;
using Trite.Engine.Math;

namespace Trite.Engine.Rectastic {
    public class ColliderComponent : EntityComponent {
        public ColliderComponent() { }

        /// <summary>
        /// Chains through the two-argument constructor, so the collider is neither a trigger nor
        /// static.
        /// </summary>
        public ColliderComponent(Rectangle collider) : this(collider, false) { }

        public ColliderComponent(Rectangle collider, bool isTrigger) : this(collider, isTrigger, false) { }

        public ColliderComponent(Rectangle collider, bool isTrigger, bool isStatic) {
            Collider = collider;
            IsTrigger = isTrigger;
            IsStatic = isStatic;
        }

        public Rectangle Collider { get; set; }

        public bool IsTrigger { get; set; }

        public bool IsStatic { get; set; }

        public event System.Action<CollisionEvent> OnCollide;

        internal void FireCollisionEvent(CollisionEvent e) {
            // The null check skips raising the event when no handler is attached.
            if (OnCollide != null) {
                OnCollide(e);
            }
        }
    }
}
