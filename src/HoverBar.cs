/*
 * Bar that highlights the full row or column of a special piece. The setters size it from slot
 * [0][0] of the game manager's grid, and SetPosition moves it to the piece along the axis the bar
 * does not span.
 */
using UnityEngine;

public class HoverBar : MonoBehaviour {

	bool isVertical;

	internal void SetHorizontal ()
	{
		isVertical = false;
		// Width becomes one slot width times numberOfColumns, using scale = target size × current
		// scale / current rendered size.
		float scaleX = CMGameManager.instance.slots[0][0].renderer.bounds.size.x *CMGameManager.instance.numberOfColumns * transform.localScale.x/ renderer.bounds.size.x;
		float scaleY = CMGameManager.instance.slots[0][0].renderer.bounds.size.y* transform.localScale.y/renderer.bounds.size.y;
		
		transform.localScale = new Vector3(scaleX,scaleY,1);
	}

	internal void SetVertical ()
	{
		isVertical = true;
		// The vertical bar is sized lying flat and then turned 90°, so its x scale spans
		// numberOfRows slot heights.
		float scaleX = CMGameManager.instance.slots[0][0].renderer.bounds.size.y *CMGameManager.instance.numberOfRows * transform.localScale.x/ renderer.bounds.size.x;
		float scaleY = CMGameManager.instance.slots[0][0].renderer.bounds.size.x * transform.localScale.y/renderer.bounds.size.y;
		
		transform.localScale = new Vector3(scaleX,scaleY,1);
		transform.Rotate(new Vector3(0,0,90));

		transform.position = new Vector3(transform.position.x,0,transform.position.z);
	}

	internal void SetPosition (Vector3 pos)
	{
		if(isVertical){
			// A vertical bar keeps the piece's x and sits half a slot above -topBarHeight, and a
			// horizontal bar takes only the piece's y.
			transform.position = new Vector3(pos.x,-CMGameManager.instance.topBarHeight + CMGameManager.instance.slots[0][0].renderer.bounds.size.y*0.5f,0);
		}else{
			transform.position = new Vector3(0,pos.y,0);
		}
	}
}
