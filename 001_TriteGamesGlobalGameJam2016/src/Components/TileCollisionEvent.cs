using Trite.Engine.Events;
using Trite.Engine.Math;
using Trite.Games.GlobalGameJam2016.Worlds;


namespace Trite.Games.GlobalGameJam2016.Components
{
	/// <summary>
	/// Sent to an entity that a blocking tile pushed back; ContactPoint is the push's normal.
	/// </summary>
	public class TileCollisionEvent : IEvent
	{
		public TileCollisionEvent(World world, int x, int y, int tile, Vector2 normal)
		{
			ContactPoint = normal;
		}

		public Vector2 ContactPoint { get; private set; }
	}
}
