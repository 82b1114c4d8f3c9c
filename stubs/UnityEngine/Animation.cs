// Stand-in for the Unity engine: legacy Animation, AnimationState and AnimationClip (times, weights and clip events; no bones move). Not the real engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		internal readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
		public float length { get; private set; }
		public WrapMode wrapMode { get; set; }

		public AnimationClip(string name, float length, bool loop = false)
		{
			this.name = name;
			this.length = length;
			wrapMode = loop ? WrapMode.Loop : WrapMode.Default;
		}

		// At that clip time, SendMessage(functionName) goes to the animation's object.
		public void AddEvent(float time, string functionName) { events.Add(new KeyValuePair<float, string>(time, functionName)); }
	}

	public class AnimationState
	{
		internal Animation owner;
		internal float targetWeight = 1, fadeSpeed;
		internal bool stopAtZero;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1;
		public float weight { get; set; }
		public int layer { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
		/// <summary>
		/// Both overloads ignore their arguments here. In Unity they limit the state to the given
		/// transform (and, if recursive, its children).
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }

		internal WrapMode Wrap
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (owner.wrapMode != WrapMode.Default) return owner.wrapMode;
				return clip.wrapMode;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationClip _clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		// The default clip; it is also one of the animation's states.
		public AnimationClip clip
		{
			get { return _clip; }
			set
			{
				_clip = value;
				if (value != null && this[value.name] == null)
					AddClip(value, value.name);
			}
		}
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null)
				states.Add(s = new AnimationState { owner = this, name = newName });
			s.clip = clip;
		}

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		public int GetClipCount() { return states.Count; }

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name, PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Find(animation);
			if (s == null)
				return false;
			StopOthers(s, mode, 0);
			if (!s.enabled)
				s.time = 0;
			s.enabled = true;
			s.weight = s.targetWeight = 1;
			s.fadeSpeed = 0;
			s.stopAtZero = false;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = Find(animation);
			if (s == null)
				return;
			StopOthers(s, mode, fadeLength);
			FadeTo(s, 1, fadeLength);
		}

		public void Blend(string animation) { Blend(animation, 1, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = Find(animation);
			if (s != null)
				FadeTo(s, targetWeight, fadeLength);
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
				StopState(s);
		}
		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				StopState(s);
		}

		/// <summary>
		/// Both do nothing here. Unity's Sample applies the current states to the object at once,
		/// and SyncLayer keeps the speeds of one layer's states in step.
		/// </summary>
		public void Sample() { }
		public void SyncLayer(int layer) { }

		AnimationState Find(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return s;
		}

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0;
			s.weight = 0;
		}

		void StopOthers(AnimationState keep, PlayMode mode, float fadeLength)
		{
			foreach (AnimationState o in states)
				if (o != keep && o.enabled && (mode == PlayMode.StopAll || o.layer == keep.layer))
				{
					if (fadeLength > 0)
						FadeTo(o, 0, fadeLength);
					else
						StopState(o);
				}
		}

		// Weight moves to the target over fadeLength; a state faded to zero stops.
		static void FadeTo(AnimationState s, float target, float fadeLength)
		{
			if (!s.enabled)
			{
				if (target <= 0)
					return;
				s.enabled = true;
				s.time = 0;
				s.weight = 0;
			}
			s.targetWeight = target;
			s.stopAtZero = target <= 0;
			s.fadeSpeed = fadeLength > 0 ? Mathf.Abs(target - s.weight) / fadeLength : 0;
			if (fadeLength <= 0)
				s.weight = target;
			if (s.stopAtZero && s.weight <= 0)
				StopState(s);
		}

		internal override void OnAwake()
		{
			if (playAutomatically && clip != null)
				Play();
		}

		internal override void Cloned()
		{
			states = states.ConvertAll(s => new AnimationState { owner = this, name = s.name, clip = s.clip, speed = s.speed, layer = s.layer, wrapMode = s.wrapMode });
		}

		// Each frame: times advance by deltaTime*speed, weights fade, clip events fire, clips that do not loop stop at their end.
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled)
					continue;
				if (s.fadeSpeed > 0)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeSpeed * dt);
					if (s.weight == s.targetWeight)
						s.fadeSpeed = 0;
					if (s.stopAtZero && s.weight <= 0)
					{
						StopState(s);
						continue;
					}
				}
				float before = s.time, len = s.length;
				s.time += dt * s.speed;
				if (s.speed <= 0 || len <= 0 || dt <= 0)
					continue;
				WrapMode wrap = s.Wrap;
				// PingPong is treated like Loop here: time keeps rising and events repeat each
				// length, where Unity plays the clip back and forth.
				bool loops = wrap == WrapMode.Loop || wrap == WrapMode.PingPong;
				float end = loops ? s.time : Mathf.Min(s.time, len);
				foreach (var e in s.clip.events)
				{
					for (int k = (int)(before / len); k * len <= end; k++)
					{
						float at = k * len + e.Key;
						if (at >= before && (at < end || (!loops && at == len && end >= len)))
							if (!destroyed)
								gameObject.SendMessage(e.Value, null, SendMessageOptions.DontRequireReceiver);
						if (!loops)
							break;
					}
				}
				if (!loops && s.time >= len)
				{
					if (wrap == WrapMode.ClampForever)
						s.time = len;
					else
						StopState(s);
				}
			}
		}
	}
}
