/*
 * Drives the whole game through the Game window helper and checks its scenes, chunks, entities,
 * player state and back-buffer pixels. Each test builds a new Game, which runs the engine again
 * and so clears and refills the static component registry. Frames calls GameLoop.Frame directly
 * with 1/60 s, so time advances only when a test asks. Key presses go through the window's KeyDown
 * and KeyUp handlers; the input manager turns a press into IsPressed at the next frame's Update.
 * Chunks come from generator tasks, so tests fetch them through Game.Chunk, which spins for up to
 * 5 s until the world holds the chunk.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Trite.Engine.Entities;
using Trite.Engine.Events;
using Trite.Engine.Math;
using Trite.Games.GlobalGameJam2016.Components;
using Trite.Games.GlobalGameJam2016.Effects;
using Trite.Games.GlobalGameJam2016.Entities;
using Trite.Games.GlobalGameJam2016.Scenes;
using Trite.Games.GlobalGameJam2016.Worlds;
using Xunit;

namespace Trite.Tests
{
    public class GameTests
    {
        /// <summary>
        /// The colour the pixel checks expect where the UI draws. FromArgb with three arguments
        /// gives alpha 255, so GetPixel on the back buffer must match it exactly, alpha included.
        /// </summary>
        private static readonly System.Drawing.Color UiColour = System.Drawing.Color.FromArgb(0xfd, 0xd8, 0x35);

        [Fact]
        public void StartShowsTheLogoThenTheMenu()
        {
            Game game = new Game();

            Assert.Equal("GGJ 2016", game.Text);
            Assert.NotNull(game.Scenes.GetScene<LogoScene>());
            // 121 frames of 1/60 s is just over two seconds of game time, after which the logo
            // must have given way to the menu.
            game.Frames(121);
            Assert.Null(game.Scenes.GetScene<LogoScene>());
            Assert.NotNull(game.Scenes.GetScene<MenuScene>());
        }

        [Fact]
        public void XOnTheMenuStartsTheWorldAndEscapeGoesBack()
        {
            Game game = Game.InWorld();

            Assert.Null(game.Scenes.GetScene<MenuScene>());
            Assert.NotNull(game.Scenes.GetScene<ShelterHelperScene>());
            Assert.Same(game.WorldScene.Player, game.Scenes.GetScene<UIScene>().Player);

            // Tap presses the key, runs one frame in which it counts as pressed, then releases it.
            game.Tap(Keys.Escape);
            Assert.Null(game.WorldScene);
            Assert.Null(game.Scenes.GetScene<ShelterHelperScene>());
            Assert.Null(game.Scenes.GetScene<UIScene>());
            Assert.NotNull(game.Scenes.GetScene<MenuScene>());
        }

        [Fact]
        public void TheShelterHasItsLayoutAndItsEntitiesAreInTheManager()
        {
            Game game = Game.InWorld();
            World world = game.WorldScene.World;
            // Chunk coordinates: Game.Chunk multiplies them by 8 to get tile coordinates. These
            // match the shelter position that the boat test restores.
            Chunk shelter = game.Chunk(2048, 2048);

            // Coordinates within the chunk's 8×8 tiles: the corners (0,0) and (6,6) must be cloud,
            // and (3,3) and (0,6) grass.
            Assert.Equal(Tile.Cloud, shelter.GetTile(0, 0));
            Assert.Equal(Tile.Grass, shelter.GetTile(3, 3));
            Assert.Equal(Tile.Grass, shelter.GetTile(0, 6));
            Assert.Equal(Tile.Cloud, shelter.GetTile(6, 6));
            Assert.Single(shelter.Entities.OfType<House>());
            Assert.Single(shelter.Entities.OfType<Sign>());
            Assert.Equal(4, shelter.Entities.OfType<Bird>().Count());
            // Exactly one of the shelter's four birds carries the intro component.
            Assert.Single(shelter.Entities, entity => entity.GetComponent<IntroBirdComponent>() != null);
            Assert.Equal("camera", shelter.Entities.OfType<Collectable>().Single().ItemName);
            Assert.True(shelter.IsEnabled);
            // Every entity the shelter chunk holds must also be registered in the world's entity
            // manager.
            Assert.All(shelter.Entities, entity => Assert.Contains(entity, world.EntityManager.OfType<Entity>()));
        }

        [Fact]
        public void OtherChunksComeFromTheNoiseWithBirdsOnGrass()
        {
            Game game = Game.InWorld();
            World world = game.WorldScene.World;
            // i % 4 and i / 4 give a 4×4 block of chunks. For example, i = 5 gives (2001, 2001)
            // and i = 15 gives (2003, 2003); all are far from the shelter.
            Chunk[] chunks = Enumerable.Range(0, 16).Select(i => game.Chunk(2000 + i % 4, 2000 + i / 4)).ToArray();
            int[] tiles = chunks.SelectMany(chunk => chunk.Tiles).ToArray();

            Assert.Contains(Tile.Air, tiles);
            Assert.Contains(Tile.Cloud, tiles);
            Assert.Contains(Tile.Grass, tiles);
            Assert.Contains(chunks, chunk => chunk.Entities.Any());
            // Every entity in these chunks must stand on grass. Pixel coordinates divided by 16
            // give world tile coordinates; for example, X 256100 gives tile 16006.
            Assert.All(chunks, chunk => Assert.All(chunk.Entities, bird =>
                Assert.Equal(Tile.Grass, world.GetTile((int) bird.Transform.Position.X / 16, (int) bird.Transform.Position.Y / 16))));
        }

        [Fact]
        public void AChunkOutOfViewIsDisabled()
        {
            Game game = Game.InWorld();
            // Three chunks, 3 × 128 = 384 pixels, left of the shelter, beyond the 192-pixel-wide
            // back buffer. The extra frame lets the world update which chunks are enabled.
            Chunk left = game.Chunk(2045, 2048);
            game.Frames(1);

            Assert.False(left.IsEnabled);
            Assert.True(game.Chunk(2048, 2048).IsEnabled);
        }

        [Fact]
        public void TheGeneratorStoresAChunkBeforeItStopsMarkingItAsGenerating()
        {
            Game game = Game.InWorld();
            WorldGenerator generator = game.WorldScene.World.Generator;
            bool? markedWhenStored = null;

            // The callback runs when chunk (5,5) is stored and records whether the generator still
            // reports it as generating at that moment. If the callback never runs within the 5 s
            // wait, the value stays null and the assertion fails.
            generator.GenerateChunk(5, 5, chunk => markedWhenStored = generator.IsGenerating(5, 5));
            SpinWait.SpinUntil(() => markedWhenStored.HasValue, 5000);

            Assert.True(markedWhenStored);
        }

        [Fact]
        public void ArrowsWalkTheCameraFollowsAndCrouchingIsSlower()
        {
            Game game = Game.InWorld();
            Player player = game.WorldScene.Player;
            Vector2 start = player.Transform.Position;

            // The player starts at (64,64) within the shelter's 128-pixel chunk.
            Assert.Equal(game.Shelter + new Vector2(64, 64), start);
            game.Hold(Keys.Down, 30);
            float walked = player.Transform.Position.Y - start.Y;
            // 30 frames is half a second, so 24 to 26 pixels means about 50 pixels a second.
            Assert.InRange(walked, 24, 26);
            // 54 is half the back buffer's 108-pixel height; the camera sits a further 12 pixels
            // above that.
            Assert.Equal(player.Transform.Position.Y - 54 - 12, game.WorldScene.World.Camera.Position.Y);

            // C stays down for the whole of the following hold, so the player walks up while
            // crouched.
            game.Down(Keys.C);
            game.Hold(Keys.Up, 30);
            game.Up(Keys.C);
            // The player must end about 0.6 of the first walk below the start. For example, walked
            // 25 allows 14 to 16, so the crouched walk up covered about 10 pixels.
            Assert.InRange(player.Transform.Position.Y - start.Y, walked * 0.6f - 1, walked * 0.6f + 1);
        }

        [Fact]
        public void CloudAndTheHouseBlockThePlayer()
        {
            Game game = Game.InWorld();
            Player player = game.WorldScene.Player;

            // The house's bottom edge is at 56; the plug-in pushes by whole pixels.
            game.Hold(Keys.Up, 60);
            // Sixty frames up at about 50 pixels a second from Y 64 would reach about 14, so
            // ending at 58 to 60 shows the player was stopped.
            Assert.InRange(player.Transform.Position.Y, game.Shelter.Y + 58, game.Shelter.Y + 60);

            game.Hold(Keys.Left, 120);
            // 120 frames left from X 64 would otherwise pass the chunk's left edge. Precision 0
            // compares the values rounded to whole numbers.
            Assert.Equal(game.Shelter.X + 20, player.Transform.Position.X, 0);
        }

        [Fact]
        public void ABirdBouncesOffWhatBlocksIt()
        {
            Game game = Game.InWorld();
            Bird bird = new Bird();
            // The bird is placed inside the shelter, and one frame runs before its behaviour state
            // is set to random walking.
            bird.Transform.Position = game.Shelter + new Vector2(104, 40);
            game.WorldScene.World.EntityManager.Add(bird);
            game.Frames(1);
            bird.GetComponent<BirdBehaviourComponent>().ChangeState(BirdState.WalkRandomly);

            // Step returns the bird's displacement over one frame, so before and after are
            // per-frame movements.
            Vector2 before = Step(game, bird);
            // The collision is sent as an event rather than produced by moving; the next step must
            // mirror X and keep Y, to 3 decimals.
            Event.Send(bird, new TileCollisionEvent(game.WorldScene.World, 0, 0, Tile.Cloud, Vector2.Right));
            Vector2 after = Step(game, bird);

            Assert.Equal(-before.X, after.X, 3);
            Assert.Equal(before.Y, after.Y, 3);
        }

        [Fact]
        public void ABirdFliesFromAWalkingPlayerButNotFromAStillCrouchingOne()
        {
            Game game = Game.InWorld();
            Player player = game.WorldScene.Player;
            Bird bird = game.WorldScene.World.EntityManager.OfType<Bird>().First();
            // C is held and a frame runs so the player is crouching before it is placed 10 pixels
            // below the bird.
            game.Down(Keys.C);
            game.Frames(1);

            player.Transform.Position = bird.Transform.Position + new Vector2(0, 10);
            game.Frames(1);
            Assert.NotEqual(BirdState.FlyAway, bird.GetComponent<BirdBehaviourComponent>().State);

            // Releasing C makes the player walk-capable again, and two frames give the bird time
            // to react.
            game.Up(Keys.C);
            game.Frames(2);
            Assert.Equal(BirdState.FlyAway, bird.GetComponent<BirdBehaviourComponent>().State);
        }

        [Fact]
        public void WalkingOntoTheCameraPicksItUp()
        {
            Game game = Game.InWorld();
            Player player = game.WorldScene.Player;
            Collectable camera = game.WorldScene.World.EntityManager.OfType<Collectable>().Single();
            // Eight pixels left of the camera: 10 frames at about 50 pixels a second is about 8.3
            // pixels, enough to reach it.
            player.Transform.Position = camera.Transform.Position - new Vector2(8, 0);

            game.Hold(Keys.Right, 10);

            Assert.True(player.HasItem("camera"));
            Assert.DoesNotContain(camera, game.WorldScene.World.EntityManager.OfType<Collectable>());
        }

        [Fact]
        public void TheIntroBirdDropsTheBoatWhichCanBeTakenOnlyOnceLanded()
        {
            // A shelter whose chunk row differs from its column, so the boat must use both.
            WorldGenerator.Shelter = new Vector2(2048, 2047);
            // WorldGenerator.Shelter is static and read by Game.InWorld and other tests, so the
            // finally restores it even when an assertion fails.
            try
            {
                Game game = Game.InWorld();
                Player player = game.WorldScene.Player;
                Bird intro = game.WorldScene.World.EntityManager.OfType<Bird>().Single(bird => bird.GetComponent<IntroBirdComponent>() != null);
                // The player stands 10 pixels right of the intro bird, and 45 frames (0.75 s) give
                // it time to drop the boat.
                player.Transform.Position = intro.Transform.Position + new Vector2(10, 0);
                game.Frames(45);

                Collectable boat = game.WorldScene.World.EntityManager.OfType<Collectable>().Single(item => item.ItemName == "boat");
                // Shelter is the chunk position times 128; with row 2047, Y is 262016, and the
                // boat lands 106 pixels below that.
                Assert.Equal(game.Shelter + new Vector2(84, 106), boat.Transform.Position);
                player.Transform.Position = boat.Transform.Position;
                game.Frames(1);
                // One frame on the boat is not enough, but after another 60 frames (one second)
                // walking onto it must take it.
                Assert.False(player.HasItem("boat"));

                game.Frames(60);
                Assert.True(player.HasItem("boat"));
            }
            finally
            {
                WorldGenerator.Shelter = new Vector2(2048, 2048);
            }
        }

        [Fact]
        public void CrouchedWithTheCameraVPhotographsTheBirdInFront()
        {
            Game game = Game.InWorld();
            Player player = game.WorldScene.Player;
            UIScene ui = game.Scenes.GetScene<UIScene>();
            Bird bird = game.WorldScene.World.EntityManager.OfType<Bird>().Last();
            // Only the last bird is kept, so the photo can only target it.
            foreach (Bird other in game.WorldScene.World.EntityManager.OfType<Bird>().Where(other => other != bird))
            {
                other.Destroy();
            }

            player.Items.Add("camera");
            // The bird is 36 pixels left of the player on the same row; tapping Left turns the
            // player to face it.
            bird.Transform.Position = game.Shelter + new Vector2(40, 88);
            player.Transform.Position = game.Shelter + new Vector2(76, 88);

            game.Down(Keys.C);
            game.Tap(Keys.Left);
            game.Tap(Keys.V);
            // Counting V's own frame, no polaroid exists after 59 frames, but one must exist by
            // frame 62.
            game.Frames(58);
            Assert.Empty(ui.Polaroids);
            game.Frames(3);
            game.Up(Keys.C);

            Assert.Single(ui.Polaroids);
            // The UI score must equal the bird's score, with a negative score counted as zero.
            Assert.Equal(Math.Max(bird.Score, 0), ui.Score);
            Assert.NotNull(game.Scenes.GetScene<ScreenFlash>());
            Assert.Equal(BirdState.NoticePlayer, bird.GetComponent<BirdBehaviourComponent>().State);
        }

        [Fact]
        public void WithTheBoatXFliesOverCloudAndLandsOnGrass()
        {
            Game game = Game.InWorld();
            Player player = game.WorldScene.Player;
            player.Items.Add("boat");
            // One frame walking right from (104,56), after which the UI colour must show at
            // (96,38) of the 192×108 back buffer.
            player.Transform.Position = game.Shelter + new Vector2(104, 56);
            game.Tap(Keys.Right);
            Assert.Equal(UiColour, game.Pixel(96, 38));

            game.Tap(Keys.X);
            Assert.Equal(PlayerState.Fly, player.State);
            // Pressing X with the boat moves the player to X 121 and into flying. While it flies,
            // the tile collider lists grass among the tiles it collides with.
            Assert.Equal(game.Shelter.X + 121, player.Transform.Position.X, 0);
            Assert.Contains(Tile.Grass, player.GetComponent<TileColliderComponent>().CollidingIndices);

            // Turning left and pressing X again returns it to walking, with grass no longer in the
            // collider's list.
            game.Tap(Keys.Left);
            game.Tap(Keys.X);
            Assert.Equal(PlayerState.Walk, player.State);
            Assert.DoesNotContain(Tile.Grass, player.GetComponent<TileColliderComponent>().CollidingIndices);
        }

        [Fact]
        public void AnArrowPointsBackToTheShelterWhenItIsOutOfView()
        {
            Game game = Game.InWorld();
            // (4,66) is at the back buffer's left edge, just below its vertical middle of 54.
            Assert.NotEqual(UiColour, game.Pixel(4, 66));

            // Moving the player 2000 pixels right puts the shelter far outside the 192-pixel-wide
            // view.
            game.WorldScene.Player.Transform.Position += new Vector2(2000, 0);
            game.Frames(1);
            Assert.Equal(UiColour, game.Pixel(4, 66));
        }

        [Fact]
        public void TheWorldLogsTheFrameRateWhenItChanges()
        {
            Game game = new Game();
            game.Frames(121);
            // Logger.Debug writes with Console.WriteLine, so swapping Console.Out before entering
            // the world captures its lines. The standard writer is restored before asserting.
            StringWriter console = new StringWriter();
            TextWriter standard = Console.Out;
            Console.SetOut(console);
            game.Tap(Keys.X);
            // 90 frames (1.5 s) in which FramesPerSecond is recomputed; exactly one line naming
            // WorldScene and fps must appear.
            game.Frames(90);
            Console.SetOut(standard);

            Assert.Single(console.ToString().Split('\n'), line => line.Contains("WorldScene") && line.Contains("fps"));
        }

        private static Vector2 Step(Game game, Entity entity)
        {
            Vector2 before = entity.Transform.Position;
            game.Frames(1);
            return entity.Transform.Position - before;
        }
    }
}
