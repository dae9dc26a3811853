using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// Represents an animated texture.
    /// </summary>
    /// <remarks>
    /// Currently, this class assumes that each frame of animation is
    /// as wide as each animation is tall. The number of frames in the
    /// animation are inferred from this.
    /// </remarks>
    class Animation
    {
        // All frames in the animation arranged horizontally.
        Texture2D texture;

        // Duration of time to show each frame.
        float frameTime;

        // When the end of the animation is reached, should it
        // continue playing from the beginning?
        bool isLooping;

        /// <summary>
        /// All frames in the animation arranged horizontally.
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
        }

        /// <summary>
        /// Duration of time to show each frame.
        /// </summary>
        public float FrameTime
        {
            get { return frameTime; }
        }

        /// <summary>
        /// When the end of the animation is reached, should it
        /// continue playing from the beginning?
        /// </summary>
        public bool IsLooping
        {
            get { return isLooping; }
        }

        /// <summary>
        /// Gets the number of frames in the animation.
        /// </summary>
        public int FrameCount
        {
            // Integer division drops any partial frame. A 256x64 strip gives 4 frames, and so does
            // a 300x64 strip, whose last 44 columns are never shown.
            get { return Texture.Width / FrameWidth; }
        }

        /// <summary>
        /// Gets the width of a frame in the animation.
        /// </summary>
        public int FrameWidth
        {
            // Assume square frames.
            get { return Texture.Height; }
        }

        /// <summary>
        /// Gets the height of a frame in the animation.
        /// </summary>
        public int FrameHeight
        {
            get { return Texture.Height; }
        }

        /// <summary>
        /// The texture must not be null, since every size property reads it. frameTime is in
        /// seconds and must be positive, or the player's catch-up loop never ends.
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping)
        {

            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
        }
    }
}
