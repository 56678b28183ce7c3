/*
 * Shows a digit by setting the SpriteRenderer sprite to numbers[n]; Init resets it to numbers[0].
 */
using UnityEngine;
 
public class SpriteNumber : MonoBehaviour {
 
	public Sprite[] numbers;
	[HideInInspector]
	public SpriteRenderer render;
 
	private void Awake() {
		Init();
	}
 
	public void Init() {
		render = GetComponent<SpriteRenderer>();
		render.sprite = numbers[0];
	}
 
	public void SetNumber(int number) {
		gameObject.GetComponent<SpriteRenderer>().sprite = numbers[number];
	}
}
