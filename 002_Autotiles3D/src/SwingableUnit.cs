/*
 * Plays swing and squeal sounds for a swinging rigidbody. A push, or a collision with an object
 * tagged "Player" or "Freddy", plays a sound, and Update then counts down a cooldown before
 * another can play. A squeal plays when the body is nearly still but tilted past 30 degrees while
 * nothing tagged touches it.
 */
using UnityEngine;

public class SwingableUnit : MonoBehaviour, IPushable
{
    Rigidbody rb;
    /// <summary>
    /// Cooldown in seconds before another swing or stop sound may play.
    /// </summary>
    float _soundMax = 0.65f;

    bool _canSqueal = true;
    float _squealMax = 0.65f;

    public AudioClipSO swingSound;
    public AudioClipSO squealSound;

    public bool hammock;

    bool _canSound = false;

    /// <summary>
    /// Each capacitor adds up deltaTime while its sound is blocked and resets to 0 when it reaches
    /// its max.
    /// </summary>
    float _soundCapacitor;
    float _squealCapacitor;

    bool _touchingNPC;

    float _lastAngle;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    public void OnPush(float sqrdVelocity)
    {
        if (_canSound)
        {
            AudioService.PlaySound(swingSound);
            _canSound = false;
        }
    }

    private void Update()
    {
        if (!_canSound)
        {
            _soundCapacitor += Time.deltaTime;
            if(_soundCapacitor >= _soundMax)
            {
                _soundCapacitor = 0;
                _canSound = true;
            }
        }

        if(!_canSqueal)
        {
            _squealCapacitor += Time.deltaTime;
            if(_squealCapacitor >= _squealMax)
            {
                _squealCapacitor = 0;
                _canSqueal = true;
            }
        }


        float swingAngle = hammock ? transform.localEulerAngles.z : transform.localEulerAngles.x;

        // Euler angles come in 0–360, so 350 becomes -10 and Abs gives the tilt from rest on
        // either side.
        if (swingAngle > 180)
        {
            swingAngle -= 360;
        }

        if (!_touchingNPC && _canSqueal)
        {
            // Nearly stopped (squared angular speed below 0.1) yet held at a tilt, for example -40
            // degrees.
            if (rb.angularVelocity.sqrMagnitude < 0.1f && Mathf.Abs(swingAngle) > 30)
            {
                AudioService.PlaySound(squealSound);
                _canSqueal = false;
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "Player" || collision.transform.tag == "Freddy")
        {
            _touchingNPC = true;

            // Shares _canSound with OnPush, so a push and a collision within 0.65 s play only one
            // sound.
            if (_canSound)
            {
                AudioService.Instance.PlaySound("audio_dd2_swing_stop");
                _canSound = false;


            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.transform.tag == "Player" || collision.transform.tag == "Freddy")
        {
            // Leaving any tagged collider clears the flag, which lets Update check for squeals
            // again.
            _touchingNPC = false;
        }
    }
}
