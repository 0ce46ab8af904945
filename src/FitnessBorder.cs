using UnityEngine;

public class FitnessBorder : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerExit2D(Collider2D col)
    {

    }

    /// <summary>
    /// Bikes touching the border are removed only while a wipe is pending; otherwise they pass
    /// through.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "Car" && GameObject.FindWithTag("GameManager").GetComponent<GameManager>().destroyAll)
        {
            Destroy(col.gameObject);
        }
    }
}
