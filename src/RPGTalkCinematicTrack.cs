/*
 * Timeline track for RPGTalkCinematicClip clips, bound to an RPGTalk object.
 */
using UnityEngine;
using UnityEngine.Timeline;

[TrackColor(0.8000001f, 0.0f, 0.0f)]
[TrackClipType(typeof(RPGTalkCinematicClip))]
[TrackBindingType(typeof(RPGTalk))]
public class RPGTalkCinematicTrack : TrackAsset
{
}
