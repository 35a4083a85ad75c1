/*
 * Follows an entity. Position is recomputed on each read so the entity sits at the back buffer's
 * centre, moved by Offset and by 12 in Y, and any value assigned to Position is ignored. Tick
 * eases Offset back toward zero.
 */
using Trite.Engine;
using Trite.Engine.Entities;
using Trite.Engine.Math;
using Trite.Engine.Rendering;

namespace Trite.Games.GlobalGameJam2016.Worlds
{
    public class EntityCamera : Camera
    {
        public EntityCamera(Entity entity)
        {
            Entity = entity;
        }

        public Vector2 Offset { get; set; }

        public Entity Entity { get; private set; }

        public override Vector2 Position
        {
            get
            {
                IRenderTarget target = TriteEngine.Components.Require<GraphicsDevice>().BackBuffer;
                return Entity.Transform.AbsolutePosition - new Vector2(target.Width, target.Height) * 0.5f + Offset - new Vector2(0, 12);
            }
            set { }
        }

        public override void Tick(float elapsed)
        {
            // At 60 ticks per second, each tick keeps 1 - 8/60, about 87%, of Offset.
            Offset += -Offset * elapsed * 8;
        }
    }
}
