/*
 * Plays looping Spine animations chosen by a CharacterState value. On enable it listens for
 * animation completion and, after the end of the frame, switches to APPEAR. Once the "action"
 * animation has completed at least three loops, it switches to MOVE.
 */
using UnityEngine;
using System.Collections;

public class CharacterManager : MonoBehaviour {
	public CharacterState CS;
	
	public SkeletonAnimation mSkelAnim;
	
	/// <summary>
	/// Indexed by the integer value of CharacterState, so the enum's order must match these
	/// entries; entry 0 is the animation whose loop count triggers MOVE.
	/// </summary>
	protected string[] animationName = {"action", "walking", "walking", "fever", "walking", "walking"};
	
	
	public virtual void OnEnable() {
		mSkelAnim.state.Complete += OnComplete;

		StartCoroutine(SetValue());
	}
	
	public virtual void Start() {
		
	}
	
	IEnumerator SetValue() {
		
		// Waiting until the end of the frame delays the first SetStatus past this frame's other
		// initialisation.
		yield return new WaitForEndOfFrame();
		
		SetStatus(CharacterState.APPEAR);
	}
	
	private void OnDisable() {
		mSkelAnim.state.Complete -= OnComplete;
		
	}
	
	public virtual void Update() {
		
	}		
	
	public virtual void SetStatus(CharacterState changeCS) {
		CS = changeCS;
		
		mSkelAnim.state.SetAnimation(0, animationName[(int)CS], true);
		
	}
	
	void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount) {
		if(state.GetCurrent(trackIndex).ToString().Equals(animationName[0]) && loopCount >= 3) {
			SetStatus(CharacterState.MOVE);
		}
	}
}
