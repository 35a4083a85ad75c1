/*
 * Event carrying one entity, given at construction and settable later; the parameterless
 * constructor is private.
 */
using Trite.Engine.Entities;
using Trite.Engine.Events;

namespace Trite.Engine.Rectastic {
    public class TriggerEvent : IEvent {
        private TriggerEvent() { }

        public TriggerEvent(Entity entity) {
            Entity = entity;
        }

        public Entity Entity { get; set; }
    }
}
