/*
 * Scrolls the sprite's material texture horizontally by speed units per second of elapsed game
 * time.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
	public float speed = 0.5f;

	private Vector2 offset = new Vector2(0f, 0f);

	private SpriteRenderer _thisRenderer;

	private void Start()
	{
		_thisRenderer = GetComponent<SpriteRenderer>();
	}

	private void Update()
	{
		// Speed 0.5 at time 4 gives an offset of 2.
		offset.x = Time.time * speed;
		// Renderer.material gives this renderer its own material copy, so other sprites that share
		// the material do not scroll.
		_thisRenderer.material.mainTextureOffset = offset;
	}
}
