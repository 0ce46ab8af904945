/*
 * Manages skill points bought with money in three pools (speed, control, learning) and how each
 * pool is split between two skills. It turns that split into the values other code reads through
 * getSkillValue. BuySkillPoint charges the price from GetSkillPrice and grows a pool, while
 * UseSkillPoint moves points into or out of a skill within its pool. Every change is written to
 * PlayerPrefs at once, and Start reads it back. Update redraws the counts, the bars and the next
 * price each frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkillsManager : MonoBehaviour {

	public Text speedDisplay;
	public Text controlDisplay;
	public Text learningDisplay;
	public Image[] maxSpeedBars;
	public Image[] accelerationBars;
	public Image[] minSpeedBars;
	public Image[] steeringBars;
	public Image[] populationBars;
	public Image[] genTimeBars;
	public int speedPoints;
	public int controlPoints;
	public int learningPoints;
	/// <summary>
	/// Each pool can hold at most 8 bought points.
	/// </summary>
	private int speedPointsLimit;
	private int controlPointsLimit;
	private int learningPointsLimit;
	/// <summary>
	/// Per-skill allocations. UseSkillPoint keeps each between 0 and 5 and keeps each pair within
	/// its shared pool.
	/// </summary>
	private int maxSpeedPoints;
	private int accelerationPoints;
	private int minSpeedPoints;
	private int steeringPoints;
	private int populationPoints;
	private int genTimePoints;
	/// <summary>
	/// Derived values that other code reads; each is recomputed whenever its points change.
	/// </summary>
	public int maxSpeedValue;
	public int accelerationValue;
	public int minSpeedValue;
	public int steeringValue;
	public int populationValue;
	public float genTimeValue;
	public Text priceDisplay;
	private float price;
	private string priceText;

	// Use this for initialization
	void Start () {
	speedPointsLimit = 8;
	controlPointsLimit = 8;
	learningPointsLimit = 8;
	speedPoints = PlayerPrefs.GetInt("speedPoints", 0);
	controlPoints = PlayerPrefs.GetInt("controlPoints", 0);
	learningPoints = PlayerPrefs.GetInt("learningPoints", 0);
	maxSpeedPoints = PlayerPrefs.GetInt("maxSpeedPoints", 0);
	accelerationPoints = PlayerPrefs.GetInt("accelerationPoints", 0);
	minSpeedPoints = PlayerPrefs.GetInt("minSpeedPoints", 0);
	steeringPoints = PlayerPrefs.GetInt("steeringPoints", 0);
	populationPoints = PlayerPrefs.GetInt("populationPoints", 0);
	genTimePoints = PlayerPrefs.GetInt("genTimePoints", 0);
	// The same formulas appear in UseSkillPoint and ResetSkills and must stay in step. For 0 to 5
	// points, max speed gives 3 to 18, acceleration 4 to 24, steering 3 to 18 and population 5 to
	// 30.
	maxSpeedValue = (maxSpeedPoints + 1) * 3;
	accelerationValue = (accelerationPoints + 1) * 4;
	// Each min speed point lowers the value by 2 from the max speed value, never below 2. With 2
	// max speed points the max speed value is 9, so 3 min speed points give 9-6 = 3, while 4 would
	// give 1 and are raised to 2.
	minSpeedValue = Mathf.Max(maxSpeedValue - 2 * minSpeedPoints, 2);
	steeringValue = (steeringPoints + 1) * 3;
	populationValue = (populationPoints + 1) * 5;
	// Falls by 0.6 per point from 3 and is rounded to two decimals, so 2 points give 1.8.
	genTimeValue = (float) Math.Round(3 - genTimePoints*0.6, 2);
	}
	
	// Update is called once per frame
	void Update () {
	speedDisplay.text = "Speed Points: " + speedPoints;
	controlDisplay.text = "Control Points: " + controlPoints;
	learningDisplay.text = "Learning Points: " + learningPoints;
	// Each bar array needs at least five images. Bar i is lit when i is below the points, so 3
	// points light bars 0 to 2.
	for(int i = 0; i < 5; i++){
		if(i < maxSpeedPoints){
		maxSpeedBars[i].enabled = true;
		}else{
		maxSpeedBars[i].enabled = false;
		}
	}
	for(int i = 0; i < 5; i++){
		if(i < accelerationPoints){
		accelerationBars[i].enabled = true;
		}else{
		accelerationBars[i].enabled = false;
		}
	}
	for(int i = 0; i < 5; i++){
		if(i < minSpeedPoints){
		minSpeedBars[i].enabled = true;
		}else{
		minSpeedBars[i].enabled = false;
		}
	}
	for(int i = 0; i < 5; i++){
		if(i < steeringPoints){
		steeringBars[i].enabled = true;
		}else{
		steeringBars[i].enabled = false;
		}
	}
	for(int i = 0; i < 5; i++){
		if(i < populationPoints){
		populationBars[i].enabled = true;
		}else{
		populationBars[i].enabled = false;
		}
	}
	for(int i = 0; i < 5; i++){
		if(i < genTimePoints){
		genTimeBars[i].enabled = true;
		}else{
		genTimeBars[i].enabled = false;
		}
	}
	// Type 4 is not a pool, so GetSkillPrice checks the total of all three pools, and the display
	// shows the price of the next point of any kind.
	price = GetSkillPrice(4);
	// Large prices are shortened, e.g. 1280 shows as 1.28K and 83886080 as 83.886M. A price of -1
	// means every pool is full and shows MAX.
	if(price >= 1000000){
	    priceText = ((Math.Round(price/1000000, 3)).ToString()) + "M";
	}else
	if(price >= 1000){
	    priceText = ((Math.Round(price/1000, 3)).ToString()) + "K";
	}else if(price > 0){
	    priceText = price.ToString();
	}else{
	    priceText = "MAX";
	}
	priceDisplay.text = "Next Point Price: " + priceText;
	}

	/// <summary>
	/// A full pool is priced at -1, which Buy refuses, so it is never charged.
	/// </summary>
	public void BuySkillPoint(int skillTipe)
	{
		int price = GetSkillPrice(skillTipe);	
		// Money is taken first, and the pool grows only when Buy reports success.
		if(GameObject.FindWithTag("GameManager").GetComponentInChildren<MoneyController>().Buy(price))
		{
		switch (skillTipe)
		        {
		        case 1:
						if(speedPoints < speedPointsLimit){
						speedPoints += 1;
						PlayerPrefs.SetInt("speedPoints", speedPoints);
						}
			            break;
		        case 2:
						if(controlPoints < controlPointsLimit){
						controlPoints += 1;
						PlayerPrefs.SetInt("controlPoints", controlPoints);
						}
						break;
		        case 3:
						if(learningPoints < learningPointsLimit){
						learningPoints += 1;
						PlayerPrefs.SetInt("learningPoints", learningPoints);
						}
						break;
				default:
		        	    break;
		}
		}
	}
	
		public void AddSkillPoint(int skillTipe)
	{
		UseSkillPoint(skillTipe, 1);
	}
	
		public void RemoveSkillPoint(int skillTipe)
	{
		UseSkillPoint(skillTipe, -1);
	}

	/// <summary>
	/// Types 1 and 2 share the speed pool, 3 and 4 the control pool, and 5 and 6 the learning pool.
	/// The new count is clamped to 0 to 5, and otherwise cut to what the pool leaves after the
	/// paired skill. For example, with 4 speed points, 3 in acceleration and 1 in max speed, adding
	/// to max speed gives 2, which is cut back to 1.
	/// </summary>
	public void UseSkillPoint(int skillTipe, int skillPoints)
	{
		switch (skillTipe)
        {
        case 1:
					maxSpeedPoints += skillPoints;
					if(maxSpeedPoints < 0){
					    maxSpeedPoints = 0;
					}
					else if(maxSpeedPoints > 5){
					    maxSpeedPoints = 5;
					}
					else if(maxSpeedPoints + accelerationPoints > speedPoints){
					    maxSpeedPoints = speedPoints - accelerationPoints;
					}
					PlayerPrefs.SetInt("maxSpeedPoints", maxSpeedPoints);
					maxSpeedValue = (maxSpeedPoints + 1) * 3;
					// Min speed depends on max speed, so it is recomputed here as well.
					minSpeedValue = Mathf.Max(maxSpeedValue - 2 * minSpeedPoints, 2);
			        break;
        case 2:
					accelerationPoints += skillPoints;
					if(accelerationPoints < 0){
					    accelerationPoints = 0;
					}
					else if(accelerationPoints > 5){
					    accelerationPoints = 5;
					}
					else if(maxSpeedPoints + accelerationPoints > speedPoints){
					    accelerationPoints = speedPoints - maxSpeedPoints;
					}
					PlayerPrefs.SetInt("accelerationPoints", accelerationPoints);
					accelerationValue = (accelerationPoints + 1) * 4;
					break;
        case 3:
					minSpeedPoints += skillPoints;
					if(minSpeedPoints < 0){
					    minSpeedPoints = 0;
					}
					else if(minSpeedPoints > 5){
					    minSpeedPoints = 5;
					}
					else if(minSpeedPoints + steeringPoints > controlPoints){
					    minSpeedPoints = controlPoints - steeringPoints;
					}
					PlayerPrefs.SetInt("minSpeedPoints", minSpeedPoints);
					minSpeedValue = Mathf.Max(maxSpeedValue - 2 * minSpeedPoints, 2);
					break;
        case 4:
					steeringPoints += skillPoints;
					if(steeringPoints < 0){
					    steeringPoints = 0;
					}
					else if(steeringPoints > 5){
					    steeringPoints = 5;
					}
					else if(minSpeedPoints + steeringPoints > controlPoints){
					    steeringPoints = controlPoints - minSpeedPoints;
					}
					PlayerPrefs.SetInt("steeringPoints", steeringPoints);
					steeringValue = (steeringPoints + 1) * 3;
					break;
        case 5:
					populationPoints += skillPoints;
					if(populationPoints < 0){
					    populationPoints = 0;
					}
					else if(populationPoints > 5){
					    populationPoints = 5;
					}
					else if(populationPoints + genTimePoints > learningPoints){
					    populationPoints = learningPoints - genTimePoints;
					}
					PlayerPrefs.SetInt("populationPoints", populationPoints);
					populationValue = (populationPoints + 1) * 5;
					break;
        case 6:
					genTimePoints += skillPoints;
					if(genTimePoints < 0){
					    genTimePoints = 0;
					}
					else if(genTimePoints > 5){
					    genTimePoints = 5;
					}
					else if(populationPoints + genTimePoints > learningPoints){
					    genTimePoints = learningPoints - populationPoints;
					}
					PlayerPrefs.SetInt("genTimePoints", genTimePoints);
					genTimeValue = (float) Math.Round(3 - genTimePoints*0.6, 2);
					break;
        default:
			        break;
        }
    }

    /// <summary>
    /// Unknown types return -1, and integer values come back as floats.
    /// </summary>
    public float getSkillValue(int skillTipe)
    {
        switch (skillTipe)
        {
        case 1:	return maxSpeedValue;
        case 2:	return accelerationValue;
        case 3:	return minSpeedValue;
        case 4:	return steeringValue;
        case 5:	return populationValue;
        case 6:	return genTimeValue;
        default:
			        return -1;
        }
    }

    public int GetSkillPrice(int skillTipe)
    {
		switch (skillTipe)
        {
        case 1:
			  if(speedPoints >= speedPointsLimit) return -1;
			  break;
        case 2:
			  if(controlPoints >= controlPointsLimit) return -1;
			  break;
        case 3:
			  if(learningPoints >= learningPointsLimit) return -1;
			  break;
		default:
		      // Any other type reports -1 only when all 24 possible points have been bought.
		      if(speedPoints + controlPoints + learningPoints >= speedPointsLimit + controlPointsLimit + learningPointsLimit) return -1;
			  break;
        }
		// The price doubles with every point bought in any pool: with 0 bought the next costs 10,
		// with 5 bought 320, and the last of 24 costs 10*2^23 = 83886080.
		return 10 * (int) Mathf.Pow(2, speedPoints + controlPoints + learningPoints);
	}
	
	public void ResetSkills()
	{
	// Clears every pool and allocation and saves each, so the values return to their base: max
	// speed 3, acceleration 4, min speed 3, steering 3, population 5 and gen time 3.
	speedPoints = 0;
	PlayerPrefs.SetInt("speedPoints", speedPoints);
	controlPoints = 0;
	PlayerPrefs.SetInt("controlPoints", controlPoints);
	learningPoints = 0;
	PlayerPrefs.SetInt("learningPoints", learningPoints);
	maxSpeedPoints = 0;
	PlayerPrefs.SetInt("maxSpeedPoints", maxSpeedPoints);
	accelerationPoints = 0;
	PlayerPrefs.SetInt("accelerationPoints", accelerationPoints);
	minSpeedPoints = 0;
	PlayerPrefs.SetInt("minSpeedPoints", minSpeedPoints);
	steeringPoints = 0;
	PlayerPrefs.SetInt("steeringPoints", steeringPoints);
	populationPoints = 0;
	PlayerPrefs.SetInt("populationPoints", populationPoints);
	genTimePoints = 0;
	PlayerPrefs.SetInt("genTimePoints", genTimePoints);
	maxSpeedValue = (maxSpeedPoints + 1) * 3;
	accelerationValue = (accelerationPoints + 1) * 4;
	minSpeedValue = Mathf.Max(maxSpeedValue - 2 * minSpeedPoints, 2);
	steeringValue = (steeringPoints + 1) * 3;
	populationValue = (populationPoints + 1) * 5;
	genTimeValue = (float) Math.Round(3 - genTimePoints*0.6, 2);
	}
}
