using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
    /// <summary>
    /// A grid of tiles with the player, the enemies, the phones and the thrown panties. It is
    /// read from a text file, one character a tile.
    /// </summary>
    class Level
    {
        private static readonly TimeSpan MaxTime = TimeSpan.FromMinutes(2);
        private const float Gravity = 1000f;
        private const float MaxFallSpeed = 500f;

        private Tile[,] tiles;
        private Vector2 start;
        private Point exit = new Point(-1, -1);

        public ContentManager Content { get; private set; }
        public Player Player { get; private set; }
        public bool ReachedExit { get; private set; }
        public TimeSpan TimeRemaining { get; private set; }

        public readonly List<Enemy> Enemies = new List<Enemy>();
        public readonly List<Gem> Gems = new List<Gem>();
        public readonly List<Panty> Panties = new List<Panty>();

        /// <summary>
        /// Reads a level: '.' empty, '#' block, 'X' exit, '1' the player's start, 'G' a Granny,
        /// 'O' an Oyaji, 'P' a phone. A shorter line is empty to its end.
        /// </summary>
        public Level(ContentManager content, TextReader reader)
        {
            Content = content;
            List<string> lines = new List<string>();
            for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                lines.Add(line);

            tiles = new Tile[lines.Max(l => l.Length), lines.Count];
            for (int y = 0; y < lines.Count; ++y)
                for (int x = 0; x < lines[y].Length; ++x)
                    tiles[x, y] = LoadTile(lines[y][x], x, y);

            if (Player == null)
                throw new NotSupportedException("A level must have a starting point ('1').");
            TimeRemaining = MaxTime;
        }

        private Tile LoadTile(char tileType, int x, int y)
        {
            // Characters stand at the bottom centre of their tile.
            Vector2 bottomCenter = new Vector2(x * Tile.Width + Tile.Width / 2f, (y + 1) * Tile.Height);
            switch (tileType)
            {
                case '.':
                    return new Tile();
                case '#':
                    return new Tile(Content.Load<Texture2D>("Tiles/Block"), TileCollision.Impassable);
                case 'X':
                    exit = new Point(x * Tile.Width + Tile.Width / 2, y * Tile.Height + Tile.Height / 2);
                    return new Tile(Content.Load<Texture2D>("Tiles/Exit"), TileCollision.Passable);
                case '1':
                    start = bottomCenter;
                    Player = new Player(this, start);
                    return new Tile();
                case 'G':
                    Enemies.Add(new Enemy(this, bottomCenter, "Granny"));
                    return new Tile();
                case 'O':
                    Enemies.Add(new Enemy(this, bottomCenter, "Oyaji"));
                    return new Tile();
                case 'P':
                    Gems.Add(new Gem(this, bottomCenter - new Vector2(0, Tile.Height / 2f)));
                    return new Tile();
                default:
                    throw new NotSupportedException(String.Format("Unsupported tile type character '{0}' at position {1}, {2}.", tileType, x, y));
            }
        }

        /// <summary>
        /// The collision of the tile at a grid cell. Left or right of the level is a wall; above
        /// or below it is open.
        /// </summary>
        public TileCollision GetCollision(int x, int y)
        {
            if (x < 0 || x >= tiles.GetLength(0))
                return TileCollision.Impassable;
            if (y < 0 || y >= tiles.GetLength(1))
                return TileCollision.Passable;
            return tiles[x, y].Collision;
        }

        /// <summary>
        /// The rectangle of a body of the given size whose bottom centre is at position.
        /// </summary>
        public static Rectangle Bounds(Vector2 position, Point size)
        {
            return new Rectangle((int)Math.Floor(position.X - size.X / 2f), (int)Math.Floor(position.Y) - size.Y, size.X, size.Y);
        }

        private bool Collides(Rectangle bounds)
        {
            for (int y = (int)Math.Floor(bounds.Top / (float)Tile.Height); y * Tile.Height < bounds.Bottom; ++y)
                for (int x = (int)Math.Floor(bounds.Left / (float)Tile.Width); x * Tile.Width < bounds.Right; ++x)
                    if (GetCollision(x, y) == TileCollision.Impassable)
                        return true;
            return false;
        }

        /// <summary>
        /// Moves a body under gravity, a pixel at a time along X and then Y, and stops it against
        /// impassable tiles; a stopped axis loses its speed. Returns whether the body stands on
        /// the ground.
        /// </summary>
        public bool Move(ref Vector2 position, ref Vector2 velocity, Point size, float elapsed)
        {
            velocity.Y = Math.Min(velocity.Y + Gravity * elapsed, MaxFallSpeed);
            for (int axis = 0; axis < 2; ++axis)
            {
                Vector2 unit = axis == 0 ? Vector2.UnitX : Vector2.UnitY;
                float remaining = Vector2.Dot(velocity, unit) * elapsed;
                while (remaining != 0)
                {
                    float step = MathHelper.Clamp(remaining, -1, 1);
                    if (Collides(Bounds(position + unit * step, size)))
                    {
                        velocity -= unit * Vector2.Dot(velocity, unit);
                        break;
                    }
                    position += unit * step;
                    remaining -= step;
                }
            }
            return Collides(Bounds(position + Vector2.UnitY, size));
        }

        /// <summary>
        /// Plays one frame, until the player is caught, reaches the exit or runs out of time.
        /// </summary>
        public void Update(GameTime gameTime, KeyboardState keyboardState)
        {
            if (!Player.IsAlive || ReachedExit || TimeRemaining == TimeSpan.Zero)
                return;

            TimeRemaining -= gameTime.ElapsedGameTime;
            if (TimeRemaining < TimeSpan.Zero)
                TimeRemaining = TimeSpan.Zero;

            Panty thrown = Player.Update(gameTime, keyboardState);
            if (thrown != null)
                Panties.Add(thrown);
            foreach (Panty panty in Panties)
                panty.Update(gameTime);

            foreach (Gem gem in Gems)
            {
                gem.Update(gameTime);
                if (gem.IsActive && gem.BoundingCircle.Intersects(Player.BoundingRectangle))
                {
                    gem.OnCollected(Player);
                    gem.IsActive = false;
                }
            }

            foreach (Enemy enemy in Enemies)
            {
                enemy.Update(gameTime);
                // A waiting enemy is told of no panty, so the one it reached makes a single pause.
                if (enemy.waitTime <= 0)
                    foreach (Panty panty in Panties)
                        if (panty.BoundingRectangle.Intersects(enemy.SightRect))
                            enemy.NotifyOfAPanty(panty);
                if (Player.BoundingRectangle.Intersects(enemy.SightRect))
                {
                    enemy.Kora();
                    Player.IsAlive = false;
                }
            }

            if (Player.IsAlive && Player.BoundingRectangle.Contains(exit))
                ReachedExit = true;
        }

        /// <summary>
        /// Puts the player and the enemies back at their start, removes the thrown panties and
        /// resets the time.
        /// </summary>
        public void StartNewLife()
        {
            Player.Reset(start);
            foreach (Enemy enemy in Enemies)
                enemy.Restart();
            Panties.Clear();
            TimeRemaining = MaxTime;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            for (int y = 0; y < tiles.GetLength(1); ++y)
                for (int x = 0; x < tiles.GetLength(0); ++x)
                    if (tiles[x, y].Texture != null)
                        spriteBatch.Draw(tiles[x, y].Texture, new Vector2(x * Tile.Width, y * Tile.Height), Color.White);

            foreach (Gem gem in Gems)
            {
                gem.Draw(gameTime, spriteBatch);
                if (gem.IsActive)
                    gem.Glow.Draw(spriteBatch);
            }
            foreach (Panty panty in Panties)
                panty.Draw(spriteBatch);
            foreach (Enemy enemy in Enemies)
            {
                enemy.Draw(gameTime, spriteBatch);
                enemy.Glow.Draw(spriteBatch);
            }
            Player.Draw(gameTime, spriteBatch);
            spriteBatch.End();
        }
    }
}
