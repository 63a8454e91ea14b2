// Stand-in for the community-wiki Interpolate script: easing functions and a Bezier path walked over time.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
	public enum EaseType { Linear }

	/// <summary>The eased value at elapsedTime of duration, going from start by distance.</summary>
	public delegate float Function(float start, float distance, float elapsedTime, float duration);

	public static Function Ease(EaseType type)
	{
		return Linear;
	}

	static float Linear(float start, float distance, float elapsedTime, float duration)
	{
		if (elapsedTime > duration) elapsedTime = duration;
		return duration > 0f ? distance * (elapsedTime / duration) + start : start + distance;
	}

	/// <summary>The points of the Bezier curve through the control points, one a frame: the first at the start,
	/// then one per frame as the simulated clock runs (Time.deltaTime), the last at the end of duration seconds.</summary>
	public static IEnumerable<Vector3> NewBezier(Function ease, Vector3[] points, float duration)
	{
		if (points == null || points.Length == 0) yield break;
		float elapsed = 0f;
		while (true)
		{
			float t = ease(0f, 1f, Mathf.Min(elapsed, duration), duration);
			yield return Bezier(points, t);
			if (elapsed >= duration) yield break;
			elapsed += Time.deltaTime;
		}
	}

	static Vector3 Bezier(Vector3[] points, float t)
	{
		Vector3[] p = (Vector3[])points.Clone();
		for (int n = p.Length - 1; n > 0; --n)
			for (int i = 0; i < n; ++i)
				p[i] = p[i] + (p[i + 1] - p[i]) * t;
		return p[0];
	}
}
