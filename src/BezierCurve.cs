/*
 * Holds three local-space control points on a component and returns world-space points, velocities
 * and unit directions of the quadratic curve they define, using Bezier's static formulas.
 */
using UnityEngine;

public class BezierCurve : MonoBehaviour {

	public Vector3[] points;

    public void Reset ()
    {
        points = new Vector3[] {
							new Vector3(1f, 0f, 0f),
							new Vector3(2f, 0f, 0f),
							new Vector3(3f, 0f, 0f)
						};
	}

    public Vector3 GetPoint(float t)
    {
		return transform.TransformPoint(
            Bezier.GetPoint(points[0], points[1], points[2], t)
        );
	}

	/// <summary>
	/// Subtracting the transformed origin turns the transformed derivative into a vector, so
	/// rotation and scale apply but translation does not.
	/// </summary>
	public Vector3 GetVelocity (float t) {
		return transform.TransformPoint(
			Bezier.GetFirstDerivative(points[0], points[1], points[2], t)) -
			transform.position;
	}

	public Vector3 GetDirection (float t) {
		return GetVelocity(t).normalized;
	}
}
