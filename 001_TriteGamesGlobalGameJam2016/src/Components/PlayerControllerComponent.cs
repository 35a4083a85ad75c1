/*
 * Runs the player each tick. It reads the arrow keys, lets birds react to the player's facing,
 * distance and stance, and picks up nearby collectables. It scores photographed birds in UIScene.
 * It then applies crouching, movement, boarding or leaving the boat, and raising the camera.
 * Movement adds to VelocityComponent and sets DirectionComponent, which the animator and the birds
 * read.
 */
using System.Collections.Generic;
using System.Linq;

using Trite.Engine.Entities.Components;
using Trite.Engine.Math;
using Trite.Engine.Rendering;
using Trite.Games.GlobalGameJam2016.Components;
using Trite.Games.GlobalGameJam2016.Effects;
using Trite.Games.GlobalGameJam2016.Entities;
using Trite.Games.GlobalGameJam2016.Scenes;
using Trite.Games.GlobalGameJam2016.Worlds;

namespace Trite.Games.GlobalGameJam2016.Components
{
	public class PlayerControllerComponent : EntityComponent
	{
		private float _photographElapsed;

		#region Constructors

		public PlayerControllerComponent(float speed)
		{
			Speed = speed;

			PhotographyTime = 1f;
		}

		#endregion

		#region Properties

		public float Speed { get; set; }
		public bool IsLocked { get; set; }
		public float PhotographyTime { get; set; }

		#endregion

		#region Methods

