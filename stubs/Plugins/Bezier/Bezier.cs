// Replaces the Unify wiki's Bezier: a cubic curve whose two handles are offsets from its end points.
using UnityEngine;

public class Bezier
{
    private readonly Vector3 _p0;
    private readonly Vector3 _p1;
    private readonly Vector3 _p2;
    private readonly Vector3 _p3;

    public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
    {
        _p0 = v0;
        _p1 = v0 + v1;
        _p2 = v3 + v2;
        _p3 = v3;
    }

    public Vector3 GetPointAtTime(float t)
    {
        float u = 1 - t;
        return _p0 * (u * u * u) + _p1 * (3 * u * u * t) + _p2 * (3 * u * t * t) + _p3 * (t * t * t);
    }
}
