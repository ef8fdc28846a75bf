/*
 * Fires a bullet: lowers the owner's PlayerActions ammo, lets mapManager trim old bullets, then
 * spawns a bullet at the gun under objContainer, gives it this gun's name and pushes it along the
 * gun's forward axis by force.
 */
using UnityEngine;

public class Temp : MonoBehaviour
{
    public mapManager mapManager;

    public Transform bullet;
    public GameObject objContainer;
    public string name;
    public float force;
    public GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void shoot() {
        player.GetComponent<PlayerActions>().bulletsCount --;
        this.mapManager.checkBullets();
        Transform aux = Instantiate(bullet, gameObject.transform.position, bullet.rotation, objContainer.transform);

        // PlayerMovement compares this name to the gun's name to ignore self-hits.
        aux.gameObject.name = name;
        aux.GetComponent<Rigidbody>().AddForce(transform.forward * force);
    }
}
