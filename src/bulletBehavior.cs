/*
 * Destroys its object on any collision except with objects tagged Character.
 */
using UnityEngine;

public class bulletBehavior : MonoBehaviour
{
    private void OnCollisionEnter(Collision col)
    {
        if (!col.gameObject.transform.tag.Equals("Character"))
        {
            Destroy(this.gameObject);
        }
    }
}
