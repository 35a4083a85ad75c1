using System.Collections.Generic;
using Trite.Engine;
using Trite.Engine.Content;
using Trite.Engine.Entities;
using Trite.Engine.Math;
using Trite.Engine.Rectastic;
using Trite.Engine.Rendering;
using Trite.Games.GlobalGameJam2016.Components;
using Trite.Games.GlobalGameJam2016.Worlds;

namespace Trite.Games.GlobalGameJam2016.Entities
{
    /// <summary>
    /// The player, with its items; the controller moves it, the tiles and colliders stop it.
    /// </summary>
    public class Player : Entity
    {
        public Player()
        {
            Items = new List<string>();
            ContentManager content = TriteEngine.Components.Require<ContentManager>();

            AddComponent(new DirectionComponent { LookDirection = Vector2.Down });
            AddComponent(new PlayerControllerComponent(50));
            AddComponent(new VelocityComponent());
            AddComponent(new TileColliderComponent());
            // Only the feet collide, so the player can stand close in front of things.
            AddComponent(new ColliderComponent(new Rectangle(-4, -4, 8, 4)));

            // One strip per state and direction; standing still plays it slower.
            DirectionAnimatorComponent animator = new DirectionAnimatorComponent();
            foreach (PlayerState state in new[] { PlayerState.Walk, PlayerState.Crouch, PlayerState.Fly, PlayerState.Photograph })
            {
                foreach (string direction in new[] { "Up", "Down", "Left", "Right" })
                {
                    string sprite = "./Sprites/Animations/Player/" + state.ToString().ToLower() + "_" + direction.ToLower() + ".png";
                    animator.Animations.Add(new Animation(state + "." + direction, sprite, 16, 8));
                    animator.Animations.Add(new Animation("Idle." + state + "." + direction, sprite, 16, 2));
                }
            }

            AddComponent(animator);
            AddComponent(new PlayerUIComponent(
                content.Query<ITexture>("./Sprites/Assets/UI/buttons_000.png"),
                content.Query<ITexture>("./Sprites/Animations/Items/boat.png")));
        }

        public PlayerState State { get; set; }
        public List<string> Items { get; private set; }

        /// <summary>
        /// The tile the player stands on.
        /// </summary>
        public Vector2 TilePosition
        {
            get
            {
                Vector2 tile = Transform.Position * (1f / ((WorldEntityManager) EntityManager).World.TileSize);
                tile.Floor();
                return tile;
            }
        }

        public bool HasItem(string name)
        {
            return Items.Contains(name);
        }
    }
}
