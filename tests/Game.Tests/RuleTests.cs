/*
 * Tests run the game through the Play helper: Play.New seeds saved values and returns the screen
 * text, Play.Do runs a command or a time step and returns the new screen, and Play.Find reaches
 * live components. Each test starts with its own Play.New, so no state carries over between tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, and the mends that made the jobs run.</summary>
public class RuleTests
{
    [Fact]
    public void Skill_prices_double_full_pools_refuse_and_sub_skills_stay_in_range_and_pool()
    {
        Play.New(("money", 6000f), ("speedPoints", 8), ("controlPoints", 1));
        SkillsManager skills = Play.Find<SkillsManager>();
        // The money still reads 6K after this, so buying a first speed point is refused.
        Assert.Contains("Money: Money: 6K", Play.Do("SkillsManager.BuySkillPoint 1"));
        string screen = Play.Do("SkillsManager.BuySkillPoint 2");
        // Trace: 6000 - 880 = 5120 was paid, and the next price of 10.24K is double that.
        Assert.Contains("Money: Money: 880", screen);
        Assert.Contains("Control: Control Points: 2", screen);
        Assert.Contains("Price: Next Point Price: 10.24K", screen);

        Play.Do("SkillsManager.AddSkillPoint 3");
        Play.Do("SkillsManager.AddSkillPoint 3");
        Assert.Equal(2f, skills.getSkillValue(3));
        // After skill 3 took two points, adding to skill 4 must not draw a first steering bar.
        Assert.DoesNotContain("Steering Bar 1", Play.Do("SkillsManager.AddSkillPoint 4").Split('\n'));
        for (int i = 0; i < 6; i++)
            screen = Play.Do("SkillsManager.AddSkillPoint 1");
        Assert.Contains("Max Speed Bar 5", screen.Split('\n'));
        // Six adds to skill 1 leave it at 18 and skill 3 reads 14.
        Assert.Equal((18f, 14f), (skills.getSkillValue(1), skills.getSkillValue(3)));
        Play.Do("SkillsManager.RemoveSkillPoint 6");
        Assert.Equal(3f, skills.getSkillValue(6));
    }

    [Fact]
    public void Money_shows_in_units_and_buying_refuses_negative_prices_and_debts()
    {
        // Values round to about four significant digits, so 999.96 shows as 1000 and not 1K. Each
        // suffix covers a factor of a thousand.
        foreach (var (money, shown) in new[] { (12.31f, "12.3"), (999.96f, "1000"), (2500f, "2.5K"), (1234567f, "1.235M"), (2.5e9f, "2.5B"), (2.5e12f, "2.5T") })
            Assert.Contains("Money: Money: " + shown + "\n", Play.New(("money", money)));
        Play.New(("money", 100f));
        MoneyController wallet = Play.Find<MoneyController>();
        Assert.False(wallet.Buy(-1));
        Assert.False(wallet.Buy(101));
        Assert.True(wallet.Buy(100));
        // One 0.02 step refreshes the screen after the 100 spent.
        Assert.Contains("Money: Money: 0\n", Play.Do("0.02"));
    }

    /// <summary>
    /// Sets how many checkpoints the bike has passed and moves it onto a checkpoint, so the next
    /// step judges that crossing.
    /// </summary>
    static void Cross(Car bike, int passed, int checkPoint)
    {
        bike.checkPoint = passed;
        bike.transform.position = GameObject.Find("CheckPoint " + checkPoint).transform.position;
    }

    [Fact]
    public void Checkpoints_count_only_in_order_and_going_back_removes_the_bike()
    {
        Play.New(("tutorialDone", 1));
        Play.Do("6");
        Car[] bikes = Play.Bikes();
        // Bike 0 has passed 2 and is back at checkpoint 1, so it goes backwards. Bike 2 has passed
        // 3 and reaches 0, which completes a lap. Bikes 1 and 3 skip ahead and gain nothing. Bike
        // 4 reaches the next checkpoint in order.
        Cross(bikes[0], 2, 1);
        Cross(bikes[1], 0, 2);
        Cross(bikes[2], 3, 0);
        Cross(bikes[3], 2, 0);
        Cross(bikes[4], 0, 1);
        Play.Do("0.02");
        // Unity's == treats a destroyed object as null, and Assert.Null would not.
        Assert.True(bikes[0] == null);
        Assert.Equal((0, 0), (bikes[1].laps, bikes[1].checkPoint));
        Assert.Equal((1, 0), (bikes[2].laps, bikes[2].checkPoint));
        Assert.Equal((0, 0), (bikes[3].laps, bikes[3].checkPoint));
        Assert.Equal((0, 1), (bikes[4].laps, bikes[4].checkPoint));
    }

    static void Finish(float raceTime)
    {
        Car bike = Play.Bikes()[0];
        // With two laps done, crossing checkpoint 0 after three checkpoints completes the third
        // lap.
        bike.laps = 2;
        bike.raceTime = raceTime;
        Cross(bike, 3, 0);
        Play.Do("0.02");
    }

    [Fact]
    public void A_record_is_kept_per_level_and_a_slower_finish_keeps_the_old_best()
    {
        Play.New(("tutorialDone", 1), ("level", 1), ("BestScore2", 50000));
        Play.Do("6");
        Finish(60f);
        Assert.Equal(50000, PlayerPrefs.GetInt("BestScore2"));

        Play.New(("tutorialDone", 1), ("level", 1));
        Play.Do("6");
        Finish(40f);
        // A 40-second finish scores about 40000 and is stored under BestScore2 for level 1. The
        // 60-second run left the older 50000 in place.
        Assert.InRange(PlayerPrefs.GetInt("BestScore2"), 40000, 40040);
        Assert.Equal(0, PlayerPrefs.GetInt("BestScore1"));
    }

    [Fact]
    public void Retiring_early_resets_but_keeps_the_tier_and_tier_3_is_the_last()
    {
        Play.New(("levelsUnocked", 2), ("speedPoints", 3));
        Play.Do("RetireController.Retire");
        // Retiring with two levels unlocked gives tier 1 and resets the speed points to 0.
        Assert.Equal((1, 0), (Play.Find<RetireController>().GetRetireLevel(), PlayerPrefs.GetInt("speedPoints")));

        Play.New(("retireLevel", 3), ("levelsUnocked", 9));
        Play.Do("RetireController.Retire");
        Assert.Equal(3, Play.Find<RetireController>().GetRetireLevel());
    }

    [Fact]
    public void Each_sensor_stops_at_its_two_limits()
    {
        Play.New();
        SensorControler sensors = Play.Find<SensorControler>();
        for (int sensor = 0; sensor < 3; sensor++)
        {
            sensors.UpSensor(sensor);
            // Sensor n runs from 30n to 30(n+1). One raise reaches the top, and eight lowerings
            // stop at the bottom.
            Assert.Equal(30 * (sensor + 1), sensors.GetSensorAngle(sensor));
            for (int i = 0; i < 8; i++)
                sensors.DownSensor(sensor);
            Assert.Equal(30 * sensor, sensors.GetSensorAngle(sensor));
        }
    }

    [Fact]
    public void The_acceleration_output_moves_bikes_between_their_minimum_and_maximum_speeds()
    {
        Play.New(("tutorialDone", 1), ("controlPoints", 1), ("minSpeedPoints", 1));
        // Waits up to 12 for any bike to pass 2.4. Then every bike must be between 1.9 and 3.1.
        Assert.True(Play.Until(() => Play.Bikes().Any(c => c.GetComponent<Rigidbody2D>().velocity.magnitude > 2.4f), 12));
        Assert.All(Play.Bikes(), c => Assert.InRange(c.GetComponent<Rigidbody2D>().velocity.magnitude, 1.9f, 3.1f));
    }
}
