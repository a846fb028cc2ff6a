/*
 * A 2D trigger entry calls Victory on the entering object's Player component.
 */
using UnityEngine;

public class EndGame : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {

        other.gameObject.GetComponent<Player>().Victory();
        Debug.Log("VICTORY");
    }
}
