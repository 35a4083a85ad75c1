/*
 * Pushes the entity out of blocking tiles each tick. It checks the 3x3 block of tiles around the
 * entity's tile and separates the entity's collider from each tile whose index is in
 * CollidingIndices. It sends a TileCollisionEvent for each tile that actually moved the entity.
 * PlayerControllerComponent edits CollidingIndices when the player boards or leaves the boat.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Trite.Engine.Entities.Components;
using Trite.Engine.Events;
using Trite.Engine.Math;
using Trite.Engine.Rectastic;
using Trite.Games.GlobalGameJam2016.Worlds;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class TileColliderComponent : EntityComponent
	{
		#region Constructors

		public TileColliderComponent()
		{
			CollidingIndices = new List<int>();
			CollidingIndices.Add(Tile.Rock);
			CollidingIndices.Add(Tile.Peak);
			CollidingIndices.Add(Tile.Cloud);
			CollidingIndices.Add(Tile.Air);
		}

		#endregion


		#region Properties

		public List<int> CollidingIndices { get; private set; }

		#endregion


		#region Overrides

		public override void Tick(float elapsed)
		{
			base.Tick(elapsed);

			// The entity must also carry a ColliderComponent. Its collider is local and is shifted
			// by the absolute position below.
			var collider = Entity.GetComponent<ColliderComponent>().Collider;
			var world = ((WorldEntityManager) Entity.EntityManager).World;

			// Find possible collisions.
			// Casting before dividing truncates toward zero, so positions between -1 and -TileSize
			// fall into tile 0 like small positive ones.
			var x = (int) Entity.Transform.AbsolutePosition.X / world.TileSize;
			var y = (int) Entity.Transform.AbsolutePosition.Y / world.TileSize;

			for (var xx = -1; xx <= 1; xx += 1)
			{
				for (var yy = -1; yy <= 1; yy += 1)
				{
					var tile = world.GetTile(x + xx, y + yy);

					if (CollidingIndices.Contains(tile))
					{
						var tileCollider =
							new Rectangle((x + xx) * world.TileSize, (y + yy) * world.TileSize, world.TileSize,
								world.TileSize);

						// A Cloud or Air tile whose upper neighbour is Grass has its box raised 5
						// units into that Grass tile.
						if (tile == Tile.Cloud || tile == Tile.Air)
						{
							if (world.GetTile(x + xx, y + yy - 1) == Tile.Grass)
							{
								tileCollider.Y -= 5;
							}
						}

						Vector2 normal;
						var distance = tileCollider.Separate(collider +
						                                     Entity.Transform.AbsolutePosition,
							out normal);
						// Separations are applied one tile at a time, so each later tile is tested
						// against the position already moved by earlier ones.
						Entity.Transform.Position -= distance;

						// Events are sent only when there was an overlap; BirdBehaviourComponent
						// handles them to bounce.
						if (distance.LengthSquared > 0)
						{
							Event.Send(Entity, new TileCollisionEvent(world, x + xx, y + yy, tile, normal));
						}
					}
				}
			}
		}

		#endregion
	}
}
