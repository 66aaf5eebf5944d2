using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Finds the point of the floor under the mouse, for click-to-move.
/// </summary>
public class MouseService : MonoBehaviour
{
    public static MouseService Instance;

    public Camera cam;

    /// <summary>
    /// Floors are on layer 6, the layer MovingUnit reads floor types from.
    /// </summary>
    private const int FloorLayerMask = 1 << 6;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Returns Vector3.zero when the mouse is over no floor. With atPlayerHeight the point is
    /// moved to the player's height, so it can be used as a path goal for the player.
    /// </summary>
    public Vector3 GetMousePositionInWorld(PlayerUnit player, bool atPlayerHeight)
    {
        Vector2 mousePosition = Mouse.current.position.ReadValue();
        Ray ray = cam.ScreenPointToRay(new Vector3(mousePosition.x, mousePosition.y, 0f));

        if (!Physics.Raycast(ray, out RaycastHit hit, 1000f, FloorLayerMask, QueryTriggerInteraction.Ignore))
        {
            return Vector3.zero;
        }

        Vector3 point = hit.point;
        if (atPlayerHeight)
        {
            point.y = player.transform.position.y;
        }

        return point;
    }
}
