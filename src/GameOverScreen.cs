/*
 * Shows the game-over logo. It fades in from black, a timer created in the constructor then starts
 * a fade back to black, and when that fade completes the screen clears IsActive and sends the game
 * to the title screen. Interpolators and timers advance only in Update, so all timing counts from
 * the first Update after construction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;
namespace Platformer
{
    public class GameOverScreen
    {
        public Boolean IsActive;
        Sprite logo;
        InterpolatorCollection interpolators;
        TimerCollection timers;
        PlatformerGame game;

        SoundEffect sound;
        bool soundTriggered = false;

        public GameOverScreen(ContentManager _content, PlatformerGame _game)
        {
            game = _game;
            interpolators = new InterpolatorCollection();
            timers = new TimerCollection();
            IsActive = false;

            logo = new Sprite();
            logo.Texture = _content.Load<Texture2D>("Overlays\\game-over");
            logo.Color = Color.Black;

            soundTriggered = false;
            sound = _content.Load<SoundEffect>("Sounds\\gameover");

            // Interpolators
            interpolators.NewInterpolator(0, 1, 0.5f, delegate(Interpolator u) { logo.Color = Color.Lerp(Color.Black, Color.White, u.Value); });

            // Premier timer
            timers.Create(2.5f, false, delegate(Timer t) { doFadeOut(); });
        }

        void doFadeOut()
        {
            // Interpolators
            interpolators.NewInterpolator(0, 1, 0.5f, delegate(Interpolator u) { logo.Color = Color.Lerp(Color.White, Color.Black, u.Value); },delegate(Interpolator v){goToNextScreen();});

        }

        /// <summary>
        /// Uses the static game instance, not the stored game field.
        /// </summary>
        void goToNextScreen()
        {
            IsActive = false;
            PlatformerGame.StaticPlatformerGame.GoToTitleScreen();
        }

        /// <summary>
        /// Stops background music on every call. The game-over sound plays on the first Update
        /// only, because soundTriggered is never cleared.
        /// </summary>
        public void Update(GameTime gt)
        {
            MediaPlayer.Stop();
            if(!soundTriggered)
            {
                sound.Play();
                soundTriggered = true;
            }
            interpolators.Update(gt);
            timers.Update(gt);
        }

        public void Draw(SpriteBatch _sb)
        {
            _sb.Begin();
            logo.Draw(_sb);
            _sb.End();
        }
    }
}
