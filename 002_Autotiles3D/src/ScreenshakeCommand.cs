/*
 * Starts a camera shake from these tuning values when the step plays and stops it when skipped;
 * ScreenshakeStruct carries the values and samples a decaying sine or cosine wave.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class ScreenshakeCommand : SequenceCommand
{
    public float time = 0.5f;
    /// <summary>
    /// A period of 15 gives sin(15πx), one full cycle every 2/15 time units.
    /// </summary>
    public float period = 15;
    [Range(-1, 1)]
    public float offset = 0f;
    /// <summary>
    /// Min(1) keeps the base at least 1, so the envelope never grows past dampenOffset.
    /// </summary>
    [Min(1)]
    public float dampen = 21.62f;
    public float dampenOffset = 0.35f;
    public float amplitude = 0.08f;

    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            CameraFollow.Instance.Screenshake(GetStruct());
        }));
    }

    public ScreenshakeStruct GetStruct()
    {
        return new ScreenshakeStruct(time, period, offset, dampen, dampenOffset, amplitude);
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        CameraFollow.Instance.StopScreenshake();
    }
}

[Serializable]
public struct ScreenshakeStruct
{
    public float time;
    public float period;
    public float offset;
    public float dampen;
    public float dampenOffset;
    public float amplitude;

    public ScreenshakeStruct (float time, float period, float offset, float dampen, float dampenOffset, float amplitude)
    {
        this.time = time;
        this.period = period;
        this.offset = offset;
        this.dampen = dampen;
        this.dampenOffset = dampenOffset;
        this.amplitude = amplitude;
    }

    /// <summary>
    /// Returns amplitude times a sine of period·π·x plus offset·π, unscaled up to dampenOffset and
    /// then scaled by dampen^(dampenOffset − x); with the defaults, x = 0.35 gives about −0.057,
    /// and x = 1.35 gives 0.0037 times the sine, about 0.0026.
    /// </summary>
    public float Evaluate(float time)
    {
        float x = time;
        return amplitude * (x > dampenOffset ? Mathf.Pow(dampen, dampenOffset - x) : 1) * Mathf.Sin((period * Mathf.PI * x) + (offset * Mathf.PI));
    }

    public float EvaluateCos(float time)
    {
        float x = time;

        return amplitude * (x > dampenOffset ? Mathf.Pow(dampen, dampenOffset - x) : 1) * Mathf.Cos((period * Mathf.PI * x) + (offset * Mathf.PI));
    }
}
