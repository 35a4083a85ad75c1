/*
 * Stores which way an entity faces. Movement code writes it, and animators and bird checks read
 * it.
 */
using Trite.Engine.Entities.Components;
using Trite.Engine.Math;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class DirectionComponent : EntityComponent
	{
		#region Properties

		public Vector2 LookDirection { get; set; }

		#endregion
	}
}
