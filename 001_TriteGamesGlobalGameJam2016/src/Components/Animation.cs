/*
 * Describes a sprite-sheet animation laid out as a row of equal-width frames, with a per-frame
 * duration and the frame index to loop back to after the last frame. The sprite-name constructors
 * fetch the texture by name from the engine's ContentManager, while the last constructor takes a
 * texture reference directly.
 */
using Trite.Engine;
using Trite.Engine.Common.References;
using Trite.Engine.Content;
using Trite.Engine.Rendering;


namespace Trite.Games.GlobalGameJam2016.Components
{
	public class Animation
	{
		#region Constructors

		public Animation(
			string name,
			string spriteName,
			int frameWidth,
			int framesPerSecond)
			: this(
				name,
				spriteName,
				frameWidth,
				framesPerSecond,
				0)
		{
		}

		public Animation(
			string name,
			string spriteName,
			int frameWidth,
			int framesPerSecond,
			int loopIndex)
			:
				this(
					name,
					(IReference<ITexture>) null,
					frameWidth,
					framesPerSecond,
					loopIndex)
		{
			// The chained constructor has already run with a null texture, so Texture holds the
			// loaded sprite only after this assignment.
			var content = TriteEngine.Components.Require<ContentManager>();

			Texture = content.Get<ITexture>(spriteName);
		}

		#endregion


		#region Constructors

		public Animation(
			string name,
			IReference<ITexture> texture,
			int frameWidth,
			int framesPerSecond,
			int loopIndex)
		{
			Name = name;
			Texture = texture;
			FrameWidth = frameWidth;
			// At 8 frames per second FrameTime is 0.125 seconds; 0 fps gives a FrameTime of 0, and
			// AnimatorComponent then advances one frame every tick.
			FrameTime = framesPerSecond == 0 ? 0 : 1f / framesPerSecond;
			LoopIndex = loopIndex;
		}

		#endregion


		#region Properties

		public string Name { get; private set; }
		public IReference<ITexture> Texture { get; private set; }
		public int FrameWidth { get; private set; }
		public float FrameTime { get; private set; }
		public int LoopIndex { get; set; }

		#endregion
	}
}
