/*
 * While a bullet touches this wall, it asks mapManager to trim old paintings, places a random
 * painting at the first contact point facing along that contact's normal, and destroys the bullet.
 */
using UnityEngine;

public class wallBehavior : MonoBehaviour
{
    public mapManager map;
    public GameObject objContainer;
    public Transform[] paintingsPrefabs;
    
    void OnCollisionStay(Collision col) {
        switch (col.gameObject.transform.tag) {
            case "Bullet":
                map.checkPaintings();
                Vector3 pos = col.contacts[0].point;
                GameObject painting = Instantiate(paintingsPrefabs[UnityEngine.Random.Range(0, paintingsPrefabs.Length)], pos, Quaternion.identity, objContainer.transform).gameObject;

                // Looking at a point one unit along the contact normal turns the painting's
                // forward axis out of the wall.
                painting.transform.LookAt(painting.transform.position + col.contacts[0].normal);
                
                Destroy(col.gameObject);
                break;
        }
    }

    void getAngle(Collision col) {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
