/*
 * Moves the player by writing its position directly each frame. It jumps while the key is held for
 * a short window and carries, throws or drops bombs and pillars. Update reads input into a
 * per-frame velocity, checks the ground with short raycasts, then moves and keeps any carried
 * object overhead. Hurt freezes input for recoveryTime and drops what is carried.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed = 5;
    public float jumpStrenght = 5;
    public float throwStrenght = 20;
    float jumpPressTimer = 0;
    public float jumpPressMax = 0.2f;
    public bool jumpReady = true;
    Vector3 velocity = new Vector3();

    public bool canMove = true;
    float recoveryTimer = 0;
    public float recoveryTime = 2.5f;

    public float skindWidth = 0.015f;

    Rigidbody2D RB;
    BoxCollider2D BoxCollider;
    public KeyCode Move_left, Move_right, Jump, Use;

    public bool doesCarry = false;
    Transform carriedObject;
    Vector2 carriedObjectSize;

    public PlayerController anotherPlayer;

    bool facingRight = true;
    // Start is called before the first frame update
    void Start()
    {
        RB = GetComponent<Rigidbody2D>();
        BoxCollider = GetComponent<BoxCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Velocity is rebuilt each frame from held keys, so movement stops when keys are released.
        // With both direction keys held, right wins because it is checked last.
        velocity.x = 0;
        velocity.y = 0;
        if (canMove)
        {
            if (Input.GetKey(Move_left))
            {
                velocity.x = -speed;
                facingRight = false;
            }
            if (Input.GetKey(Move_right))
            {
                velocity.x = speed;
                facingRight = true;
            }
            if (Input.GetKey(Jump) && jumpReady)
            {
                // Holding jump adds jumpStrenght of upward speed each frame until jumpPressMax
                // seconds of holding have accumulated. With the defaults that is 5 units/s for up
                // to 0.2 s.
                if (jumpPressTimer < jumpPressMax)
                {
                    velocity.y += jumpStrenght;
                    jumpPressTimer += Time.deltaTime;
                }
            }
            // Releasing jump ends the jump, and jumpReady stays false until the ground check below
            // succeeds.
            if (Input.GetKeyUp(Jump))
            {
                jumpPressTimer = 0;
                jumpReady = false;
            }
            if (Input.GetKeyDown(Use))
            {

                UseKeyUsed();
            }
        }
        else
        {
            recoveryTimer += Time.deltaTime;
            GetComponent<SpriteRenderer>().color = new Color32(255,255,255,150);
        }
        // After recovery, recoveryTimer stays above recoveryTime, so this block repeats every
        // frame until Hurt resets it.
        if(recoveryTimer > recoveryTime)
        {
            canMove = true;
            GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        }

        //move object
        if (CheckVerticalCollision())
        {
            jumpReady = true;
        }
        transform.position += velocity * Time.deltaTime;

        if (doesCarry)
        {
            if (carriedObject != null)
            {
                // The object sits its own collider height plus 0.15 above the player's pivot.
                carriedObject.transform.position = new Vector2(transform.position.x, transform.position.y + carriedObjectSize.y + 0.15f);
            }

        }

    }
    /// <summary>
    /// Five rays spaced width/5 apart from the left edge. For a width of 1 they sit at offsets 0,
    /// 0.2 ... 0.8, so the right edge is not probed. Each ray starts skindWidth below the bottom,
    /// outside the player's own collider, and reaches skindWidth further down.
    /// </summary>
    bool CheckVerticalCollision()
    {

        Bounds raycastOriginBounds = BoxCollider.bounds;
        float horizontalGap = raycastOriginBounds.size.x / 5;
        for (int i = 0; i < 5; i++)
        {

            Vector2 raycastOrigin = new Vector2(raycastOriginBounds.min.x + horizontalGap * i, raycastOriginBounds.min.y - skindWidth);
            RaycastHit2D hit = Physics2D.Raycast(raycastOrigin, -Vector2.up, skindWidth);
            if (hit)
            {
                if (hit.distance <= skindWidth)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void Hurt()
    {
        canMove = false;
        recoveryTimer = 0;
        if (carriedObject != null)
            Drop(carriedObject);
    }
    public void UseKeyUsed()
    {
        // If doesCarry is set but the object is gone, only the flag is cleared. Objects that are
        // neither bombs nor pillars stay held.
        if (doesCarry)
        {
            if (carriedObject != null)
            {
                if (carriedObject.GetComponent<BombScript>())
                {
                    Throw(carriedObject);
                }
                else if (carriedObject.GetComponent<Pillar>())
                {
                    Drop(carriedObject);
                }
                else { }
            }
            else
            {
                doesCarry = false;
            }

        }
        else
        {
            // Every bomb or pillar within 0.85 is picked up in turn, and each PickUp replaces the
            // last, so the final match in results ends up carried.
            Collider2D[] results = Physics2D.OverlapCircleAll(transform.position, 0.85f);
            foreach (Collider2D item in results)
            {
                if (item.transform.GetComponent<BombScript>())
                {
                    PickUp(item.transform);
                }
                if (item.transform.GetComponent<Pillar>())
                {
                    PickUp(item.transform);
                }
            }
        }
    }
    public void PickUp(Transform item)
    {
        // anotherPlayer must be assigned. If it holds this item, its hold is cleared, so both
        // players never carry the same object.
        if (anotherPlayer.carriedObject == item)
        {
            anotherPlayer.doesCarry = false;
            anotherPlayer.carriedObject = null;
        }
        doesCarry = true;
        carriedObject = item;
        if (carriedObject.GetComponent<CircleCollider2D>())
            carriedObjectSize = carriedObject.GetComponent<CircleCollider2D>().bounds.size;
        if (carriedObject.GetComponent<BoxCollider2D>())
            carriedObjectSize = carriedObject.GetComponent<BoxCollider2D>().bounds.size;
    }
    public void Throw(Transform item)
    {
        doesCarry = false;
        // With throwStrenght 20 the impulse is (10, 10), or (-10, 10) when facing left.
        Vector2 throwVector = new Vector2(0.5f, 0.5f);
        if (!facingRight)
            throwVector.x *= -1;
        // Throwing arms a bomb and restarts its fuse timer.
        if (item.GetComponent<BombScript>())
        {
            item.GetComponent<BombScript>().active = true;
            item.GetComponent<BombScript>().timer = 0;
        }

        item.GetComponent<Rigidbody2D>().AddForce(throwVector * throwStrenght, ForceMode2D.Impulse);
        carriedObject = null;
    }
    public void Drop(Transform item)
    {
        doesCarry = false;
        // Dropping also arms a bomb, so a bomb dropped by Hurt becomes live.
        if (item.GetComponent<BombScript>())
        {
            item.GetComponent<BombScript>().active = true;
            item.GetComponent<BombScript>().timer = 0;
        }
        carriedObject = null;

    }
}
