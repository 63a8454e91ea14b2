// Stand-in for UnityEngine.Camera: converts between screen, viewport and world points from the camera's position,
// rotation, orthographicSize (or fieldOfView) and the screen's size; the camera looks along its +z.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera>();

		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		internal override void EngineCreated() { all.Add(this); }
		internal override void EngineDestroyed() { all.Remove(this); }

		// The first enabled camera tagged "MainCamera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in all)
				{
					if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
					if (c.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		float aspect => Screen.width / (float)Screen.height;

		// Half the height of the view at the given depth in front of the camera.
		float HalfHeight(float depth) =>
			orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0);

		public Vector3 ScreenToWorldPoint(Vector3 position) =>
			ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			var local = new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
			return transform.rotation * local + transform.position;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3(local.x / (2 * h * aspect) + 0.5f, local.y / (2 * h) + 0.5f, local.z);
		}
	}
}
