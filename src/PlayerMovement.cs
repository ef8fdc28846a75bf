/*
 * Moves a character rigidbody relative to a separate head object's facing, counts lives on two
 * icons and hands death to mapManager. Each frame GetInput reads run and move axes, ProcessInput
 * sets velocity only while grounded, and the head is then placed 0.5 above the body. Collision
 * callbacks keep grounded and speed in step with Ground and stairs contacts. A bullet from another
 * gun costs a life, and the last life triggers a respawn and a refill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class PlayerMovement : MonoBehaviour
{

    public int playerId;
    public GameObject head;
    public mapManager mapManager;
    public Temp gun;
    public Animator anima;
    public float walkVelocity, rotationVelocity;
    public float runningVelocity;
    public float moveVelocity;
    private float moveVector;
    private Player player;
    private float strafeVector;
    private float axisY;
    public bool grounded;
    public GameObject legs;
    public int life; 
    public RawImage life1;
    public RawImage life2;
    /// <summary>
    /// Current lives, refilled from life on Start and after each respawn.
    /// </summary>
    private int intLife;
    // Start is called before the first frame update
    void Start()
    {
        intLife = life;
    }

    void Awake()
    {
        // Done in Awake so the player exists before any Update, and speed starts at walking.
        player = ReInput.players.GetPlayer(playerId);
        axisY = 0f;
        moveVelocity = walkVelocity;
    }

    // Update is called once per frame
    void Update()
    {
        GetInput();
        ProcessInput();
        head.transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
        if (intLife >= 1)
        {
            life1.enabled = true;
        }
        // With 2 lives both icons show; with 1 only life1.
        if (intLife == 2) {
            life2.enabled = true;
        } else {
            life2.enabled = false;
        } 
    }

    void OnCollisionEnter(Collision other) {
        switch (other.gameObject.tag) {
            case "Bullet":
                // Bullets carry the name of the gun that fired them (Temp.shoot), so a bullet
                // named like this character's gun does no damage but is still destroyed below.
                if(!other.gameObject.name.Equals(gun.name)) {
                    // With life 2, the first hit drops it to 1; the second calls respawnCharacter
                    // with the head's characterId and refills to 2.
                    if(intLife > 1) {
                        intLife -= 1;
                    } else {
                        this.mapManager.respawnCharacter(gameObject, head.GetComponent<PlayerActions>().characterId);
                        intLife = life;
                    }
                }
                Destroy(other.gameObject);
                break;
        }
    }

    /// <summary>
    /// An exit from any one Ground or stairs collider clears grounded until the next Stay callback
    /// sets it again.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.tag.Equals("Ground") || collision.gameObject.tag.Equals("stairs"))
        {
            grounded = true;
            if(collision.gameObject.tag.Equals("stairs")) {
                // While the character touches stairs, each contact sets speed to 1.5 times running
                // speed, overriding run and walk.
                moveVelocity = runningVelocity * 1.5f;
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag.Equals("Ground") || collision.gameObject.tag.Equals("stairs"))
        {
            grounded = false;
            if(collision.gameObject.tag.Equals("stairs")) {
                 moveVelocity = runningVelocity * 1.5f;
            }
        } 
        // This runs after the block above, so leaving stairs ends at walking speed even though
        // 1.5x was just set; leaving Ground keeps the current speed.
        if(collision.gameObject.tag.Equals("stairs")) {
            moveVelocity = walkVelocity;
        }
    }

    void GetInput()
    {
        if (player.GetButtonDown("run"))
        {
            moveVelocity = runningVelocity;
        }
        if (player.GetButtonUp("run"))
        {
            moveVelocity = walkVelocity;
        }
        moveVector = player.GetAxis("move vertical");
        strafeVector = player.GetAxis("move horizontal");

        axisY += strafeVector;
    }


    public void ProcessInput()
    {

        // Below 0.02 forward input the walking animation stops and velocity is left unchanged, so
        // strafe input alone moves nothing.
        if (Mathf.Abs(moveVector) >= 0.02f) {
            if(grounded) {
                anima.SetBool("walking", true);
                Debug.Log(moveVelocity * ((moveVector * head.transform.forward) + (strafeVector * head.transform.right)));
                // The direction comes from the head's axes, so movement follows the camera pivot's
                // yaw; it is not normalized, so full forward plus full strafe gives about 1.41
                // times moveVelocity.
                Vector3 dir = (moveVector * head.transform.forward) + (strafeVector * head.transform.right);
                GetComponent<Rigidbody>().velocity = moveVelocity * dir;
                // The vertical part is zeroed only for aiming the legs, so they turn horizontally
                // while the velocity keeps it.
                dir.y = 0;
                legs.transform.LookAt(legs.transform.position + dir);
            }
        } else {
            anima.SetBool("walking", false);
        }
    }
}
