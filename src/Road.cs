/*
 * Destroys any object whose 2D collider enters this trigger and leaves a short-lived explosion at
 * its position, spun only about z.
 */
using UnityEngine;

public class Road : MonoBehaviour {

    public GameObject explosion_effect;

	private void OnTriggerExit2D(Collider2D col)
	{
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
			Destroy (col.gameObject);
			Quaternion rot = Random.rotation;
            rot.x = 0;
            rot.y = 0;

        Destroy(Instantiate(explosion_effect, col.gameObject.transform.position, rot), 0.5f);
	}
}
