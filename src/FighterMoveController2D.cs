/*
 * Moves a 2D fighter inside the rectangular bounds of the MapInfo on the object tagged "MAP" and
 * tracks which bounds it touches. Callers pass a per-frame displacement to move or moveATK. Each
 * one clamps x and then y to the map edges using the BODY collider's size; moveATK also shortens
 * the step along a raycast against EnemyMask. Then it translates the transform and stores the
 * resulting velocity. Update separately rebuilds collisionState from colliderSize each frame and
 * shows the SHADOW child only while grounded.
 */
using System;
using UnityEngine;

public class FighterMoveController2D : MonoBehaviour
{
    private MapInfo mapInfo;
    public LayerMask EnemyMask = 0;
    public Vector2 colliderSize;
    [NonSerialized, HideInInspector]
    public CharacterCollisionState2D collisionState = new CharacterCollisionState2D();
    [HideInInspector]
    [NonSerialized]
    public Vector2 velocity;
    public bool wasGroundedLastFrame
    {
        get { return collisionState.wasGroundedLastFrame; }
    }
    public bool isGrounded
    {
        get { return collisionState.below; }
    }
    public bool hitWall
    {
        get { return collisionState.left || collisionState.right; }
    }
    public bool hitSky
    {
        get { return collisionState.above; }
    }
    public bool becameGroundedThisFrame
    {
        get { return collisionState.becameGroundedThisFrame; }
    }
    public Vector2 CalDashPosition(Vector2 opPos)
    {
        // Two independent random axes are normalized and scaled, so the returned offset has length
        // 20 in a random direction.
        Vector2 dashOffset = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
        dashOffset.Normalize();
        dashOffset *= 20f;
        opPos += dashOffset;
        return dashOffset;
    }
    private BoxCollider2D _body;
    private Transform _transform;
    private Transform shadow;
    private const float skinWidth = 2f;
    /// <summary>
    /// Caches the map, the BODY collider and its SHADOW child; the move and check methods
    /// dereference these, so they must not run before Awake.
    /// </summary>
    private void Awake()
    {
        _transform = transform;
        mapInfo = GameObject.FindGameObjectWithTag("MAP").GetComponent<MapInfo>();
        _body = _transform.Find("BODY").GetComponent<BoxCollider2D>();
        shadow = _body.transform.Find("SHADOW");
    }
    void Update()
    {
        // Saved before reset, because reset keeps wasGroundedLastFrame but clears below.
        collisionState.wasGroundedLastFrame = collisionState.below;
        collisionState.reset();
        CheckMapCollider();
        if (!collisionState.wasGroundedLastFrame && collisionState.below)
        {
            collisionState.becameGroundedThisFrame = true;
        }
        if (shadow != null)
        {
            shadow.gameObject.SetActive(isGrounded);
            // Keeps the shadow pointing along world right whatever the body's rotation.
            shadow.right = Vector3.right;
        }
    }
    public void move(Vector2 deltaMovement)
    {
        if (deltaMovement.x != 0f)
        {
            CheckMapColliderX(ref deltaMovement);
        }
        if (deltaMovement.y != 0f)
        {
            CheckMapColliderY(ref deltaMovement);
        }
        _transform.Translate(deltaMovement, Space.World);
        // Skipped when deltaTime is zero, such as when time is paused, so velocity keeps its last
        // value instead of being divided by zero.
        if (Time.deltaTime > 0f)
        {
            // Velocity comes from the clamped step, so pushing into a wall gives zero speed on
            // that axis.
            velocity = deltaMovement / Time.deltaTime;
        }
    }
    public void moveATK(Vector2 deltaMovement)
    {
        if (deltaMovement.x != 0f)
        {
            CheckMapColliderX(ref deltaMovement);
        }
        if (deltaMovement.y != 0f)
        {
            CheckMapColliderY(ref deltaMovement);
        }
        if (deltaMovement.x != 0f || deltaMovement.y != 0f)
        {
            // Runs after the map clamps, so it checks enemies along the already shortened step.
            CheckOPCollider(ref deltaMovement);
        }
        _transform.Translate(deltaMovement, Space.World);
        if (Time.deltaTime > 0f)
        {
            velocity = deltaMovement / Time.deltaTime;
        }
    }
    /// <summary>
    /// Flags each side whose edge lies within skinWidth of the map bound, or beyond it. For
    /// example, a bottom edge 1.5 above ground still counts as grounded.
    /// </summary>
    public void CheckMapCollider()
    {
        var halfSize = colliderSize / 2f * 1f;
        if (_transform.position.y - halfSize.y - mapInfo.ground < skinWidth)
        {
            collisionState.below = true;
        }
        if (mapInfo.sky - (_transform.position.y + halfSize.y) < skinWidth)
        {
            collisionState.above = true;
        }
        if (_transform.position.x - halfSize.x - mapInfo.left < skinWidth)
        {
            collisionState.left = true;
        }
        if (mapInfo.right - (_transform.position.x + halfSize.x) < skinWidth)
        {
            collisionState.right = true;
        }
    }
    private void CheckMapColliderX(ref Vector2 deltaMovement)
    {
        Vector2 halfSize = _body.size / 2f * 1f;
        if (deltaMovement.x > 0f)
        {
            var right = _transform.position.x + halfSize.x;
            if (right + deltaMovement.x > mapInfo.right)
            {
                // Stops the right edge exactly on the bound. For example, an edge at 95 with bound
                // 100 and a step of 8 becomes a step of 5.
                deltaMovement.x = mapInfo.right - right;
            }
        }
        else
        {
            var left = _transform.position.x - halfSize.x;
            if (left + deltaMovement.x < mapInfo.left)
            {
                deltaMovement.x = mapInfo.left - left;
            }
        }
    }
    /// <summary>
    /// Mirrors CheckMapColliderX vertically, with sky as the upper bound and ground as the lower
    /// one.
    /// </summary>
    private void CheckMapColliderY(ref Vector2 deltaMovement)
    {
        Vector2 halfSize = _body.size / 2f * 1f;
        if (deltaMovement.y > 0f)
        {
            var up = _transform.position.y + halfSize.y;
            if (up + deltaMovement.y > mapInfo.sky)
            {
                deltaMovement.y = mapInfo.sky - up;
            }
        }
        else
        {
            var down = _transform.position.y - halfSize.y;
            if (down + deltaMovement.y < mapInfo.ground)
            {
                deltaMovement.y = mapInfo.ground - down;
            }
        }
    }
    private void CheckOPCollider(ref Vector2 deltaMovement)
    {
        Vector2 pos = this.transform.position;
        float distance = Mathf.Sqrt(deltaMovement.SqrMagnitude());
        float horizontalSize = _body.size.x / 2f * 1f;
        float skinDis = distance + horizontalSize;
        // The ray starts at the center and reaches half the body width past the step, so it finds
        // enemies the leading edge would reach.
        RaycastHit2D hit = Physics2D.Raycast(pos, deltaMovement, skinDis, EnemyMask);
        if (hit)
        {
            float realDis = Vector2.Distance(pos, hit.point);
            if (realDis > horizontalSize)
            {
                float reDis = realDis - horizontalSize;
                // Scales the step so the body edge stops at the hit point. For example, with a
                // step of 10, half width 5 and a hit 8 away, multi is 0.3 and the step becomes 3.
                float multi = reDis / distance;
                deltaMovement.x = deltaMovement.x * multi;
                deltaMovement.y = deltaMovement.y * multi;
            }
            else
            {
                // The enemy is already within half a body width, so the fighter does not move at
                // all.
                deltaMovement = Vector2.zero;
            }
        }
    }
    public class CharacterCollisionState2D
    {
        public bool right;
        public bool left;
        public bool above;
        public bool below;
        public bool becameGroundedThisFrame;
        public bool wasGroundedLastFrame;
        public bool hasCollision()
        {
            return below || right || left || above;
        }
        public void reset()
        {
            // Leaves wasGroundedLastFrame alone so Update can compare the old and new ground
            // states.
            right = left = above = below = becameGroundedThisFrame = false;
        }
    }
}
