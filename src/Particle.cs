/*
 * A pooled UI particle that flies outward, can home in on a target, and fades out. Reset prepares
 * it for reuse, Update moves and fades it each frame, and Disable switches it off once it is
 * nearly transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Particle : MonoBehaviour
{

    [HideInInspector]
    public RectTransform Tr;

    Color col;

    public float Speed = 2;

    public Image img;

    public Transform Target;

    float ExplosionTime;
    float GravityFloat = 0;
    float SpeedFloat = 0;
    bool FirstSetupDone;

    void Awake()
    {
        FirstSetup();
    }

    void FirstSetup()
    {
        if (!FirstSetupDone)
        {
            FirstSetupDone = true;
            img = this.GetComponent<Image>();
            SpeedFloat = Speed;
        }
    }

    public void Reset()
    {
        if (img == null)
        {
            FirstSetup();
        }

        Tr = this.GetComponent<RectTransform>();

        col = img.color;
        col.a = 1;
        img.color = col;

        ExplosionTime = 0;
        GravityFloat = 0;
        SpeedFloat = Speed;
    }

    public void Disable()
    {
        // Rotation is zeroed because ShowParticles adds its spread angle on top of the current
        // rotation.
        Tr.eulerAngles = Vector3.zero;
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        ExplosionTime += Time.deltaTime;

        // For the first half second every particle flies outward; after that, a particle with a
        // Target moves straight to it at Speed × 100 units per second.
        if (ExplosionTime > 0.5f && Target != null)
        {
            // If there is a target
            Tr.position = Vector3.MoveTowards(Tr.position, Target.position, (Speed) * 100 * Time.deltaTime);
        } else
        {
            // If no target
            SpeedFloat -= Time.deltaTime;

            // With Speed 2, the particle starts at 200 units per second and slows by 100 each
            // second until it reaches the floor of Speed/20, which is 10 units per second after
            // 1.9 seconds.
            if (SpeedFloat < Speed / 20)
            {
                SpeedFloat = Speed / 20;
            }

            Tr.Translate((Tr.up * (SpeedFloat * 100)) * Time.deltaTime);

            if (Target == null)
            {
                // If no target, simulate gravity
                GravityFloat += Time.deltaTime * 25;
                Tr.position = new Vector3(Tr.position.x, Tr.position.y - GravityFloat, Tr.position.z);
            }
        }

        col = img.color;
        // Alpha falls by 0.5 per second, so starting from 1 it drops below 0.05 after about 1.9
        // seconds.
        col.a -= Time.deltaTime / 2;
        img.color = col;

        if (col.a < 0.05f)
        {
            // Sets particle inactive again
            Disable();
        }
    }
}
