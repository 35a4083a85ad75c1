using Trite.Engine.Entities;
using Trite.Engine.Math;
using Trite.Engine.Math.Randomization;
using Trite.Engine.Rectastic;
using Trite.Games.GlobalGameJam2016.Components;

namespace Trite.Games.GlobalGameJam2016.Entities
{
    /// <summary>
    /// A bird of a random kind, 000 to 010, which names its call and its polaroid.
    /// </summary>
    public class Bird : Entity
    {
        private static readonly IRandom _random = new SimpleRandom();

        // Points by kind; the last kind's -2 doubles the score instead.
        private static readonly int[] _scores = { 10, 10, 15, 15, 20, 25, 30, 40, 50, 100, -2 };

        public Bird()
        {
            int kind = _random.Next(0, _scores.Length);
            SpriteName = kind.ToString().PadLeft(3, '0');
            Score = _scores[kind];
            AlarmRadius = 24;

            AddComponent(new DirectionComponent { LookDirection = Vector2.Down });
            AddComponent(new BirdBehaviourComponent());
            AddComponent(new TileColliderComponent());
            AddComponent(new ColliderComponent(new Rectangle(-3, -3, 6, 3)));

            // Birds have no velocity, so the animator always asks for the idle walk.
            DirectionAnimatorComponent animator = new DirectionAnimatorComponent();
            foreach (string direction in new[] { "Up", "Down", "Left", "Right" })
            {
                animator.Animations.Add(new Animation("Idle.Walk." + direction, "./Sprites/Animations/Birds/birds_" + SpriteName + "_" + direction.ToLower() + ".png", 12, 4));
            }

            AddComponent(animator);
        }

        public string SpriteName { get; private set; }
        public int Score { get; private set; }
        public float AlarmRadius { get; private set; }
    }
}
