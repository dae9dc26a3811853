using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// A texture drawn at a position with a tint.
    /// </summary>
    class Sprite
    {
        public Texture2D Texture;
        public Vector2 Position;
        public Color Color = Color.White;

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Texture, Position, Color);
        }
    }
}
