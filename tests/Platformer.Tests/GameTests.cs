/*
 * Plays one shared PlatformerGame through its screens by calling its Update overload with chosen
 * keys on fixed 1/60 s frames. It checks when the game-over screen, the title, the next level and
 * the end screen come. The fixture builds the game once and runs a frame, and every test in the
 * "Game" collection gets that same game. Each test therefore starts from the screen the previous
 * one left, so StartPlay first goes back to the title. Further tests step interpolators, timers,
 * animation players and the accelerometer by hand.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Platformer.Tests
{
    /// <summary>
    /// One game for the whole run, as MonoGame expects. It has run a frame, so the graphics
    /// device exists and content loads.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public PlatformerGame Game = new PlatformerGame();

        public GameFixture()
        {
            Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    /// <summary>
    /// xUnit gives each class marked Collection("Game") this one GameFixture and runs those classes
    /// one at a time.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    static class Steps
    {
        public static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

        /// <summary>
        /// Calls update with 1/60 s frames until done holds or the seconds run out, and returns
        /// whether done holds.
        /// </summary>
        public static bool Until(double seconds, Func<bool> done, Action<GameTime> update)
        {
            // done is tested before each frame, so a condition that already holds runs no frame.
            for (double time = 0; time < seconds && !done(); time += 1 / 60.0)
                update(Frame);
            return done();
        }
    }

    [Collection("Game")]
    public class GameTests
    {
        private PlatformerGame game;
        private static readonly KeyboardState None = new KeyboardState();

        public GameTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        private void Play(GameTime gameTime)
        {
            game.Update(gameTime, None);
        }

        private bool GameOverShown()
        {
            return game.GameOverScreen != null && game.GameOverScreen.IsActive;
        }

        /// <summary>
        /// From the title, Enter starts the first level or retries the current one.
        /// </summary>
        private Level StartPlay()
        {
            game.GoToTitleScreen();
            // A frame with no keys first, so the Enter below is a fresh press even if the previous
            // test ended holding Enter.
            Play(Steps.Frame);
            game.Update(Steps.Frame, new KeyboardState(Keys.Enter));
            Assert.False(game.IsOnTitle);
            return game.Level;
        }

        private void FadeOutToTitle()
        {
            Assert.True(Steps.Until(3.5, () => !GameOverShown(), Play));
            Assert.True(game.IsOnTitle);
        }

        [Fact]
        public void CaughtShowsTheGameOverScreenTwoSecondsLaterThenTheTitleAndEnterRetries()
        {
            Level level = StartPlay();
            Vector2 start = level.Player.Position;
            // Walks right until an enemy catches the player, which the first level's layout must
            // bring about within 20 s.
            Assert.True(Steps.Until(20, () => !level.Player.IsAlive, t => game.Update(t, new KeyboardState(Keys.Right))));
            Assert.Contains(level.Enemies, e => e.State == EnemyState.Kora);

            // The end timer waits LevelEndDelay, 2 s, from the frame of the catch, so the screen
            // is not up by 1.9 s but is by 2.1 s.
            Assert.False(Steps.Until(1.9, GameOverShown, Play));
            Assert.True(Steps.Until(0.2, GameOverShown, Play));
            // It fades in, waits 2.5 s and fades out.
            Assert.False(Steps.Until(2.9, () => !GameOverShown(), Play));
            FadeOutToTitle();

            // FadeOutToTitle's frames held no keys, so this Enter is a press; the level is held,
            // so it is retried with StartNewLife.
            game.Update(Steps.Frame, new KeyboardState(Keys.Enter));
            Assert.Same(level, game.Level);
            Assert.True(level.Player.IsAlive);
            Assert.Equal(start, level.Player.Position);
        }

        [Fact]
        public void RunningOutOfTimeEndsTheLevelAsBeingCaughtDoes()
        {
            Level level = StartPlay();
            // 125 s covers the 120 s of MaxTime plus the 2 s end delay, with no key pressed.
            Assert.True(Steps.Until(125, GameOverShown, Play));
            Assert.Equal(TimeSpan.Zero, level.TimeRemaining);
            Assert.True(level.Player.IsAlive);
            FadeOutToTitle();
        }

        private void ReachExit(Level level, int index)
        {
            // Puts the player's bottom centre at the bottom centre of the 'X' tile. Column 3, row
            // 5 gives (70, 96) and the 22 by 44 box (59, 52)-(81, 96), which holds the exit point
            // (70, 88).
            string[] rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Content", "Levels", index + ".txt"));
            int y = Array.FindIndex(rows, row => row.Contains('X'));
            level.Player.Reset(new Vector2(rows[y].IndexOf('X') * Tile.Width + Tile.Width / 2f, (y + 1) * Tile.Height));
            Play(Steps.Frame);
            Assert.True(level.ReachedExit);
        }

        [Fact]
        public void ExitLoadsTheNextLevelAndAfterTheLastTheEndScreen()
        {
            Level first = StartPlay();
            // first is level 0 whichever test ran before, since the other tests only retry the
            // held level and this one ends holding none.
            ReachExit(first, 0);
            Assert.True(Steps.Until(2.1, () => game.Level != first, Play));

            ReachExit(game.Level, 1);
            Assert.True(Steps.Until(2.1, () => game.GameFinished != null && game.GameFinished.IsActive, Play));
            game.Update(Steps.Frame, new KeyboardState(Keys.Enter));
            Assert.False(game.GameFinished.IsActive);
            Assert.True(game.IsOnTitle);
            // The next start is a new game.
            Assert.Null(game.Level);
        }

        [Fact]
        public void InterpolatorsAndTimersRunToTheirEnd()
        {
            InterpolatorCollection interpolators = new InterpolatorCollection();
            TimerCollection timers = new TimerCollection();
            float value = 0;
            int completed = 0, once = 0, repeating = 0;
            interpolators.NewInterpolator(0, 10, 1, u => value = u.Value, u => completed++);
            timers.Create(0.5f, false, t => once++);
            timers.Create(0.5f, true, t => repeating++);

            GameTime half = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5));
            interpolators.Update(half);
            Assert.Equal(5, value);
            // The first of these halves brings the interpolator to 1 s, where it completes and is
            // removed. Each timer gets 0.5 s per pass, so the one-shot ticks once and the
            // repeating one three times.
            for (int i = 0; i < 3; ++i)
            {
                interpolators.Update(half);
                timers.Update(half);
            }
            Assert.Equal(10, value);
            Assert.Equal(1, completed);
            Assert.Equal(1, once);
            Assert.Equal(3, repeating);
        }

        [Fact]
        public void AnimationLoopsOrStopsOnItsLastFrame()
        {
            Texture2D twoFrames = new Texture2D(game.GraphicsDevice, 128, 64);
            SpriteBatch spriteBatch = new SpriteBatch(game.GraphicsDevice);
            AnimationPlayer looping = new AnimationPlayer();
            AnimationPlayer once = new AnimationPlayer();
            looping.PlayAnimation(new Animation(twoFrames, 0.1f, true));
            once.PlayAnimation(new Animation(twoFrames, 0.1f, false));

            // 0.12 s passes the 0.1 s frame time, so each draw is expected to advance one frame.
            // The looping player goes to 1 and back to 0; the one-shot stays on 1 and finishes.
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.12));
            spriteBatch.Begin();
            once.Draw(frame, spriteBatch, Vector2.Zero, SpriteEffects.None);
            Assert.Equal(1, once.FrameIndex);
            Assert.False(once.HasFinished);
            for (int i = 0; i < 2; ++i)
            {
                looping.Draw(frame, spriteBatch, Vector2.Zero, SpriteEffects.None);
                once.Draw(frame, spriteBatch, Vector2.Zero, SpriteEffects.None);
            }
            spriteBatch.End();
            Assert.Equal(0, looping.FrameIndex);
            Assert.Equal(1, once.FrameIndex);
            Assert.True(once.HasFinished);
        }

        [Fact]
        public void AccelerometerIsInitializedOnceAtStartAndInactive()
        {
            // The fixture's game already called Initialize in its constructor, so this second call
            // throws.
            Assert.Throws<InvalidOperationException>(() => Accelerometer.Initialize());
            Assert.False(Accelerometer.GetState().IsActive);
        }
    }
}
