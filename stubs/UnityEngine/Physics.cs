// Stand-in for the Unity engine: meshes, raycasts, the camera, the line renderer and input.
using System;
using System.Collections.Generic;
using System.Linq;
using Numerics = System.Numerics;

namespace UnityEngine;

public class Mesh
{
    public Vector3[] vertices;
    public int[] triangles;
}

public class MeshCollider : Component
{
    public Mesh sharedMesh;
}

public struct Ray
{
    public Vector3 origin;
    public Vector3 direction;
}

public struct RaycastHit
{
    public Transform transform;
    public int triangleIndex;
}

public static class Physics
{
    /// <summary>
    /// The nearest hit of the ray on the triangles, in world space, of every active MeshCollider.
    /// </summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        hitInfo = default;
        float nearest = float.PositiveInfinity;
        // Only MeshColliders are tested in this stub, with no maximum distance or layer mask,
        // unlike Unity, where every kind of collider can be hit.
        foreach (MeshCollider collider in Component.all.OfType<MeshCollider>().Where(c => c.gameObject.activeSelf))
        {
            int[] triangles = collider.sharedMesh.triangles;
            Vector3[] vertices = collider.sharedMesh.vertices;
            for (int i = 0; i < triangles.Length; i += 3)
            {
                float distance = Intersect(ray, collider.transform.TransformPoint(vertices[triangles[i]]).N,
                    collider.transform.TransformPoint(vertices[triangles[i + 1]]).N,
                    collider.transform.TransformPoint(vertices[triangles[i + 2]]).N);
                if (distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { transform = collider.transform, triangleIndex = i / 3 };
                }
            }
        }
        return nearest < float.PositiveInfinity;
    }

    /// <summary>
    /// The distance along the ray to triangle abc, or infinity where it misses (Möller-Trumbore).
    /// </summary>
    private static float Intersect(Ray ray, Numerics.Vector3 a, Numerics.Vector3 b, Numerics.Vector3 c)
    {
        Numerics.Vector3 direction = ray.direction.N;
        Numerics.Vector3 edge1 = b - a;
        Numerics.Vector3 edge2 = c - a;
        Numerics.Vector3 p = Numerics.Vector3.Cross(direction, edge2);
        float det = Numerics.Vector3.Dot(edge1, p);
        Numerics.Vector3 s = ray.origin.N - a;
        Numerics.Vector3 q = Numerics.Vector3.Cross(s, edge1);
        float u = Numerics.Vector3.Dot(s, p) / det;
        float v = Numerics.Vector3.Dot(direction, q) / det;
        float distance = Numerics.Vector3.Dot(edge2, q) / det;
        return u >= 0 && v >= 0 && u + v <= 1 && distance > 0 ? distance : float.PositiveInfinity;
    }
}

public static class Screen
{
    /// <summary>
    /// The screen is a fixed 800 by 600 in this stub, unlike Unity, where these give the size of
    /// the current window.
    /// </summary>
    public static int width = 800;
    public static int height = 600;
}

/// <summary>
/// A perspective camera; screen points are in pixels from the bottom-left.
/// </summary>
public class Camera : Behaviour
{
    public float fieldOfView = 60;

    /// <summary>
    /// This stub takes the first live Camera in creation order, whatever its tag or enabled state,
    /// unlike Unity, which returns the first enabled camera tagged MainCamera.
    /// </summary>
    public static Camera main => Component.all.OfType<Camera>().FirstOrDefault();

    /// <summary>
    /// Half the view's width and height at distance 1.
    /// </summary>
    private Numerics.Vector2 HalfView
    {
        get
        {
            float height = MathF.Tan(fieldOfView * MathF.PI / 360);
            return new Numerics.Vector2(height * Screen.width / Screen.height, height);
        }
    }

    public Ray ScreenPointToRay(Vector3 position)
    {
        Numerics.Vector2 view = (new Numerics.Vector2(2 * position.x / Screen.width, 2 * position.y / Screen.height) - Numerics.Vector2.One) * HalfView;
        Numerics.Vector3 direction = Numerics.Vector3.Transform(new Numerics.Vector3(view, 1), transform.rotation.q);
        return new Ray { origin = transform.position, direction = new Vector3(Numerics.Vector3.Normalize(direction)) };
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Numerics.Vector3 local = Numerics.Vector3.Transform((position - transform.position).N, Numerics.Quaternion.Inverse(transform.rotation.q));
        Numerics.Vector2 view = (new Numerics.Vector2(local.X, local.Y) / local.Z / HalfView + Numerics.Vector2.One) / 2;
        return new Vector3(view.X * Screen.width, view.Y * Screen.height, local.Z);
    }
}

public class LineRenderer : Behaviour
{
    private Vector3[] positions = new Vector3[0];

    public void SetPositions(Vector3[] positions) => this.positions = (Vector3[])positions.Clone();

    public Vector3 GetPosition(int index) => positions[index];
}

public enum KeyCode
{
    E
}

/// <summary>
/// The host sets this frame's input; all of it but the mouse position lasts one frame.
/// </summary>
public static class Input
{
    public static Vector3 mousePosition;
    public static readonly HashSet<int> mouseButtons = new();
    public static readonly HashSet<int> mouseButtonsDown = new();
    public static readonly HashSet<KeyCode> keysDown = new();
    public static readonly Dictionary<string, float> axes = new();

    public static bool GetMouseButton(int button) => mouseButtons.Contains(button) || GetMouseButtonDown(button);
    public static bool GetMouseButtonDown(int button) => mouseButtonsDown.Contains(button);
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

    internal static void EndFrame()
    {
        mouseButtons.Clear();
        mouseButtonsDown.Clear();
        keysDown.Clear();
        axes.Clear();
    }
}
