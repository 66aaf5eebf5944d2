/*
 * Moves this object onto a target transform's world position after every frame's updates.
 */
using UnityEngine;

public class InspectCopyPosition : MonoBehaviour
{
    public Transform toCopy;

    private void LateUpdate()
    {
        transform.position = toCopy.position;
    }
}
