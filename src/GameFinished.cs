/*
 * Shows the end-of-game logo and fades it from black to white through an interpolator created in
 * the constructor, which advances only while Update is called. IsActive starts false and is not
 * changed here, and the two loaded sounds are public but never played here.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace Platformer
{
    public class GameFinished
    {
        public Boolean IsActive;
        Sprite logo;
        InterpolatorCollection interpolators;
        PlatformerGame game;
        public SoundEffect soundA;
        public SoundEffect soundB;

        public GameFinished(ContentManager _content, PlatformerGame _game)
        {
            game = _game;
            interpolators = new InterpolatorCollection();

            IsActive = false;

            logo = new Sprite();
            logo.Texture = _content.Load<Texture2D>("Overlays\\endgame");
            logo.Color = Color.Black;

            // Interpolators
            interpolators.NewInterpolator(0, 1, 0.5f, delegate(Interpolator u) { logo.Color = Color.Lerp(Color.Black, Color.White, u.Value); });

            soundA = _content.Load<SoundEffect>("Sounds\\endgame1");
            soundB = _content.Load<SoundEffect>("Sounds\\endgame2");
        }


        public void Update(GameTime gt)
        {
            interpolators.Update(gt);
        }

        /// <summary>
        /// Begins and ends its own batch, so it must be called outside any other Begin/End pair on
        /// the same SpriteBatch.
        /// </summary>
        public void Draw(SpriteBatch _sb)
        {
            _sb.Begin();
            logo.Draw(_sb);
            _sb.End();
        }
    }
}
