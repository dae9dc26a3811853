using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Platformer
{
    /// <summary>
    /// Calls tick once a number of seconds has passed, and again every period when it repeats.
    /// </summary>
    class Timer
    {
        private float period;
        private float elapsed;
        private bool repeats;
        private Action<Timer> tick;

        public Timer(float period, bool repeats, Action<Timer> tick)
        {
            this.period = period;
            this.repeats = repeats;
            this.tick = tick;
        }

        /// <summary>
        /// Returns true once the timer is done: it has ticked and does not repeat.
        /// </summary>
        public bool Update(float seconds)
        {
            elapsed += seconds;
            if (elapsed < period)
                return false;
            elapsed -= period;
            tick(this);
            return !repeats;
        }
    }

    class TimerCollection
    {
        private List<Timer> timers = new List<Timer>();

        public void Create(float period, bool repeats, Action<Timer> tick)
        {
            timers.Add(new Timer(period, repeats, tick));
        }

        public void Update(GameTime gameTime)
        {
            // A copy is walked, so ticks may create timers.
            foreach (Timer timer in timers.ToArray())
                if (timer.Update((float)gameTime.ElapsedGameTime.TotalSeconds))
                    timers.Remove(timer);
        }
    }
}
