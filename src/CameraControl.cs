/*
 * Orbits the camera around a tracking target. Each frame, a right-mouse drag rotates it, an
 * automatic turn swings it toward the player until it is close, and the scroll wheel zooms.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public float rotateSpeed = 8f;

    [SerializeField] private Transform trackingTarget = null;
    [SerializeField] private Transform playerTransform = null;

    /// <summary>
    /// Starts true so the camera turns toward the player on load. It is cleared once close enough,
    /// and nothing here sets it again.
    /// </summary>
    private bool rotatingToPlayer = true;

    private void Update()
    {
        if (Input.GetMouseButton(1))
            Rotate();

        if (rotatingToPlayer)
            RotateToPlayer();

        float scrollFactor = Input.GetAxis("Mouse ScrollWheel");
        if (scrollFactor != 0)
            Zoom(scrollFactor);
    }

    private void RotateToPlayer()
    {
        Vector3 distance = transform.position - playerTransform.position;
        transform.RotateAround(trackingTarget.position, transform.up, distance.z * Time.deltaTime * rotateSpeed);
        transform.RotateAround(trackingTarget.position, transform.right, distance.x * Time.deltaTime * rotateSpeed);
        // Stops once both the x and z offsets from the player lie within 0.2 world units.
        if (distance.z < 0.2 && distance.z > -0.2 && distance.x < 0.2 && distance.x > -0.2)
            rotatingToPlayer = false;
    }

    private void Rotate()
    {
        float horizontalRotation = rotateSpeed * Input.GetAxis("Mouse X");
        float verticalRotation = -rotateSpeed * Input.GetAxis("Mouse Y");
        transform.RotateAround(trackingTarget.position, transform.up, horizontalRotation);
        transform.RotateAround(trackingTarget.position, transform.right, verticalRotation);
    }

    private void Zoom(float scrollFactor)
    {
        GetComponent<Camera>().fieldOfView -= scrollFactor * 20;
        // Zooming in also slows rotation: a scroll of 0.1 narrows the view by 2 degrees and lowers
        // rotateSpeed by 0.1.
        rotateSpeed -= scrollFactor;
    }
}
