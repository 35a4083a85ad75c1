/*
 * Gives the intro bird a speech bubble and a boat drop. While the bird is idle, a camera bubble is
 * drawn above it. 0.7 seconds into flying away, the bird spawns one boat collectable. The boat's
 * FallOffset equals the height gap between bird and boat, so CollectableMovementComponent shows it
 * dropping from the bird's height before it can be picked up.
 */
using Trite.Engine.Entities.Components;
using Trite.Engine.Math;
using Trite.Engine.Rendering;
using Trite.Games.GlobalGameJam2016.Entities;
using Trite.Games.GlobalGameJam2016.Worlds;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class IntroBirdComponent : EntityComponent
	{
		#region Constructors

		public IntroBirdComponent()
		{
			_bubble = Content.Query<ITexture>("./Sprites/Assets/UI/bird-bubble-camera.png");
		}

		#endregion


		#region Overrides

		protected override void OnAttached(Trite.Engine.Entities.Entity entity)
		{
			var behaviour = Entity.GetComponent<BirdBehaviourComponent>();
			// This reads the behaviour through Entity, so BirdBehaviourComponent must already be
			// on the entity. The flatter path replaces the default (1, -1).
			behaviour.FlyDirection = new Vector2(1, -.5f);
		}

		public override void Tick(float elapsed)
		{
			var behaviour = Entity.GetComponent<BirdBehaviourComponent>();
			if (behaviour.State == BirdState.FlyAway)
			{
				_elapsed += elapsed;

				if (_elapsed >= .7f && !_droppedBoat)
				{
					// The flag is set first, so only one boat is ever dropped per bird.
					_droppedBoat = true;

					var world = ((WorldEntityManager) Entity.EntityManager).World;

					var boat = new Collectable("boat");
					// Shelter chunk coordinates times ChunkSize, plus a tile offset of (5, 6),
					// give a tile index. Multiplying by TileSize and adding (4, 10) gives world
					// units.
					boat.Transform.Position = new Vector2(
						(WorldGenerator.Shelter.X * world.Generator.ChunkSize + 5) * world.TileSize + 4,
						(WorldGenerator.Shelter.Y * world.Generator.ChunkSize + 6) * world.TileSize + 10);
					boat.CanCollect = false;
					boat.AddComponent(new CollectableMovementComponent());

					var animator = boat.SpriteAnimator;
					animator.FallOffset = new Vector2(0, Entity.Transform.Position.Y - boat.Transform.Position.Y);

					Entity.EntityManager.Add(boat);
				}
			}
		}

		public override void Render()
		{
			var behaviour = Entity.GetComponent<BirdBehaviourComponent>();
			// The bubble is hidden once the bird has noticed the player or is leaving.
			if (behaviour.State != BirdState.FlyAway &&
			    behaviour.State != BirdState.NoticePlayer)
			{
				GraphicsDevice.Render(
					_bubble,
					Entity.Transform.Position + new Vector2(-7, -27));
			}
		}

		#endregion


		#region Fields

		private ITexture _bubble;
		private float _elapsed;
		private bool _droppedBoat;

		#endregion
	}
}
