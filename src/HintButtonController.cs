/*
 * Shows a hint panel while the pointer is over a UI button, with each button passing its own
 * index. Skill buttons get a line with the skill's current value from SkillsManager, followed by
 * the fixed description. Other buttons get their fixed text directly. The three maximum-points
 * notices only stay visible once the matching category has at least 8 points; otherwise the panel
 * is hidden again in the same call.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintButtonController : MonoBehaviour
{
    public GameObject panel;
    public Text hintTextDisplay;
    string text;
    /// <summary>
    /// Entries are indexed by button number: 0-5 are skill descriptions, 6-14 level descriptions,
    /// 15-17 unlock requirements, 18 the sensor angle hint and 19-21 maximum-point notices. An
    /// index of 22 or more is out of range.
    /// </summary>
    private static readonly string[] texts = {
                                                "Increases the number of motorbikes per wave.\nMore bikes means more possibilities that one does better.\nThe more of then cross the finish line, the more lap bonuses you will take.",
                                                "Reduces the waiting time between waves.\nRemember that you do not earn money during the waiting time, so the less it is, the more you will earn...",
                                                "Reduces the minimum speed at which motorbikes can go.\nLess speed allows better cornering.",
                                                "Allows a faster cornering.\nBE CAREFUL! A high speed and steering can cause skids!",
                                                "Increases the maximum and minimum speed.\nBE CAREFUL! If you increase it without spending points in minum speed, the bikes will not be able to control their speed.",
                                                "Increases the speed of acceleration and braking.\nIt can take a lot of training for bikes to master this skill.",
                                                "Level 1:\nA single training of curves to the left.",
                                                "Level 2:\nLets's start trainning with small curves to the right!",
                                                "Level 3:\nThe challenge!\nClosed curves to the right and left.\nIt can take a lot of training to complete this circuit...",
                                                "Level 4:\nNow, we will start to train acceleration and braking. Acceleration is the harder skill to learn.",
                                                "Level 5:\nCloser curves, you will need to control your speed!",
                                                "Level 6:\nThe second challenge!!\nAt first, it was supposed to be the Valencian GP...\nI have tried it... >.<",
                                                "Level 7:\nNot a complex level.\nGood to farm money... :)",
                                                "Level 8:\nThe narrow roads appear!\nThey are not pretty, but they are designed to be difficult to overcome...",
                                                "Level 9:\nTHE FINAL CHALLENGE!!!\nThe least aesthetic level of those that I have drawn, but it is meant to be REALLY difficult to overcome.\n\nTo be honest, I do not even know if it's possible to complete this level...",
                                                "You need to complete 3 laps in a row on previous level to unlock this level.",
                                                "You need to retire once to unlock this level.",
                                                "You need to retire twice to unlock this level.",
                                                "A closed angle will allow them to \"see\" better at long distances, but they will see worse nearby.\nAn open angle will allow them to \"see\" better close by, but worse at long distances.\nI DO NOT recommend modifying them until you master the game and have retired at least once.",
                                                "You have the maximum points in learning category! :(",
                                                "You have the maximum points in control category! :(",
                                                "You have the maximum points in speed category! :("
                                             };


    // Start is called before the first frame update
    void Start()
    {
        // The panel is hidden at start so it only appears during a hover.
        panel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // Mouse is hovering over the button
    public void MyOnPointerEnter(int i)
    {
        panel.SetActive(true);
        // Change the text
        if (i < 6)
        {
            text = SetSkillHintText(i);
        }else{
            text = texts[i];
        }

        // For these indices the panel is first opened and then closed again when the category has
        // fewer than 8 points; for example, hovering index 20 with 5 control points shows nothing.
        if (i == 19 && GetComponentInParent<GameManager>().GetComponentInChildren<SkillsManager>().learningPoints < 8)
        {
            panel.SetActive(false);
        }
        if (i == 20 && GetComponentInParent<GameManager>().GetComponentInChildren<SkillsManager>().controlPoints < 8)
        {
            panel.SetActive(false);
        }
        if (i == 21 && GetComponentInParent<GameManager>().GetComponentInChildren<SkillsManager>().speedPoints < 8)
        {
            panel.SetActive(false);
        }

        // The label is updated even when the panel was just hidden.
        hintTextDisplay.text = text;
    }

    // Mouse is no longer hovering over the button
    public void MyOnPointerExit()
    {
        panel.SetActive(false);
    }

    string SetSkillHintText(int i)
    {
        // SkillsManager is looked up through the parent GameManager on every hover, so the values
        // shown are current.
        SkillsManager skillsManager = GetComponentInParent<GameManager>().GetComponentInChildren<SkillsManager>();
        // Case numbers match the first six entries of texts, so each value line sits above its own
        // description.
        switch (i)
        {
            case 0: // population
                return "Population: " + skillsManager.populationValue + 
                                "\n" + texts[i];
            case 1: // generation time
                return "Generation time: " + skillsManager.genTimeValue + " sec" +
                                "\n" + texts[i];
            case 2: // min speed
                return "Minimum speed: " + skillsManager.minSpeedValue +
                                "\n" + texts[i];
            case 3: // steering
                return "Steering value: " + skillsManager.steeringValue + 
                                "\n" + texts[i];
            // This hint also shows minimum speed, since its description says the skill raises
            // both.
            case 4: // max speed
                return "Maximum speed: " + skillsManager.maxSpeedValue +
                "      Minimum speed: " + skillsManager.minSpeedValue +
                                "\n" + texts[i];
            case 5: // acceleration
                return "Acceleration value: " + skillsManager.accelerationValue +
                                "\n" + texts[i];

            // This is reached only by a negative index, because MyOnPointerEnter sends only values
            // below 6 here.
            default:
                return "ERROR!!!";
        }
    }
}
