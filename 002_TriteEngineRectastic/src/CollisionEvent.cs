/*
 * Carries one collision to a collider's listeners: the other entity involved and the contact
 * point, which is negated for the second entity.
 */
using Trite.Engine.Entities;
using Trite.Engine.Events;
using Trite.Engine.Math;
namespace Trite.Engine.Rectastic
{
    public class CollisionEvent : IEvent
    {
        private CollisionEvent()
        {
        }
        
        public CollisionEvent(Entity entity, Vector2 contactPoint)
        {
            Entity = entity;
            ContactPoint = contactPoint;
        }
        
        public Entity Entity { get; set; }
        public Vector2 ContactPoint { get; set; }
    }
}
