/*
 * Offsets a layer from its start position according to the mouse position, but only while the
 * static parallaxEnabled flag is on.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
    public static bool parallaxEnabled = false;
    public float parallaxAmount;
    private Camera _camera;
    private Transform _transform;
    private Vector3 _originalPosition;

    void Start()
    {
        _camera = Camera.main;
        _transform = transform;
        _originalPosition = _transform.position;
    }

    void Update()
    {
        if (!parallaxEnabled) return;

        var  mousePos = _camera.ScreenToViewportPoint(Input.mousePosition);

        // Viewport 0–1 is mapped to −1…1. With the cursor three quarters of the way across, the
        // layer moves 0.5 × parallaxAmount to the right; at the center there is no offset.
        var x = 2 * (Mathf.Clamp(mousePos.x, 0f, 1f) - 0.5f) * parallaxAmount;
        var y = 2*(Mathf.Clamp(mousePos.y, 0f, 1f) - 0.5f) * parallaxAmount;
        _transform.position = _originalPosition + new Vector3(x, y, 0);
    }

}
