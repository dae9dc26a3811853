/*
 * Runs the game as screens picked each frame in a fixed order: an active game-over screen, then an
 * active end screen, then the title, otherwise the current level. Update and Draw test them in the
 * same order, so the screen drawn is the one updated. A start press on the title loads level 0
 * when no level is held, and otherwise gives the held level a new life. When the level stops, a
 * one-shot timer calls EndLevel after LevelEndDelay seconds. EndLevel then shows the game-over
 * screen, loads the next numbered level file, or drops the level and shows the end screen.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
    /// <summary>
    /// The game: the title, the levels one after another, the game over and the end screens.
    /// </summary>
    public class PlatformerGame : Game
    {
        /// <summary>
        /// The running game, which the screens go back to.
        /// </summary>
        public static PlatformerGame StaticPlatformerGame;

        // How long a finished level stays on screen before the next screen.
        private const float LevelEndDelay = 2f;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private Sprite title;
        private TimerCollection timers = new TimerCollection();
        private int levelIndex;
        /// <summary>
        /// True from when the end timer is made until EndLevel runs. Level.Update leaves the stop
        /// condition true on every later frame, so without this flag a new timer would be made each
        /// frame.
        /// </summary>
        private bool levelEnding;
        /// <summary>
        /// Keys of the previous frame, so Enter or Space held down counts as a single start press.
        /// </summary>
        private KeyboardState previousKeyboardState;

        public bool IsOnTitle { get; private set; }
        internal Level Level { get; private set; }
        public GameOverScreen GameOverScreen { get; private set; }
        public GameFinished GameFinished { get; private set; }

        public PlatformerGame()
        {
            StaticPlatformerGame = this;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 480;
            Content = new FileContentManager(Services, "Content");
            // A second call throws InvalidOperationException, as the tests check, so building a
            // second game in the same process fails here.
            Accelerometer.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            title = new Sprite();
            title.Texture = Content.Load<Texture2D>("Overlays/title");
            // Only sets IsOnTitle and keeps Level, so the next start press retries the held level.
            GoToTitleScreen();
        }

        public void GoToTitleScreen()
        {
            IsOnTitle = true;
        }

        private static string LevelPath(int index)
        {
            return Path.Combine(AppContext.BaseDirectory, "Content", "Levels", index + ".txt");
        }

        private void LoadLevel(int index)
        {
            levelIndex = index;
            using (StreamReader reader = File.OpenText(LevelPath(index)))
                Level = new Level(Content, reader);
        }

        protected override void Update(GameTime gameTime)
        {
            Update(gameTime, Keyboard.GetState());
            base.Update(gameTime);
        }

        /// <summary>
        /// Plays one frame with the given keys.
        /// </summary>
        public void Update(GameTime gameTime, KeyboardState keyboardState)
        {
            if (keyboardState.IsKeyDown(Keys.Escape))
                Exit();
            // Edge test: holding Enter over two frames gives true on the first and false on the
            // second.
            bool startPressed = (keyboardState.IsKeyDown(Keys.Enter) && !previousKeyboardState.IsKeyDown(Keys.Enter)) ||
                                (keyboardState.IsKeyDown(Keys.Space) && !previousKeyboardState.IsKeyDown(Keys.Space));
            previousKeyboardState = keyboardState;
            // Runs before the screens, so when the end timer fires EndLevel, the new game-over
            // screen is updated in this same frame.
            timers.Update(gameTime);

            if (GameOverScreen != null && GameOverScreen.IsActive)
            {
                GameOverScreen.Update(gameTime);
            }
            else if (GameFinished != null && GameFinished.IsActive)
            {
                GameFinished.Update(gameTime);
                if (startPressed)
                {
                    GameFinished.soundB.Play();
                    GameFinished.IsActive = false;
                    GoToTitleScreen();
                }
            }
            else if (IsOnTitle)
            {
                if (startPressed)
                {
                    IsOnTitle = false;
                    // Null at the first start and after the end screen; otherwise StartNewLife
                    // resets the player, enemies, panties and time of the same level.
                    if (Level == null)
                        LoadLevel(0);
                    else
                        Level.StartNewLife();
                }
            }
            else
            {
                Level.Update(gameTime, keyboardState);
                // Level.Update stops the play once one of these holds, so the level stays frozen
                // on screen for LevelEndDelay, 2 s, before EndLevel.
                if (!levelEnding && (!Level.Player.IsAlive || Level.ReachedExit || Level.TimeRemaining == TimeSpan.Zero))
                {
                    levelEnding = true;
                    timers.Create(LevelEndDelay, false, delegate(Timer t) { EndLevel(); });
                }
            }
        }

        private void EndLevel()
        {
            levelEnding = false;
            // Caught or out of time: both give the game-over screen, and Level is kept for a
            // retry.
            if (!Level.ReachedExit)
            {
                GameOverScreen = new GameOverScreen(Content, this);
                GameOverScreen.IsActive = true;
            }
            else if (File.Exists(LevelPath(levelIndex + 1)))
            {
                LoadLevel(levelIndex + 1);
            }
            else
            {
                // The next start is a new game.
                Level = null;
                GameFinished = new GameFinished(Content, this);
                GameFinished.IsActive = true;
                GameFinished.soundA.Play();
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            if (GameOverScreen != null && GameOverScreen.IsActive)
                GameOverScreen.Draw(spriteBatch);
            else if (GameFinished != null && GameFinished.IsActive)
                GameFinished.Draw(spriteBatch);
            else if (IsOnTitle)
            {
                spriteBatch.Begin();
                title.Draw(spriteBatch);
                spriteBatch.End();
            }
            else
                Level.Draw(gameTime, spriteBatch);
            base.Draw(gameTime);
        }
    }

    static class Program
    {
        static void Main()
        {
            using (PlatformerGame game = new PlatformerGame())
                game.Run();
        }
    }
}
