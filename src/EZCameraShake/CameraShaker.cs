using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// Sits on the main camera and moves it from its rest pose by the sum of the live shakes.
    /// </summary>
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        // Defaults copied to each new shake.
        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        public Vector3 DefaultRotInfluence = new Vector3(1f, 1f, 1f);

        Vector3 restPos;
        Vector3 restRot;

        List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();

        void Awake()
        {
            Instance = this;
            restPos = transform.localPosition;
            restRot = transform.localEulerAngles;
        }

        void Update()
        {
            Vector3 posAdd = Vector3.zero;
            Vector3 rotAdd = Vector3.zero;

            // Backwards, so finished shakes can be removed while looping.
            for (int i = shakes.Count - 1; i >= 0; i--)
            {
                CameraShakeInstance c = shakes[i];
                Vector3 offset = c.UpdateShake();

                if (c.DeleteOnInactive && c.IsInactive)
                {
                    shakes.RemoveAt(i);
                    continue;
                }

                posAdd = posAdd + CameraUtilities.MultiplyVectors(offset, c.PositionInfluence);
                rotAdd = rotAdd + CameraUtilities.MultiplyVectors(offset, c.RotationInfluence);
            }

            transform.localPosition = restPos + posAdd;
            transform.localEulerAngles = restRot + rotAdd;
        }

        /// <summary>
        /// Starts a shake that lasts until faded out; a fadeInTime of 0 starts it at full strength.
        /// </summary>
        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
        {
            CameraShakeInstance shake = new CameraShakeInstance(magnitude, roughness, fadeInTime);
            shake.PositionInfluence = DefaultPosInfluence;
            shake.RotationInfluence = DefaultRotInfluence;
            shakes.Add(shake);
            return shake;
        }
    }
}
