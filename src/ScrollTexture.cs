/*
 * Scrolls the sprite's _MainTex texture horizontally, setting its offset to elapsed time times
 * scrollSpeed.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
	public float scrollSpeed = 0.5f;

	private SpriteRenderer _thisRenderer;

	private void Start()
	{
		_thisRenderer = GetComponent<SpriteRenderer>();
	}

	private void Update()
	{
		// scrollSpeed 0.5 at time 10 gives an x offset of 5, while y stays zero.
		float offsetX = Time.time * scrollSpeed;
		_thisRenderer.material.SetTextureOffset("_MainTex", new Vector2(offsetX, 0f));
	}
}
