/*
 * Moves the object each frame by moveDirection times speed; scaling by Time.deltaTime makes speed
 * a per-second rate, so movement does not depend on frame rate.
 */
using PathologicalGames;
using UnityEngine;

public class AutoMoveFX : MonoBehaviour
{

    public Vector3 moveDirection;
    public float speed;
    private Transform myTransform;

    // Use this for initialization
    void Start()
    {
        myTransform = transform;
    }

    void Update()
    {
        myTransform.position += moveDirection * speed * Time.deltaTime;
    }
}
