using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills its progress bar up to just over 0.4 in 0.01 steps.
/// </summary>
public class Love_Prefab : MonoBehaviour {
	public GameObject Progress;
	public UILabel Label_Percent;
	public GameObject Sprite_Char;
	public GameObject[] Sprite_Illust_Save;
	private float mProgress = 0.0f;
	public UILabel Label_PercentAAA;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setPercent(){
		StartCoroutine(ProgressValue());
	}

	IEnumerator ProgressValue(){
		yield return new WaitForEndOfFrame();
		float maxProgress = 0.4f;
		
		// The stop condition is mProgress > 0.4, so float drift gives about 41 steps and ends near
		// 0.41; each step waits about 0.03s.
		if(mProgress > maxProgress){
			StopCoroutine(ProgressValue());
		}
		else{
			mProgress += 0.01f;
			Progress.GetComponent<UIProgressBar>().value = mProgress;
			
			yield return new WaitForSeconds(0.03f);
			// Each step starts a new coroutine instead of looping, and calling setPercent again
			// runs a second chain that speeds up the fill.
			StartCoroutine(ProgressValue());
		}
	}
}
