/*
 * Builds a mission list of at most one time-limit, one part-count and one bonus mission as child
 * UI entries under missionsSpawn, and stores it as one JSON line per mission in a ".miss" file
 * named after SavingSandboxLevel.levelName in persistentDataPath. Create(int) reads the value from
 * the InputField and the type from the Dropdown, formats the text, spawns a Mission and saves
 * unless loadMissions is set. Load replays each saved line through those same UI fields and
 * Create(int). Delete removes the newest entry and rewrites the file. The isTime, isDetails and
 * isBonuses flags enforce the one-per-type limit.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Array : MonoBehaviour
{
    public enum MissionType
    {
        Time,
        CountDetails,
        Bonuses
    }

    [Header("Missions gameobjects")]
    public Transform missionsSpawn;
    public GameObject mission;

    [Header("Mission text")]
    public string missionText;
    public MissionType missionType;
    public Dropdown typeMission;
    public InputField value;

    [Header("Time")]
    public int time;

    [Header("Details")]
    public int detailCount;

    [Header("Details")]
    public int bonusesCount;

    /// <summary>
    /// Reset in Start because a static keeps its value across scene reloads.
    /// </summary>
    public static int checkBonuses = 0;

    /// <summary>
    /// Serialized form of one mission: missionType 0 is time, 1 is part count, 2 is bonuses,
    /// matching the dropdown indices that Create(int) reads.
    /// </summary>
    [System.Serializable] class sMission
    {
        public int missionType;
        public int value;
    }

    /// <summary>
    /// Set when a mission of that type is added and cleared by Delete, so each type can be added
    /// only once.
    /// </summary>
    bool isTime = false;
    bool isDetails = false;
    bool isBonuses = false;

    /// <summary>
    /// When set in the inspector, Start loads the saved missions; while it is true, Create(int)
    /// does not save, and Load clears it at the end.
    /// </summary>
    public bool loadMissions = false;

    void Start()
    {
        checkBonuses = 0;
        if (loadMissions)
        {
            Load();
        }
    }

    /// <summary>
    /// Spawns one entry from the inspector fields without setting the one-per-type flags or saving,
    /// so the entry is written only when a later Saving runs.
    /// </summary>
    public void Create()
    {
        Transform _mission = Instantiate(mission, missionsSpawn, true).transform;
        _mission.Find("text").GetComponent<Text>().text = missionText;
        _mission.Find("text").GetComponent<Text>().font = Resources.Load<Font>("SourceHanSansCN-Medium");
        _mission.parent = missionsSpawn;
        // Instantiating with worldPositionStays true keeps the world scale, so localScale is reset
        // to one under the spawn parent.
        _mission.localScale = Vector3.one;
        Mission _missionComponent = _mission.GetComponent<Mission>();
        _missionComponent.notifications = gameObject.GetComponent<Notifications>(); _missionComponent.missionText = missionText;
        switch (missionType)
        {
            case MissionType.Time:
                _missionComponent.missionType = Mission.MissionType.Time;
                _missionComponent.time = time;
                break;
            case MissionType.CountDetails:
                _missionComponent.countDetails = detailCount;
                _missionComponent.missionType = Mission.MissionType.CountDetails;
                break;
            case MissionType.Bonuses:
                _missionComponent.countBonuses = bonusesCount;
                _missionComponent.missionType = Mission.MissionType.Bonuses;
                break;
        }
    }

    public void Saving()
    {
        if (File.Exists(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".miss") == false)
        {
            // Dispose closes the handle that File.Create opens, so the write below can open the
            // file.
            File.Create(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".miss").Dispose();
        }
        // Lines follow child order, and every child of missionsSpawn must carry a Mission
        // component.
        string[] data = new string[missionsSpawn.childCount];
        for (int i = 0; i < missionsSpawn.childCount; i++)
        {
            Mission _missionChild = missionsSpawn.GetChild(i).GetComponent<Mission>();
            sMission _missions = new sMission();
            switch (_missionChild.missionType)
            {
                case Mission.MissionType.Time:
                    _missions.missionType = 0;
                    _missions.value = _missionChild.time;
                    break;
                case Mission.MissionType.CountDetails:
                    _missions.missionType = 1;
                    _missions.value = _missionChild.countDetails;
                    break;
                case Mission.MissionType.Bonuses:
                    _missions.missionType = 2;
                    _missions.value = _missionChild.countBonuses;
                    break;
            }
            // A 125-second time mission becomes {"missionType":0,"value":125}.
            data[i] = JsonUtility.ToJson(_missions);
        }
        File.WriteAllLines(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".miss", data);
    }

    public void Load()
    {
        string[] data;
        if (File.Exists(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".miss"))
        {
            data = File.ReadAllLines(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName + ".miss");
        }
        else
        {
            // Without a file, nothing is spawned and loadMissions is cleared, so later additions
            // save normally.
            print("No missions.");
            loadMissions = false;
            return;
        }

        for (int i = 0; i < data.Length; i++)
        {
            // Each line passes through the same one-per-type checks as manual input, so the flags
            // match the loaded entries; when started from Start, loadMissions is still true and
            // Create(int) does not rewrite the file per line.
            sMission _missions = JsonUtility.FromJson<sMission>(data[i]);
            value.text = _missions.value.ToString();
            typeMission.value = _missions.missionType;
            Create(typeMission.value);
        }
        // Clears the input so the last loaded value does not stay in the field.
        value.text = string.Empty;
        loadMissions = false;
    }

    public void Create(int type)
    {
        ErrorCatcher _errorManager = GameObject.Find("Error_manager").GetComponent<ErrorCatcher>();
        // Only empty text is rejected here; non-numeric text reaches Convert.ToInt32, which throws
        // FormatException.
        if (value.text.Length <= 0)
        {
            _errorManager.Error("请输入一个有效的数值");
            return;
        }

        // The argument is replaced by the dropdown's current index, so the type is chosen through
        // typeMission; an index other than 0, 1 or 2 skips both switches and reuses the previous
        // missionText.
        type = typeMission.value;

        switch (type)
        {
            case 0:
 
                // Seconds become mm:ss with zero padding: 125 gives 2 minutes and 5 seconds, so
                // "02:05"; 6000 gives "100:00".
                if (System.Convert.ToInt32(value.text) > 59 && isTime == false)
                {
                    string minutes;
                    if (System.Convert.ToInt32(value.text) / 60 < 10) minutes = '0' + (System.Convert.ToInt32(value.text) / 60).ToString();
                    else minutes = (System.Convert.ToInt32(value.text) / 60).ToString();
                    string seconds;
                    if (System.Convert.ToInt32(value.text) % 60 < 10) seconds = '0' + (System.Convert.ToInt32(value.text) % 60).ToString();
                    else seconds = (System.Convert.ToInt32(value.text) % 60).ToString();
                    missionText = minutes + ':' + seconds + "内完成";
                    isTime = true;
                }
                else if (isTime == false)
                {
                    string minutes;
                    if (System.Convert.ToInt32(value.text) / 60 < 10) minutes = '0' + (System.Convert.ToInt32(value.text) / 60).ToString();
                    else minutes = (System.Convert.ToInt32(value.text) / 60).ToString();
                    string seconds;
                    if (System.Convert.ToInt32(value.text) % 60 < 10) seconds = '0' + (System.Convert.ToInt32(value.text) % 60).ToString();
                    else seconds = (System.Convert.ToInt32(value.text) % 60).ToString();
                    isTime = true;
                    missionText = minutes + ':' + seconds + "内完成";
                }
                else
                {
                    _errorManager.Error("你已经添加了一个时间任务");
                    return;
                }
                break;

            case 1:
                if (isDetails == false)
                {
                    isDetails = true;
                    // The displayed count is the entered value plus one, so 10 shows 11, while
                    // countDetails below stores 10.
                    missionText = "造出" + (System.Convert.ToInt32(value.text) + 1f) + "以内零件的车";
                }
                else
                {
                    _errorManager.Error("你已经添加了一个零件任务");
                    return;
                }
                break;
                case 2:
                if (isBonuses == false)
                {
                    isBonuses = true;
                    missionText = "收集" + System.Convert.ToInt32(value.text) + "个奖金";
                }
                else
                {
                    _errorManager.Error("你已经添加了一个奖金任务");
                    return;
                }
                break;
        }
        // The spawn steps match the no-argument Create, except that no font is loaded.
        Transform _mission = Instantiate(mission, missionsSpawn, true).transform;
        _mission.Find("text").GetComponent<Text>().text = missionText;
        _mission.parent = missionsSpawn;
        _mission.localScale = Vector3.one;
        Mission _missionComponent = _mission.GetComponent<Mission>();
        _missionComponent.notifications = gameObject.GetComponent<Notifications>(); _missionComponent.missionText = missionText;
        switch (type)
        {
            case 0:
                _missionComponent.missionType = Mission.MissionType.Time;
                _missionComponent.time = System.Convert.ToInt32(value.text);
                break;
            case 1:
                _missionComponent.countDetails = System.Convert.ToInt32(value.text);
                _missionComponent.missionType = Mission.MissionType.CountDetails;
                break;
            case 2:
                _missionComponent.countBonuses = System.Convert.ToInt32(value.text);
                _missionComponent.missionType = Mission.MissionType.Bonuses;
                break;
        }
        // Skipped during Load so the file being replayed is not rewritten for each line.
        if (loadMissions == false)
        {
            Saving();
        }
    }

    public void Delete()
    {
        try
        {
            // Clears the flag of the newest entry's type so that type can be added again.
            if (missionsSpawn.GetChild(missionsSpawn.childCount - 1).gameObject.GetComponent<Mission>().missionType == Mission.MissionType.Time)
            {
                isTime = false;
            }
            else if (missionsSpawn.GetChild(missionsSpawn.childCount - 1).gameObject.GetComponent<Mission>().missionType == Mission.MissionType.CountDetails)
            {
                isDetails = false;
            }
            else if (missionsSpawn.GetChild(missionsSpawn.childCount - 1).gameObject.GetComponent<Mission>().missionType == Mission.MissionType.Bonuses)
            {
                isBonuses = false;
            }
            // Immediate destruction lowers childCount before Saving walks the children, so the
            // removed entry is not written back.
            DestroyImmediate(missionsSpawn.GetChild(missionsSpawn.childCount - 1).gameObject);
            Saving();
        }
        catch
        {
            // With no entries, GetChild(-1) throws, and the file is left as it was.
            print("Missions count = 0");
        }
    }
}
