using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
    /// <summary>
    /// Our sneaking adventurer, who walks, jumps and throws panties.
    /// </summary>
    class Player
    {
        private const float MoveSpeed = 120f;
        private const float JumpVelocity = -350f;
        // The body box, as an enemy's: 35% of a 64 px frame wide and 70% tall.
        private static readonly Point Size = new Point(22, 44);

        private Level level;
        private Vector2 position;
        private Vector2 velocity;
        private bool isOnGround;
        private FaceDirection direction = FaceDirection.Right;
        private KeyboardState previousKeyboardState;

        private Animation idleAnimation;
        private Animation runAnimation;
        private AnimationPlayer sprite;

        public bool IsAlive;

        /// <summary>
        /// Position in world space of the bottom center of the player.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        public Rectangle BoundingRectangle
        {
            get { return Level.Bounds(position, Size); }
        }

        public Player(Level level, Vector2 position)
        {
            this.level = level;
            idleAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Player/Idle"), 0.1f, true);
            runAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Player/Run"), 0.1f, true);
            Reset(position);
        }

        /// <summary>
        /// Brings the player back to life at a position.
        /// </summary>
        public void Reset(Vector2 position)
        {
            this.position = position;
            velocity = Vector2.Zero;
            IsAlive = true;
        }

        /// <summary>
        /// Walks, jumps and falls by the keys; returns the panty thrown this frame, if any.
        /// </summary>
        public Panty Update(GameTime gameTime, KeyboardState keyboardState)
        {
            float movement = 0;
            AccelerometerState accelState = Accelerometer.GetState();
            if (accelState.IsActive)
                movement = MathHelper.Clamp(accelState.Acceleration.X, -1, 1);
            if (keyboardState.IsKeyDown(Keys.Left) || keyboardState.IsKeyDown(Keys.A))
                movement = -1;
            else if (keyboardState.IsKeyDown(Keys.Right) || keyboardState.IsKeyDown(Keys.D))
                movement = 1;
            if (movement != 0)
                direction = movement < 0 ? FaceDirection.Left : FaceDirection.Right;

            velocity.X = movement * MoveSpeed;
            if (isOnGround && (keyboardState.IsKeyDown(Keys.Space) || keyboardState.IsKeyDown(Keys.Up)))
                velocity.Y = JumpVelocity;
            isOnGround = level.Move(ref position, ref velocity, Size, (float)gameTime.ElapsedGameTime.TotalSeconds);

            Panty thrown = null;
            if (keyboardState.IsKeyDown(Keys.X) && !previousKeyboardState.IsKeyDown(Keys.X))
                thrown = new Panty(level, position, direction);
            previousKeyboardState = keyboardState;
            return thrown;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.PlayAnimation(IsAlive && velocity.X != 0 ? runAnimation : idleAnimation);
            // Draw facing the way the player is moving, as an enemy is drawn.
            SpriteEffects flip = direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            sprite.Draw(gameTime, spriteBatch, position, flip);
        }
    }
}
