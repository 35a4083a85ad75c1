using Trite.Engine.Entities.Components;
using Trite.Engine.Math;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class VelocityComponent : EntityComponent
	{
		#region Properties

		/// <summary>
		/// The move pushed onto the entity during this tick; it comes to rest when nothing pushes.
		/// </summary>
		public Vector2 Velocity { get; set; }
		public bool HasVelocity { get; private set; }

		#endregion


		#region Overrides

		public override void Tick(float elapsed)
		{
			Entity.Transform.Position += Velocity;

			HasVelocity = Velocity.LengthSquared > 0;
			Velocity = Vector2.Zero;
		}

		#endregion
	}
}
