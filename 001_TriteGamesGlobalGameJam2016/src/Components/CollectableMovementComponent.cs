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
			// Offset2 starts negative (above the ground) and falls toward 0 with a growing speed.
			collectable.SpriteAnimator.Offset2 += Vector2.Down * elapsed * _gravity;

			var offset2 = collectable.SpriteAnimator.Offset2;
			// Once it reaches the ground it is snapped to 0 and only then may be picked up.
			if (offset2.Y > 0)
			{
				collectable.SpriteAnimator.Offset2 = new Vector2(collectable.SpriteAnimator.Offset2.X, 0);
				collectable.CanCollect = true;;
			}
			else
			{
				// Falling speed grows by 100 per second each second, starting at 40.
				_gravity += elapsed * 100;
			}
		}

		#endregion


		#region Fields

		private float _gravity = 40;

		#endregion
	}
}
