/*
 * Plays one Animation at a time from the Animations list. Play selects a clip by name and resets
 * its timing, Tick steps the frame index as time accumulates, and Render draws that frame's column
 * of the sprite sheet. Stop clears the current clip, and Tick and Render then do nothing.
 */
using System.Collections.Generic;
using System.Linq;

using Trite.Engine.Entities.Components;
using Trite.Engine.Math;
using Trite.Engine.Rendering;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class AnimatorComponent : EntityComponent
	{
		#region Constructors

		public AnimatorComponent()
		{
			Animations = new List<Animation>();
			Color = Color.White;
		}

		#endregion


		#region Properties

		public List<Animation> Animations { get; private set; }
		public Vector2 Offset { get; set; }

		public Vector2 FallOffset { get; set; }

		public Color Color { get; set; }

		#endregion


		#region Methods

		public void Play(string name)
		{
			// Asking for the clip that is already playing keeps its frame and timer running. An
			// unknown name leaves _current null, which stops playback.
			if (_current != null && _current.Name == name) return;

			_current = Animations.FirstOrDefault(animation => animation.Name == name);

			_elapsed = 0;
			_frameIndex = 0;
		}

		public void Stop()
		{
			_current = null;
		}

		#endregion


		#region Overrides

		public override void Tick(float elapsed)
		{
			if (_current == null) return;

			_elapsed += elapsed;
			// At most one frame advances per tick, and any leftover time carries over to the next
			// tick.
			if (_elapsed >= _current.FrameTime)
			{
				_elapsed -= _current.FrameTime;
				_frameIndex += 1;

				// The frame count is texture width divided by FrameWidth. For example, a 64-pixel
				// sheet with 16-pixel frames has 4 frames, so after index 3 playback returns to
				// LoopIndex.
				if (_frameIndex >= _current.Texture.Value.Width / _current.FrameWidth)
				{
					_frameIndex = _current.LoopIndex;
				}
			}
		}

		public override void Render()
		{
			if (_current == null) return;

			// The box is centred horizontally and extends upward by the texture height, so the
			// entity's position marks the sprite's bottom middle.
			var destination = new Rectangle(
				-_current.FrameWidth * 0.5f,
				-_current.Texture.Value.Height,
				_current.FrameWidth,
				_current.Texture.Value.Height) + Entity.Transform.AbsolutePosition + Offset + FallOffset;
			var game = ((Worlds.WorldEntityManager) Entity.EntityManager).World;

			if (!game.Camera.Bounds.Intersects(destination))
				return;

			using (GraphicsDevice.Tint(Color))
			{
				GraphicsDevice.Render(
					_current.Texture.Value,
					destination,
					new Rectangle(
						_frameIndex * _current.FrameWidth,
						0,
						_current.FrameWidth,
						_current.Texture.Value.Height));
			}
		}

		#endregion


		#region Fields

		private Animation _current;
		private float _elapsed;
		private int _frameIndex;

		#endregion
	}
}
