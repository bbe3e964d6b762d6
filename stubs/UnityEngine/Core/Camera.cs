// Stand-in for the Unity engine (not rebuilt): Camera. Nothing is rendered.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (go.m_Destroyed || go.tag != "MainCamera" || !go.activeInHierarchy)
						continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.m_Enabled)
						return c;
				}
				return null;
			}
		}

		public static Camera current { get { return main; } }
	}
}
