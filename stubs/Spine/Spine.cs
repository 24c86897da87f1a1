// Stand-in for the Spine runtime (its old API, as the scripts use it): skeleton data read from Spine's JSON
// (size, and per animation its length and event timeline), an animation state that fires events and end
// callbacks, and the SkeletonAnimation component that plays it. Nothing is drawn.
using System.Collections.Generic;
using System.Text.Json;
using Spine;
using UnityEngine;

public class SkeletonDataAsset : UnityEngine.Object
{
	/// <summary>
	/// scale is never read here, whereas Spine's SkeletonDataAsset applies it when loading skeleton
	/// data.
	/// </summary>
	public float scale = 1f;
	internal readonly SkeletonData data = new SkeletonData();

	internal SkeletonDataAsset(string json)
	{
		JsonElement root = JsonDocument.Parse(json).RootElement;
		JsonElement e;
		if (root.TryGetProperty("skeleton", out e))
		{
			data.Width = e.GetProperty("width").GetSingle();
			data.Height = e.GetProperty("height").GetSingle();
		}
		if (!root.TryGetProperty("animations", out e)) return;
		foreach (JsonProperty a in e.EnumerateObject())
		{
			Spine.Animation animation = new Spine.Animation { name = a.Name, duration = LatestTime(a.Value) };
			JsonElement events;
			if (a.Value.TryGetProperty("events", out events))
				foreach (JsonElement ev in events.EnumerateArray())
					animation.events.Add(new Spine.Event { time = ev.GetProperty("time").GetSingle(), Data = new EventData { name = ev.GetProperty("name").GetString() } });
			data.animations[a.Name] = animation;
		}
	}

	// An animation's length is the latest key time in its timelines.
	static float LatestTime(JsonElement e)
	{
		float latest = 0;
		if (e.ValueKind == JsonValueKind.Array)
			foreach (JsonElement x in e.EnumerateArray()) latest = Mathf.Max(latest, LatestTime(x));
		else if (e.ValueKind == JsonValueKind.Object)
			foreach (JsonProperty p in e.EnumerateObject())
				latest = Mathf.Max(latest, p.Name == "time" ? p.Value.GetSingle() : LatestTime(p.Value));
		return latest;
	}
}

public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public string initialSkinName;
	public float timeScale = 1f;
	public Spine.AnimationState state;
	public Skeleton skeleton;

	void Awake() { Reset(); }

	// A new skeleton (with the initial skin) and a new animation state.
	public void Reset()
	{
		skeleton = new Skeleton { skinName = initialSkinName };
		state = new Spine.AnimationState(new AnimationStateData { SkeletonData = skeletonDataAsset.data });
	}

	void Update() { state.Update(Time.deltaTime * timeScale); }
}

namespace Spine
{
	public class SkeletonData
	{
		public float Width, Height;
		internal readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
	}

	public class AnimationStateData
	{
		public SkeletonData SkeletonData { get; internal set; }
	}

	public class Animation
	{
		public string name;
		internal float duration;
		internal readonly List<Event> events = new List<Event>();
	}

	public class EventData
	{
		public string name;
	}

	public class Event
	{
		public EventData Data;
		internal float time;
	}

	public class TrackEntry
	{
		public Animation animation;
		public float time, endTime;
		public bool loop;
	}

	public class Skeleton
	{
		internal string skinName;
		readonly Dictionary<string, string> attachments = new Dictionary<string, string>();
		/// <summary>
		/// Stores any slot and attachment name without looking them up. Spine's
		/// Skeleton.SetAttachment throws when the slot or a non-null attachment is not found.
		/// </summary>
		public void SetAttachment(string slotName, string attachmentName) { attachments[slotName] = attachmentName; }
	}

	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);
		public event StartEndDelegate End;
		public event EventDelegate Event;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationState(AnimationStateData data) { Data = data; }
		public AnimationStateData Data { get; private set; }

		// Replacing an entry ends it.
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			while (tracks.Count <= trackIndex) tracks.Add(null);
			if (tracks[trackIndex] != null)
			{
				tracks[trackIndex] = null;
				if (End != null) End(this, trackIndex);
			}
			Animation animation = Data.SkeletonData.animations[animationName];
			TrackEntry entry = new TrackEntry { animation = animation, endTime = animation.duration, loop = loop };
			tracks[trackIndex] = entry;
			return entry;
		}

		// Events fire as an entry's time passes theirs; a non-looping entry ends when it finishes.
		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry entry = tracks[i];
				if (entry == null) continue;
				float before = entry.time;
				entry.time += delta;
				float length = entry.endTime;
				foreach (Spine.Event e in entry.animation.events)
				{
					float t = e.time + (entry.loop && length > 0 ? length * Mathf.Floor(before / length) : 0);
					for (; t <= entry.time && tracks[i] == entry; t += length)
					{
						if (t > before && Event != null) Event(this, i, e);
						if (!entry.loop || length <= 0) break;
					}
				}
				if (tracks[i] == entry && !entry.loop && entry.time >= length)
				{
					tracks[i] = null;
					if (End != null) End(this, i);
				}
			}
		}
	}
}
