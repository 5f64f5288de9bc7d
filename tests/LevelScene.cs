/*
 * Builds the level scene that editor and play tests run in, with a small grid, two inventory
 * holders and the objects the level scripts look up by name. Level first registers Menu (index 0)
 * and Level2 (index 2), then loads its builder as "Level" (index 1) through GameTest.Load and runs
 * the first frame. The protected fields keep references to the built objects so that tests reach
 * them directly. Part makes the part prefabs, Play fills the grid and starts the car, and
 * AddMission drives the mission form as a user would.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// A level scene as the game joins it: grid and inventory, camera, play buttons, missions, finish zone.
public abstract class LevelTest : GameTest
{
    protected Massive massive;
    protected GameObject canvas, error;
    protected Finish finish;
    protected Array missions;
    protected GameObject[] inventory;
    /// <summary>
    /// Copied into the Array's loadMissions during the build, so it takes effect only when set
    /// before Level.
    /// </summary>
    protected bool loadMissions;

    protected static GameObject Part(int id, string tag = "Untagged", Action<GameObject> more = null)
    {
        // Each call makes a new prefab: Part(5) gives "Part5" with an Id of 5, and more can add
        // components before it is stored.
        return Host.Prefab(() => { var g = new GameObject("Part" + id) { tag = tag }; g.AddComponent<Id>().id = id; more?.Invoke(g); return g; });
    }

    protected void Level(int n, int m, params GameObject[] prefabs)
    {
        // These builders let level code that loads Menu or Level2 find a scene; a name with no
        // builder only logs "couldn't be loaded".
        Host.AddScene("Menu", 0, () => new GameObject("Canvas"));
        Host.AddScene("Level2", 2, () => new GameObject("Canvas"));
        Load(() =>
        {
            canvas = new GameObject("Canvas");
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            var smooth = cam.AddComponent<SmoothCamera>();
            smooth.clampPositionBottomLeft = new Vector2(-100, -100);
            smooth.clampPositionTopRight = new Vector2(100, 100);
            new GameObject("defaultCameraPosition");
            new GameObject("Ads").AddComponent<Show_Ad>();
            new GameObject("Timer").AddComponent<Timer>();
            massive = new GameObject("Massive").AddComponent<Massive>();
            massive.Panel = Child(canvas, "Panel");
            // PlayButtons, Buttons, Pause, Loading and Shadow start inactive, and the scripts show
            // them when needed.
            massive.PlayButtons = Child(canvas, "PlayButtons", false);
            massive.PlayButtons.AddComponent<AudioSource>();
            massive.PlayButtons.AddComponent<AllGrounded>();
            Add<ClickScript>(massive.PlayButtons, "Gas");
            Add<ClickScript>(massive.PlayButtons, "Drag");
            massive.buttons = Child(canvas, "Buttons", false);
            Add<enableAnim>(massive.buttons, "Play");
            Add<enableAnim>(massive.buttons, "Clear");
            massive.background = new[] { new GameObject("Background") };
            massive.background[0].AddComponent<ChangeBackground>();
            var grid = Child(canvas, "Grid");
            // Slots are stored in one flat array of n*m, so Level(2, 2) makes slot0 to slot3 under
            // Grid.
            massive.slots = new GameObject[n * m];
            for (int i = 0; i < n * m; i++) massive.slots[i] = Child(grid, "slot" + i);
            // Two inventory holders; the drag tests take their blocks from these and check that
            // the blocks come back to them.
            inventory = new[] { Child(canvas, "inv0"), Child(canvas, "inv1") };
            massive.prefabs = prefabs;
            massive.n = n;
            massive.m = m;
            massive.pause = Child(canvas, "Pause", false);
            massive.pause.AddComponent<enablingSizeAnim>();
            massive.loading = Child(canvas, "Loading", false);
            massive.shadow = Child(canvas, "Shadow", false);
            massive.shadow.AddComponent<Animation>();

            var manager = new GameObject("Missions_manager");
            massive.missionManager = manager;
            var notifications = manager.AddComponent<Notifications>();
            // The notification panel gets the Complete, Fail and text labels it is filled through.
            notifications.timeNot = 1;
            notifications.notification = Child(canvas, "Notification", false).transform;
            foreach (string text in new[] { "Complete", "Fail", "text" }) Add<Text>(notifications.notification.gameObject, text);
            missions = manager.AddComponent<Array>();
            missions.loadMissions = loadMissions;
            var panel = Child(canvas, "Missions");
            // Massive and the Array share one transform, so the rows the Array creates are the
            // ones Massive sees.
            massive.missionsList = missions.missionsSpawn = Child(panel, "Missions_list").transform;
            manager.AddComponent<MissionsController>().missionsSpawn = missions.missionsSpawn;
            var progress = Child(panel, "Progress", false);
            Add<Text>(progress, "text");
            Add<Image>(progress, "fill");
            progress.AddComponent<MissionsProgress>();
            missions.typeMission = Add<Dropdown>(canvas, "Type");
            missions.value = Add<InputField>(canvas, "Value");
            // Each mission row has an Image, a Mission, a "text" label that the editor tests read
            // and an "Image" child.
            missions.mission = Host.Prefab(() =>
            {
                var g = new GameObject("Mission");
                g.AddComponent<Image>();
                g.AddComponent<Mission>();
                Add<Text>(g, "text");
                Add<Image>(g, "Image");
                return g;
            });
            // The error panel needs a Text child for the message and a Button child that closes
            // it; ErrorCatcher works on this panel.
            error = Child(canvas, "Error", false);
            Add<Text>(error, "Text");
            Add<Button>(error, "Button");
            new GameObject("Error_manager").AddComponent<ErrorCatcher>();

            finish = new GameObject("Finish").AddComponent<Finish>();
            finish.count = Add<Text>(canvas, "Count");
            finish.count.gameObject.AddComponent<Animation>();
            finish.count.gameObject.SetActive(false);
            finish.clearLevel = Child(canvas, "Clear", false);
            finish.clearLevel.AddComponent<enablingSizeAnim>();
            // Finish and Massive share one shadow object.
            finish.shadow = massive.shadow;
        });
    }

    // Puts a copy of each part into the grid slots (0 leaves a slot empty), as drops do, then plays.
    protected void Play(params int[] ids)
    {
        // Index i of ids is grid slot i and id 0 skips that slot, so Play(1, 0, 2) puts Part1 in
        // slot 0 and Part2 in slot 2.
        for (int i = 0; i < ids.Length; i++)
            if (ids[i] > 0) UnityEngine.Object.Instantiate(Part(ids[i]), massive.slots[i].transform);
        // A frame runs before Play so that the new copies go through their Start calls first.
        Host.Frame();
        massive.Play();
    }

    protected Mission AddMission(int type, string value)
    {
        missions.typeMission.value = type;
        missions.value.text = value;
        // The dropdown and input field are set first, as Create reads them; the row returned is
        // then the last child, which is the previous last row when Create adds none.
        missions.Create(type);
        return missions.missionsSpawn.GetChild(missions.missionsSpawn.childCount - 1).GetComponent<Mission>();
    }
}
