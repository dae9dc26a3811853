using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// Whether a tile stops the player, the enemies and the panties.
    /// </summary>
    enum TileCollision
    {
        Passable = 0,
        Impassable = 1,
    }

    /// <summary>
    /// One cell of a level's grid. The default tile is empty and passable.
    /// </summary>
    struct Tile
    {
        public const int Width = 20;
        public const int Height = 16;

        public Texture2D Texture;
        public TileCollision Collision;

        public Tile(Texture2D texture, TileCollision collision)
        {
            Texture = texture;
            Collision = collision;
        }
    }
}
