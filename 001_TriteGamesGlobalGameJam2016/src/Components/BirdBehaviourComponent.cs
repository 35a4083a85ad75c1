/*
 * Runs a bird entity through a small state machine. It alternates between looking and walking
 * around at random intervals, can be alerted to notice the player, and after a short pause flies
 * away. ChangeState runs the old state's leave handler and the new state's enter handler, and Tick
 * runs the current state's per-frame handler. Tile collision events reflect the walking direction.
 * PlayerControllerComponent calls ChangeState from outside.
 */
using System;

using Trite.Engine.Entities.Components;
using Trite.Engine.Events;
using Trite.Engine.Events.Handles;
using Trite.Engine.Math;
using Trite.Engine.Math.Randomization;
using Trite.Games.GlobalGameJam2016.Entities;
using Trite.Games.GlobalGameJam2016.Worlds;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class BirdBehaviourComponent :
		EntityComponent,
		IHandle<TileCollisionEvent>
	{
		#region Constructors

		public BirdBehaviourComponent()
		{
			Speed = 10;

			ChangeState(BirdState.LookRandomly);

			FlyDirection = _defaultFlyDirection;

			_nextBirp = (_random.NextFloat() * 4) + 1;
		}

		#endregion


		#region Properties

		public float Speed { get; set; }
		public BirdState State { get; private set; }
		public Vector2 FlyDirection { get; set; }

		#endregion


		#region Methods

		public void ChangeState(BirdState state)
		{
			// Re-entering the same state does nothing, and once the bird is in FlyAway no further
			// state change is accepted.
			if (State == state || State == BirdState.FlyAway) return;

			switch (State)
			{
				case BirdState.WalkRandomly:
					LeaveStateWalkRandomly();
					break;

				case BirdState.LookRandomly:
					LeaveStateLookRandomly();
					break;

				case BirdState.NoticePlayer:
					LeaveStateNoticePlayer();
					break;

				case BirdState.FlyAway:
					LeaveStateFlyAway();
					break;
			}

			State = state;

			switch (State)
			{
				case BirdState.WalkRandomly:
					EnterStateWalkRandomly();
					break;

				case BirdState.LookRandomly:
					EnterStateLookRandomly();
					break;

				case BirdState.NoticePlayer:
					EnterStateNoticePlayer();
					break;

				case BirdState.FlyAway:
					EnterStateFlyAway();
					break;
			}
		}

		private void EnterStateWalkRandomly()
		{
			// A random vector in the square from -1 to 1 is normalised to unit length, so only
			// Speed sets the walking pace.
			_direction = new Vector2(
				(_random.NextFloat() * 2) - 1,
				(_random.NextFloat() * 2) - 1);
			_direction.Normalize();
		}

		private void LeaveStateWalkRandomly()
		{
		}

		private void StateWalkRandomly(float elapsed)
		{
			Entity.Transform.Position += _direction * elapsed * Speed;

			var directionComponent = Entity.GetComponent<DirectionComponent>();
			// The facing is the walk direction reduced by Vector2.FourWay, which
			// DirectionAnimatorComponent maps to an Up, Down, Left or Right clip.
			directionComponent.LookDirection = Vector2.FourWay(_direction);
		}

		private void EnterStateLookRandomly()
		{
			// For example, a NextFloat of 0.3 gives a 0.8-second wait before the first new look
			// direction.
			_nextLookDirection = _random.NextFloat() + .5f;

			if (Entity == null)
				return;

			var world = ((Worlds.WorldEntityManager) Entity.EntityManager).World;

			// The call only plays when a 12x12 box just above the bird's feet intersects the
			// camera bounds, so birds off screen stay silent.
			if (world.Camera.Bounds.Intersects(
				new Rectangle(-6, -12, 12, 12) + Entity.Transform.AbsolutePosition))
			{
				Sounds.Play("./Sounds/birds_" + EntityAs<Bird>().SpriteName + ".wav");

			}
		}

		private void LeaveStateLookRandomly()
		{
		}

		private void StateLookRandomly(float elapsed)
		{
			_elapsedLookTime += elapsed;
			if (_elapsedLookTime >= _nextLookDirection)
			{
				var directionComponent = Entity.GetComponent<DirectionComponent>();
				directionComponent.LookDirection = _directions[_random.Next(0, 4)];

				_elapsedLookTime = 0;
				_nextLookDirection = _random.NextFloat() * 2f + .5f;
			}
		}

		private void EnterStateNoticePlayer()
		{
			// The alert bubble is created only once per bird. It is a second AnimatorComponent on
			// the same entity, drawn 12 units higher.
			if (_alert != null)
				return;

			_alert = new AnimatorComponent();
			_alert.Offset = new Vector2(0, -12);
			_alert.Animations.Add(
				new Animation("Idle", "./Sprites/Assets/UI/bird-alert.png", 8, 1));
			_alert.Play("Idle");

			Entity.AddComponent(_alert);

			Sounds.Play("./Sounds/bird-alert.wav");
		}

		private void LeaveStateNoticePlayer()
		{
		}

		private void StateNoticePlayer(float elapsed)
		{
			_noticePlayerElapsed += elapsed;
			if (_noticePlayerElapsed >= .4f)
			{
				ChangeState(BirdState.FlyAway);

			}
		}

		private void EnterStateFlyAway()
		{
			// Removing both colliders stops tile blocking and tile collision events, so the bird
			// can fly over any terrain.
			Entity.RemoveComponent(_alert);
			Entity.RemoveComponents<TileColliderComponent>();
			Entity.RemoveComponents<Trite.Engine.Rectastic.ColliderComponent>();

			Sounds.Play("./Sounds/bird_fly-away.wav");
		}

		private void LeaveStateFlyAway()
		{
		}

		private void StateFlyAway(float elapsed)
		{
			// FlyDirection is not normalised, so the default (1, -1) moves the bird about 141
			// units per second, regardless of Speed.
			Entity.Transform.Position += FlyDirection * elapsed * 100;
		}


		#endregion


		#region Overrides

		public override void Tick(float elapsed)
		{
			switch (State)
			{
				case BirdState.WalkRandomly:
					StateWalkRandomly(elapsed);
					break;

				case BirdState.LookRandomly:
					StateLookRandomly(elapsed);
					break;

				case BirdState.NoticePlayer:
					StateNoticePlayer(elapsed);
					break;

				case BirdState.FlyAway:
					StateFlyAway(elapsed);
					break;
			}

			// _nextStateChange starts at 0, so the first idle tick already rolls a new state.
			// Later waits are NextFloat()*2+1 seconds. NextBoolean(.3) picks walking over looking.
			if (State == BirdState.LookRandomly || State == BirdState.WalkRandomly)
			{
				_elapsedStateChangeTime += elapsed;
				if (_elapsedStateChangeTime >= _nextStateChange)
				{
					ChangeState(_random.NextBoolean(.3) ?
						BirdState.WalkRandomly :
						BirdState.LookRandomly);

					_elapsedStateChangeTime = 0;
					_nextStateChange = _random.NextFloat() * 2f + 1;
				}
			}

			base.Tick(elapsed);
		}

		public void Handle(TileCollisionEvent evt)
		{
			// Any contact on an axis flips that axis of the walking direction, so a walking bird
			// bounces off blocking tiles.
			if (Mathematics.Abs(evt.ContactPoint.Y) > 0)
				_direction.Y = -_direction.Y;

			if (Mathematics.Abs(evt.ContactPoint.X) > 0)
				_direction.X = -_direction.X;
		}

		#endregion


		#region Fields

		private readonly Vector2[] _directions = new[]
		{
			Vector2.Up,
			Vector2.Down,
			Vector2.Left,
			Vector2.Right,
		};

		/// <summary>
		/// The field is static, so every bird draws from one shared generator.
		/// </summary>
		private static IRandom _random = new SimpleRandom();

		private Vector2 _direction;

		private float _elapsedLookTime;
		private float _nextLookDirection;

		private float _elapsedStateChangeTime;
		private float _nextStateChange;

		private float _noticePlayerElapsed;

		private float _nextBirp;
		private float _birpElapsed;

		private AnimatorComponent _alert;

		private Vector2 _defaultFlyDirection = new Vector2(1, -1);

		#endregion
	}
}
