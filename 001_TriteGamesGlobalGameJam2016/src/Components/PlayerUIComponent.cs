/*
 * Draws the boat prompt for a player who holds the boat item. When the tile ahead allows boarding
 * or landing, a button icon appears above the player. When boarding while facing sideways or down,
 * a boat preview is also drawn beside the player.
 */
using Trite.Engine.Entities.Components;
using Trite.Engine.Math;
using Trite.Engine.Rendering;
using Trite.Games.GlobalGameJam2016.Entities;
using Trite.Games.GlobalGameJam2016.Worlds;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class PlayerUIComponent : EntityComponent
	{
		public PlayerUIComponent(ITexture button, ITexture boat)
		{
			_button = button;
			_boat = boat;
		}

		public override void Render()
		{
			var player = EntityAs<Player>();
			if (!player.HasItem("boat"))
				return;

			var world = ((WorldEntityManager) Entity.EntityManager).World;
			var direction = player.GetComponent<DirectionComponent>();

			var tilePosition = player.TilePosition;
			// This follows the boat rule in PlayerControllerComponent, except that the prompt is
			// also hidden while crouching or taking a photo.
			var tile = world.GetTile(
				(int) tilePosition.X + (int) direction.LookDirection.X,
				(int) tilePosition.Y + (int) direction.LookDirection.Y);

			// && binds tighter than ||, so this reads as: on foot with water-like tiles ahead, or
			// flying with Grass ahead.
			if (player.State != PlayerState.Crouch &&
			    player.State != PlayerState.Photograph &&
			    player.State != PlayerState.Fly &&

				(
					tile == Tile.Air ||
					tile == Tile.Cloud
				) ||

				player.State == PlayerState.Fly &&
				tile == Tile.Grass)
			{
				if (player.State != PlayerState.Fly)
				{
					if (Mathematics.Abs(direction.LookDirection.X) > 0)
					{
						// Facing sideways puts the boat in the player's tile column, 18 units
						// toward the facing side.
						GraphicsDevice.Render(
							_boat,
							new Vector2(
								tilePosition.X * world.TileSize + direction.LookDirection.X * 18 - 4,
								Entity.Transform.Position.Y + direction.LookDirection.Y * 16 - 24));
					}

					if (Mathematics.Abs(direction.LookDirection.Y) > 0)
					{
						// Only facing down draws a boat; facing up shows just the button.
						if (direction.LookDirection.Y > 0)
						{
							GraphicsDevice.Render(
								_boat,
								new Vector2(
									Entity.Transform.Position.X + direction.LookDirection.X * 20 - 12,
									tilePosition.Y * world.TileSize + direction.LookDirection.Y * 16 - 18));
						}
					}
				}

				GraphicsDevice.Render(_button, Entity.Transform.Position + new Vector2(-6, -34));
			}
		}


		#region Fields

		private ITexture _button;
		private ITexture _boat;

		#endregion
	}
}
