/*
 * Floating score label. SetText and SetColor fetch the TextMesh on demand, so they work before
 * Start runs, and Animate waits half a second, shows the text, moves it up 0.3 units over
 * vanishTime and then hides it.
 */
using UnityEngine;
using System.Collections;

public class CMScoreText : MonoBehaviour {

	TextMesh mesh;
	public float vanishTime = 0.4f;

	// Use this for initialization
	void Start () {
		mesh = GetComponent<TextMesh>();
	}

	public void SetText(string text){
		if(mesh == null)
			mesh = GetComponent<TextMesh>();
		mesh.text = text;
	}
	public void SetColor(Color color){
		if(mesh == null)
			mesh = GetComponent<TextMesh>();
		mesh.color = color;
	}

	void Vanish(){
		renderer.enabled = false;
	}
	void StartEffect ()
	{
		renderer.enabled=true;

		Hashtable opt = new Hashtable();
		LeanTween.moveLocalY(gameObject, transform.localPosition.y+0.3f, vanishTime, opt);
		Invoke("Vanish",vanishTime);
	}

	public void Animate()
	{
		Invoke("StartEffect", 0.5f);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
