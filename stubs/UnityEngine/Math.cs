// Stand-in for the Unity engine: vectors, rotations, transforms, time, randomness and logging.
using System;
using Numerics = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    internal Vector3(Numerics.Vector3 v) : this(v.X, v.Y, v.Z)
    {
    }

    internal Numerics.Vector3 N => new Numerics.Vector3(x, y, z);

    public static Vector3 zero => new Vector3();
    public static Vector3 up => new Vector3(0, 1, 0);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.N * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.N / d);

    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(Numerics.Vector3.Cross(a.N, b.N));

    /// <summary>
    /// A critically damped spring towards target over Time.deltaTime; it settles on the target
    /// itself once both the remainder and the velocity are negligible.
    /// </summary>
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        float omega = 2 / smoothTime;
        float t = Time.deltaTime;
        float decay = MathF.Exp(-omega * t);
        Numerics.Vector3 offset = (current - target).N;
        Numerics.Vector3 slope = currentVelocity.N + omega * offset;
        currentVelocity = new Vector3((currentVelocity.N - omega * t * slope) * decay);
        Numerics.Vector3 rest = (offset + slope * t) * decay;
        return rest.LengthSquared() + currentVelocity.N.LengthSquared() < 1e-10f ? target : target + new Vector3(rest);
    }

    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion
{
    internal Numerics.Quaternion q;

    internal Quaternion(Numerics.Quaternion q)
    {
        this.q = q;
    }

    internal static Numerics.Quaternion AngleAxis(float degrees, Vector3 axis) =>
        Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.Normalize(axis.N), degrees * MathF.PI / 180);

    /// <summary>
    /// The rotation that turns +z to forward and +y as close to upwards as it can.
    /// </summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        Numerics.Vector3 z = Numerics.Vector3.Normalize(forward.N);
        Numerics.Vector3 x = Numerics.Vector3.Normalize(Numerics.Vector3.Cross(upwards.N, z));
        Numerics.Vector3 y = Numerics.Vector3.Cross(z, x);
        return new Quaternion(Numerics.Quaternion.CreateFromRotationMatrix(new Numerics.Matrix4x4(
            x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
    }
}

/// <summary>
/// Position and rotation in world space; scenes here have no parents or scale.
/// </summary>
public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = new Quaternion(Numerics.Quaternion.Identity);

    public Vector3 up => new Vector3(Numerics.Vector3.Transform(Numerics.Vector3.UnitY, rotation.q));
    public Vector3 right => new Vector3(Numerics.Vector3.Transform(Numerics.Vector3.UnitX, rotation.q));

    public Vector3 TransformPoint(Vector3 point) => position + new Vector3(Numerics.Vector3.Transform(point.N, rotation.q));

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        Numerics.Quaternion turn = Quaternion.AngleAxis(angle, axis);
        position = point + new Vector3(Numerics.Vector3.Transform((position - point).N, turn));
        rotation.q = turn * rotation.q;
    }

    /// <summary>
    /// Turns about axis taken in the object's own space.
    /// </summary>
    public void Rotate(Vector3 axis, float angle) => rotation.q = rotation.q * Quaternion.AngleAxis(angle, axis);
}

public static class Mathf
{
    public static int FloorToInt(float f) => (int)MathF.Floor(f);
    public static int Abs(int value) => Math.Abs(value);
}

public static class Random
{
    private static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);

    /// <summary>
    /// max is excluded.
    /// </summary>
    public static int Range(int min, int max) => random.Next(min, max);

    /// <summary>
    /// max is included.
    /// </summary>
    public static float Range(float min, float max) => min + (max - min) * random.Next(0x1000001) / (float)0x1000000;
}

public static class Time
{
    /// <summary>
    /// The host runs fixed frames of this length.
    /// </summary>
    public static float deltaTime = 0.02f;
    public static int frameCount;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}
