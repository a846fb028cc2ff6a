/*
 * Keeps this object at the player's x and y plus offset, with z fixed at -10, but only while the
 * player's playerAudio is silent, so the view holds still during each action sound.
 */
using UnityEngine;

public class Camera : MonoBehaviour
{
    public GameObject player;
    public Vector3 offset;
    // The camera component
    private Camera cam;

    private void Start()
    {
        // Find the camera component
        cam = GetComponent<Camera>();
    }

    void Update()
    {
        if (!player.GetComponent<Player>().playerAudio.isPlaying)
        {
        transform.position = new Vector3(player.transform.position.x + offset.x,
                                               player.transform.position.y + offset.y,
                                               -10);
        }
    }
}
