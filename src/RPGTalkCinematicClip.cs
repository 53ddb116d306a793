/*
 * Timeline clip asset that builds an RPGTalkCinematicBehaviour playable from its serialized
 * template and advertises no clip capabilities such as blending or looping.
 */
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class RPGTalkCinematicClip : PlayableAsset, ITimelineClipAsset
{
    public RPGTalkCinematicBehaviour template = new RPGTalkCinematicBehaviour();

    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, UnityEngine.GameObject owner)
    {
        return ScriptPlayable<RPGTalkCinematicBehaviour>.Create(graph, template);
    }
}
