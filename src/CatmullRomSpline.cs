using UnityEngine;

/// <summary>
/// The path of a map piece: a Catmull-Rom spline through its control points, which are given
/// from the start of the path and placed in the world by offset. Time t runs from 0 to 1 over the
/// whole path, each span between two points taking an equal share; length is the distance along
/// the path, measured on a table of samples.
/// </summary>
[AddComponentMenu("Map/Catmull Rom Spline")]
public class CatmullRomSpline : MonoBehaviour
{
    const int kSamplesPerSpan = 20;

    public Vector3[] controlPoints;

    [HideInInspector]
    public Vector3 offset;

    // Length along the path at each sample, samples evenly spaced in t.
    float[] d_lengths;

    public float totalLength
    {
        get
        {
            BuildLengths();
            return d_lengths[d_lengths.Length - 1];
        }
    }

    public Vector3 GetPoint(float t)
    {
        int span;
        float u;
        GetSpan(t, out span, out u);
        Vector3 p0, p1, p2, p3;
        GetSpanPoints(span, out p0, out p1, out p2, out p3);

        float u2 = u * u;
        float u3 = u2 * u;
        return offset + 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
    }

    /// <summary>
    /// The unit tangent of the path at t.
    /// </summary>
    public Vector3 GetDirection(float t)
    {
        int span;
        float u;
        GetSpan(t, out span, out u);
        Vector3 p0, p1, p2, p3;
        GetSpanPoints(span, out p0, out p1, out p2, out p3);

        float u2 = u * u;
        Vector3 tangent = 0.5f * ((p2 - p0) + 2f * (2f * p0 - 5f * p1 + 4f * p2 - p3) * u + 3f * (3f * p1 - p0 - 3f * p2 + p3) * u2);
        return tangent.normalized;
    }

    public float GetLengthByTime(float t)
    {
        BuildLengths();
        float sample = Mathf.Clamp01(t) * (d_lengths.Length - 1);
        int i = Mathf.Min((int)sample, d_lengths.Length - 2);
        return Mathf.Lerp(d_lengths[i], d_lengths[i + 1], sample - i);
    }

    /// <summary>
    /// The time at which the path has run the length; the inverse of GetLengthByTime.
    /// </summary>
    public float GetTimeByLength(float length)
    {
        BuildLengths();
        int last = d_lengths.Length - 1;
        if (length <= 0f)
        {
            return 0f;
        }
        if (length >= d_lengths[last])
        {
            return 1f;
        }

        // The first sample at or past the length, then back along the step before it.
        int lo = 0;
        int hi = last;
        while (hi - lo > 1)
        {
            int mid = (lo + hi) / 2;
            if (d_lengths[mid] < length)
            {
                lo = mid;
            }
            else
            {
                hi = mid;
            }
        }
        float step = d_lengths[hi] - d_lengths[lo];
        float k = step > 0f ? (length - d_lengths[lo]) / step : 0f;
        return (lo + k) / last;
    }

    void GetSpan(float t, out int span, out float u)
    {
        int spans = controlPoints.Length - 1;
        float s = Mathf.Clamp01(t) * spans;
        span = Mathf.Min((int)s, spans - 1);
        u = s - span;
    }

    /// <summary>
    /// The four points that shape a span; at either end of the path the end point stands in for
    /// the missing neighbour.
    /// </summary>
    void GetSpanPoints(int span, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3)
    {
        int last = controlPoints.Length - 1;
        p0 = controlPoints[Mathf.Max(span - 1, 0)];
        p1 = controlPoints[span];
        p2 = controlPoints[span + 1];
        p3 = controlPoints[Mathf.Min(span + 2, last)];
    }

    /// <summary>
    /// The table is built on first use; the points don't change while the game runs, and offset
    /// moves the path without changing its lengths.
    /// </summary>
    void BuildLengths()
    {
        if (d_lengths != null)
        {
            return;
        }
        int samples = (controlPoints.Length - 1) * kSamplesPerSpan;
        d_lengths = new float[samples + 1];
        Vector3 last = GetPoint(0f);
        for (int i = 1; i <= samples; i++)
        {
            Vector3 point = GetPoint((float)i / samples);
            d_lengths[i] = d_lengths[i - 1] + (point - last).magnitude;
            last = point;
        }
    }
}
