/*
 * Flickers the renderer's material between grey levels 0.5 and 0.65, changing it every
 * manualTime/frequency seconds.
 */
using UnityEngine;
using System.Collections;
	
public class TVScreenMaterial : MonoBehaviour {
	
	public float random;
	public float manualTime = 1.0f;
	public float frequency = 24.0f;
	
	// Use this for initialization
	IEnumerator Start () {
		// With the defaults, 1/24 gives about 0.042 s per step.
		float customtime = manualTime/frequency;
		yield return StartCoroutine("UpdateTexture", customtime);
	}
	
	IEnumerator UpdateTexture(float waitTime) 
	{
		while(true)
		{
			// Mathf.Lerp clamps its factor to 1, so once Time.time passes one second each step
			// jumps straight to the new random value.
			random = Mathf.Lerp(random, Random.Range(0.5f, 0.65f), Time.time);
				
			Color changeColors = this.renderer.material.color;
			changeColors.r = random;
			changeColors.g = random;
			changeColors.b = random;
			this.renderer.material.color = changeColors;
			yield return new WaitForSeconds(waitTime);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
