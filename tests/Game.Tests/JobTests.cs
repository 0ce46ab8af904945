/*
 * Each test drives the game the way a player would, through Play. It starts with a fresh temporary
 * save holding the preset PlayerPrefs values and a Random seed of 3. It then runs frames or
 * commands with Play.Do and Play.Until, and checks saved prefs, object fields and lines of the
 * printed screen. Every test calls Play.New first because the engine and PlayerPrefs are static
 * and shared. Play.cs turns off parallel test runs for the same reason.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, through the start as a player uses it.</summary>
public class JobTests
{
    /// <summary>
    /// Three inputs, matching the three-wide first layer used below. Networks are compared by their
    /// outputs for this one fixed input.
    /// </summary>
    static readonly float[] probe = { 0.3f, -0.2f, 0.8f };

    /// <summary>
    /// ToArray copies the outputs so Assert.Equal compares them element by element.
    /// </summary>
    static float[] Outputs(NeuralNetwork network) => network.FeedForward(probe).ToArray();

    [Fact]
    public void Waves_breed_from_the_leader_and_a_new_start_resumes_from_the_saved_network()
    {
        // Both values must be written before Begin, because the prefs file is read at first use.
        Play.New(("populationPoints", 1), ("tutorialDone", 1));
        GameManager game = Play.Find<GameManager>();
        Assert.All(game.CarPopulation, bike => Assert.InRange(Vector2.Distance(new Vector2(8f, 3f), bike.transform.position), 0f, 0.1f));
        Assert.Equal(10, game.CarPopulation.Length);
        // After the run, the camera's firstCart must be the object of the car the GameManager
        // holds as fittest.
        Play.Do("6");
        Assert.Same(game.fitnessCar.gameObject, Play.Find<CameraControler>().firstCart);

        // Generation 2 means one wave has ended and a new one has been bred. Until gives up after
        // 300 seconds' worth of fixed steps.
        Assert.True(Play.Until(() => PlayerPrefs.GetInt("generationNumber") == 2, 300));
        // The last bike (index 9) must give exactly the saved network's outputs, while each of the
        // nine others must differ from it.
        float[] parent = Outputs(new NeuralNetwork().LoadNeuralNetwork());
        Car copy = game.CarPopulation[9].GetComponent<Car>();
        Assert.Equal(parent, Outputs(copy));
        Assert.All(game.CarPopulation.Take(9), bike => Assert.NotEqual(parent, Outputs(bike.GetComponent<Car>())));
        Play.Do("0.02");
        Assert.Equal("Best Bike", copy.transform.Find("Moto").GetComponent<SpriteRenderer>().sprite.name);

        // Restart writes the prefs file, resets the engine and reads the same file back. The bred
        // network must come back on the last bike.
        Assert.Contains("Generation: Generacion: 3", Play.Restart());
        Assert.Equal(parent, Outputs(Play.Find<GameManager>().CarPopulation[9].GetComponent<Car>()));
    }

    [Fact]
    public void Bikes_drive_by_their_skills_score_their_progress_and_leave_in_a_wipe()
    {
        // These skill points must yield the four driving values asserted just below.
        Play.New(("speedPoints", 2), ("maxSpeedPoints", 1), ("accelerationPoints", 1));
        Play.Do("6");
        Car bike = Play.Bikes()[0];
        Assert.Equal((6f, 8f, 6f, 3f), (bike.maxSpeed, bike.acceleration, bike.minSpeed, bike.steering));
        Assert.True(bike.transform.position.x > 11f);
        float distance = Vector2.Distance(bike.transform.position, GameObject.Find("CheckPoint " + bike.checkPoint).transform.position);
        // Fitness is laps*10000 + checkPoint*100 + distance to the object named "CheckPoint " plus
        // that index, within 0.2. For example, 0 laps, checkpoint 1 and 4.5 units away gives
        // 104.5.
        Assert.InRange(bike.fitness - (bike.laps * 10000 + bike.checkPoint * 100 + distance), -0.2f, 0.2f);
        Assert.Equal("Bike", bike.transform.Find("Moto").GetComponent<SpriteRenderer>().sprite.name);

        // One more frame is run before checking. Bikes() skips entries that compare equal to null,
        // so an empty result means every bike is gone.
        Play.Find<GameManager>().DestroyAll();
        Play.Do("0.02");
        Assert.Empty(Play.Bikes());
    }

    [Fact]
    public void A_network_feeds_forward_copies_mutates_and_survives_a_save()
    {
        Play.New();
        // Layer sizes 3, 6, 3, 2: three inputs and two outputs, each of which must lie in [-1, 1].
        NeuralNetwork network = new NeuralNetwork(new[] { 3, 6, 3, 2 });
        float[] outputs = Outputs(network);
        Assert.All(outputs, output => Assert.InRange(output, -1f, 1f));
        NeuralNetwork copy = new NeuralNetwork();
        copy.InicializeCopy(network);
        Assert.Equal(outputs, Outputs(copy));

        NeuralNetwork mutated = new NeuralNetwork();
        // The mutated copy must differ, and the source network must keep its outputs unchanged.
        mutated.InicializeMutated(network);
        Assert.NotEqual(outputs, Outputs(mutated));
        Assert.Equal(outputs, Outputs(network));

        // The save goes into PlayerPrefs, so it only survives because Restart calls
        // PlayerPrefs.Save.
        network.SaveNeuralNetwork(network);
        Play.Restart();
        Assert.Equal(outputs, Outputs(new NeuralNetwork().LoadNeuralNetwork()));
    }

    [Fact]
    public void Bikes_pass_checkpoints_in_order_validate_laps_and_crash_on_the_road_border()
    {
        Play.New(("tutorialDone", 1));
        // The explosion must still exist after 0.4 more and be gone after another 0.1. The local
        // variable keeps its reference, so the last check relies on a destroyed object comparing
        // equal to null.
        Assert.True(Play.Until(() => GameObject.Find("Explosion(Clone)") != null, 60));
        GameObject explosion = GameObject.Find("Explosion(Clone)");
        Assert.True(Play.Bikes().Length < 5);
        Play.Do("0.4");
        Assert.True(explosion != null);
        Play.Do("0.1");
        Assert.True(explosion == null);

        Car lapper = null;
        // The assignment inside the lambda keeps the first bike found at checkpoint 2, so it can
        // be followed afterwards.
        Assert.True(Play.Until(() => (lapper = Play.Bikes().FirstOrDefault(c => c.checkPoint == 2)) != null, 100));
        Assert.True(lapper.validLap);
        Assert.True(Play.Until(() => lapper.laps == 1, 60));
        // Finishing the lap resets both the checkpoint and the lap's validity.
        Assert.Equal((0, false), (lapper.checkPoint, lapper.validLap));
    }

    [Fact]
    public void Three_laps_keep_the_winner_unlock_a_level_and_save_submit_and_show_the_record()
    {
        Play.New(("tutorialDone", 1));
        // Printed gathers both Console output and native stdout, so the portal and analytics lines
        // are caught whatever way they are written.
        string printed = Play.Printed(() => Play.Until(() => PlayerPrefs.GetInt("BestScore1") > 0, 200));
        int record = PlayerPrefs.GetInt("BestScore1");
        Assert.Contains("Kongregate stat submitted: Score level: 1 = " + record, printed);
        Assert.Contains("Analytics event: level_complete level_index=1", printed);
        Assert.Equal(1, PlayerPrefs.GetInt("levelsUnocked"));
        TimeControler time = Play.Find<TimeControler>();
        Assert.False(time.winnerCar.activeSelf);
        Assert.Equal(3, time.winnerCar.GetComponent<Car>().laps);
        string screen = Play.Do("0.02");
        // The formats read the record as milliseconds. For example, a record of 95000 prints "Best
        // Time: 1 : 35", and the money must exceed 95 + 180 = 275.
        Assert.True(float.Parse(Play.Line(screen, "Money").Substring("Money: Money: ".Length)) > record / 1000f + 3 * 60);
        Assert.Contains("Best Score: " + record, screen);
        Assert.StartsWith("Best Time: " + record / 60000 + " : " + record % 60000 / 1000, Play.Line(screen, "Best Time"));
    }

    [Fact]
    public void Money_is_earned_while_bikes_run_times_the_tier_and_level_multipliers()
    {
        // With this tier and level, one run of one second must earn 4 money, and the screen must
        // show x4 and a lap bonus of 240.
        Play.New(("retireLevel", 2), ("level", 1));
        Play.Do("6");
        float before = PlayerPrefs.GetFloat("money");
        string screen = Play.Do("1");
        Assert.InRange(PlayerPrefs.GetFloat("money") - before, 3.99f, 4.01f);
        Assert.Contains("Money Multiplier: Money multiplier: x4", screen);
        Assert.Contains("Lap Bonus: Lap Bonus: 240", screen);
    }

    [Fact]
    public void Skill_points_are_bought_assigned_shown_and_feed_the_next_wave()
    {
        // The value is given as a float so Play.New stores it with SetFloat. An int would be
        // stored with SetInt, and GetFloat would then return the default.
        Play.New(("money", 100f));
        string screen = Play.Do("SkillsManager.BuySkillPoint 3");
        Assert.Contains("Learning: Learning Points: 1", screen);
        Assert.Contains("Price: Next Point Price: 20", screen);
        Assert.Contains("Money: Money: 90", screen);
        // Splitting the screen into lines makes Contains match a whole line only.
        Assert.Contains("Population Bar 1", Play.Do("SkillsManager.AddSkillPoint 5").Split('\n'));
        Play.Do("GameManager.ChangeLevel 0");
        Assert.True(Play.Until(() => Play.Bikes().Length == 10, 20));
    }

    [Fact]
    public void Changing_level_moves_the_checkpoints_camera_and_next_wave_and_locks_follow_progress()
    {
        // With 2 levels unlocked, level 3 is open and level 4 is still locked.
        Play.New(("levelsUnocked", 2));
        Play.Do("6");
        string[] locks = Play.Do("PanelsScripts.SetPanel 1").Split('\n');
        Assert.DoesNotContain("Level 3 Lock", locks);
        Assert.Contains("Level 4 Lock", locks);
        Assert.Contains("Level 4 Retire Lock", locks);
        Assert.Contains("Level 7 Retire Lock", locks);

        Assert.Contains("Camera: Main Camera 2 at 120, 12", Play.Do("GameManager.ChangeLevel 1"));
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        // After the switch, the first level's checkpoint group must no longer be found, and the
        // next wave of 5 must start past x = 100.
        Assert.Null(GameObject.Find("Grid/Lvl 1/CheckPoints"));
        Assert.NotNull(GameObject.Find("Grid/Lvl 2/CheckPoints"));
        Assert.True(Play.Until(() => Play.Bikes().Length == 5 && Play.Bikes().All(c => c.transform.position.x > 100f), 10));

        Assert.Contains("Camera: Main Camera 1 at 20, 12", Play.Do("GameManager.ChangeLevel 0"));
        Assert.NotNull(GameObject.Find("Grid/Lvl 1/CheckPoints"));
    }

    [Fact]
    public void Retiring_after_level_3_raises_the_tier_resets_progress_and_grows_the_brain()
    {
        // At tier 2 with all 7 levels unlocked, the message shows at once. The second setup
        // instead has to wait for a winner.
        Play.New(("retireLevel", 2), ("levelsUnocked", 7));
        Assert.Contains("CONGRATULATIONS", Play.Do("RetireController.RetireMessage"));

        Play.New(("levelsUnocked", 2), ("level", 2), ("speedPoints", 2), ("generationNumber", 7), ("money", 500f));
        Assert.True(Play.Until(() => Play.Find<TimeControler>().winnerCar != null, 300));
        Assert.Contains("CONGRATULATIONS", Play.Do("RetireController.RetireMessage"));
        string screen = Play.Do("RetireController.Retire");
        // Retiring raises the tier and clears level, generation and skill points. It also resets
        // money to 0 and doubles the multiplier shown.
        Assert.Equal((2, 0, 1, 0), (PlayerPrefs.GetInt("retireLevel"), PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("generationNumber"), PlayerPrefs.GetInt("speedPoints")));
        Assert.Contains("Money: Money: 0", screen);
        Assert.Contains("Money Multiplier: Money multiplier: x2", screen);
        Assert.Contains("Sensor 2 Left", Play.Do("PanelsScripts.SetPanel 2").Split('\n'));
        Assert.True(Play.Until(() => PlayerPrefs.GetInt("generationNumber") == 2, 10));
        // The next wave's saved first layer has 5 inputs.
        Assert.Equal(5, PlayerPrefs.GetInt("NNLayer0"));
    }

    [Fact]
    public void A_sensor_turns_in_steps_is_saved_and_shown()
    {
        Play.New(("retireLevel", 3));
        Play.Do("PanelsScripts.SetPanel 2");
        // DownSensor 1 must set the angle of the pair shown as "Sensor 2" to 55, save it as
        // sensorAngle1 and turn the right sensor to -55 degrees.
        Assert.Contains("Sensor 2 Angle: 55", Play.Do("SensorControler.DownSensor 1"));
        Assert.Equal(55, PlayerPrefs.GetInt("sensorAngle1"));
        Assert.Equal(Quaternion.Euler(0f, 0f, -55f).z, GameObject.Find("Sensor 2 Right").transform.rotation.z);
        Assert.Equal(55, Play.Find<SensorControler>().GetSensorAngle(1));
    }

    [Fact]
    public void The_follow_camera_eases_after_the_leader_and_the_cameras_switch()
    {
        Assert.Contains("Camera: Main Camera 1 at 20, 12", Play.New());
        Play.Do("6");
        string screen = Play.Do("CameraControler.ShowFirstCamera");
        Assert.DoesNotContain("Main Camera", screen);
        Assert.Contains("Camera: Follow Camera", screen);
        Play.Do("2");
        CameraControler cameras = Play.Find<CameraControler>();
        float follow = cameras.firstCamera.transform.position.x;
        // After two seconds the follow camera must lie between x = 10 and the leader, so it trails
        // rather than jumps.
        Assert.True(follow > 10f && follow < cameras.firstCart.transform.position.x);
        Assert.StartsWith("Camera: Main Camera 1", Play.Do("CameraControler.ShowMainCamera"));
    }

    [Fact]
    public void Hints_show_while_pointed_at_and_maxed_out_hints_only_for_a_full_pool()
    {
        Play.New(("speedPoints", 8));
        Assert.Contains("Hint: Population: 5 | Increases the number of motorbikes per wave.", Play.Do("HintButtonController.MyOnPointerEnter 0"));
        Assert.DoesNotContain("Hint:", Play.Do("HintButtonController.MyOnPointerExit"));
        // Index 21 gives the maxed-out hint for speed with 8 points, while index 20 shows no hint
        // at all.
        Assert.Contains("maximum points in speed", Play.Do("HintButtonController.MyOnPointerEnter 21"));
        Assert.DoesNotContain("Hint:", Play.Do("HintButtonController.MyOnPointerEnter 20"));
    }

    [Fact]
    public void The_tutorial_pages_through_seven_pages_once()
    {
        Assert.Contains("Tutorial Page: 1 / 7", Play.New());
        // On the first page, PreviousPage stays put. One NextPage past page 7 hides the tutorial,
        // and Restart must not show it again.
        Assert.Contains("Tutorial Page: 1 / 7", Play.Do("TutorialController.PreviousPage"));
        Assert.Contains("Tutorial Page: 2 / 7", Play.Do("TutorialController.NextPage"));
        for (int page = 3; page <= 7; page++)
            Play.Do("TutorialController.NextPage");
        Assert.DoesNotContain("Tutorial", Play.Do("TutorialController.NextPage"));
        Assert.DoesNotContain("Tutorial", Play.Restart());
    }

    [Fact]
    public void Exactly_one_panel_is_shown()
    {
        string Panels(string screen) => string.Join(",", screen.Split('\n').Where(l => l.Contains("Panel: ")));
        Assert.Equal("Skills Panel: Skills", Panels(Play.New()));
        Assert.Equal("Sensors Panel: Sensors", Panels(Play.Do("PanelsScripts.SetPanel 2")));
    }

    [Fact]
    public void The_start_ad_stops_game_time_while_it_shows()
    {
        // Advertisement.IsReady needs more than one frame, so the ad can only be shown from the
        // first command onward.
        Assert.DoesNotContain("Ad shown", Play.Printed(() => Play.New(("tutorialDone", 1))));
        Assert.Contains("Ad shown: StartGame", Play.Printed(() => Play.Do("0.02")));
        string time = Play.Line(Play.Do("1"), "Time");
        Assert.Equal(0f, Time.timeScale);
        // The ad shows for 5 s of unscaled time. After 1 + 3.9 = 4.9 s the clock is still frozen,
        // and 0.5 more ends the ad and restores timeScale.
        Assert.Equal(time, Play.Line(Play.Do("3.9"), "Time"));
        Assert.NotEqual(time, Play.Line(Play.Do("0.5"), "Time"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void The_portal_api_is_initialised_once()
    {
        Assert.Single(Regex.Matches(Play.Printed(() => Play.New()), "Kongregate API initialised"));
        // During the next frame the copy must be destroyed without initialising the API again.
        GameObject second = Object.Instantiate(GameObject.Find("KongregateAPI"));
        Assert.DoesNotContain("Kongregate", Play.Printed(() => Play.Do("0.02")));
        Assert.True(second == null);
    }

    [Fact]
    public void A_bike_with_a_separate_brain_drives_reads_its_fitness_from_the_brain_and_mutates_it()
    {
        Play.New();
        CarScript bike = Play.Find<CarScript>();
        Vector3 start = bike.transform.position;
        Play.Do("6");
        bike.SetFitness(7f);
        Play.Do("0.2");
        // The fitness set on the bike must still be what it reports after driving, so it is read
        // from its brain.
        Assert.Equal(7f, bike.fitness);
        Assert.NotEqual(start, bike.transform.position);

        NeuralNetwork brain = bike.GetBrain();
        float[] five = { 1f, 2f, 3f, 4f, 5f };
        float[] before = brain.FeedForward(five).ToArray();
        // Mutate changes the held brain in place, since the same object now gives other outputs.
        // NewBrain replaces it with a new object.
        bike.Mutate();
        Assert.NotEqual(before, brain.FeedForward(five));
        bike.NewBrain();
        Assert.NotSame(brain, bike.GetBrain());
    }

    [Fact]
    public void Game_time_stops_while_the_application_is_paused()
    {
        Play.New(("tutorialDone", 1));
        Play.Do("6");
        // While paused, three seconds of frames must leave the shown time unchanged. After
        // resuming it must advance again.
        string time = Play.Line(Play.Do("pause"), "Time");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(time, Play.Line(Play.Do("3"), "Time"));
        Play.Do("resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(time, Play.Line(Play.Do("1"), "Time"));
    }
}
