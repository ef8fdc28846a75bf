/*
 * When a bullet hits this ground, it asks mapManager to trim old sculptures, spawns a random
 * sculpture one unit above the bullet under objContainer with the ground's rotation, and destroys
 * the bullet.
 */
using UnityEngine;

public class groundBehavior : MonoBehaviour
{
    public mapManager map;
    public GameObject objContainer;
    public Transform[] sculpturePrefabs;
    
    void OnCollisionEnter(Collision col) {
        switch (col.gameObject.transform.tag) {
            case "Bullet":
                map.checkSculpture();
                // Integer Random.Range excludes the upper bound, so every index from 0 to Length-1
                // can be picked; an empty array throws here.
                Instantiate(sculpturePrefabs[UnityEngine.Random.Range(0, sculpturePrefabs.Length)], 
                new Vector3(col.gameObject.transform.position.x, col.gameObject.transform.position.y + 1, col.gameObject.transform.position.z), 
                gameObject.transform.rotation, objContainer.transform);

                Destroy(col.gameObject);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
