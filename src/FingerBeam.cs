/*
 * Grows a three-part sprite beam forward from startPoint. Each frame the end piece moves out by
 * moveSpeed, the middle sprite stretches to fill the gap, and a box collider is resized to match
 * the full length. StartSkill caches the sprite widths and components once and resets the beam to
 * its shortest length on every cast. Update then extends the beam from that length.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class FingerBeam : BaseSkill
{
    public float height; 
	public Transform startPoint;
	public Transform midPoint;
	public Transform endPoint;

	public float moveSpeed = 1f;

	private float _midWidth;
	private float _startWidth;
	private float _headWidth;
	private Material _material;

	private float _endCurrentPosition;
	private BoxCollider2D _collider;
	private SpawnPool _spawnPool;
	/// <summary>
	/// Created on the first StartSkill and cleared on later ones, so its null state marks whether
	/// widths and components have been cached yet.
	/// </summary>
	private List<int> hitLists;
	private float _front = 1f;

    public override void StartSkill (BaseCharacter _owner)
	{
		base.StartSkill (_owner);
		if (hitLists == null) {
			hitLists = new List<int> ();
			_material = midPoint.GetComponent<SpriteRenderer> ().material;
			_startWidth = startPoint.GetComponent<SpriteRenderer> ().sprite.rect.size.x;
			_midWidth = midPoint.GetComponent<SpriteRenderer> ().sprite.rect.size.x;
			_headWidth = endPoint.GetComponent<SpriteRenderer> ().sprite.rect.size.x;
			_collider = GetComponent<BoxCollider2D> ();
		} else {
			hitLists.Clear();
		}
		CalculateDefaults ();            
    }

    private void CalculateDefaults(){
		// A negative x scale means the beam faces left, so every forward offset is flipped.
		_front = transform.localScale.x > 0 ? 1 : -1;
		// Starting length is the sum of the three sprite widths, which is why the middle piece
		// starts at scale 1.
		_endCurrentPosition = _startWidth + _midWidth + _headWidth;
		Vector3 forward = startPoint.right * _front;
		endPoint.position = startPoint.position + forward * _endCurrentPosition;
		Vector2 box = _collider.size;
		box.x = _endCurrentPosition;
		_collider.size = box;
		box.y = 0;
		// The offset is half the width, so the box reaches outward from the origin instead of
		// being centred on it.
		box.x = box.x / 2.0f;
		_collider.offset = box;
		Vector3 midScale = midPoint.localScale;
		midScale.x = 1;
		midPoint.localScale = midScale;
	}

	void OnSpawned (SpawnPool pool)
	{
		_spawnPool = pool;
	}

	void Update ()
	{
        UpdateSize();
        UpdateVisual();
    }
    
    #region Skill Size
    private void UpdateSize()
    {
        Vector3 forward = startPoint.right * _front;
        _endCurrentPosition += moveSpeed * Time.deltaTime;
        endPoint.position = startPoint.position + forward * _endCurrentPosition;
        Vector2 box = _collider.size;
        box.x = _endCurrentPosition;
        _collider.size = box;
        box.y = 0;
        box.x = box.x / 2.0f;
        _collider.offset = box;
        Vector3 midScale = midPoint.localScale;
        // Middle scale is the leftover length measured in middle widths. For example, length 50
        // with widths 10, 20 and 10 gives (50 - 10 - 10) / 20 = 1.5.
        midScale.x = (_endCurrentPosition - _startWidth - _headWidth) / _midWidth;
        midPoint.localScale = midScale;
        // Texture tiling follows the same factor, so the middle texture is tiled in step with the
        // stretch.
        _material.mainTextureScale = new Vector2(midScale.x, 1f);
    }

    private void UpdateVisual()
    {
    }

    #endregion

    private void OnDrawGizmos()
    {

    }
}
