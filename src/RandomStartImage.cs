/*
 * Shows a random sprite at start. With three sprites, a number from 0 to 299 divided by 100 gives
 * index 0 to 2.
 */
using UnityEngine;

public class RandomStartImage : MonoBehaviour {
	[SerializeField]private SpriteRenderer spriteRenderer;
	[SerializeField]private Sprite[] allImage;  

	void Start () {
		int random = Random.Range(0, (allImage.Length * 100));
		spriteRenderer.sprite = allImage[random / 100];
	}
}
