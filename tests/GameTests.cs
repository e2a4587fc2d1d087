/*
 * Plays Game1 without its Update loop, calling updateFrame with keyboard and mouse states the test
 * picks for each frame. start runs one real frame so LoadContent builds the level, then replaces
 * the random source inside the game's Mechanics with PickedRandom, so each enemy fire roll and
 * spawn position is chosen by the test. step feeds one key set for a number of frames with no
 * click. The assembly attribute runs the tests one at a time, since they share the static Mouse
 * and each builds a window.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TakeThisOrDie.Tests
{
    /// <summary>
    /// Plays Game1 frame by frame under xvfb-run, through its own frame logic.
    /// </summary>
    public class GameTests
    {
        private static readonly MouseState NoClick = new MouseState();
        /// <summary>
        /// Left button pressed. Two frames in a row with Click fire once, since updateFrame also
        /// needs the old mouse released.
        /// </summary>
        private static readonly MouseState Click = new MouseState(0, 0, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);

        /// <summary>Stands in for the game's dice: Next answers what the test picks.</summary>
        private class PickedRandom : Random
        {
            private readonly Func<int, int, int> _pick;
            public PickedRandom(Func<int, int, int> pick) { _pick = pick; }
            public override int Next(int minValue, int maxValue) { return _pick(minValue, maxValue); }
        }

        /// <summary>Starts the game with its enemies in the top right corner; by default they never fire at random.</summary>
        private static Game1 start(Func<int, int, int> pick = null)
        {
            Game1 game = new Game1();
            game.RunOneFrame();
            object mechanic = typeof(Game1).GetField("_mechanic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            // The default answer is max - 1, never the minimum of a wider range. Enemies in
            // moveEnemies fire only on a roll of 0, so by default they never fire at random; a
            // test that picks min makes every roll fire.
            typeof(Mechanics).GetField("randomNum", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mechanic, new PickedRandom(pick ?? ((min, max) => max - 1)));
            foreach (Enemy enemy in game.getEnemies())
            {
                // Parked in the top right corner, away from the player's start at 512, 700.
                enemy.setPosition(new Vector2(984, 40));
            }
            return game;
        }

        private static void step(Game1 game, int frames, params Keys[] keys)
        {
            for (int i = 0; i < frames; i++)
            {
                // The same key set is used for every frame, and _oldKeyboard then holds those keys
                // too. A W held for several frames therefore counts as one press, on the first
                // frame only.
                game.updateFrame(new KeyboardState(keys), NoClick);
            }
        }

        [Fact]
        public void StartsLoadsItsArtAndDrawsTheLevel()
        {
            using Game1 game = start();
            Assert.Equal(1024, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(768, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.Equal(4, game.getEnemies().Length);
            int floorWidth = 0;
            foreach (Platform platform in game.getPlatforms())
            {
                // Only the platforms whose bottom meets the window's bottom edge are counted, and
                // those four floor pieces must span its 1024 pixel width.
                floorWidth += platform.getRec().Bottom == 768 ? platform.getRec().Width : 0;
            }
            Assert.Equal(1024, floorWidth);
            Assert.StartsWith("Health: 50  Kills: 0", game.Window.Title);
        }

        [Fact]
        public void RunsLandsOnALedgeAndFallsOffItsEdge()
        {
            using Game1 game = start();
            Player player = game.getPlayer();
            Rectangle ledge = game.getPlatforms()[4].getRec();
            // 80 pixels above the ledge, so the player falls, lands and then walks on it. Twenty
            // frames of D at 5 pixels a frame move it 100 pixels right.
            player.setPosition(new Vector2(ledge.Center.X, ledge.Top - 80));
            step(game, 20, Keys.D);

            Assert.True(player.getGroundedStatus());
            Assert.Equal(4, player.getPlatformNumber());
            Assert.Equal(ledge.Top, player.getRec().Bottom);
            Assert.True(player.getPosition().X > ledge.Center.X + 90);

            // Twelve more frames, 60 pixels, take it past the ledge's right edge, where the
            // one-pixel check below its feet no longer hits platform 4.
            step(game, 12, Keys.D);
            Assert.False(player.getGroundedStatus());
            Assert.Equal(-1, player.getPlatformNumber());

            Platform scaled = game.getPlatforms()[6];
            // The landing height then comes from the platform's rectangle at its new scale.
            scaled.setScale(2f);
            player.setPosition(new Vector2(scaled.getPosition().X + 200, scaled.getPosition().Y - 80));
            step(game, 30);
            Assert.Equal(6, player.getPlatformNumber());
            Assert.Equal(scaled.getPosition().Y - 24, player.getRec().Bottom);
        }

        [Fact]
        public void PlayerAndEnemiesAreBlockedFromTheSideAndThePlayerKeptInsideTheWindow()
        {
            using Game1 game = start();
            Player player = game.getPlayer();
            step(game, 30);
            Rectangle ledge = game.getPlatforms()[4].getRec();
            // 17 pixels right of the ledge: a 5 pixel step left overlaps it, so movePlayer puts
            // the player back at its old position.
            player.setPosition(new Vector2(ledge.Right + 17, ledge.Center.Y));
            Enemy enemy = game.getEnemies()[0];
            // The enemy steps toward the player's X, at most 1.5 pixels a frame. It is put back
            // whenever a step overlaps the ledge, so it can stop up to about that far from the
            // ledge's left side.
            enemy.setPosition(new Vector2(ledge.Left - 20, ledge.Center.Y));
            step(game, 1, Keys.A);
            Assert.Equal(new Vector2(ledge.Right + 17, ledge.Center.Y), player.getPosition());
            step(game, 5);
            Assert.InRange(enemy.getRec().Right, ledge.Left - 2, ledge.Left);

            player.setPosition(new Vector2(20, 720));
            step(game, 10, Keys.A);
            // The X clamp keeps the centre at least half the width from the left edge, so the
            // rectangle's left side ends at 0.
            Assert.Equal(0, player.getRec().Left);
        }

        /// <summary>Returns the highest the player's feet get over the floor after the given presses of W.</summary>
        private static int jumpHeight(Game1 game, int presses, int[] pressFrames)
        {
            Player player = game.getPlayer();
            player.setPosition(new Vector2(40, 720));
            step(game, 5);
            Assert.True(player.getGroundedStatus());
            int highest = 0;
            for (int frame = 0; frame < 120; frame++)
            {
                // Only the first presses entries of pressFrames are searched, so the same array
                // serves one, two and three presses.
                Boolean press = Array.IndexOf(pressFrames, frame, 0, presses) >= 0;
                step(game, 1, press ? new[] { Keys.W } : new Keys[0]);
                // 744 is taken as the height of the floor top under the player's feet. One jump
                // starts at -12 and gains 0.5 each frame, so it rises 11.5 + 11 + ... + 0.5, about
                // 138 pixels, before it falls.
                highest = Math.Max(highest, 744 - player.getRec().Bottom);
            }
            Assert.True(player.getGroundedStatus());
            return highest;
        }

        [Fact]
        public void JumpsDoubleJumpsOnceAndLandsAgain()
        {
            using Game1 game = start();
            int[] pressFrames = { 0, 10, 20 };
            int jump = jumpHeight(game, 1, pressFrames);
            int doubleJump = jumpHeight(game, 2, pressFrames);
            Assert.True(jump > 100);
            // The second press, at frame 10, resets the speed to -12 while the player is still
            // rising, so it climbs well past a single jump.
            Assert.True(doubleJump > jump + 80);
            // The third press is refused because the double jump is already used, so the height
            // doesn't change.
            Assert.Equal(doubleJump, jumpHeight(game, 3, pressFrames));
        }

        [Fact]
        public void AClickShootsTheEnemyUnderTheMouseAndCountsTheKill()
        {
            using Game1 game = start();
            step(game, 30);
            Player player = game.getPlayer();
            Enemy target = game.getEnemies()[0];
            target.setPosition(new Vector2(player.getPosition().X, 300));
            Mouse.SetPosition((int)player.getPosition().X, 300);

            game.updateFrame(new KeyboardState(), Click);
            game.updateFrame(new KeyboardState(), Click);
            // The second Click frame sees the button already down and doesn't fire, so the pool
            // index has moved only from 0 to 1.
            Assert.Equal(1, player.getActiveBullet());
            for (int i = 0; i < 60 && target.getAliveStatus(); i++)
            {
                step(game, 1);
            }

            Assert.False(target.getAliveStatus());
            Assert.Equal(1, player.getEnemyKillCount());
            Assert.EndsWith("Kills: 1", game.Window.Title);
        }

        [Fact]
        public void AnEnemyShotCostsOneHealthAndFlashesThePlayerRed()
        {
            using Game1 game = start();
            step(game, 30);
            Player player = game.getPlayer();
            Enemy shooter = game.getEnemies()[0];
            shooter.setPosition(player.getPosition() - new Vector2(0, 200));
            // Fires one bullet straight at the player from 200 pixels above, using a separate
            // Mechanics so the test's picked random source plays no part.
            shooter.fireWeapon(new Mechanics(), player);
            for (int i = 0; i < 60 && player.gethealth() == 50; i++)
            {
                step(game, 1);
            }

            Assert.Equal(49, player.gethealth());
            Assert.StartsWith("Health: 49", game.Window.Title);
            // The tint is a private field, read through reflection.
            Assert.Equal(Color.Red, typeof(Player).GetField("_color", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player));
        }

        [Fact]
        public void AliveEnemiesFireAtRandomAndTheirShotsWrapThePool()
        {
            using Game1 game = start((min, max) => min);
            game.getEnemies()[3].setAliveStatus(false);
            step(game, 11);

            // Eleven shots wrap the ten-bullet pool: 11 % 10 = 1. The dead enemy never fires and
            // stays at 0.
            Assert.Equal(1, game.getEnemies()[0].getActiveBullet());
            Assert.Equal(0, game.getEnemies()[3].getActiveBullet());
        }

        [Fact]
        public void ANewWaveComesAfterTheLastKillAndTheKillsCarryOn()
        {
            using Game1 game = start();
            game.getPlayer().setEnemyKillCount(7);
            foreach (Enemy enemy in game.getEnemies())
            {
                enemy.setAliveStatus(false);
            }
            step(game, 1);

            Assert.Equal(7, game.getPlayer().getEnemyKillCount());
            foreach (Enemy enemy in game.getEnemies())
            {
                Assert.True(enemy.getAliveStatus());
                // Spawn heights run up to 440, so every new enemy sits above the highest ledge.
                Assert.True(enemy.getRec().Bottom < game.getPlatforms()[6].getRec().Top);
            }
        }

        [Fact]
        public void DeathRestartsTheRound()
        {
            using Game1 game = start();
            Player player = game.getPlayer();
            Vector2 startPosition = player.getPosition();
            step(game, 30, Keys.D);
            game.updateFrame(new KeyboardState(), Click);
            player.setEnemyKillCount(3);
            game.getEnemies()[1].setAliveStatus(false);
            player.setHealth(0);
            // The frame first respawns the missing enemy, then sees health 0 and resets position,
            // health, kills and the bullet pool.
            step(game, 1);

            Assert.Equal(50, player.gethealth());
            Assert.Equal(0, player.getEnemyKillCount());
            Assert.Equal(0, player.getActiveBullet());
            Assert.Equal(startPosition.X, player.getPosition().X);
            Assert.True(game.getEnemies()[1].getAliveStatus());
        }
    }
}
