/*
 * A trigger that moves a car's checkpoint counter forward when crossed in order. It removes cars
 * that go back, and any car that enters while a wave is ending. Checkpoint 0 reports the car to
 * TimeControler and resets the counter for a new lap.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public int checkPointValue;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Car")
        {
            // A car whose counter is past this value has gone backward, for example a car at 4
            // entering 2; checkpoint 0 is exempt.
            if (GameObject.FindWithTag("GameManager").GetComponent<GameManager>().destroyAll
             || (col.GetComponent<Car>().checkPoint > checkPointValue && checkPointValue != 0))
            {
                Destroy(col.gameObject);
            }
            else if (col.GetComponent<Car>().checkPoint == checkPointValue - 1)
            {
                col.GetComponent<Car>().checkPoint = checkPointValue;
            }
            else if (checkPointValue == 0)
            {
                GameObject.FindWithTag("GameManager").GetComponentInChildren<TimeControler>().FinishLine(col);
                col.GetComponent<Car>().checkPoint = 0;
            }
        }
    }
}
