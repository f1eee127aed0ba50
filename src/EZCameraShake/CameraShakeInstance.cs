using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// One sustained shake: Perlin noise scaled by magnitude and a 0..1 fade level.
    /// </summary>
    public class CameraShakeInstance
    {
        public float Magnitude;
        public float Roughness;
        public float ScaleMagnitude = 1f;
        public Vector3 PositionInfluence;
        public Vector3 RotationInfluence;

        // Dropped by the shaker once faded out.
        public bool DeleteOnInactive = true;

        float fade;
        float fadeSpeed;
        float tick;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            // A random start in the noise so shakes don't move in step.
            tick = Random.Range(-100f, 100f);
            fade = 0f;
            StartFadeIn(fadeInTime);
        }

        // Faded out and not fading in.
        public bool IsInactive
        {
            get { return fade <= 0f && fadeSpeed <= 0f; }
        }

        // Rises to full over the given seconds; 0 seconds is at once.
        public void StartFadeIn(float seconds)
        {
            if (seconds <= 0f)
            {
                fade = 1f;
                fadeSpeed = 0f;
            }
            else
                fadeSpeed = 1f / seconds;
        }

        // Falls to silent over the given seconds; 0 seconds is at once.
        public void StartFadeOut(float seconds)
        {
            if (seconds <= 0f)
            {
                fade = 0f;
                fadeSpeed = 0f;
            }
            else
                fadeSpeed = -1f / seconds;
        }

        /// <summary>
        /// Advances the fade and the noise by one frame and returns the shake offset.
        /// </summary>
        public Vector3 UpdateShake()
        {
            fade = Mathf.Clamp01(fade + fadeSpeed * Time.deltaTime);
            // Rougher shakes run through the noise faster.
            tick += Time.deltaTime * Roughness;

            // Each axis is noise centred on zero, so the values range over -0.5..0.5 before scaling.
            Vector3 offset = new Vector3(
                Mathf.PerlinNoise(tick, 0f) - 0.5f,
                Mathf.PerlinNoise(0f, tick) - 0.5f,
                Mathf.PerlinNoise(tick, tick) - 0.5f);

            return offset * (Magnitude * ScaleMagnitude * fade);
        }
    }
}
