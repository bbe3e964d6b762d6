// Stand-in for the Unity engine (not rebuilt): coroutines and what they may yield. The frame loop
// (Engine.cs) resumes them: null each frame after Update, WaitForSeconds in scaled time,
// WaitForFixedUpdate after a fixed step, a nested coroutine when
// it ends, an AsyncOperation when it is done.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, Nested, Async }

		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal Wait m_Wait;
		internal int m_WaitFrame, m_WaitStep;
		internal double m_WaitUntil;
		internal AsyncOperation m_Async;
		internal Coroutine m_Waiter;       // the coroutine that waits for this one to end

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// A scene load started with LoadLevelAsync / LoadSceneAsync; it is done a few frames later.
	public class AsyncOperation : YieldInstruction
	{
		internal int m_FramesLeft = 3;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
