using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    public GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Re-aims every frame, so the camera keeps facing the player's current position; player
        // must be assigned.
        transform.LookAt(player.transform);
    }
}
