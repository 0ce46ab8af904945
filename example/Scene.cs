// The engine's part of the start: builds in code, with the game's own classes, the scene that the
// Unity editor would hold, in its plainest form. Names, tags and layers are the ones the scripts
// look up; art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    public static readonly List<Camera> Cameras = new List<Camera>();

    public static void Build()
    {
        // Prefabs sit under an inactive holder, so only their copies run.
        GameObject prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);
        GameObject explosion = Make("Explosion", prefabs.transform);
        GameObject bike = Make("Bike", prefabs.transform);
        bike.tag = "Car";
        Car car = bike.AddComponent<Car>();
        car.basicSprite = new Sprite { name = "Bike" };
        car.lastBestSprite = new Sprite { name = "Best Bike" };
        Body(bike);
        Make("Moto", bike.transform).AddComponent<SpriteRenderer>();

        Cameras.Clear();
        Transform grid = Make("Grid", null).transform;
        GameObject[] spawnPoints = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            spawnPoints[i] = Track(i, grid, explosion);
            MakeCamera("Main Camera " + (i + 1), 100f * i + 20f, 12f);
        }

        // The bike with a separate brain (CarScript) drives a tenth ring of its own, whose
        // checkpoints no level turns on.
        GameObject separate = Make("Separate Brain Bike", null);
        separate.transform.position = Track(9, grid, explosion).transform.position;
        separate.transform.rotation = Quaternion.Euler(0, 0, -90);
        Body(separate);
        CarScript carScript = separate.AddComponent<CarScript>();
        carScript.acceleration = 4f;
        carScript.steering = 3f;
        carScript.NewBrain();

        GameObject manager = Make("GameManager", null);
        manager.tag = "GameManager";
        RetireController retire = manager.AddComponent<RetireController>();
        SkillsManager skills = manager.AddComponent<SkillsManager>();
        SensorControler sensors = manager.AddComponent<SensorControler>();
        GameManager game = manager.AddComponent<GameManager>();
        CameraControler cameras = manager.AddComponent<CameraControler>();
        MoneyController money = manager.AddComponent<MoneyController>();
        TimeControler time = manager.AddComponent<TimeControler>();
        manager.AddComponent<AdManager>();
        HintButtonController hints = manager.AddComponent<HintButtonController>();
        game.spawnPoint = spawnPoints;
        game.Car = bike;
        cameras.SpawnPoint = spawnPoints;
        cameras.mainCamera = Cameras.ToArray();
        cameras.firstCamera = MakeCamera("Follow Camera", 0f, 0f);

        Transform canvas = Make("Canvas", null).transform;
        game.generacionDisplay = Label("Generation", canvas);
        game.maxFistnessDisplay = Label("Best Fitness", canvas);
        money.moneyDisplay = Label("Money", canvas);
        money.moneyBonusDisplay = Label("Money Multiplier", canvas);
        money.moneyLapBonusDisplay = Label("Lap Bonus", canvas);
        time.timeDisplay = Label("Time", canvas);
        time.bestTimeDisplay = Label("Best Time", canvas);
        time.scoreDisplay = Label("Score", canvas);
        time.bestScoreDisplay = Label("Best Score", canvas);

        Transform skillsPanel = Label("Skills Panel", canvas, "Skills").transform;
        skills.speedDisplay = Label("Speed", skillsPanel);
        skills.controlDisplay = Label("Control", skillsPanel);
        skills.learningDisplay = Label("Learning", skillsPanel);
        skills.maxSpeedBars = Bars("Max Speed Bar", skillsPanel);
        skills.accelerationBars = Bars("Acceleration Bar", skillsPanel);
        skills.minSpeedBars = Bars("Min Speed Bar", skillsPanel);
        skills.steeringBars = Bars("Steering Bar", skillsPanel);
        skills.populationBars = Bars("Population Bar", skillsPanel);
        skills.genTimeBars = Bars("Gen Time Bar", skillsPanel);
        skills.priceDisplay = Label("Price", skillsPanel);

        Transform levelsPanel = Label("Levels Panel", canvas, "Levels").transform;
        game.levelLocks = new GameObject[8];
        for (int i = 0; i < 8; i++)
            game.levelLocks[i] = Icon("Level " + (i + 2) + " Lock", levelsPanel);
        retire.lockLevels1 = new GameObject[3];
        retire.lockLevels2 = new GameObject[3];
        for (int i = 0; i < 6; i++)
            (i < 3 ? retire.lockLevels1 : retire.lockLevels2)[i % 3] = Icon("Level " + (i + 4) + " Retire Lock", levelsPanel);

        Transform sensorsPanel = Label("Sensors Panel", canvas, "Sensors").transform;
        sensors.sensorTextDisplay = new Text[3];
        sensors.sensorLImageDisplay = new GameObject[3];
        sensors.sensorRImageDisplay = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            sensors.sensorTextDisplay[i] = Label("Sensor " + (i + 1) + " Angle", sensorsPanel);
            sensors.sensorLImageDisplay[i] = Icon("Sensor " + (i + 1) + " Left", sensorsPanel);
            sensors.sensorRImageDisplay[i] = Icon("Sensor " + (i + 1) + " Right", sensorsPanel);
        }
        retire.Sensor21 = sensors.sensorLImageDisplay[1];
        retire.Sensor22 = sensors.sensorRImageDisplay[1];
        retire.Sensor31 = sensors.sensorLImageDisplay[2];
        retire.Sensor32 = sensors.sensorRImageDisplay[2];
        retire.Lock1 = Icon("Sensor 2 Lock", sensorsPanel);
        retire.Lock2 = Icon("Sensor 3 Lock", sensorsPanel);

        Transform retirePanel = Label("Retire Panel", canvas, "Retire").transform;
        retire.MesagePanel = Make("Retire Message Panel", canvas);
        retire.MessageTextDisplay = Label("Retire Message", retire.MesagePanel.transform);
        hints.panel = Make("Hint Panel", canvas);
        hints.hintTextDisplay = Label("Hint", hints.panel.transform);

        TutorialController tutorial = canvas.gameObject.AddComponent<TutorialController>();
        tutorial.tutorialPanel = Make("Tutorial Panel", canvas);
        tutorial.tutorialTextDisplay = Label("Tutorial", tutorial.tutorialPanel.transform);
        tutorial.tutorialPageTextDisplay = Label("Tutorial Page", tutorial.tutorialPanel.transform);
        canvas.gameObject.AddComponent<PanelsScripts>().Panels = new[] { skillsPanel.gameObject, levelsPanel.gameObject, sensorsPanel.gameObject, retirePanel.gameObject };

        Make("Kongregate", null).AddComponent<KongregateAPIController>();
    }

    /// <summary>Level i's ring road, 6 wide between a 40 x 24 outer wall and a 28 x 12 inner block,
    /// at x = 100 i; bikes drive it anticlockwise from the spawn point on the bottom straight.</summary>
    static GameObject Track(int i, Transform grid, GameObject explosion)
    {
        float x = 100f * i;
        Transform level = Make("Lvl " + (i + 1), grid).transform;
        Road(level, explosion, x + 20f, -1f, 44f, 2f);
        Road(level, explosion, x + 20f, 25f, 44f, 2f);
        Road(level, explosion, x - 1f, 12f, 2f, 24f);
        Road(level, explosion, x + 41f, 12f, 2f, 24f);
        Road(level, explosion, x + 20f, 12f, 28f, 12f);
        Transform checkPoints = Make("CheckPoints", level).transform;
        checkPoints.gameObject.SetActive(false);
        // The start/finish line also carries the finish line's own report, after the checkpoint's.
        CheckPoint(checkPoints, 0, x + 5f, 3f, 0.5f, 6f).AddComponent<Finish_line>();
        CheckPoint(checkPoints, 1, x + 37f, 12f, 6f, 0.5f);
        CheckPoint(checkPoints, 2, x + 12f, 21f, 0.5f, 6f);
        CheckPoint(checkPoints, 3, x + 3f, 12f, 6f, 0.5f);
        GameObject midLine = Box("Mid Line", checkPoints, x + 20f, 21f, 0.5f, 6f);
        midLine.AddComponent<Mid_Line>();
        midLine.AddComponent<FitnessBorder>();
        GameObject spawnPoint = Make("Spawn Point", level);
        spawnPoint.transform.position = new Vector3(x + 8f, 3f, 0f);
        return spawnPoint;
    }

    // Angular damping lets the bikes steer: their spin dies down.
    static void Body(GameObject bike)
    {
        bike.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
        Rigidbody2D body = bike.AddComponent<Rigidbody2D>();
        body.angularDrag = 10f;
    }

    static void Road(Transform level, GameObject explosion, float x, float y, float width, float height)
    {
        GameObject road = Box("Road", level, x, y, width, height);
        road.layer = LayerMask.NameToLayer("Road");
        road.AddComponent<Road>().explosion_effect = explosion;
    }

    static GameObject CheckPoint(Transform checkPoints, int value, float x, float y, float width, float height)
    {
        GameObject checkPoint = Box("CheckPoint " + value, checkPoints, x, y, width, height);
        checkPoint.AddComponent<CheckPoint>().checkPointValue = value;
        return checkPoint;
    }

    static GameObject Box(string name, Transform parent, float x, float y, float width, float height)
    {
        GameObject box = Make(name, parent);
        box.transform.position = new Vector3(x, y, 0f);
        BoxCollider2D collider = box.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = true;
        return box;
    }

    static Camera MakeCamera(string name, float x, float y)
    {
        Camera camera = Make(name, null).AddComponent<Camera>();
        camera.transform.position = new Vector3(x, y, -10f);
        Cameras.Add(camera);
        return camera;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Icon(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<Image>().gameObject;
    }

    static Image[] Bars(string name, Transform parent)
    {
        Image[] bars = new Image[5];
        for (int i = 0; i < 5; i++)
            bars[i] = Icon(name + " " + (i + 1), parent).GetComponent<Image>();
        return bars;
    }

    static GameObject Make(string name, Transform parent)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent);
        return made;
    }
}
