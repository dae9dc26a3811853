using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Platformer
{
    /// <summary>
    /// Moves Value from a start to an end over a number of seconds.
    /// </summary>
    class Interpolator
    {
        public float Value;

        private float start;
        private float end;
        private float length;
        private float elapsed;
        private Action<Interpolator> step;
        private Action<Interpolator> completed;

        public Interpolator(float start, float end, float length, Action<Interpolator> step, Action<Interpolator> completed)
        {
            this.start = start;
            this.end = end;
            this.length = length;
            this.step = step;
            this.completed = completed;
            Value = start;
        }

        /// <summary>
        /// Advances Value and calls step; at the end calls completed and returns true.
        /// </summary>
        public bool Update(float seconds)
        {
            elapsed = Math.Min(elapsed + seconds, length);
            Value = MathHelper.Lerp(start, end, elapsed / length);
            step(this);
            if (elapsed < length)
                return false;
            if (completed != null)
                completed(this);
            return true;
        }
    }

    /// <summary>
    /// Runs interpolators until each reaches its end.
    /// </summary>
    class InterpolatorCollection
    {
        private List<Interpolator> interpolators = new List<Interpolator>();

        public void NewInterpolator(float start, float end, float length, Action<Interpolator> step)
        {
            NewInterpolator(start, end, length, step, null);
        }

        public void NewInterpolator(float start, float end, float length, Action<Interpolator> step, Action<Interpolator> completed)
        {
            interpolators.Add(new Interpolator(start, end, length, step, completed));
        }

        public void Update(GameTime gameTime)
        {
            // A copy is walked, so callbacks may add interpolators.
            foreach (Interpolator interpolator in interpolators.ToArray())
                if (interpolator.Update((float)gameTime.ElapsedGameTime.TotalSeconds))
                    interpolators.Remove(interpolator);
        }
    }
}
