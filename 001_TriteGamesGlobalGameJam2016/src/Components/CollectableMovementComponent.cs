/*
 * Drops a collectable onto the ground. Once FallOffset.Y passes 0 it is clamped there and
 * CanCollect is set. The component keeps running, and later ticks re-apply the clamp.
 */
using Trite.Engine.Entities.Components;
using Trite.Engine.Math;
using Trite.Games.GlobalGameJam2016.Entities;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class CollectableMovementComponent : EntityComponent
	{
		#region Overrides

		public override void Tick(float elapsed)
		{
			var collectable = EntityAs<Collectable>();
			// FallOffset starts negative (above the ground) and falls toward 0 with a growing speed.
			collectable.SpriteAnimator.FallOffset += Vector2.Down * elapsed * _fallSpeed;

			if (collectable.SpriteAnimator.FallOffset.Y > 0)
			{
				collectable.SpriteAnimator.FallOffset = new Vector2(collectable.SpriteAnimator.FallOffset.X, 0);
				collectable.CanCollect = true;
			}
			else
			{
				// The speed grows only while the item is still falling. For example, after 0.5
				// seconds it has risen from 40 to 90.
				_fallSpeed += elapsed * 100;
			}
		}

		#endregion


		#region Fields

		private float _fallSpeed = 40;

		#endregion
	}
}
