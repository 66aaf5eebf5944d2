/*
 * Drifts a UI element away from the mouse while menus are mouse-driven, easing toward a target
 * clamped around its start position.
 */
using UnityEngine;
using IxviVex.InputSystem;

public class UIParallax : MonoBehaviour
{
    public float parallaxStrength = 100f;    
    public Vector2 parallaxClamp = new Vector2(100f, 100f);
    
    Vector2 _startPosition;
    Camera _cam;

    private void Start()
    {
        _startPosition = transform.position;
        _cam = Camera.main;
    }

    void Update()
    {
        if (InputService.Instance.IsMousingMenus)
        {
            // Example: the mouse at the right edge gives x 0.5, negated to -0.5, so with strength
            // 100 the target lies 50 units left of the start.
            Vector2 pos = _cam.ScreenToViewportPoint(UnityEngine.InputSystem.Mouse.current.position.ReadValue()) + new Vector3(-.5f, -.5f);
            pos = -pos;

            Vector3 desiredPos = Vector3.Lerp(transform.position, _startPosition + pos * parallaxStrength, Time.deltaTime*5);

            desiredPos.x = Mathf.Clamp(desiredPos.x, _startPosition.x - parallaxClamp.x, _startPosition.x + parallaxClamp.x);
            desiredPos.y = Mathf.Clamp(desiredPos.y, _startPosition.y - parallaxClamp.y, _startPosition.y + parallaxClamp.y);
            desiredPos.z = transform.position.z;

            transform.position = desiredPos;
        }
    }
}
