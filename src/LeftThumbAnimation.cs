/*
 * Slides this UI element back and forth along x at speed units per second, turning right below
 * limits[0] and left above limits[1].
 */
using UnityEngine;

public class LeftThumbAnimation : MonoBehaviour {

	private RectTransform rect;
	public int[] limits;
	public int speed = 1;
	private int direction = 1;

	void Start () {
		rect = GetComponent<RectTransform>();
	}

	void Update () {

		if(rect.anchoredPosition.x < limits[0]){
			direction = 1;
		}

		if(rect.anchoredPosition.x > limits[1]){
			direction = -1;
		}

		rect.anchoredPosition = new Vector2 (rect.anchoredPosition.x + Time.deltaTime * speed * direction, rect.anchoredPosition.y);
	}

}
