/*
 * onMoveMainScene passes BCSceneManager a push action for "MainScene" with null; the other methods
 * run nothing.
 */
using UnityEngine;
using TextFx;

public class Intro : MonoBehaviour
{
	public TextFxNGUI Label_KimChangSik;

	public void onMoveMainScene(){
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "MainScene", null);
	}

	public void PlayText(){
	}

	void Start ()
	{

	}
	
	void Update ()
	{
	}
}
