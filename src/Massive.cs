/*
 * Runs a build-and-play level. While not playing, it copies the drag-and-drop slot grid into id
 * and rotation arrays each frame, and Play turns that grid into a "car" object made of prefab
 * parts laid out row by row. Static fields such as isPlaying, isPause, detailCount and the
 * counters are shared with other scripts, and Awake and Restart reset them. After spawning, Play
 * points the camera at the last part, looks for a spring and, after a short delay, collapses a
 * chain of linked springs. Restart ends a run without reloading the scene, while the pause,
 * restart, menu and next-level handlers drive UI, ads and scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Massive : MonoBehaviour
{
    [Header("Different")]

    public GameObject Panel;

    public GameObject PlayButtons;

    /// <summary>
    /// Copy of the build origin taken in Awake. Play and Restart copy it back into startPoint
    /// because Play moves startPoint while it lays out parts.
    /// </summary>
    public Vector2 temp;

    public static int flyCount = 0;

    public static bool tail = false;

    public static int springCount = 0;

    public Vector3 cameraStartPosition;

    public static int matches = 0;

    public GameObject buttons;

    public GameObject[] background;

    /// <summary>
    /// Play fills this with every part spawned under the car, in child order, for other scripts to
    /// read.
    /// </summary>
    public static GameObject[] carElements;

    /// <summary>
    /// False while building. Update only copies the slots while this is false, and Mission checks
    /// read it.
    /// </summary>
    public static bool isPlaying;

    public static bool isPause;

    /// <summary>
    /// Counts the parts spawned by Play. Play adds to it without resetting it, so Restart,
    /// PauseRestart and MissionsController.Start set it back to zero.
    /// </summary>
    public static int detailCount;

    [Header("Spawn")]
    public int playCameraSize = 12;

    public GameObject missionManager;

    public Transform missionsList;

    /// <summary>
    /// First child tagged "spring" that SearchSpring finds, and the starting point for
    /// SpringDetection.
    /// </summary>
    private GameObject firstSpring;

    /// <summary>
    /// Number of SpringDetection calls in the current run. A value above 1 means at least one
    /// linked spring was passed.
    /// </summary>
    private int iterationCount;

    public GameObject pause;

    public GameObject loading;

    public GameObject shadow;

    /// <summary>
    /// Static, so pauses keep counting across scene reloads. Every third PauseEnable shows an ad.
    /// </summary>
    private static int _pauseCounter = 0;

    private void Awake()
    {
        // Resets each background before any play. The shared statics are zeroed here because
        // static values survive scene loads.
        foreach(var item in background)
            item.GetComponent<ChangeBackground>().ResetBackground();
        isPlaying = false;
        matches = 0;
        tail = false;
        iterationCount = 0;
        springCount = 0;
        spawnCount = 0;
        flyCount = 0;
        
        temp = startPoint;
        // Arrays are sized from the grid. ids and rot_ids hold one entry per slot in row-major
        // order, so slots.Length must not exceed n * m.
        spawn_ids = new int[n, m];
        ids = new int[n * m];
        rot_ids = new Quaternion[n * m];
    }

    [Header("Spawn")]
    public GameObject[] slots;

    /// <summary>
    /// Flat id per slot, 0 for an empty slot. Update rewrites it every frame while not playing.
    /// </summary>
    private int[] ids;

    public Quaternion[] rot_ids;

    public GameObject[] prefabs;

    /// <summary>
    /// isPause and the sound flags are static, so they are cleared here on every scene start.
    /// </summary>
    private void Start()
    {
        isPause = false;
        soundPlay.playHover = false;
        soundPlay.playHelic = false;
    }
    /// <summary>
    /// World position of the top-left part. Play advances it while spawning, so it is restored from
    /// temp before each build.
    /// </summary>
    public Vector3 startPoint;

    public int[,] spawn_ids;
    /// <summary>
    /// n is the number of rows and m the number of columns Play reads from the flat slot array.
    /// </summary>
    public int n;
    public int m;

    private int k = 0, rot = 0;

    public static int spawnCount = 0;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }

        // Outside play, keeps the action buttons in step with matches and copies each slot's
        // placed part id and rotation.
        if (!isPlaying)
        {
            // With no matches, the buttons are animated out and then deactivated 0.3 s later by
            // EndDisable.
            if (matches <= 0) { matches = 0; DisableButtons();  } else { 
                buttons.SetActive(true); 
            }

            for (int i = 0; i < slots.Length; i++)
            {
                
                // A slot's first child is taken as its placed part. Its Id component gives the
                // value that Play later maps to a prefab.
                if (slots[i].transform.childCount > 0)
                {
                    ids[i] = slots[i].transform.GetChild(0).gameObject.GetComponent<Id>().id;
                    rot_ids[i] = slots[i].transform.GetChild(0).transform.rotation;
                }
                else
                {
                    // Empty slots become id 0, which Play skips while still advancing the column.
                    ids[i] = 0;
                    rot_ids[i] = Quaternion.identity;
                }
                
            }
        }
    }

    /// <summary>
    /// Plays the disable animation on each child button that has one, then hides the whole group
    /// after 0.3 s.
    /// </summary>
    private void DisableButtons()
    {
        for(int i = 0; i < buttons.transform.childCount; i++)
        {
            if (buttons.transform.GetChild(i).GetComponent<enableAnim>() != null) buttons.transform.GetChild(i).GetComponent<enableAnim>().Disable();
        }
        Invoke("EndDisable", 0.3f);
    }
    private void EndDisable()
    {
        buttons.SetActive(false);
    }
    /// <summary>
    /// Builds the car from the current slot ids and starts the run. It relies on Update having
    /// filled ids while the game was not playing.
    /// </summary>
    public void Play()
    {
        Timer.time = 0;
        // Backgrounds are switched off while parts are spawned and switched back on at the end.
        foreach(var item in background)
            item.SetActive(false);
        isPlaying = true;
        
        Time.timeScale = 0;
        Camera.main.GetComponent<SmoothCamera>().offset = new Vector2(2f, 1f);
        Camera.main.GetComponent<SmoothCamera>().sens = 60;

        // Restores the origin so that each Play after a Restart starts from the same spot.
        startPoint = temp;
        // Every part is parented to this tagged object, which is how SearchSpring and Restart find
        // them.
        var obj = new GameObject("Car");
        obj.tag = "car";
        obj.transform.position = startPoint;

        Panel.SetActive(false);
        PlayButtons.SetActive(true);

        // Unpacks the flat ids row by row, so slot k goes to row k / m and column k % m. With m =
        // 4, slot 6 lands in row 1, column 2.
        int k = 0;
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < m; j++)
            {
                spawn_ids[i, j] = ids[k++];
            }
        }
        // A cell with id v from 1 to 23 spawns prefabs[v - 1], so prefabs needs an entry for the
        // highest id used. Any other id, including 0, only leaves a gap.
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < m; j++)
            {
                // Cell (i, j) is placed at x + 1.32 * j and y - 1.29 * i, with z raised by 0.001
                // per row. For cell (2, 3) that is x + 3.96, y - 2.58 and z + 0.002.
                switch (spawn_ids[i, j])
                {
                    case 1:
                        {
                            detailCount++;
                            Instantiate(prefabs[0], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 2:
                        {
                            detailCount++;
                            Instantiate(prefabs[1], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 3:
                        {
                            detailCount++;
                            Instantiate(prefabs[2], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 4:
                        {
                            detailCount++;
                            Instantiate(prefabs[3], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 5:
                        {
                            detailCount++;
                            Instantiate(prefabs[4], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 6:
                        {
                            detailCount++;
                            Instantiate(prefabs[5], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 7:
                        {
                            detailCount++;
                            Instantiate(prefabs[6], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 8:
                        {
                            detailCount++;
                            Instantiate(prefabs[7], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 9:
                        {
                            detailCount++;
                            Instantiate(prefabs[8], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 10:
                        {
                            detailCount++;
                            Instantiate(prefabs[9], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 11:
                        {
                            detailCount++;
                            Instantiate(prefabs[10], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 12:
                        {
                            detailCount++;
                            Instantiate(prefabs[11], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 13:
                        {
                            detailCount++;
                            Instantiate(prefabs[12], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 14:
                        {
                            detailCount++;
                            Instantiate(prefabs[13], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 15:
                        {
                            detailCount++;
                            Instantiate(prefabs[14], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 16:
                        {
                            detailCount++;
                            Instantiate(prefabs[15], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 17:
                        {
                            detailCount++;
                            Instantiate(prefabs[16], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 18:
                        {
                            detailCount++;
                            Instantiate(prefabs[17], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 19:
                        {
                            detailCount++;
                            Instantiate(prefabs[18], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 20:
                        {
                            detailCount++;
                            Instantiate(prefabs[19], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 21:
                        {
                            detailCount++;
                            Instantiate(prefabs[20], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 22:
                        {
                            detailCount++;
                            Instantiate(prefabs[21], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    case 23:
                        {
                            detailCount++;
                            Instantiate(prefabs[22], startPoint, Quaternion.identity, obj.transform);
                            startPoint.x += 1.32f;
                            break;
                        }
                    default:
                        {
                            startPoint.x += 1.32f;
                            break;
                        }
                }
            }
            // After each row, moves down one row, raises z slightly and rewinds x by the m column
            // steps just taken.
            startPoint.y -= 1.29f;
            startPoint.z += 0.001f;
            startPoint.x -= 1.32f * m;
        }
        // Counts the parts actually spawned. Empty cells add nothing.
        spawnCount = obj.transform.childCount;
        // The camera follows the last spawned part. With no parts, GetChild(-1) throws and the
        // catch falls back to Restart.
        try
        {
            Camera.main.GetComponent<SmoothCamera>().target = obj.transform.GetChild(obj.transform.childCount - 1).gameObject;
            Camera.main.GetComponent<SmoothCamera>().StartCoroutine(Camera.main.GetComponent<SmoothCamera>().Animation(playCameraSize));
        } catch { Restart() ; }
        Time.timeScale = 1;
        // Looks for a spring among the car parts. The spring chain is only processed when one was
        // found, 0.1 s later.
        SearchSpring();
        if (firstSpring != null) StartCoroutine(StartDetection(0.1f));
        // Snapshot of the parts in child order for other scripts.
        carElements = new GameObject[obj.transform.childCount];
        for(int i = 0; i < obj.transform.childCount; i++)
        {
            carElements[i] = obj.transform.GetChild(i).gameObject;
        }
        foreach(var item in background)
            item.SetActive(true);
        PlayButtons.GetComponent<AllGrounded>().Search();
    }

    /// <summary>
    /// Ends a run without reloading the scene. It clears notifications and mission flags, resets
    /// shared statics and the camera, destroys every car object and shows the build panel again.
    /// </summary>
    public void Restart()
    {
        isPause = false;
        soundPlay.playHover = false;
        soundPlay.playHelic = false;
        missionManager.GetComponent<Notifications>().CancelInvoke("Disable");
        missionManager.GetComponent<Notifications>().Disable();
        Camera.main.GetComponent<SmoothCamera>().StopAllCoroutines();
        // Clearing check and isFail lets each Mission report again on the next run. Missions that
        // destroyed their component are skipped by the null check.
        for (int i = 0; i < missionsList.childCount; i++)
        {
            if (missionsList.GetChild(i).GetComponent<Mission>() != null)
            {
                missionsList.GetChild(i).GetComponent<Mission>().check = false;
                missionsList.GetChild(i).GetComponent<Mission>().isFail = false;
            }
        }
        detailCount = 0;
        foreach(var item in background)
            item.GetComponent<ChangeBackground>().ResetBackground();
        isPlaying = false;
        Wheel.rotate = true;
        iterationCount = 0;
        tail = false;
        springCount = 0;
        flyCount = 0;
        spawnCount = 0;
        Camera.main.GetComponent<SmoothCamera>().offset = Vector2.zero;
        Camera.main.GetComponent<SmoothCamera>().sens = 60;
        // The camera goes back to following the scene object named defaultCameraPosition, at
        // orthographic size 5.
        Camera.main.GetComponent<SmoothCamera>().target = GameObject.Find("defaultCameraPosition");
        
        startPoint = temp;
        // Destroys every object tagged car, together with all spawned parts, which are its
        // children.
        GameObject[] cars = GameObject.FindGameObjectsWithTag("car");
        for (int i = 0; i < GameObject.FindGameObjectsWithTag("car").Length; i++)
        {
            Destroy(cars[i]);
        }

        PlayButtons.SetActive(false);
        ControlButtons.i = 1;
        Camera.main.orthographicSize = 5;
        Panel.SetActive(true);
        Timer.time = 0;
        // The shadow overlay is faded out and the finish flag cleared only after a finished run.
        if(Finish.finished)
        {
            Finish.finished = false;
            isPause = false;
            shadow.GetComponent<Animation>().Play("shadowOff");
        }
    }

    /// <summary>
    /// Scans the children of each car object and keeps the first one tagged spring, stopping at the
    /// first match.
    /// </summary>
    void SearchSpring()
    {
        GameObject[] cars = GameObject.FindGameObjectsWithTag("car");
        for (int i = 0; i < GameObject.FindGameObjectsWithTag("car").Length; i++)
        {
            for (int j = 0; j < cars[i].transform.childCount; j++)
            {
                if (cars[i].transform.GetChild(j).gameObject.tag == "spring")
                {
                    firstSpring = cars[i].transform.GetChild(j).gameObject;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Walks a chain of springs linked through ItemDetectionSpring.ropeShooter, only when
    /// springCount is above 1. When a spring's ropeShooter is another spring, it destroys that
    /// spring's ItemDetectionSpring and LineRenderer and continues from it. Destroy takes effect at
    /// the end of the frame, so the recursive call can still read the component. When the walk
    /// reaches a non-spring after at least one hop, firstSpring's ropeShooter becomes its old
    /// connect, and its connect becomes that end object.
    /// </summary>
    void SpringDetection(GameObject spring)
    {
        if (springCount > 1)
        {
            iterationCount++;
            print(iterationCount);
            // Stops at a spring without the component, or at one linked to itself through
            // ropeShooter or connect.
            if (spring.GetComponent<ItemDetectionSpring>() == null || spring.GetComponent<ItemDetectionSpring>().ropeShooter == spring || spring.GetComponent<ItemDetectionSpring>().connect == spring) return;
            if(spring.GetComponent<ItemDetectionSpring>().ropeShooter.tag == "spring")
            {
                GameObject nextSpring = spring.GetComponent<ItemDetectionSpring>().ropeShooter;
                Destroy(spring.GetComponent<ItemDetectionSpring>().ropeShooter.GetComponent<ItemDetectionSpring>());
                Destroy(spring.GetComponent<ItemDetectionSpring>().ropeShooter.GetComponent<LineRenderer>());
                SpringDetection(nextSpring);
            }
            else
            {
                // Example: first spring A links to spring B, and B links to object C. The call on
                // A counts 1 and strips B. The call on B counts 2 and finds that C is not a
                // spring, so A.ropeShooter becomes A.connect and A.connect becomes C.
                if(iterationCount > 1)
                {
                    firstSpring.GetComponent<ItemDetectionSpring>().ropeShooter = firstSpring.GetComponent<ItemDetectionSpring>().connect;
                    firstSpring.GetComponent<ItemDetectionSpring>().connect = spring.GetComponent<ItemDetectionSpring>().ropeShooter;
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Empties the build grid by resetting matches and sending each draggable part in any slot back
    /// to its start parent through DragHandeler.
    /// </summary>
    public void Clear()
    {
        matches = 0;
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].transform.childCount > 0)
            {
                for (int j = 0; j < slots[i].transform.childCount; j++)
                {
                    if (slots[i].transform.GetChild(j).GetComponent<DragHandeler>() != null)
                    {
                        slots[i].transform.GetChild(j).GetComponent<DragHandeler>().toStartParent();
                    }
                }
            }

        }
    }
    /// <summary>
    /// Delays SpringDetection by the given seconds after Play. WaitForSeconds uses scaled time,
    /// which Play has already set back to 1.
    /// </summary>
    IEnumerator StartDetection(float time)
    {
        yield return new WaitForSeconds(time);
        SpringDetection(firstSpring);
        StopCoroutine("StartDetection");
    }

    /// <summary>
    /// Opens the pause overlay with its animations. On every third call, counted across scenes by
    /// the static counter, it shows an ad and restarts the count.
    /// </summary>
    public void PauseEnable()
    {
        isPause = true;
        pause.SetActive(true);
        pause.GetComponent<enablingSizeAnim>().Enable();
        shadow.SetActive(true);
        shadow.GetComponent<Animation>().Play("shadowOn");
        _pauseCounter++;
        if(_pauseCounter >= 3)
        {
            _pauseCounter = 0;
            Show_Ad.instance.Ad();
        }
    }
    /// <summary>
    /// Fades out the shadow and clears isPause. Unlike PauseEnable, it requests an ad on every
    /// call.
    /// </summary>
    public void PauseDisabe()
    {
        shadow.GetComponent<Animation>().Play("shadowOff");
        isPause = false;
        Show_Ad.instance.Ad();
    }

    /// <summary>
    /// Reloads the current scene for a fresh restart. This path also requests an ad through
    /// PauseDisabe. Time scale is reset first because it is global and persists through the scene
    /// load.
    /// </summary>
    public void PauseRestart()
    {
        isPause = false;
        detailCount = 0;
        Timer.time = 0;
        PauseDisabe();
        loading.SetActive(true);
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Restores normal time, which persists across scenes, shows the loading screen and opens the
    /// Menu scene.
    /// </summary>
    public void toMenu()
    {
        Time.timeScale = 1.0f;
        loading.SetActive(true);
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Loads the next scene in build order. LoadScene finishes on a later frame, so AdNext still
    /// runs after it.
    /// </summary>
    public void nextLevel()
    {
        isPause = false;
        loading.SetActive(true);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        Show_Ad.instance.AdNext();
    }
}
