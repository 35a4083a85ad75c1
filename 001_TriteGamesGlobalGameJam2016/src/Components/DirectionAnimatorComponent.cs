/*
 * Picks the entity's clip each tick from its facing and state, building names such as
 * "Idle.Walk.Down", "Crouch.Left" or, for non-players, "Walk.Up". It also makes a flying player
 * hover.
 */
using Trite.Engine.Math;
using Trite.Games.GlobalGameJam2016.Entities;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class DirectionAnimatorComponent : AnimatorComponent
	{
		#region Methods

		private void PlayDirection(string direction)
		{
			var subType = string.Empty;
			var canIdle = true;

			var player = EntityAs<Player>();
			var velocity = Entity.GetComponent<VelocityComponent>();

			// An entity without a VelocityComponent counts as idle.
			if (velocity != null)
			{
				canIdle = !velocity.HasVelocity;
			}

			if (player != null)
			{
				// The enum name becomes the prefix, for example "Crouch."; the idle check below
				// may then prepend "Idle.".
				subType = player.State + ".";
			}
			else
			{
				subType = "Walk.";
			}

			if (canIdle)
			{
				subType = "Idle." + subType;
			}

			// Play ignores the clip that is already playing, so calling it every tick does not
			// restart the animation.
			Play(subType + direction);
		}

		#endregion


		#region Overrides

		public override void Tick(float elapsed)
		{
			_iterator += elapsed;

			var direction = Entity.GetComponent<DirectionComponent>();
			// Any facing that is not exactly Up, Right or Left, including a zero vector, plays the
			// Down clip.
			if (direction.LookDirection == Vector2.Up)
			{
				PlayDirection("Up");
			}
			else if (direction.LookDirection == Vector2.Right)
			{
				PlayDirection("Right");
			}
			else if (direction.LookDirection == Vector2.Left)
			{
				PlayDirection("Left");
			}
			else
			{
				PlayDirection("Down");
			}

			base.Tick(elapsed);
		}

		public override void Render()
		{
			if (Entity is Player &&
			    EntityAs<Player>().State == PlayerState.Fly)
			{
				// While flying, the sprite bobs up and down by 2 units, with the sine argument
				// advancing 10 radians per second.
				Offset = new Vector2(0, Mathematics.Sin(_iterator * 10) * 2);

				base.Render();
			}
			else
			{
				Offset = Vector2.Zero;
				base.Render();
			}
		}

		#endregion


		#region Fields

		private float _iterator;

		#endregion
	}
}
