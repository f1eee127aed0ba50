using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// Class of static helper methods used throughout the library
    /// </summary>
    public class CameraUtilities
    {
        /// <summary>
        /// Dampers a vector smoothly that is composed of euler angles instead of positions.
        /// </summary>
        /// <param name="current">The current vector.</param>
        /// <param name="target">The target vector.</param>
        /// <param name="velocity">A velocity parameter. This should be tracked outside the method and will be updated.</param>
        /// <param name="smoothTime">Smooth time for the angles.</param>
        /// <returns>The smoothed vector euler angles.</returns>
        public static Vector3 SmoothDampEuler(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
        {
            // Each axis is smoothed as an angle, so going from 350 to 10 degrees travels 20
            // degrees through 0 rather than 340 back. The velocity axes are updated in place.
            return new Vector3(
                Mathf.SmoothDampAngle(current.x, target.x, ref velocity.x, smoothTime),
                Mathf.SmoothDampAngle(current.y, target.y, ref velocity.y, smoothTime),
                Mathf.SmoothDampAngle(current.z, target.z, ref velocity.z, smoothTime));
        }

        /// <summary>
        /// Multiplies two vectors together.
        /// </summary>
        /// <param name="v">The initial vector.</param>
        /// <param name="w">The target vector.</param>
        /// <returns>The multiplied vector.</returns>
        public static Vector3 MultiplyVectors(Vector3 v, Vector3 w)
        {
            // Component-wise product: (1,2,3) and (2,0,4) give (2,0,12). Vector3 is a struct, so
            // the caller's v is left unchanged.
            v.x *= w.x;
            v.y *= w.y;
            v.z *= w.z;
            return v;
        }

    }
}
