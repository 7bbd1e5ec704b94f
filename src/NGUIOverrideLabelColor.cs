/*
 * Holds only a text colour and a fade-in time; it runs no code.
 */
using UnityEngine;

public class NGUIOverrideLabelColor : MonoBehaviour {
	
	public Color TextColor;
	public float FadeInTime = 0.6f;
}
