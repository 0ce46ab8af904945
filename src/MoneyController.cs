/*
 * Tracks the player's balance, loaded from the PlayerPrefs key "money", and a multiplier of
 * 2^(retire level − 1) × 2^(game level) read from the sibling RetireController and the parent
 * GameManager. Update recomputes the multiplier and redraws three labels each frame. AddMoney and
 * FinishLineBonus scale earnings by that multiplier, Buy deducts prices and Retire zeroes the
 * balance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MoneyController : MonoBehaviour
{
    public Text moneyDisplay;
    public Text moneyBonusDisplay;
    public Text moneyLapBonusDisplay;

    private float money;
    private string moneyText;
    private int retirementBonus;
    private int levelBonus;
    private int totalBonus;

    // Use this for initialization
    void Start()
    {
        money = PlayerPrefs.GetFloat("money", 0);
        // Retire level 1 and game level 2 give 1 × 4 = 4.
        retirementBonus = (int)Mathf.Pow(2, GetComponentInParent<GameManager>().GetComponentInChildren<RetireController>().GetRetireLevel() - 1);
        levelBonus = (int)Mathf.Pow(2, GetComponentInParent<GameManager>().getLevel());
        totalBonus = retirementBonus * levelBonus;
    }


    // Update is called once per frame
    void Update()
    {
        retirementBonus = (int)Mathf.Pow(2,GetComponentInParent<GameManager>().GetComponentInChildren<RetireController>().GetRetireLevel()-1);
        levelBonus = (int)Mathf.Pow(2, GetComponentInParent<GameManager>().getLevel());
        totalBonus = retirementBonus * levelBonus;
        // The largest matching suffix wins, so 1,234,567 becomes 1.235M.
        if (money >= 1000000000000)
        {
            moneyText = Math.Round(money / 1000000000000, 3) + "T";
        }
        else if (money >= 1000000000)
        {
            moneyText = Math.Round(money / 1000000000, 3) + "B";
        }
        else if (money >= 1000000)
        {
            moneyText = Math.Round(money / 1000000, 3) + "M";
        }
        else if (money >= 1000){
            moneyText = Math.Round(money / 1000, 3) + "K";
        }
        else if (money >= 0){
            moneyText = Math.Round(money,1) + "";
        }
        moneyDisplay.text = "Money: " + moneyText;
        moneyBonusDisplay.text = "Money multiplier: x" + totalBonus;
        moneyLapBonusDisplay.text = "Lap Bonus: " + (60 * totalBonus);
    }

    public void AddMoney(float addedMoney)
    {
        // Uses the bonuses from the latest Update, so 5 at multiplier 4 adds 20.
        money += addedMoney * retirementBonus * levelBonus;
        PlayerPrefs.SetFloat("money", money);
    }

    public void FinishLineBonus(){
        money += 60 * retirementBonus * levelBonus;
    }

    public bool Buy(int price)
    {
        // A price equal to the balance succeeds and leaves zero.
        if (money - price < 0 || price < 0)
        {
            return false;
        }
        else
        {
            money -= price;
            return true;
        }
    }

    public void Retire(){
        money = 0;
        PlayerPrefs.SetFloat("money", money);
    }
}
