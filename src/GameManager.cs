/*
 * Runs the training loop. It spawns a wave of cars at the current level's spawn point and tracks
 * the highest-fitness car each physics step for the follow camera and the display. Once every car
 * is gone and a wait timer has run out, it breeds the next wave from the best network. Generation,
 * unlocked levels and current level are kept in PlayerPrefs, and the best network is saved at each
 * new wave. Level changes and retirement set destroyAll, which cars and triggers read to remove
 * themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour
{
    public GameObject[] spawnPoint;
    public GameObject[] CarPopulation;
    public GameObject Car;
    public TimeControler finish_line;
    public CameraControler cameraController;
    public MoneyController moneyController;
    public Text generacionDisplay;
    public Text maxFistnessDisplay;
    bool isTraning = true;
    float genTimeValue = 3f;
    float currentGenTime;

    int populationSize;
    int population;
    int generationNumber;
    float maxFistness;
    public NeuralNetwork fitnessCar;
    NeuralNetwork lastFitnessCar;
    int[] layers;
    public int level;
    public int levelsUnocked;

    public GameObject[] levelLocks;
    public bool destroyAll;

    public RetireController retireController;

    // Start is called before the first frame update
    void Start()
    {
        // The starting wave size is 5 per purchased point plus 5, so 0 points gives 5 bikes and 2
        // gives 15. Later waves take their size from skill 5.
        populationSize = (PlayerPrefs.GetInt("populationPoints", 0) + 1) * 5;
        generationNumber = PlayerPrefs.GetInt("generationNumber", 1);
        levelsUnocked = PlayerPrefs.GetInt("levelsUnocked", 0);
        level = PlayerPrefs.GetInt("level", 0);
        // Only the current level's CheckPoints are activated, and the Grid/Lvl objects are
        // numbered from 1.
        GameObject.Find("Grid/Lvl " + (level + 1)).transform.Find("CheckPoints").gameObject.SetActive(true);

        retireController = GetComponentInChildren<RetireController>();
        moneyController = GetComponentInChildren<MoneyController>();
        layers = retireController.GetBrain();

        destroyAll = false;
        currentGenTime = genTimeValue;
        cameraController = GetComponent<CameraControler>();

        lastFitnessCar = new NeuralNetwork();
        // The loaded network is kept only when FirstSave is 1; otherwise it is replaced below by a
        // fresh one.
        fitnessCar =  lastFitnessCar.LoadNeuralNetwork();
        CarPopulation = new GameObject[populationSize];

        StartCoroutine(gameObject.GetComponent<AdManager>().ShowAd());

        if (PlayerPrefs.GetInt("FirstSave", 0) == 1)
        {
            NewEvolvedWave();
        }
        else
        {
            fitnessCar = new NeuralNetwork(layers);
            for (int i = 0; i < populationSize; i++)    // Inicializate First generation motorbikes
            {
                Vector3 initPos =  spawnPoint[level].transform.position;
                // A rotation of -90 degrees about z points each bike's up axis, which carries
                // thrust, along +x.
                Quaternion initRot = Quaternion.Euler(0, 0, -90);
                CarPopulation[i] = Instantiate(Car, initPos, initRot);                                                          // Initializate Car's "motor"
                CarPopulation[i].GetComponent<Car>().Inicialize(layers);
            }
        }

        finish_line = GetComponentInChildren<TimeControler>();
    }

    void FixedUpdate()
    {
        layers = retireController.GetBrain();
        population = populationSize;
        for (int i = 0; i < populationSize; i++)
        {
            if (CarPopulation[i] != null)
            {
                // Fitness is rounded to one decimal before comparing, so a gain that leaves the
                // rounded value unchanged does not take the lead. While destroyAll is set, the
                // leader stays fixed.
                if (   (float) System.Math.Round(CarPopulation[i].GetComponent<Car>().GetFitness(), 1) > maxFistness
                    && !destroyAll)
                {
                    maxFistness =  (float) System.Math.Round(CarPopulation[i].GetComponent<Car>().GetFitness(), 1);
                    fitnessCar = CarPopulation[i].GetComponent<Car>().GetNeuralNetwork();
                    cameraController.setFirstCart(CarPopulation[i]);
                }
            }
            else  //if car is destroyed, decreases population
            {
                // Destroyed cars leave null slots, so population reaches 0 only when every car of
                // the wave is gone.
                population--;
            }
        }

        generacionDisplay.text = "Generacion: " + generationNumber;
        maxFistnessDisplay.text = "Fitness: " + maxFistness;

        // The wait phase works like this. The first empty step loads the skill 6 wait time; later
        // steps count it down, and once it is below 0 isTraning is set again so the block below
        // spawns a wave. A 3 second wait at 0.02 second steps lasts about 150 steps.
        if (population == 0)
        {
            genTimeValue = GetComponent<SkillsManager>().getSkillValue(6);
            if (isTraning)
            {
                currentGenTime = genTimeValue;
            }
            if (currentGenTime < 0)
            {
                isTraning = true;
            }
            else
            {
                isTraning = false;
                currentGenTime -= Time.deltaTime;
            }
            cameraController.FirstCameraUpdate();
        }
        else
        {
            // Money accrues by elapsed fixed time only while cars are on the track.
            moneyController.AddMoney(Time.deltaTime);
        }


        if (population == 0 && isTraning)  
        {
            populationSize = Mathf.RoundToInt(GetComponent<SkillsManager>().getSkillValue(5));
            // A winner held by TimeControler takes the parent's place. It is destroyed only after
            // the new wave has been built from its network.
            if (finish_line.winnerCar != null)
            {
                fitnessCar = finish_line.winnerCar.GetComponent<Car>().GetNeuralNetwork();  
            }
            finish_line.first = true;
            finish_line.currentTime = 0;
            NewEvolvedWave();
            if (finish_line.winnerCar != null)
            {
                Destroy(finish_line.winnerCar);
            }
        }

        UnlockLevels();
        
    }

    void OnApplicationPause(bool Pause)
    {
        if(Pause)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    void NewEvolvedWave()
    {

        generationNumber++;
        PlayerPrefs.SetInt("generationNumber", generationNumber);

        PlayerPrefs.Save();

        // Saving here stores the parent of each new wave.
        fitnessCar.SaveNeuralNetwork(fitnessCar);

        maxFistness = 0;
        CarPopulation = new GameObject[populationSize];
        destroyAll = false;
        
        for (int i = 0; i < populationSize; i++)
        {

            Vector3 initPos =  spawnPoint[level].transform.position;
            Quaternion initRot = Quaternion.Euler(0, 0, -90);
            CarPopulation[i] = Instantiate(Car, initPos, initRot);
            // With populationSize 1, the single bike is the copy and no mutated bikes are made.
            if (i == populationSize - 1)
            {
            CarPopulation[i].GetComponent<Car>().InicializeCopy(fitnessCar); // Last bike is a copy of the better of the last wave.
            CarPopulation[i].GetComponent<Car>().spriteID = 2;
            }else{
                CarPopulation[i].GetComponent<Car>().InicializeMutated(fitnessCar, 250); // Others are a modified of the better of the last wave.
            }
        }
        lastFitnessCar = fitnessCar;
    }

    public void DestroyAll()
    {
        destroyAll = true;
    }

    public void newLvl()
    {

        // This unlocks a level only when the finished level is the newest unlocked one, so
        // replaying older levels changes nothing; for example, finishing level 2 with 2 unlocked
        // raises the count to 3.
        if (levelsUnocked == level)
        {
            levelsUnocked += 1;
            PlayerPrefs.SetInt("levelsUnocked", levelsUnocked);
            
            AnalyticsEvent.Custom("level_complete", new Dictionary<string, object> {
                {"level_index", levelsUnocked}});
        }
    }

    public int getLevel()
    {
        return level;
    }

    public void ChangeLevel(int i)
    {
        // The old checkpoints are turned off before switching so that only one set of triggers is
        // live. DestroyAll then ends the wave so the next one spawns on the new level.
        GameObject.Find("Grid/Lvl " + (level + 1) + "/CheckPoints").SetActive(false);
        GameObject.Find("Grid/Lvl " + (i + 1)).transform.Find("CheckPoints").gameObject.SetActive(true);
        level = i;
        PlayerPrefs.SetInt("level", level);
        DestroyAll();
        cameraController.ShowMainCamera(i);
    }

    public void Retire()
    {
        // This resets progress to level 0, generation 1 and no unlocked levels, and saves a fresh
        // network shaped by the current RetireController as the new parent.
        layers = retireController.GetBrain();
        generationNumber = 1;
        ChangeLevel(0);
        levelsUnocked = 0 ; 

        PlayerPrefs.SetInt("levelsUnocked", levelsUnocked);
        PlayerPrefs.SetInt("generationNumber", generationNumber);
        
        fitnessCar = new NeuralNetwork(layers);
        fitnessCar.SaveNeuralNetwork(new NeuralNetwork(layers));
        // A 3-lap winner held from the old tier would otherwise parent the next wave with its
        // smaller brain.
        if (finish_line.winnerCar != null)
        {
            Destroy(finish_line.winnerCar);
        }


    }

    private void UnlockLevels()
    {
        // Lock i is hidden when i is below levelsUnocked; for example, with 2 unlocked, locks 0
        // and 1 are hidden and the rest are shown.
        for (int i = 0; i < levelLocks.Length; i++)
        {
            if (i < levelsUnocked)
            {
                levelLocks[i].SetActive(false);
            }
            else
            {
                levelLocks[i].SetActive(true);
            }
        }
    }


}
