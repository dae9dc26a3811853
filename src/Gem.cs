/*
 * A collectible phone placed 10 units below its given position, drawn with an animation built from
 * its texture and a glow that follows it without turning. Collision uses a circle around Position.
 * OnCollected only plays the sound, and Draw skips the gem once IsActive is false.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// A valuable item the player can collect.
    /// </summary>
    class Gem
    {
        public const int PointValue = 30;
        public readonly Color Color = Color.Yellow;
        private Animation phoneAnimation;
        private AnimationPlayer sprite;
        public Glow Glow;


        Texture2D texture;
        Vector2 origin;
        private SoundEffect collectedSound;

        private Vector2 basePosition;
        private float bounce;
        private Level level;
        public Level Level
        {
            get { return level; }
        }
        public Vector2 Position
        {
            get { return basePosition + new Vector2(0.0f, bounce); }
        }

        /// <summary>
        /// The radius is a third of a tile width; for example, a width of 40 gives about 13.3.
        /// </summary>
        public Circle BoundingCircle
        {
            get { return new Circle(Position, Tile.Width / 3.0f); }
        }
        public Boolean IsActive = true;


        /// <summary>
        /// Constructs a new gem.
        /// </summary>
        public Gem(Level level, Vector2 position)
        {
            this.level = level;

            this.basePosition = position + new Vector2(0, 10);
            LoadContent();
        }

        public void LoadContent()
        {
            texture = Level.Content.Load<Texture2D>("Sprites/Phone");

            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
            collectedSound = Level.Content.Load<SoundEffect>("Sounds/phone");

            Glow = new Glow(level, "Sprites\\PhoneGlow", new Vector2(-30, -40));

            // Animation treats the texture as square frames side by side, so a 96×32 texture gives
            // 3 frames of 32.
            phoneAnimation = new Animation(texture, 0.1f, true);

        }

        public void Update(GameTime gameTime)
        {
            // Always passes Right, so the glow is never flipped and uses its single offset.
            Glow.Update(gameTime, Position, FaceDirection.Right);
        }

        public void OnCollected(Player collectedBy)
        {
            collectedSound.Play();                                   
        }

        /// <summary>
        /// Draws a gem in the appropriate color.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if(!IsActive)
                return;

            // Playing the same animation again each frame does not restart it.
            sprite.PlayAnimation(phoneAnimation);
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);
        }
    }
}
