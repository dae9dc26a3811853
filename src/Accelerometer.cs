using System;
using Microsoft.Xna.Framework;

namespace Platformer
{
	/// <summary>
	/// Provides support for accelerometer input.
	/// </summary>
	public static class Accelerometer
	{
		private static bool isInitialized;

        private static bool isActive;
		/// <summary>
		/// Prepare the device.
		/// </summary>
		public static void Initialize()
		{
			// The flag is static and never cleared, so a second Initialize call throws instead of
			// preparing the device again.
			if (isInitialized)
				throw new InvalidOperationException("Initialize can only be called once");


			isInitialized = true;

		}

		/// <summary>
		/// Gets the state of the accelerometer.
		/// </summary>
		/// <returns>An AccelerometerState</returns>
		public static AccelerometerState GetState()
		{
			// Reading state before Initialize throws, so Initialize must run once at startup
			// before the first GetState.
			if (!isInitialized)
				throw new InvalidOperationException("You must Initialize before you can call GetState");

			// Create the Vector3
			Vector3 acceleration = new Vector3();
            // Return the state
            return new AccelerometerState(acceleration, isActive);
		}

       
    }

	/// <summary>
	/// State of the Accelerometer.
	/// </summary>
	public struct AccelerometerState
	{
		/// <summary>
		/// Device acceleration.
		/// </summary>
		public Vector3 Acceleration { get; private set; }

		/// <summary>
		/// Gets if the device is active.
		/// </summary>
        public bool IsActive { get; private set; }
		/// <summary>
		/// Creates a new AccelerometerState
		/// </summary>
		/// <param name="acceleration">Acceleration Vector3</param>
		/// <param name="isActive">Is the device active</param>
        public AccelerometerState(Vector3 acceleration, bool isActive):this()
		{
			// The chained this() call is required because a struct constructor must assign every
			// field before it can use auto-property setters.
			Acceleration = acceleration;
			IsActive = isActive;
		}

		/// <summary>
		/// Returns a string description of the object.
		/// </summary>
		/// <returns>String description</returns>
		public override string ToString()
		{
			return string.Format("Acceleration: {0}, IsActive: {1}",
				Acceleration, IsActive);
		}
       
	}
}