		public override void Tick(float elapsed)
		{
			_photographElapsed += elapsed;

			var player = EntityAs<Player>();
			var direction = Entity.GetComponent<DirectionComponent>();
			var animator = Entity.GetComponent<DirectionAnimatorComponent>();
			var velocity = Entity.GetComponent<VelocityComponent>();

			var up = Input.IsActive(Keys.Up);
			var down = Input.IsActive(Keys.Down);
			var left = Input.IsActive(Keys.Left);
			var right = Input.IsActive(Keys.Right);
			// A shot fires only in the Photograph state, once PhotographyTime has passed since V
			// raised the camera.
			var photograph = player.State == PlayerState.Photograph && _photographElapsed >= PhotographyTime;

			if (photograph)
			{
				Sounds.Play("./Sounds/camera_take-photo.wav");
			}

			// Check again collision with birds.
			var hitBirds = new List<Bird>();
			var birds = Entity.EntityManager.OfType<Bird>();

			foreach (var bird in birds)
			{
				var delta = Entity.Transform.Position - bird.Transform.Position;
				var deltaDirection = Vector2.FourWay(delta);
				// Distances are compared squared. During a photo the squared radius is quadrupled,
				// which doubles the reach; for example, a radius of 20 becomes 40.
				var alarmRadius = bird.AlarmRadius * bird.AlarmRadius;

				if (photograph)
				{
					alarmRadius *= 4;
				}

				// delta points from the bird to the player, so this is true when the bird looks
				// toward the player.
				var sameDirection = deltaDirection == bird.GetComponent<DirectionComponent>().LookDirection;
				var inRadius = delta.LengthSquared < alarmRadius;
				var crouch = player.State == PlayerState.Crouch &&
				             !up && !down && !left && !right;
				var walk = player.State == PlayerState.Walk;

				// A bird is photographed only when the player faces it, which is the negated delta
				// direction, and it is within reach.
				if (photograph && -deltaDirection == direction.LookDirection && inRadius)
				{
					hitBirds.Add(bird);

					var birdBehaviour = bird.GetComponent<BirdBehaviourComponent>();
					birdBehaviour.ChangeState(BirdState.NoticePlayer);
				}
				else if (sameDirection && inRadius && !crouch || inRadius && walk)
				{
					// Otherwise the bird reacts if it faces the player within range and the player
					// is not crouching still, or if the player walks within range at all. && binds
					// tighter than ||.
					var birdBehaviour = bird.GetComponent<BirdBehaviourComponent>();
					// On a photo tick a startled bird only notices, and flies away 0.4 seconds
					// later, instead of fleeing at once.
					birdBehaviour.ChangeState(photograph ? BirdState.NoticePlayer : BirdState.FlyAway);
				}
			}

			// Collect nearby collectables.
			var collectables = Entity.EntityManager.OfType<Collectable>();

			foreach (var collectable in collectables)
			{
				var delta = Entity.Transform.Position - collectable.Transform.Position;
				// Picks up anything within 5 units that can be collected.
				if (delta.LengthSquared < 5 * 5 && collectable.CanCollect)
				{
					Sounds.Play("./Sounds/reward.wav");

					player.Items.Add(collectable.ItemName);
					collectable.Destroy();
				}
			}

			// UI and global stuff.
			if (hitBirds.Count > 0)
			{
				var uiScene = SceneManager.GetScene<UIScene>();
				foreach (var bird in hitBirds)
				{
					uiScene.Polaroids.Add(Content.Query<ITexture>("Sprites/Animations/Birds/polaroid-points_" + bird.SpriteName + ".png"));

					// Positive scores add to the total, while zero or negative scores multiply it
					// by their absolute value. For example, -2 doubles the total and 0 resets it.
					if (bird.Score > 0)
					{
						uiScene.Score += bird.Score;
					}
					else
					{
						uiScene.Score *= (int) Mathematics.Abs(bird.Score);
					}

					var birdBehaviour = bird.GetComponent<BirdBehaviourComponent>();
					birdBehaviour.ChangeState(BirdState.NoticePlayer);
				}
			}

			if (photograph)
			{
				ScreenFlash.Flash();

				// Resetting the timer and dropping to Crouch ends photo mode. Returning here skips
				// movement for this tick.
				_photographElapsed = 0;
				player.State = PlayerState.Crouch;
				return;
			}

			if (IsLocked || player.State == PlayerState.Photograph)
				return;

			// On foot, holding C crouches and otherwise the player walks; Fly is kept as it is.
			if (player.State != PlayerState.Fly)
			{
				if (Input.IsActive(Keys.C))
				{
					player.State = PlayerState.Crouch;
				}
				else
				{
					player.State = PlayerState.Walk;
				}
			}

			var speed = Speed;
			if (player.State == PlayerState.Crouch)
			{
				// Crouching moves at 40% of Speed and flying at double Speed; for example, a Speed
				// of 100 gives 40 or 200.
				speed *= .4f;
			}
			if (player.State == PlayerState.Fly)
			{
				speed *= 2;
			}

			// Each key is handled separately, so diagonals add both axes. Facing is set by the
			// last active key in the order up, down, left, right.
			if (up)
			{
				direction.LookDirection = Vector2.Up;
				velocity.Velocity += Vector2.Up * speed * elapsed;
			}
			if (down)
			{
				direction.LookDirection = Vector2.Down;
				velocity.Velocity += Vector2.Down * speed * elapsed;
			}
			if (left)
			{
				direction.LookDirection = Vector2.Left;
				velocity.Velocity += Vector2.Left * speed * elapsed;
			}
			if (right)
			{
				direction.LookDirection = Vector2.Right;
				velocity.Velocity += Vector2.Right * speed * elapsed;
			}

			// Boat
			if (Input.IsPressed(Keys.X) && player.HasItem("boat"))
			{
				var world = ((WorldEntityManager) Entity.EntityManager).World;

				var tilePosition = player.TilePosition;
				// With an axis-aligned LookDirection, this is the tile next to the player in the
				// facing direction.
				var tile = world.GetTile(
					(int) tilePosition.X + (int) direction.LookDirection.X,
					(int) tilePosition.Y + (int) direction.LookDirection.Y);

				// Boarding from land onto Cloud or Air moves the player one tile ahead. The camera
				// offset moves back by the same amount.
				if (player.State != PlayerState.Fly &&
				    (
					    tile == Tile.Cloud ||
					    tile == Tile.Air
					))
				{
					player.Transform.Position += direction.LookDirection * world.TileSize;
					((EntityCamera) world.Camera).Offset -= direction.LookDirection * world.TileSize;

					var collider = player.GetComponent<TileColliderComponent>();

					// Enable ground collision.
					collider.CollidingIndices.Remove(Tile.Air);
					collider.CollidingIndices.Remove(Tile.Cloud);
					// On the boat, Air and Cloud stop blocking and Grass blocks instead. The
					// landing branch below reverses this.
					collider.CollidingIndices.Add(Tile.Grass);

					player.State = PlayerState.Fly;
				}
				else if (player.State == PlayerState.Fly && tile == Tile.Grass)
				{
					player.Transform.Position += direction.LookDirection * world.TileSize;
					((EntityCamera) world.Camera).Offset -= direction.LookDirection * world.TileSize;

					var collider = player.GetComponent<TileColliderComponent>();

					// Disable ground collision.
					collider.CollidingIndices.Add(Tile.Air);
					collider.CollidingIndices.Add(Tile.Cloud);
					collider.CollidingIndices.Remove(Tile.Grass);

					player.State = PlayerState.Walk;
				}
			}

			// Camera
			if (player.State == PlayerState.Crouch &&
				Input.IsPressed(Keys.V) &&
				player.HasItem("camera"))
			{
				player.State = PlayerState.Photograph;

				_photographElapsed = 0;
			}
		}

		#endregion
	}
}
