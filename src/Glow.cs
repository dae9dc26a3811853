using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// A light sprite that follows a point and faces its direction.
    /// </summary>
    class Glow
    {
        Texture2D texture;
        Vector2 position;
        Vector2 positionOffsetFacingLeft;
        Vector2 positionOffsetFacingRight;
        Vector2 origin;
        // The origin as drawn: mirrored with the texture when it is flipped.
        Vector2 pivot;
        float rotation;
        SpriteEffects spriteEffect;

        public Enemy Owner;
        /// <summary>
        /// Constructs a new glow.
        /// </summary>
        public Glow(Level lvl, String _asset, Vector2 _positionOffset)
            : this(lvl, _asset, _positionOffset, _positionOffset, Vector2.Zero)
        {
        }

        /// <summary>
        /// _fakeSignature is ignored. It exists only so this overload differs from the one taking
        /// separate left and right offsets.
        /// </summary>
        public Glow(Level lvl, String _asset, Vector2 _positionOffset, Vector2 _origin, bool _fakeSignature)
            : this(lvl, _asset, _positionOffset, _positionOffset, _origin)
        {

        }

        public Glow(Level lvl, String _asset, Vector2 _positionOffsetFacingLeft, Vector2 _positionOffsetFacingRight)
            : this(lvl, _asset, _positionOffsetFacingLeft, _positionOffsetFacingRight, Vector2.Zero)
        {

        }

        public Glow(Level lvl, String _asset, Vector2 _positionOffsetFacingLeft, Vector2 _positionOffsetFacingRight, Vector2 _origin)
        {
            texture = lvl.Content.Load<Texture2D>(_asset);
            positionOffsetFacingLeft = _positionOffsetFacingLeft;
            positionOffsetFacingRight = _positionOffsetFacingRight;
            spriteEffect = SpriteEffects.None;
            origin = _origin;
        }

        /// <summary>
        /// Only the sign of _direction matters. Zero leaves position and flip exactly as they were.
        /// </summary>
        public void Update(GameTime gt, Vector2 _position, float _direction)
        {

            if (_direction < 0)
            {
                // The texture is flipped when facing left.
                spriteEffect = SpriteEffects.FlipHorizontally;
                position = _position + positionOffsetFacingLeft;
                pivot = new Vector2(texture.Width - origin.X, origin.Y);
            }
            else if (_direction > 0)
            {
                spriteEffect = SpriteEffects.None;
                position = _position + positionOffsetFacingRight;
                pivot = origin;
            }

            // Only owned glows rotate. While targeting, a null panty keeps the last angle; any
            // other state resets it to zero.
            if (Owner != null)
            {
                if (Owner.State == EnemyState.LookingForPanty)
                {
                    if (Owner.TargetedPanty != null)
                    {
                        // Measured from the pivot; the flipped texture already points left.
                        Vector2 posVector = Owner.TargetedPanty.Position - (position + pivot);
                        rotation = Helper.V2ToAngle(spriteEffect == SpriteEffects.FlipHorizontally ? -posVector : posVector);
                    }
                }
                else
                {
                    rotation = 0;
                }
            }
        }

        /// <summary>
        /// Bouge le glow pour toujours être proche du point de départ (nimporte quel vector donc)
        /// </summary>
        /// <param name="gt">Gametime ?</param>
        /// <param name="_position">Point que l'on suit</param>
        /// <param name="_direction">Facing Direction du point que l'on suit</param>
        public void Update(GameTime gt, Vector2 _position, FaceDirection _direction)
        {
            // FaceDirection values other than Left and Right leave the glow unchanged.
            switch (_direction)
            {
                case FaceDirection.Left:
                    Update(gt, _position, -1);
                    break;
                case FaceDirection.Right:
                    Update(gt, _position, 1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws the glow.
        /// </summary>
        public void Draw(SpriteBatch sb)
        {
            // The 0.5 layer depth takes effect only when the batch sorts by depth. Position is the
            // top-left corner, and the glow turns about its pivot.
            sb.Draw(texture, position + pivot, null, Color.White, rotation, pivot, 1.0f, spriteEffect, 0.5f);
        }
    }
}
