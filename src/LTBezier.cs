/*
 * Cubic Bezier curve, sampled at construction into a table of cumulative arc lengths, so that
 * point returns positions spaced evenly by distance rather than by raw parameter.
 */
using UnityEngine;

public class LTBezier {

	public float length;

	private Vector3 a;
	private Vector3 aa;
	private Vector3 bb;
	private Vector3 cc;
	private float len;
	private float[] arcLengths; //0.1.2. <- true lengths
	
	public LTBezier(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float precision){ // d=end
		this.a = a;
		// Power-basis coefficients of the curve, evaluated with Horner's rule in bezierPoint.
		aa = -a + 3f*(b-c) + d;
		bb = 3f*(a+c) - 6f*b;
		cc = 3f*(b-a);

		// A precision of 0.1 gives len 10 and 11 table entries, where arcLengths[i] is the
		// polyline length up to t = i/10.
		len = 1.0f/precision;
		arcLengths = new float[(int)len+1];
		arcLengths[0]=0;
			
		Vector3 prevLocation = a;
		Vector3 thisLocation = new Vector3();
		float curlen = 0;

		for(int i = 1; i <= len; i++){
			thisLocation = bezierPoint(i*precision);
			curlen += (prevLocation-thisLocation).magnitude;
			arcLengths[i]=curlen;
			
			prevLocation=thisLocation;
		}
		length=curlen;
	}
	
	  // get arclength-ratio by relative length u
	private float map(float u){
		// A binary search finds the sample near the target length, the result interpolates
		// linearly within that segment, and dividing by len gives t. For example, u = 0.5 on a
		// curve of length 10 targets length 5.
		float targetLength = u * arcLengths[(int)len];
		
		int low = 0;
		int high = (int)len;
		int index =0;
		while (low < high){
			index = low + (high - low) / 2;
			if (arcLengths[index] < targetLength){
				low = index + 1;
			}else {
				high = index;
			}
		}
		
		if (arcLengths[index] > targetLength){
			index--;
		}

		if(index<0)
			index = 0;
		
		return (index + (targetLength - arcLengths[index]) / (arcLengths[index + 1] - arcLengths[index])) / len;
	}

	private Vector3 bezierPoint(float t){
		return ((aa * t + bb) * t + cc) * t + a;
	}
	  
	public Vector3 point(float t){
		return bezierPoint(map(t));
	}
}
