/*
 * Scales the info bar to the full visible width of the main camera and fires the Start trigger on
 * its Animator.
 */
using UnityEngine;

public class InfobarSetup : MonoBehaviour {

	public GameObject infoText;
	public GameObject mascot;

	public void Setup()
	{
		Debug.Log("Setup infobar ");
		
		float height = Camera.main.orthographicSize*2;
		// The world width of an orthographic view is twice orthographicSize times the screen
		// aspect ratio.
		float width = (height*Screen.width)/Screen.height;

		//Initialize infobar size
		float scaleBG = (width *transform.localScale.x)/renderer.bounds.size.x;
		
		transform.localScale = new Vector3(scaleBG, scaleBG, scaleBG);

		//Infobar starting animation
		Animator infoAnimator = GetComponent<Animator>();
		infoAnimator.SetTrigger("Start");
	}
}
