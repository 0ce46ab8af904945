/*
 * Shows a seven-page tutorial panel the first time the game runs, with game time frozen while it
 * is open. Start reads a stored flag to decide whether to open the panel. NextPage and
 * PreviousPage move a page counter that starts at 1, show the matching text and update the page
 * label. Paging past the last page hides the panel, stores the flag and restores normal time.
 */
using UnityEngine;
using UnityEngine.UI;

//Shows the tutorial the first time that the game is executed.

public class TutorialController : MonoBehaviour
{

    public GameObject tutorialPanel;
    public Text tutorialTextDisplay;
    public Text tutorialPageTextDisplay;

    /// <summary>
    /// The page is 1 to 7 while the panel is open and 0 before Start opens it, and textos is read
    /// at tutorialPage - 1.
    /// </summary>
    int tutorialPage = 0;

    /// <summary>
    /// The page count of seven is also written out in the " / 7" labels and in the limit in
    /// NextPage, so adding or removing a page means changing those too.
    /// </summary>
    readonly static string[] textos = new string[]
    {
            "Welcome to Idle Machine Learning!\n\nA idle game based on machine learning algorithms.\nThese algorithms will teach your computer to complete the circuit in the shortest possible time.\n\nMachine learning needs runtime to learn, so this game does not have offline progress :(",
            "How does Machine learning work?\n\nA wave of motorcycles will be created, each one making RANDOM decisions based on its sensors.\n\nOne of them will be the one that has made the best decisions and the one that has gone the furthest before crashing.\n\nYou will have to wait 3 seconds between waves (You can reduce it by using \"gen. Time\" skill).",
            "The next wave, will imitate the decisions of the best motorcycle of the previous wave, but with small RANDOM modifications.\n\nOne of these small RANDOM modifications can cause one of the bikes to go a little further before crashing.\n\nWhen this happens, the whole group learns for the next wave, and so on until they learn to complete the circuit.",
            "If one or several bikes complete the circuit, the best one to imitate will be the one that finished it in the shortest time.\n\nIn this way, they will learn to improve their times.\n\nIf you are logged in Kongregate, you can share your best times and compete against the other players!",
            "You will earn money for every second that your motorcycles spend training.\n\nEach new level grants a x2 (cumulative).\n\nEach motorcycle that crosses the finish line grants a bonus of 60 (x multipliers).\n\nWith the money you can improve the parameters of the bikes, BUT WATCH OUT! They will need time to adapt to the new configuration! So do not make sudden changes.\n\nI recommend you to spend the first 4-5 points in \"learning\" to learn faster and at least one in \"steering\" to help them drive better.",
            "When a motorcycle completes 3 laps, the race will end and you can access the next level.\n\nWhen you complete level 3 you can retire, that gives you a permanent bonus of x2, improves the brains of the bikers (they can make more complex decisions), and increases the number of available sensors.\n\nYou can retire a second time after level 6.",
            "Finally, you can modify the angle of the sensors.\n\nA closed angle will allow them to \"see\" better at long distances, but they will see worse nearby.\n\nAn open angle will allow them to \"see\" better close by, but worse at long distances.\n\nI DO NOT recommend modifying them until you master the game and have retired at least once.\n\nGood luck!"

    };

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a key that has never been set, so a first run finds no flag
    /// and opens the tutorial.
    /// </summary>
    private void Start()
    {
        //display a tutorial the first time the game is executed.

        if(PlayerPrefs.GetInt("tutorialDone") == 0)
        {
            tutorialPanel.SetActive(true);
            tutorialPage = 1;
            tutorialTextDisplay.text = textos[tutorialPage - 1];
            tutorialPageTextDisplay.text = tutorialPage + " / 7";

            // A time scale of 0 makes Time.deltaTime zero, so the race timer in TimeControler and
            // other time-driven progress stop until NextPage sets the scale back to 1.
            Time.timeScale = 0;
        }
        else
        {
            tutorialPanel.SetActive(false);
        }
    }

    private void Update()
    {
        
    }

    //Buttons to navigate the tutorial
    public void NextPage()
    {
        tutorialPage++;

        // For example, on page 7 the counter rises to 8 and fails this check, so the panel closes
        // instead of reading past the end of textos.
        if(tutorialPage <= 7)
        {
            tutorialTextDisplay.text = textos[tutorialPage - 1];
            tutorialPageTextDisplay.text = tutorialPage + " / 7";
        }
        else
        {
            tutorialPanel.SetActive(false);
            PlayerPrefs.SetInt("tutorialDone", 1);

            Time.timeScale = 1;
        }
    }

    public void PreviousPage()
    {
        // Stopping at page 1 keeps the index tutorialPage - 1 from going below 0.
        if(tutorialPage > 1)
        {
            tutorialPage--;
            tutorialTextDisplay.text = textos[tutorialPage - 1];
            tutorialPageTextDisplay.text = tutorialPage + " / 7";
        }
    }

}
