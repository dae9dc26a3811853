using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// Controls playback of an Animation.
    /// </summary>
    struct AnimationPlayer
    {
        /// <summary>
        /// Every PlayAnimation call resets this flag, even when the same animation simply
        /// continues. Callers that replay each frame therefore see it set only by the Draw that
        /// follows.
        /// </summary>
        public bool HasFinished;
        
        // The animation being played.
        private Animation animation;

        public Animation Animation
        {
            get { return animation; }
        }
        
        // The current frame of animation being played.
        private int frameIndex;

        public int FrameIndex
        {
            get { return frameIndex; }
        }
        
        // The amount of time in seconds that the current frame has been shown for.
        private float time;
        
        /// <summary>
        /// Gets a texture origin at the bottom center of each frame.
        /// </summary>
        public Vector2 Origin
        {
            // A bottom-center origin makes the draw position the sprite's feet. An animation must
            // be playing before this is read.
            get { return new Vector2(Animation .FrameWidth / 2f, Animation .FrameHeight); }
        }

        /// <summary>
        /// Begins or continues playback of an animation.
        /// </summary>
        /// <param name="animation">animation value to play.</param>
        public void PlayAnimation(Animation animation)
        {
            PlayAnimation(animation, false);
        }

        /// <summary>
        /// Passing true restarts from frame 0 even when the same animation is already playing.
        /// </summary>
        public void PlayAnimation(Animation animation, Boolean _forceAnimRestart)
        {
            HasFinished = false;

            // If this animation is already running, do not restart it.
            if (Animation == animation && !_forceAnimRestart)
                return;

            // Start the new animation.
            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0.0f;
        }

        /// <summary>
        /// Advances the time position and draws the current frame of the animation.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // This test runs before time advances, so the flag reports that the last frame was
            // already reached on an earlier call.
            if(frameIndex == animation.FrameCount -1)
                HasFinished = true;

            // Process passing time.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // A long frame advances several frames at once, and the remainder carries over. With
            // FrameTime 0.1 and 0.25 s elapsed, it steps two frames and keeps 0.05 s.
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;
                // Advance the frame index; looping or clamping as appropriate.
                if (Animation.IsLooping)
                {
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            // Calculate the source rectangle of the current frame.
            Rectangle source = new Rectangle(FrameIndex * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);

            // Draw the current frame.
            spriteBatch.Draw(Animation.Texture, position, source, Color.White,
                0.0f, Origin, 1.0f, spriteEffects, 0.0f);
        }
    }
}
