/*
 * Tests level behaviour by building small levels from inline text rows and advancing them with
 * simulated time and held keys. Each test builds a fresh Level from the shared game's content,
 * then drives Level.Update through Steps.Until and asserts positions, enemy states, panties, gems
 * and timers. The tests cover enemy patrol turns, enemies chasing a dropped panty, collecting a
 * phone, starting a new life and errors in level text.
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
    /// xUnit does not run tests in the same collection in parallel, so these tests take turns using
    /// the one game and graphics device that the fixture provides.
    /// </summary>
    [Collection("Game")]
    public class LevelTests
    {
        private PlatformerGame game;

        public LevelTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        /// <summary>
        /// Rows are joined with newlines, so the first argument is the top row of the level.
        /// </summary>
        private Level LevelFrom(params string[] rows)
        {
            return new Level(game.Content, new StringReader(String.Join("\n", rows)));
        }

        /// <summary>
        /// A new KeyboardState with the same keys is built on every step, so the keys stay held for
        /// the whole span. The result is the value that Steps.Until returns, which the tests
        /// assert.
        /// </summary>
        private static bool Until(double seconds, Func<bool> done, Level level, params Keys[] keys)
        {
            return Steps.Until(seconds, done, t => level.Update(t, new KeyboardState(keys)));
        }

        [Fact]
        public void EnemiesWalkToTheEdgeOfTheirPlatformWaitAndTurn()
        {
            Level level = LevelFrom(
                ".........1",
                "..........",
                "..........",
                "....G.....",
                "...####...",
                "..........",
                "....O.....",
                "...####...",
                "..........",
                "##########");
            Enemy granny = level.Enemies[0], oyaji = level.Enemies[1];
            // When the condition is always false, the call just advances the level by the full
            // span, and its result is ignored.
            Until(0.25, () => false, level);
            // Measured from x = 90, the oyaji has moved three times as far as the granny after the
            // same time. The 0.01 tolerance allows for rounding in the frame steps.
            Assert.InRange((90 - oyaji.Position.X) / (90 - granny.Position.X), 2.99f, 3.01f);

            Assert.True(Until(2, () => granny.waitTime > 0, level));
            float edge = granny.Position.X;
            Assert.InRange(edge, 70, 71);
            // The granny has not moved 0.45 s into her wait, but she is moving back toward larger
            // X within about a further 0.5 s.
            Until(0.45, () => false, level);
            Assert.Equal(edge, granny.Position.X);
            Until(0.5, () => false, level);
            Assert.True(granny.Position.X > edge);
        }

        [Fact]
        public void EnemyRushesToAPantyLyingInFrontPausesAndTurnsBack()
        {
            Level level = LevelFrom(
                ".1............",
                "###...........",
                "###...........",
                "###..G....G...",
                "##############");
            Enemy behind = level.Enemies[0], ahead = level.Enemies[1];
            // Holding X for a single frame drops exactly one panty.
            level.Update(Steps.Frame, new KeyboardState(Keys.X));
            Panty panty = Assert.Single(level.Panties);

            Assert.True(Until(1, () => ahead.State == EnemyState.LookingForPanty, level));
            Assert.True(panty.IsOnGround);
            Assert.Equal(Vector2.Zero, panty.Velocity);
            Assert.Same(panty, ahead.TargetedPanty);
            Assert.True(panty.WasDiscovered);
            Assert.Null(behind.TargetedPanty);
            Assert.Equal(EnemyState.LookingForPlayer, behind.State);

            Assert.True(Until(1, () => ahead.waitTime > 0, level));
            float reached = ahead.Position.X;
            // The enemy stops on the panty or up to 35 units to its right, never past it.
            Assert.InRange(reached - panty.Position.X, 0, 35);
            // The Granny's cone turns about its tip toward the panty, away from its far top corner.
            RenderTarget2D corner = new RenderTarget2D(game.GraphicsDevice, 1, 1);
            SpriteBatch spriteBatch = new SpriteBatch(game.GraphicsDevice);
            game.GraphicsDevice.SetRenderTarget(corner);
            game.GraphicsDevice.Clear(Color.Transparent);
            // The translation puts the enemy's position at (150, 60), so the single target pixel
            // samples the world point 150 left of and 60 above the enemy.
            spriteBatch.Begin(transformMatrix: Matrix.CreateTranslation(150 - reached, 60 - ahead.Position.Y, 0));
            ahead.Glow.Draw(spriteBatch);
            spriteBatch.End();
            game.GraphicsDevice.SetRenderTarget(null);
            Color[] pixel = new Color[1];
            corner.GetData(pixel);
            Assert.Equal(Color.Transparent, pixel[0]);
            // This wait lasts at least 2.9 s, much longer than a turn at a platform edge.
            Until(2.9, () => false, level);
            Assert.Equal(reached, ahead.Position.X);
            Until(0.5, () => false, level);
            Assert.True(ahead.Position.X > reached);
            Assert.Equal(EnemyState.LookingForPlayer, ahead.State);
        }

        [Fact]
        public void EnemyStoppedShortOfAPantyByAWallWaitsAndTurnsBack()
        {
            Level level = LevelFrom(
                ".1............",
                "###...........",
                "###...........",
                "###.....#..G..",
                "##############");
            Enemy granny = level.Enemies[0];
            level.Update(Steps.Frame, new KeyboardState(Keys.X));
            Assert.True(Until(2, () => granny.State == EnemyState.LookingForPanty, level));

            Assert.True(Until(1, () => granny.waitTime > 0, level));
            float stopped = granny.Position.X;
            // More than 35 units from the panty, which is beyond the reach allowed in the previous
            // test, so the wall is what stopped the granny.
            Assert.True(Vector2.Distance(level.Panties[0].Position, granny.Position) > 35);
            // The state has returned to LookingForPlayer 0.55 s after the granny stopped, well
            // before the long wait that follows reaching a panty.
            Until(0.55, () => false, level);
            Assert.Equal(EnemyState.LookingForPlayer, granny.State);
            Assert.True(Until(0.5, () => granny.Position.X > stopped, level));
        }

        [Fact]
        public void PlayerWalkingOntoAPhoneCollectsIt()
        {
            Level level = LevelFrom("1..P.", "#####");
            Gem phone = Assert.Single(level.Gems);
            Assert.True(Until(1, () => !phone.IsActive, level, Keys.Right));
        }

        [Fact]
        public void StartNewLifePutsThePlayerAndTheEnemiesBack()
        {
            Level level = LevelFrom("1.....G...", "##########");
            Vector2 start = level.Player.Position;
            Enemy granny = level.Enemies[0];
            Vector2 grannyStart = granny.Position;
            // Walking right while holding X must end the player's life within 2 s.
            Assert.True(Until(2, () => !level.Player.IsAlive, level, Keys.Right, Keys.X));
            Assert.Equal(EnemyState.Kora, granny.State);
            Assert.NotEmpty(level.Panties);

            level.StartNewLife();
            Assert.True(level.Player.IsAlive);
            Assert.Equal(start, level.Player.Position);
            Assert.Equal(grannyStart, granny.Position);
            Assert.Equal(EnemyState.LookingForPlayer, granny.State);
            Assert.Empty(level.Panties);
            // The timer is also reset to two minutes.
            Assert.Equal(TimeSpan.FromMinutes(2), level.TimeRemaining);
        }

        [Fact]
        public void LevelFileErrorsNameTheirCause()
        {
            // The message for an unknown tile quotes the character, and a level with no start
            // names the missing starting point.
            Assert.Contains("'?'", Assert.Throws<NotSupportedException>(() => LevelFrom("1?", "##")).Message);
            Assert.Contains("starting point", Assert.Throws<NotSupportedException>(() => LevelFrom("..", "##")).Message);
        }
    }
}
