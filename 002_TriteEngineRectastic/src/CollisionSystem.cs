/*
 * Pushes apart overlapping entities that carry a ColliderComponent after each tick, and fires a
 * collision event on both colliders. Every unordered pair is tested once per pass. Static
 * colliders never move, and a pair of static colliders is skipped. The pass repeats Iterations
 * times over one snapshot of the entity list, so later passes see positions moved by earlier ones.
 */
using System.Linq;
using Trite.Engine.Entities;
using Trite.Engine.Math;
namespace Trite.Engine.Rectastic
{
    public class CollisionSystem : EntitySystem
    {
        static CollisionSystem()
        {
            // Runs a single pass by default; raising this re-runs the whole pairwise check within
            // one tick.
            Iterations = 1;
        }
        
        public CollisionSystem()
        {
            FilterByComponent<ColliderComponent>();
        }
        
        public static int Iterations { get; set; }
        public void Separate(ColliderComponent c1, ColliderComponent c2, out Vector2 contactPoint)
        {
            // Both rectangles are offset by their entity's position before they are separated.
            var r1 = c1.Collider + c1.Entity.Transform.Position;
            var r2 = c2.Collider + c2.Entity.Transform.Position;
            var distance = r1.Separate( r2, out contactPoint );
            distance.Floor();
            // The movable side takes the whole push. When both sides move, each takes half: a
            // distance of (4,0) moves c1 by (2,0) and c2 by (-2,0).
            if (c1.IsStatic && !c2.IsStatic)
            {
                c2.Entity.Transform.Position -= distance;
            }
            else if (!c1.IsStatic && c2.IsStatic)
            {
                c1.Entity.Transform.Position += distance;
            }
            else
            {
                c1.Entity.Transform.Position += (distance * 0.5f);
                c2.Entity.Transform.Position -= (distance * 0.5f);
            }
        }
        public override void AfterTick(float elapsed)
        {
            // Copies the entities into an array so the indices stay fixed while pairs are visited.
            var entities = Entities.ToArray();
            for (int m = 0; m < Iterations; m++)
            {
                for (int i = 0; i < entities.Length; i++)
                {
                    for (int j = i + 1; j < entities.Length; j++)
                    {
                        var c1 = entities[i].GetComponent<ColliderComponent>();
                        var c2 = entities[j].GetComponent<ColliderComponent>();
                        if (c1 == null || c2 == null)
                            continue;
                        if (c1.IsStatic && c2.IsStatic)
                            continue;
                        if ((c1.Collider + c1.Entity.Transform.Position).Intersects(c2.Collider + c2.Entity.Transform.Position))
                        {
                            // Triggers may overlap without being separated and, in this loop,
                            // without firing events.
                            if ( !c1.IsTrigger && !c2.IsTrigger )
                            {
                                Vector2 contactPoint;
                                Separate(c1, c2, out contactPoint);
                                // A zero contact point fires no event.
                                if ( contactPoint.LengthSquared > 0)
                                {
                                    c1.FireCollisionEvent(new CollisionEvent(c2.Entity, contactPoint));
                                    c2.FireCollisionEvent(new CollisionEvent(c1.Entity, -contactPoint));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
