// Stand-in for the Unity engine (not rebuilt): Animator, AnimatorStateInfo, StateMachineBehaviour.
// No animation runs: the animator keeps its parameters, and its current state is whatever the host sets
// with SetCurrentState, which also calls the state behaviours the host attached to the states.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
		AnimatorStateInfo current = new AnimatorStateInfo("");

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		// A trigger is a bool parameter that stays set until reset.
		public void SetTrigger(string name) { bools[name] = true; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; floats.TryGetValue(name, out v); return v; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return current; }

		// The host's hook: the state the animator is in. Entering another state calls OnStateExit on the
		// old state's behaviours, then OnStateEnter on the new one's.
		public void SetCurrentState(string name)
		{
			bool changed = current.name != name;
			if (changed)
				Notify(current, false);
			current = new AnimatorStateInfo(name);
			if (changed)
				Notify(current, true);
		}

		// The host's hook: attach a state machine behaviour to a state (layer 0).
		public void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
		{
			List<StateMachineBehaviour> list;
			if (!behaviours.TryGetValue(stateName, out list))
				behaviours[stateName] = list = new List<StateMachineBehaviour>();
			list.Add(behaviour);
		}

		void Notify(AnimatorStateInfo state, bool enter)
		{
			List<StateMachineBehaviour> list;
			if (!behaviours.TryGetValue(state.name, out list))
				return;
			foreach (StateMachineBehaviour b in list.ToArray())
			{
				if (enter)
					b.OnStateEnter(this, state, 0);
				else
					b.OnStateExit(this, state, 0);
			}
		}

		// CRC-32 of the name, as the engine hashes state and parameter names.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}
	}

	public struct AnimatorStateInfo
	{
		internal readonly string name;

		internal AnimatorStateInfo(string name)
		{
			this.name = name;
		}

		public int shortNameHash { get { return Animator.StringToHash(name ?? ""); } }
		public int fullPathHash { get { return Animator.StringToHash("Base Layer." + name); } }

		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == shortNameHash || hash == fullPathHash;
		}
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
