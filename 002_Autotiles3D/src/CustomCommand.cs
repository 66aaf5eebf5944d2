/*
 * MonoBehaviour with empty virtual Execute and FinishEarly methods for derived classes to
 * override.
 */
using DG.Tweening;
using UnityEngine;

public class CustomCommand : MonoBehaviour
{
    public virtual void Execute()
    {
    }

    public virtual void FinishEarly()
    {
    }
}
