/*
 * Switches off this object's Animator when onEndAnimation is called, so it stops updating.
 */
using UnityEngine;

public class EP_Scale : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
	}

	public void onEndAnimation(){
		GetComponent<Animator>().enabled = false;
	}
}
