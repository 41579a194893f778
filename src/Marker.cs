/*
 * Keeps one destination marker tied to a NavMeshAgent follower. Move sends the agent toward a
 * point. Drop plants the marker object at the agent's destination and may play its hit animations.
 * Lift stops those animations at their final pose and turns off the collider, and Warp teleports
 * the agent and the marker together. Lift, Move and Drop do nothing while the marker is locked
 * unless forced; Marker.main holds the first instance that woke, and LateUpdate turns the ring and
 * halo children toward the camera.
 */
using UnityEngine;

public class Marker : MonoBehaviour {
    public static Marker main;

    public NavMeshAgent follower;

    public float displayMinimumDistance = 3f;
    public float moveMinimumDistance = 0.5f;

    /// <summary>
    /// Number of outstanding Lock calls; Lift, Move and Drop act only while it is zero unless force
    /// is true.
    /// </summary>
    protected int lockCount;
    protected Noise1 pulse;

    protected Transform stakeHalo;
    protected Transform ring;

    protected AudioClip stakeSound;
    protected AudioClip horseshoeSound;

    public bool unlocked {
        get {
            return lockCount == 0;
        }
    }
    
    public void Awake()
    {
        if (!main)
            main = this;
    }

    public void Start()
    {
        stakeHalo = transform.Find("StakeHalo");
        ring = transform.Find("Ring");

        pulse = new Noise1(2);
        pulse.samples[0] = 0f;
        pulse.samples[1] = 1f;

        // The two clips sit on different layers so that Display can play both at once, since Play
        // by default stops only clips in the same layer.
        animation["MarkerHit"].layer = 1;
        animation["Marker"].layer = 2;
        animation.SyncLayer(1);

        stakeSound = (AudioClip) Resources.Load("MarkerStakeSound", typeof(AudioClip));
        horseshoeSound = (AudioClip) Resources.Load("OptionChooseSound", typeof(AudioClip));
    }

    public void OnDestroy()
    {
        if (main == this) main = null;
    }

    public void Lock()
    {
        lockCount++;
    }

    public void Unlock(bool force = false)
    {
        // Force clears every outstanding lock at once; a plain Unlock undoes one Lock and is
        // clamped, so surplus calls leave the count at zero.
        if (force)
            lockCount = 0;
        else
            lockCount--;

        if (lockCount < 0)
            lockCount = 0;
    }

    public void Lift(bool force = false)
    {
        if (force || lockCount == 0) {
            Clear();
            collider.enabled = false;
        }
    }

    public void Move(Vector3 position, bool force = false)
    {
        if (force || lockCount == 0) {
            // Unless forced, targets closer than moveMinimumDistance to the follower are ignored:
            // with the default 0.5, a point 0.3 away leaves the destination unchanged.
            if (force || Vector3.Distance(position, follower.transform.position) > moveMinimumDistance)
                follower.SetDestination(position);
        }
    }

    public void Drop(bool silent = false, bool force = false)
    {
        if (force || lockCount == 0) {
            collider.enabled = true;

            // Points from the destination back to the follower, flattened to the ground plane, so
            // the planted marker faces the follower. If the follower already stands on the
            // destination horizontally, the length is zero and nothing is placed or shown.
            Vector3 direction = -(follower.destination - follower.transform.position).normalized;
            direction.y = 0f;

            if (direction.magnitude > 0f) {
                transform.forward = direction;

                transform.position = follower.destination;

                // Only far drops animate: with the default 3, a destination 2 units from the
                // follower is planted silently.
                if (!silent && Vector3.Distance(follower.destination, follower.transform.position) > displayMinimumDistance)
                    Display();
            }
        }
    }

    public void Drop(Vector3 position, bool silent = false, bool force = false)
    {
        Lift(force);
        Move(position, force);
        Drop(silent, force);
    }

    public void Warp(Vector3 position)
    {
        // The destination is set first so that follower.destination holds the target used to place
        // both objects. The agent is disabled while its transform is set directly, then
        // re-enabled.
        follower.SetDestination(position);

        follower.enabled = false;
        follower.transform.position = follower.destination;
        transform.position = follower.transform.position;
        follower.enabled = true;

        Clear();
    }

    public void Warp(Transform t)
    {
        Warp(t.position);

        follower.transform.rotation = t.rotation;
    }

    public void Display()
    {
        animation["Marker"].time = 0f;
        animation["MarkerHit"].time = 0f;

        animation.Play("Marker");
        animation.Play("MarkerHit");
    }

    public void Clear()
    {
        // Jumping both clips to their end and sampling applies their final pose before Stop,
        // instead of freezing them partway.
        animation["Marker"].normalizedTime = 1f;
        animation["MarkerHit"].normalizedTime = 1f;

        animation.Sample();
        animation.Stop();
    }

    public void Stop()
    {
        Clear();

        if (follower != null)
            follower.Stop();
    }

    public void LateUpdate()
    {
        Vector3 direction = transform.position - Camera.main.transform.position;

        Vector3 forward = direction.normalized;

        ring.forward = forward;
        stakeHalo.forward = forward;

        Vector3 scale = ring.localScale;

        // The ring's _Albedo is rescaled only while its x scale is positive, using the material's
        // current value times the pulse read at eight times game time.
        if (scale.x > 0f) {
            float alpha = ring.renderer.material.GetFloat("_Albedo");

            ring.renderer.material.SetFloat("_Albedo", alpha*pulse.Linear(Time.time*8f));
        }
    }

    public void OnStakeHit()
    {
        audio.volume = 0.1f;
        audio.clip = stakeSound;
        audio.Play();
    }

    public void OnHorseshoeHit()
    {
        audio.volume = 0.05f;
        audio.clip = horseshoeSound;
        audio.Play();
    }
}
