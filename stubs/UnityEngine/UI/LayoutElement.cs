// Stand-in for the Unity engine (not rebuilt): UnityEngine.UI.LayoutElement, which keeps the sizes it asks of
// its layout group; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		[SerializeField]
		private float m_PreferredWidth = -1f;
		[SerializeField]
		private float m_PreferredHeight = -1f;

		public virtual float preferredWidth
		{
			get { return m_PreferredWidth; }
			set { m_PreferredWidth = value; }
		}

		public virtual float preferredHeight
		{
			get { return m_PreferredHeight; }
			set { m_PreferredHeight = value; }
		}
	}
}
