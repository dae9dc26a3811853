using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// A thrown panty. Once it lies still on the ground, an enemy that sees it comes to look.
    /// </summary>
    class Panty
    {
        private const float ThrowSpeed = 200f;
        private static readonly Point Size = new Point(12, 8);

        private Level level;
        private Texture2D texture;
        private Vector2 position;
        private Vector2 velocity;

        public bool IsOnGround;
        // Set by the first enemy that notices it, so the alert plays once.
        public bool WasDiscovered;
        // How long, in milliseconds, an enemy pauses at it.
        public int WaitingTime = 3000;

        /// <summary>
        /// Position in world space of the bottom center of the panty.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
        }

        public Rectangle BoundingRectangle
        {
            get { return Level.Bounds(position, Size); }
        }

        /// <summary>
        /// Throws a panty from a position the way the thrower faces, a little upwards.
        /// </summary>
        public Panty(Level level, Vector2 position, FaceDirection direction)
        {
            this.level = level;
            this.position = position;
            velocity = new Vector2((int)direction * ThrowSpeed, -ThrowSpeed);
            texture = level.Content.Load<Texture2D>("Sprites/Panty");
        }

        public void Update(GameTime gameTime)
        {
            if (IsOnGround)
                return;
            IsOnGround = level.Move(ref position, ref velocity, Size, (float)gameTime.ElapsedGameTime.TotalSeconds);
            if (IsOnGround)
                velocity = Vector2.Zero;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, BoundingRectangle, Color.White);
        }
    }
}
