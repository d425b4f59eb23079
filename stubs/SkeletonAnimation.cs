// Plain stand-in for Spine's SkeletonAnimation: it records the animation it is set to, and Reset
// starts it, as the Spine runtime does when the name changes.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	public string AnimationName;
	public bool loop;
	public string playing;
	public void Reset() => playing = AnimationName;
}
