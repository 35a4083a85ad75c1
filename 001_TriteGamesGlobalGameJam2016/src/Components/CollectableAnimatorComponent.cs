/*
 * Makes a collectable bob. The offset is -3 plus the rounded sine of five times the elapsed time,
 * so the sprite steps between -4, -3 and -2.
 */
using Trite.Engine.Math;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class CollectableAnimatorComponent : AnimatorComponent
	{
		#region Overrides

		public override void Tick(float elapsed)
		{
			_iterator += elapsed;

			base.Tick(elapsed);
		}

		public override void Render()
		{
			Offset = new Vector2(0, -3 + Mathematics.Round(Mathematics.Sin(_iterator * 5)));

			base.Render();
		}

		#endregion


		#region Fields

		private float _iterator;

		#endregion
	}
}
