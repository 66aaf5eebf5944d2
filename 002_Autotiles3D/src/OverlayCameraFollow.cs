/*
 * Copies the CameraFollow instance's position every LateUpdate, and falls back to the world origin
 * when there is none.
 */
using UnityEngine;

public class OverlayCameraFollow : MonoBehaviour
{
    private void LateUpdate()
    {
        if(CameraFollow.Instance != null)
        {
            transform.position = CameraFollow.Instance.transform.position;
        }
        else
        {
            transform.position = Vector3.zero;
        }
    }
}
