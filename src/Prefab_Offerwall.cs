/*
 * Unity component whose onClickOfferWall takes the clicked button GameObject and runs no code.
 */
using UnityEngine;

public class Prefab_Offerwall : MonoBehaviour {
	
	void Start () {
	
	}

	void Update () {
	
	}

	public void onClickOfferWall(GameObject button){
		 
	}
}
