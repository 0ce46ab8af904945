/*
 * A trigger that reports every collider entering it to the TimeControler under the
 * GameManager-tagged object.
 */
using UnityEngine;

public class Finish_line : MonoBehaviour
{
    public GameObject winnerCar;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        GameObject.FindWithTag("GameManager").GetComponentInChildren<TimeControler>().FinishLine(col);
    }
}
