// Stand-in for the Spine runtime (spine-csharp AnimationState and the old global-namespace spine-unity
// SkeletonAnimation): animations are named placeholders lasting AnimationLength seconds of simulated
// time; Complete fires at the end of each loop with loopCount 1, 2, 3...
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        internal string name;
        internal bool loop;
        internal float time;
        internal int loops;
        public override string ToString() { return name; }
    }

    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event CompleteDelegate Complete;
        readonly System.Collections.Generic.Dictionary<int, TrackEntry> tracks = new System.Collections.Generic.Dictionary<int, TrackEntry>();

        /// <summary>
        /// Any animation name is accepted and stored here, whereas spine-csharp throws when the
        /// skeleton data has no animation of that name.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { name = animationName, loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }

        public void ClearTracks() { tracks.Clear(); }

        internal void Update(float delta)
        {
            foreach (System.Collections.Generic.KeyValuePair<int, TrackEntry> track in new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, TrackEntry>>(tracks))
            {
                TrackEntry entry = track.Value;
                if (!entry.loop && entry.loops > 0) continue;
                entry.time += delta;
                // Every animation lasts AnimationLength seconds in this stub, whereas Spine takes
                // each animation's duration from the skeleton data.
                if (entry.time < SkeletonAnimation.AnimationLength * (entry.loops + 1)) continue;
                entry.loops++;
                if (Complete != null) Complete(this, track.Key, entry.loops);
            }
        }
    }
}

namespace Spine.Unity
{
    internal static class NamespaceAnchor { }
}

public class SkeletonDataAsset : ScriptableObject { }

public class SkeletonAnimation : MonoBehaviour
{
    /// <summary>Length in seconds of every placeholder animation.</summary>
    public static float AnimationLength = 1f;

    public SkeletonDataAsset skeletonDataAsset;
    public string initialSkinName = "default";
    public Spine.AnimationState state = new Spine.AnimationState();

    /// <summary>As spine-unity: an overwriting Initialize builds a new skeleton and animation state.</summary>
    public void Initialize(bool overwrite)
    {
        if (overwrite) state = new Spine.AnimationState();
    }

    void Update() { state.Update(Time.deltaTime); }

    internal override string Describe()
    {
        Spine.TrackEntry entry = state.GetCurrent(0);
        return "spine=" + (skeletonDataAsset == null ? "?" : skeletonDataAsset.name) + "/" + initialSkinName + (entry == null ? "" : ":" + entry);
    }
}
