/*
 * Tests the collision plugin. One test builds a Game and checks that the engine's event manager
 * lists the collision and trigger event types. The others add boxed entities to a manager holding
 * a CollisionSystem, run one tick, and compare positions and the logged collision text.
 */
using System.Collections.Generic;
using Trite.Engine;
using Trite.Engine.Entities;
using Trite.Engine.Events;
using Trite.Engine.Math;
using Trite.Engine.Rectastic;
using Xunit;

namespace Trite.Tests
{
    public class RectasticTests
    {
        private readonly EntityManager _manager = new EntityManager();
        /// <summary>
        /// OnCollide handlers append to this in firing order, so tests can assert the exact
        /// sequence of messages.
        /// </summary>
        private readonly List<string> _collisions = new List<string>();
        private readonly Dictionary<Entity, string> _names = new Dictionary<Entity, string>();

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own manager with one
        /// CollisionSystem.
        /// </summary>
        public RectasticTests()
        {
            _manager.Add(new CollisionSystem());
        }

        [Fact]
        public void TheEngineStartsThePluginWhichRecordsItsEvents()
        {
            new Game();

            List<System.Type> events = ((EventManager) TriteEngine.Components.Require<IEventManager>()).Events;
            Assert.Contains(typeof(CollisionEvent), events);
            Assert.Contains(typeof(TriggerEvent), events);
        }

        [Fact]
        public void AStaticColliderStaysAndBothSidesHearOfIt()
        {
            // The boxes lie apart around the origin; only where the entities stand do they overlap.
            Entity moving = Add("moving", new Vector2(0, 0), new ColliderComponent(new Rectangle(0, 0, 10, 10)));
            // The wall's box is offset by 20, so it spans 5..15 on x against the mover's 0..10.
            // The mover alone undoes that 5-unit overlap and ends at -5.
            Entity wall = Add("wall", new Vector2(-15, 0), new ColliderComponent(new Rectangle(20, 0, 10, 10), false, true));

            _manager.Tick(0);

            Assert.Equal(new Vector2(-5, 0), moving.Transform.Position);
            Assert.Equal(new Vector2(-15, 0), wall.Transform.Position);
            Assert.Equal(new[] { "moving hit wall at -1, 0", "wall hit moving at 1, 0" }, _collisions);
        }

        [Fact]
        public void TwoMovingCollidersShareThePush()
        {
            Entity a = Add("a", new Vector2(0, 0), new ColliderComponent(new Rectangle(0, 0, 10, 10)));
            // The boxes span 0..10 and 6..16 and overlap by 4, so each moves 2 apart, to -2 and 8.
            Entity b = Add("b", new Vector2(6, 0), new ColliderComponent(new Rectangle(0, 0, 10, 10)));

            _manager.Tick(0);

            Assert.Equal(new Vector2(-2, 0), a.Transform.Position);
            Assert.Equal(new Vector2(8, 0), b.Transform.Position);
            Assert.Equal(2, _collisions.Count);
        }

        [Fact]
        public void TriggersAndPairsOfStaticCollidersArePassedOver()
        {
            // Only trigger and moving (5..10) and the two static boxes (25..30) overlap, and
            // neither pair records a collision.
            Add("trigger", new Vector2(0, 0), new ColliderComponent(new Rectangle(0, 0, 10, 10), true));
            Add("moving", new Vector2(5, 0), new ColliderComponent(new Rectangle(0, 0, 10, 10)));
            Add("static", new Vector2(20, 0), new ColliderComponent(new Rectangle(0, 0, 10, 10), false, true));
            Add("other static", new Vector2(25, 0), new ColliderComponent(new Rectangle(0, 0, 10, 10), false, true));

            _manager.Tick(0);

            Assert.Empty(_collisions);
        }

        private Entity Add(string name, Vector2 position, ColliderComponent collider)
        {
            Entity entity = new Entity();
            entity.Transform.Position = position;
            entity.AddComponent(collider);
            // The other party's name is looked up in _names, so an event naming an entity not
            // added through this helper would throw.
            collider.OnCollide += e => _collisions.Add(name + " hit " + _names[e.Entity] + " at " + e.ContactPoint.X + ", " + e.ContactPoint.Y);
            _names[entity] = name;
            _manager.Add(entity);
            return entity;
        }
    }
}
