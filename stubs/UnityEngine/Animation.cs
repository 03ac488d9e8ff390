// Stand-in of the engine, written for this program: animation clips, the legacy Animation component and
// the Animator with a small controller (states with a clip, transitions on parameters or at a clip's
// end). Nothing is posed: each keeps which clip plays and how far, counted in game time (Time.time)
// when asked, so no frame hook is needed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		/// <summary>Length in seconds (set by whoever builds the clip).</summary>
		public float length;
		public WrapMode wrapMode = WrapMode.Default;
		public bool legacy;

		public AnimationClip () { name = ""; }
	}

	public class AnimationState
	{
		internal Animation owner;
		internal bool m_Enabled;
		internal float m_Time, startAt = float.NaN;

		public string name { get; internal set; }

		public AnimationClip clip { get; internal set; }

		internal float m_Speed = 1f;
		public int layer;

		public float speed {
			get { return m_Speed; }
			set { owner.Sync (); m_Speed = value; }
		}
		public WrapMode wrapMode;

		public float length { get { return clip != null ? clip.length : 0f; } }

		public bool enabled {
			get { owner.Sync (); return m_Enabled; }
			set { owner.Sync (); m_Enabled = value; }
		}

		public float time {
			get { owner.Sync (); return m_Time; }
			set { owner.Sync (); m_Time = value; }
		}

		internal bool Loops {
			get {
				WrapMode w = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
				return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever;
			}
		}
	}

	/// <summary>The legacy animation component: clips by name, played in game time.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		[Serializable]
		class Entry
		{
			public string name;
			public AnimationClip clip;
		}

		List<Entry> m_Clips = new List<Entry> ();
		AnimationClip m_Clip;
		public WrapMode wrapMode = WrapMode.Default;

		// The states of this component's clips; a clone builds its own.
		class Run
		{
			public Animation owner;
			public List<AnimationState> states = new List<AnimationState> ();
			public float last;
		}

		Run m_Run;

		Run State {
			get {
				if (m_Run == null || m_Run.owner != this)
					m_Run = new Run { owner = this, last = Time.time };
				foreach (var e in m_Clips)
					if (!m_Run.states.Any (s => s.name == e.name))
						m_Run.states.Add (new AnimationState { owner = this, name = e.name, clip = e.clip });
				return m_Run;
			}
		}

		public AnimationClip clip {
			get { return m_Clip; }
			set {
				m_Clip = value;
				if (value != null && GetClip (value.name) == null)
					AddClip (value, value.name);
			}
		}

		public void AddClip (AnimationClip clip, string newName)
		{
			m_Clips.RemoveAll (e => e.name == newName);
			m_Clips.Add (new Entry { name = newName, clip = clip });
			if (m_Run != null)
				m_Run.states.RemoveAll (s => s.name == newName);
		}

		public AnimationClip GetClip (string name) { return m_Clips.Where (e => e.name == name).Select (e => e.clip).FirstOrDefault (); }

		public AnimationState this [string name] { get { return State.states.FirstOrDefault (s => s.name == name); } }

		public IEnumerator GetEnumerator () { return State.states.ToList ().GetEnumerator (); }

		// Moves every playing state on to the present; a clip that does not loop stops (and rewinds)
		// at its end, and a queued one starts when its turn comes.
		internal void Sync ()
		{
			Run r = State;
			float now = Time.time, dt = now - r.last;
			r.last = now;
			if (dt <= 0f || !isActiveAndEnabled)
				return;
			foreach (var s in r.states) {
				if (!s.m_Enabled)
					continue;
				float from = s.m_Time, step = dt;
				if (!float.IsNaN (s.startAt)) {
					if (s.startAt > now)
						continue;
					step = now - Mathf.Max (s.startAt, now - dt);
					s.startAt = float.NaN;
				}
				s.m_Time += step * s.m_Speed;
				if (!s.Loops && ((s.m_Speed > 0f && s.m_Time >= s.length) || (s.m_Speed < 0f && s.m_Time <= 0f))) {
					s.m_Enabled = false;
					s.m_Time = 0f;
				}
			}
		}

		float Remaining (AnimationState s)
		{
			if (s.Loops || s.m_Speed == 0f)
				return float.PositiveInfinity;
			float left = s.m_Speed > 0f ? (s.length - s.m_Time) / s.m_Speed : s.m_Time / -s.m_Speed;
			return (float.IsNaN (s.startAt) ? Time.time : s.startAt) + Mathf.Max (left, 0f);
		}

		public bool isPlaying { get { Sync (); return State.states.Any (s => s.m_Enabled && (float.IsNaN (s.startAt) || s.startAt <= Time.time)); } }

		public bool IsPlaying (string name)
		{
			Sync ();
			AnimationState s = this [name];
			return s != null && s.m_Enabled && (float.IsNaN (s.startAt) || s.startAt <= Time.time);
		}

		public bool Play () { return Play (PlayMode.StopSameLayer); }

		public bool Play (PlayMode mode) { return m_Clip != null && Play (m_Clip.name, mode); }

		public bool Play (string animation) { return Play (animation, PlayMode.StopSameLayer); }

		/// <summary>Plays the named clip from where its state stands, stopping the others.</summary>
		public bool Play (string animation, PlayMode mode)
		{
			Sync ();
			AnimationState s = this [animation];
			if (s == null) {
				Debug.LogWarning ("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (var o in State.states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) {
					o.m_Enabled = false;
					o.m_Time = 0f;
				}
			s.m_Enabled = true;
			s.startAt = float.NaN;
			return true;
		}

		/// <summary>PlayNow starts the clip over at once, beside the others; CompleteOthers starts it when
		/// every playing clip has ended.</summary>
		public AnimationState PlayQueued (string animation, QueueMode queue = QueueMode.CompleteOthers)
		{
			Sync ();
			AnimationState s = this [animation];
			if (s == null)
				return null;
			float at = Time.time;
			if (queue == QueueMode.CompleteOthers)
				foreach (var o in State.states)
					if (o != s && o.m_Enabled)
						at = Mathf.Max (at, Remaining (o));
			if (float.IsPositiveInfinity (at))
				return s;
			s.m_Time = s.m_Speed < 0f ? s.length : 0f;
			s.m_Enabled = true;
			s.startAt = at > Time.time ? at : float.NaN;
			return s;
		}

		public void Stop ()
		{
			foreach (var s in State.states) {
				s.m_Enabled = false;
				s.m_Time = 0f;
				s.startAt = float.NaN;
			}
			State.last = Time.time;
		}

		public void Stop (string name)
		{
			Sync ();
			AnimationState s = this [name];
			if (s != null) {
				s.m_Enabled = false;
				s.m_Time = 0f;
				s.startAt = float.NaN;
			}
		}
	}

	// ---- Animator ----

	public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

	/// <summary>A condition on one parameter: a trigger or bool (If / IfNot), or a number against the threshold.</summary>
	[Serializable]
	public class AnimatorCondition
	{
		public AnimatorConditionMode mode;
		public string parameter;
		public float threshold;
	}

	/// <summary>A transition to another state: when all its conditions hold and, with an exit time, once the
	/// state has played exitTime (normalized) of its clip.</summary>
	[Serializable]
	public class AnimatorStateTransition
	{
		public string destinationState;
		public bool hasExitTime;
		public float exitTime = 1f;
		public List<AnimatorCondition> conditions = new List<AnimatorCondition> ();

		public AnimatorStateTransition AddCondition (AnimatorConditionMode mode, float threshold, string parameter)
		{
			conditions.Add (new AnimatorCondition { mode = mode, threshold = threshold, parameter = parameter });
			return this;
		}
	}

	[Serializable]
	public class AnimatorState
	{
		public string name;
		public AnimationClip motion;
		public float speed = 1f;
		public List<AnimatorStateTransition> transitions = new List<AnimatorStateTransition> ();

		public float length { get { return motion != null ? motion.length : 0f; } }

		public AnimatorStateTransition AddTransition (string destinationState, bool hasExitTime = false)
		{
			var t = new AnimatorStateTransition { destinationState = destinationState, hasExitTime = hasExitTime };
			transitions.Add (t);
			return t;
		}

		/// <summary>A transition taken when the clip has played to its end.</summary>
		public AnimatorStateTransition AddExitTransition (string destinationState) { return AddTransition (destinationState, true); }
	}

	/// <summary>The animator's state machine (one layer): its states, the first being the default, and
	/// transitions from any state.</summary>
	public class RuntimeAnimatorController : Object
	{
		public List<AnimatorState> states = new List<AnimatorState> ();
		public List<AnimatorStateTransition> anyStateTransitions = new List<AnimatorStateTransition> ();

		public RuntimeAnimatorController () { name = ""; }

		public AnimatorState AddState (string name, AnimationClip motion)
		{
			var s = new AnimatorState { name = name, motion = motion };
			states.Add (s);
			return s;
		}

		public AnimatorState FindState (string name) { return states.FirstOrDefault (s => s.name == name || "Base Layer." + s.name == name); }
	}

	public struct AnimatorClipInfo
	{
		AnimationClip m_Clip;
		float m_Weight;

		internal AnimatorClipInfo (AnimationClip clip, float weight) { m_Clip = clip; m_Weight = weight; }

		public AnimationClip clip { get { return m_Clip; } }
	}

	/// <summary>Transitions are taken at once, so there is never one under way.</summary>
	public struct AnimatorTransitionInfo
	{
		public float duration { get { return 0f; } }
	}

	/// <summary>Follows its controller: the current state's clip advances in game time by the animator's
	/// and the state's speeds; Play and parameter changes made in a frame take effect at that frame's end,
	/// as the engine applies them after the scripts' Update.</summary>
	public class Animator : Behaviour
	{
		RuntimeAnimatorController m_Controller;
		float m_Speed = 1f;

		class Run
		{
			public Animator owner;
			public AnimatorState current;
			public float time, last;
			public string pendingPlay;
			public float pendingTime = float.NegativeInfinity;
			public List<string> names = new List<string> (), triggers = new List<string> ();
			public List<float> values = new List<float> ();
		}

		Run m_Run;

		Run State {
			get {
				if (m_Run == null || m_Run.owner != this) {
					m_Run = new Run { owner = this, last = Time.time };
					if (m_Controller != null)
						m_Run.current = m_Controller.states.FirstOrDefault ();
				}
				return m_Run;
			}
		}

		public RuntimeAnimatorController runtimeAnimatorController {
			get { return m_Controller; }
			set {
				m_Controller = value;
				m_Run = null;
			}
		}

		public float speed {
			get { return m_Speed; }
			set {
				Sync ();
				m_Speed = value;
			}
		}

		// Brings the state machine from the last time it was brought up to date to now.
		void Sync ()
		{
			Run r = State;
			float now = Time.time;
			if (now <= r.last)
				return;
			float dt = now - r.last;
			r.last = now;
			if (m_Controller == null || !isActiveAndEnabled)
				return;
			if (r.pendingPlay != null) {
				AnimatorState s = m_Controller.FindState (r.pendingPlay);
				if (s != r.current || !float.IsNegativeInfinity (r.pendingTime)) {
					r.current = s;
					r.time = float.IsNegativeInfinity (r.pendingTime) ? 0f : Mathf.Max (r.pendingTime, 0f) * s.length;
				}
				r.pendingPlay = null;
				r.pendingTime = float.NegativeInfinity;
			}
			// Parameter transitions are looked at once on the way in and again whenever a clip's end
			// brings a new state, as the engine does once per frame.
			bool check = true;
			for (int guard = 0; guard < 100 && r.current != null; guard++) {
				AnimatorStateTransition t = check ? Taken (r, false) : null;
				check = false;
				if (t != null)
					Enter (r, t);
				float rate = m_Speed * r.current.speed;
				if (rate <= 0f || dt <= 0f) {
					r.time += dt * rate;
					break;
				}
				// The earliest exit time ahead of the clip's present time, within this step.
				float len = r.current.length, next = float.PositiveInfinity;
				foreach (var et in Outgoing (r).Where (x => x.hasExitTime && Holds (r, x)))
					if (et.exitTime * len >= r.time)
						next = Mathf.Min (next, et.exitTime * len);
				if (r.time + dt * rate < next) {
					r.time += dt * rate;
					break;
				}
				dt -= (next - r.time) / rate;
				r.time = next;
				t = Taken (r, true);
				if (t == null)
					break;
				Enter (r, t);
				check = true;
			}
		}

		IEnumerable<AnimatorStateTransition> Outgoing (Run r) { return m_Controller.anyStateTransitions.Concat (r.current.transitions); }

		AnimatorStateTransition Taken (Run r, bool atExit)
		{
			float len = r.current.length;
			return Outgoing (r).FirstOrDefault (t => Holds (r, t) && (atExit ? t.hasExitTime && t.exitTime * len == r.time : !t.hasExitTime)
				&& !(t.hasExitTime == false && t.conditions.Count == 0));
		}

		bool Holds (Run r, AnimatorStateTransition t)
		{
			foreach (var c in t.conditions) {
				float v = Value (r, c.parameter);
				bool ok;
				switch (c.mode) {
				case AnimatorConditionMode.If:
					ok = v != 0f;
					break;
				case AnimatorConditionMode.IfNot:
					ok = v == 0f;
					break;
				case AnimatorConditionMode.Greater:
					ok = v > c.threshold;
					break;
				case AnimatorConditionMode.Less:
					ok = v < c.threshold;
					break;
				case AnimatorConditionMode.Equals:
					ok = v == c.threshold;
					break;
				default:
					ok = v != c.threshold;
					break;
				}
				if (!ok)
					return false;
			}
			return true;
		}

		void Enter (Run r, AnimatorStateTransition t)
		{
			foreach (var c in t.conditions)
				if (r.triggers.Contains (c.parameter))
					Put (r, c.parameter, 0f);
			r.current = m_Controller.FindState (t.destinationState);
			r.time = 0f;
		}

		static float Value (Run r, string name)
		{
			int i = r.names.IndexOf (name);
			return i < 0 ? 0f : r.values [i];
		}

		static void Put (Run r, string name, float value)
		{
			int i = r.names.IndexOf (name);
			if (i < 0) {
				r.names.Add (name);
				r.values.Add (value);
			} else
				r.values [i] = value;
		}

		void Set (string name, float value, bool trigger = false)
		{
			Sync ();
			Run r = State;
			Put (r, name, value);
			if (trigger && !r.triggers.Contains (name))
				r.triggers.Add (name);
		}

		float Get (string name)
		{
			Sync ();
			return Value (State, name);
		}

		public void SetTrigger (string name) { Set (name, 1f, true); }

		public void SetBool (string name, bool value) { Set (name, value ? 1f : 0f); }

		public bool GetBool (string name) { return Get (name) != 0f; }

		/// <summary>Goes to the named state at the end of this frame: from normalizedTime when given,
		/// from its start when it is another state, and on from where it is when it is the same one.</summary>
		public void Play (string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Sync ();
			if (m_Controller == null || m_Controller.FindState (stateName) == null) {
				Debug.LogWarning ("Animator.GotoState: State could not be found");
				return;
			}
			State.pendingPlay = stateName;
			State.pendingTime = normalizedTime;
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo (int layerIndex)
		{
			Sync ();
			AnimatorState s = State.current;
			return s != null && s.motion != null ? new[] { new AnimatorClipInfo (s.motion, 1f) } : new AnimatorClipInfo[0];
		}

		public AnimatorTransitionInfo GetAnimatorTransitionInfo (int layerIndex) { return new AnimatorTransitionInfo (); }
	}
}
