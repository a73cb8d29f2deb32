/*
 * A board piece whose id picks a sprite from the deactive or active arrays, swapping between them
 * on selection and playing a short squash-and-stretch bounce. SetSpecialItem turns a piece into a
 * special one, with a pulsing background effect and a row or column hover bar that shows only
 * while the piece is selected. Explode hides the piece after a delay and passes its score to the
 * game manager, while DestroyYourself also removes the effect and the hover bar.
 */
using UnityEngine;
using System.Collections;

public class CMGameObject : MonoBehaviour {

	public int id;

	public Sprite[] deactive;
	public Sprite[] active;
	/// <summary>
	/// Points handed to the game manager when this piece explodes.
	/// </summary>
	internal int scoreValue = 120;

	private	bool specialItem;
	private bool specialFirst = true;
	private bool specialAnimateActive = true;
	/// <summary>
	/// Type codes for SetSpecialItem; any value other than VERTICAL gets a horizontal hover bar.
	/// </summary>
	public static int VERTICAL = 1;
	public static int HORIZONTAL = 2;

	internal int specialType;
	private Vector3 originalScale;
	private Vector3 elasticScale;
	/// <summary>
	/// Counts return tweens so that one Animate call bounces exactly twice; see AnimateBack.
	/// </summary>
	private int counter;

	public bool isSelectable = true;

	public int Id
	{
		get{return id;}
		set
		{ 
			id = value;
			((SpriteRenderer)renderer).sprite = deactive[id];
		}
	}

	Hashtable opts;
	Hashtable optsBack1;
	Hashtable optsBack2;
	
	void Awake () {
		originalScale = transform.localScale;
		// Squashed target is 95% of the width and 107% of the height, so a 1x1 piece tweens to
		// 0.95x1.07 and back.
		elasticScale = new Vector3(originalScale.x*0.95f, originalScale.y*1.07f, originalScale.z);

		opts = new  Hashtable();
		opts.Add("ease",LeanTweenType.easeInBounce);
		// onComplete names the method LeanTween calls when the tween ends, which chains the squash
		// into AnimateBack.
		opts.Add("onComplete","AnimateBack");

		optsBack1 = new  Hashtable();
		optsBack1.Add("ease",LeanTweenType.easeInBounce);
		optsBack1.Add("onComplete","Animate");
		
		optsBack2 = new  Hashtable();
		optsBack2.Add("ease",LeanTweenType.easeInBounce);
	}
	/// <summary>
	/// Call this after the piece is rescaled from outside, otherwise the bounce returns to the old
	/// scale.
	/// </summary>
	public void SetScales()
	{
		originalScale = transform.localScale;
		elasticScale = new Vector3(originalScale.x*0.95f, originalScale.y*1.07f, originalScale.z);
	}
	// Use this for initialization
	void Start () {
		((SpriteRenderer)renderer).sprite = deactive[id];
	}

	GameObject specialEffect;
	internal GameObject hover;
	Vector3 specialEffectScale;

	public void SetSpecialItem(int type)
	{
		specialItem = true;
		specialType = type;
		specialEffect = (GameObject) GameObject.Instantiate(CMGameManager.instance.specialBgPrefab);
		specialEffect.transform.parent = gameObject.transform;
		specialEffect.transform.localPosition = new Vector3(0,0,1f);

		hover = (GameObject) GameObject.Instantiate(CMGameManager.instance.hoverPrefab);
		if(type == VERTICAL){
			hover.GetComponent<HoverBar>().SetVertical();
		}else{
			hover.GetComponent<HoverBar>().SetHorizontal();
		}

		// Sizes the effect so its world width matches the piece: a piece 1 unit wide and an effect
		// 2 units wide at scale 1 give a scale of 0.5.
		float scale = (renderer.bounds.size.x * specialEffect.transform.localScale.x)/specialEffect.renderer.bounds.size.x;
		specialEffect.transform.localScale = new Vector3(scale, scale, scale);
		specialEffectScale = specialEffect.transform.localScale;

		if(type == HORIZONTAL){
			specialEffect.transform.Rotate(new Vector3(0,0,90));
		}

		specialAnimateActive = true;
		SpecialAnimate();

	}

	/// <summary>
	/// Pulses the effect between 1.3 times and 1 times its base size, rescheduling itself every
	/// second until DestroyYourself clears specialAnimateActive.
	/// </summary>
	private void SpecialAnimate(){
		if(!specialAnimateActive)
			return;
		if(specialFirst){
			LeanTween.scale(specialEffect, specialEffectScale*1.3f, 1);
		}else{
			LeanTween.scale(specialEffect, specialEffectScale, 1);
		}
		specialFirst = !specialFirst;

		Invoke("SpecialAnimate",1);
	}

	public bool IsSpecialItem()
	{
		return specialItem;
	}


	internal void MoveHover (GameObject hoverObj)
	{
		hoverObj.GetComponent<HoverBar>().SetPosition(transform.position);
	}
	
	private void Select(float pitch)
	{
		((SpriteRenderer)renderer).sprite = active[id];

		Animate();

		SoundManager.instance.PlayTick(pitch);
		if(specialItem){
			hover.SetActive(true);
		}
	}

	public void Animate()
	{
		LeanTween.scale(gameObject, elasticScale,0.1f,opts);
	}
	
	/// <summary>
	/// The first return (counter 0) uses optsBack1, which calls Animate again, and the second uses
	/// optsBack2, which has no callback, and resets counter.
	/// </summary>
	public void AnimateBack()
	{
		if(counter<1)
		{
			LeanTween.scale (gameObject,originalScale,0.1f,optsBack1);
			counter++;
		}
		else
		{
			LeanTween.scale (gameObject,originalScale,0.1f,optsBack2);
			counter = 0;
		}
	}

	public void ExplodeRowOrCol (int type)
	{
		CMGameManager.instance.ExplodeRowOrCol (this, type);
	}

	public void Unselect()
	{
		((SpriteRenderer)renderer).sprite = deactive[id];
		Animate();

		if(specialItem){
			hover.SetActive(false);
		}
	}
	/// <summary>
	/// Same as Unselect, but it also plays the tick at the given pitch.
	/// </summary>
	public void Unselect2(float pitch)
	{
		((SpriteRenderer)renderer).sprite = deactive[id];
		
		Animate();
		
		SoundManager.instance.PlayTick(pitch);
		if(specialItem){
			hover.SetActive(false);
		}
	}
	
	internal void DestroyYourself ()
	{
		// Stops the pulse loop before the effect is destroyed, so no scheduled SpecialAnimate call
		// runs against it.
		specialAnimateActive = false;
		if(specialEffect != null){
			CancelInvoke("SpecialAnimate");
			GameObject.DestroyObject(specialEffect);
		}
		if(hover != null){
			GameObject.DestroyObject(hover);
		}
		GameObject.DestroyObject(gameObject);
	}
	void ExplodeLater()
	{
		CMGameManager.instance.ExplodeEffect (this, scoreValue);

		gameObject.SetActive(false);
		SoundManager.instance.PlayPop();
	}
	/// <summary>
	/// After secs, the piece reports its score and is deactivated, not destroyed.
	/// </summary>
	public void Explode(float secs)
	{
		Invoke("ExplodeLater",secs);
	}
}
