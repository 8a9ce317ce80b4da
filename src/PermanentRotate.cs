/*
 * Spins its object about its own up axis at ten degrees per second.
 */
using UnityEngine;

public class PermanentRotate : MonoBehaviour
{
    private void Update()
    {
        transform.Rotate(Vector3.up, 10 * Time.deltaTime);
    }
}
