/*
 * Base class for Spine-animated characters. Awake finds the SkeletonAnimation, finds the skeleton
 * and shadow children and computes the character's on-screen size. SetAnimation starts a clip and
 * keeps its TrackEntry for tracks 0 and 1, and AniEndEvent clears that slot, so a slot that is not
 * null means a clip started here is still running.
 */
using UnityEngine;
using Spine;

public class CharacterBase_Script : MonoBehaviour {
	protected SkeletonAnimation skeletonAnimation;
	protected GameObject skeletonObj = null;
	protected GameObject shadowObj = null;

	/// <summary>
	/// One slot per track; only indices 0 and 1 are stored, so clips on higher tracks still play
	/// but are not tracked.
	/// </summary>
	protected TrackEntry[] trackEntrys = new TrackEntry[2];

	public float width { get; protected set; }
	public float height { get; protected set; }
	
	// Use this for initialization
	public virtual void Awake () {
		skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();

		CalculWH();


		for (int i = 0; i < transform.childCount; i++ ) {
			var obj = transform.GetChild(i).gameObject;
			// Children are matched by substring, so a later child whose name also matches replaces
			// an earlier one.
			if ( obj.name.Contains("SkeletonAnimation")) {
				skeletonObj = obj; 
			} else if ( obj.name.Contains("shadow") ) {
				shadowObj = obj;
			}
		}
	}
	
	protected void CalculWH()
	{
		width = skeletonAnimation.state.Data.SkeletonData.Width * skeletonAnimation.skeletonDataAsset.scale * transform.localScale.x;
		height = skeletonAnimation.state.Data.SkeletonData.Height * skeletonAnimation.skeletonDataAsset.scale * transform.localScale.y;
	}

	public Vector3 AlignObjects(Vector3 basePos)
	{
		transform.localPosition = basePos;
		transform.localRotation = Quaternion.identity;

		if ( !shadowObj.activeSelf ) {
			shadowObj.SetActive(true);
		}
		return transform.localPosition;
	}


	void Start () {
	}
	
	void Update () {
	}


	protected void SetAnimation(int trackIndex, string animationName, bool loop)
	{
		TrackEntry lastEntry = skeletonAnimation.state.SetAnimation(trackIndex, animationName, loop);
		if ( trackEntrys.Length > trackIndex ) {
			trackEntrys[trackIndex] = lastEntry;
		}
	}

	protected virtual void AniEndEvent(Spine.AnimationState state, int trackIndex )
	{
		if ( trackEntrys.Length > trackIndex ) {
			trackEntrys[trackIndex] = null;
		}
	}
}
