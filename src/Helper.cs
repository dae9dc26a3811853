using System;
using Microsoft.Xna.Framework;

namespace Platformer
{
    /// <summary>
    /// The way a character faces. The value is the sign of a step along X.
    /// </summary>
    enum FaceDirection
    {
        Left = -1,
        Right = 1,
    }

    enum EnemyType
    {
        Granny,
        Oyaji
    }

    static class Helper
    {
        /// <summary>
        /// The angle of a vector in radians, measured from the X axis toward the Y axis.
        /// </summary>
        public static float V2ToAngle(Vector2 vector)
        {
            return (float)Math.Atan2(vector.Y, vector.X);
        }
    }
}
