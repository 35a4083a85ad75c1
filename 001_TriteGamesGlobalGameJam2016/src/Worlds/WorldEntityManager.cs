/*
 * An entity manager that also keeps the World it was created for.
 */
using Trite.Engine.Entities;


namespace Trite.Games.GlobalGameJam2016.Worlds
{
    public class WorldEntityManager : EntityManager
    {
        public WorldEntityManager(World world)
        {
            World = world;
        }

        public World World { get; private set; }
    }
}
