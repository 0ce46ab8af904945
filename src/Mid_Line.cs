using UnityEngine;

public class Mid_Line : MonoBehaviour
{

    public GameObject winnerCar;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Throws if no object is tagged GameManager or none of its children has a TimeControler.
        GameObject.FindWithTag("GameManager").GetComponentInChildren<TimeControler>().MidLine(col);
    }
}
