using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

//Controls game time

public class TimeControler : MonoBehaviour
{

    public Text timeDisplay;
    public Text bestTimeDisplay;
    public Text scoreDisplay;
    public Text bestScoreDisplay;

    float[] bestTime;
    public float currentTime;
    int score;

    int[] bestScore;

    public GameObject winnerCar;

    public int maxLaps = 3;

    public bool first = true;

    [DllImport("__Internal")]
    private static extern void SubmitKongStat(string StatName, int StatValue);

    private void Start()
    {
        // Nine slots, one per level; index is level minus one, so getLevel() is used directly as
        // an index and must stay in 0..8.
        bestScore = new int[9];
        bestTime = new float[9];
    
        //Load data from Unity PlayerPrefs

        for (int i = 0; i < bestScore.Length; i++)
        {
            int nivel = i + 1;
            // Keys are 1-based ("BestScore1" for index 0). A missing key reads as 0, which later
            // means "no record yet".
            bestScore[i] = PlayerPrefs.GetInt("BestScore" + nivel);
            // Example: a stored 83456 becomes 83.456 seconds.
            bestTime[i] = bestScore[i] / 1000f; //Score is stored in milliseconds
        }

    }

    private void Update()
    {

        //Update graphics

        //Update of the best time display

        float bestMins = Mathf.Floor(bestTime[GetComponentInParent<GameManager>().getLevel()] / 60);
        // Example: 83.456 s gives bestMins 1 and bestSeconds 23.456, shown as "1 : 23.456".
        float bestSeconds = bestTime[GetComponentInParent<GameManager>().getLevel()] - bestMins * 60;
        bestSeconds = (float)System.Math.Round(bestSeconds, 3);
        bestTimeDisplay.text = bestMins + " : " + bestSeconds;

        //Update of the current time display

        float mins = Mathf.Floor(currentTime / 60);
        float seconds = currentTime - mins * 60;
        seconds = (float)System.Math.Round(seconds, 3);
        timeDisplay.text = mins + " : " + seconds;

        //Update of the score display

        score = (int)Mathf.Floor(currentTime * 1000f);
        scoreDisplay.text = "" + score;

        bestScoreDisplay.text = "" + bestScore[GetComponentInParent<GameManager>().getLevel()];

        //Time counter update
        currentTime += Time.deltaTime;
    }

    /// <summary>
    /// Reads the finishing car's Car component, so col must belong to a car.
    /// </summary>
    public void FinishLine(Collider2D col)
    {
        //Checking Final Line Times

        if(col.GetComponent<Car>().checkPoint > 2)
        {
            // validLap is cleared for the next lap; the lap counts whether or not it was set.
            col.gameObject.GetComponent<Car>().validLap = false;
            col.gameObject.GetComponent<Car>().lapTime = 0f;
            col.gameObject.GetComponent<Car>().laps++;
            GameObject.FindWithTag("GameManager").GetComponentInChildren<MoneyController>().FinishLineBonus();

            //A car that completes all laps is removed from the race, which saves CPU time.
            //The first one to do so is kept as an inactive copy that holds its neural network.

            if (col.gameObject.GetComponent<Car>().laps >= maxLaps)
            {
                if(first)
                {
                    first = false;

                    // The copy is taken before the original is destroyed below, so the winner's
                    // network survives the car's removal.
                    winnerCar = Instantiate(col.gameObject);
                    winnerCar.GetComponent<Car>().InicializeCopy(col.gameObject.GetComponent<NeuralNetwork>().GetNeuralNetwork());
                    winnerCar.SetActive(false);

                    // The best time is checked after newLvl(), so getLevel() is read after that
                    // call; the record goes to whatever index it then returns.
                    GetComponentInParent<GameManager>().newLvl();

                    //Best score storage, if the time is better than the best time so far or it is the first time the level is completed.

                    if (col.gameObject.GetComponent<Car>().raceTime < bestTime[GetComponentInParent<GameManager>().getLevel()] || bestTime[GetComponentInParent<GameManager>().getLevel()] == 0)
                    {
                        bestTime[GetComponentInParent<GameManager>().getLevel()] = col.gameObject.GetComponent<Car>().raceTime;
                        score = (int)Mathf.Floor(bestTime[GetComponentInParent<GameManager>().getLevel()] * 1000f);
                        bestScore[GetComponentInParent<GameManager>().getLevel()] = score;
                        int nivel = GetComponentInParent<GameManager>().getLevel() + 1;

                        // Key uses the same 1-based number as Start, so the record reloads on the
                        // next launch.
                        PlayerPrefs.SetInt("BestScore" + nivel, bestScore[GetComponentInParent<GameManager>().getLevel()]);
                        PlayerPrefs.Save();

                        //Score submission to Kongregate

                        SubmitKongStat("Score level: " + nivel, score);
                    }
                }
            
                // Every car reaching maxLaps is destroyed, winner or not; only the first leaves a
                // copy.
                Destroy(col.gameObject);
            }

        }
    }

    public void MidLine(Collider2D col)
    {

        //A mid-lap checkpoint is required to validate the lap in the finish line.

        col.gameObject.GetComponent<Car>().validLap = true;
    }

}
