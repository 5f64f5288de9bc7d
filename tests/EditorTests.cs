/*
 * Checks the level editor on the scene that LevelTest builds. The block inventory is read from a
 * per-level .blocks file. Missions are created, written line by line to a .miss file, deleted and
 * loaded back, and bad input brings up the error panel. Blocks are dragged between inventory and
 * grid to build the car. Files are kept in the test's data folder under the name held in the
 * static SavingSandboxLevel.levelName, so each test sets that name first.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EditorTests : LevelTest
{
    /// <summary>
    /// For example, levelName "Blocks" with ".blocks" gives Blocks.blocks inside the test's data
    /// folder.
    /// </summary>
    string LevelFile(string extension) { return Path.Combine(data, SavingSandboxLevel.levelName + extension); }
    /// <summary>
    /// Reads the label of each mission row, in child order, from its child named "text".
    /// </summary>
    string[] Texts() { return missions.missionsSpawn.Cast<Transform>().Select(t => t.Find("text").GetComponent<Text>().text).ToArray(); }

    [Fact]
    public void InventoryComesFromTheLevelsBlocksFile()
    {
        SavingSandboxLevel.levelName = "Blocks";
        // A load without isLoad writes the default inventory, 3 of id 1 and 2 of id 2, one JSON
        // line each.
        Load(() => new GameObject("Blocks").AddComponent<Blocks_manager>());
        Assert.Equal(new[] { "{\"id\":1,\"count\":3}", "{\"id\":2,\"count\":2}" }, File.ReadAllLines(LevelFile(".blocks")));
        // The rewritten file lists id 2 once, id 7 zero times and id 1 twice.
        File.WriteAllLines(LevelFile(".blocks"), new[] { "{\"id\":2,\"count\":1}", "{\"id\":7,\"count\":0}", "{\"id\":1,\"count\":2}" });
        GameObject[] slots = null;
        Load(() =>
        {
            var blocks = new GameObject("Blocks").AddComponent<Blocks_manager>();
            // With isLoad set, the manager builds from the file just written: slot 0 gets one id 2
            // block and slot 1 two id 1 blocks, and the entry with count 0 makes no block and
            // takes no slot.
            blocks.isLoad = true;
            blocks.instBlocks = new[] { Part(1), Part(2), Part(7) };
            blocks.slots = slots = new[] { new GameObject("s0"), new GameObject("s1") };
        });
        Assert.Equal(new[] { 2 }, slots[0].transform.Cast<Transform>().Select(t => t.GetComponent<Id>().id));
        Assert.Equal(new[] { 1, 1 }, slots[1].transform.Cast<Transform>().Select(t => t.GetComponent<Id>().id));
    }

    [Fact]
    public void MissionsAreAddedSavedDeletedAndLoaded()
    {
        SavingSandboxLevel.levelName = "Edit";
        Level(1, 1, Part(1));
        // Type 0 is a time given in seconds: 125 shows as 02:05. Type 1 with value 5 shows 6 as
        // the part limit. Type 2 counts bonuses.
        AddMission(0, "125");
        AddMission(1, "5");
        AddMission(2, "3");
        Assert.Equal(new[] { "02:05内完成", "造出6以内零件的车", "收集3个奖金" }, Texts());
        Assert.Equal("{\"missionType\":1,\"value\":5}", File.ReadAllLines(LevelFile(".miss"))[1]);
        // Delete removes the newest row: the reload below still shows the time and part missions,
        // and after that the bonus mission added next.
        missions.Delete();
        Assert.Equal(2, File.ReadAllLines(LevelFile(".miss")).Length);
        AddMission(2, "4");
        // loadMissions is copied into the Array while the scene is built, so it must be set before
        // Level runs again.
        loadMissions = true;
        Level(1, 1, Part(1));
        Assert.Equal(new[] { "02:05内完成", "造出6以内零件的车", "收集4个奖金" }, Texts());
        // The loaded row keeps the number as well as the text: countBonuses is 4.
        Assert.Equal(4, missions.missionsSpawn.GetChild(2).GetComponent<Mission>().countBonuses);
    }

    [Fact]
    public void EmptyValueAndASecondMissionOfATypeShowErrors()
    {
        SavingSandboxLevel.levelName = "Errors";
        Level(1, 1, Part(1));
        AddMission(0, "45");
        // A second type-0 mission is refused with the panel's text, and clicking the panel's
        // Button hides it again.
        AddMission(0, "30");
        Assert.True(error.activeSelf);
        Assert.Equal("你已经添加了一个时间任务", error.transform.Find("Text").GetComponent<Text>().text);
        error.transform.Find("Button").GetComponent<Button>().onClick.Invoke();
        Assert.False(error.activeSelf);
        // An empty value is refused too, so only the 45-second mission, shown as 00:45, is listed.
        AddMission(1, "");
        Assert.Equal("请输入一个有效的数值", error.transform.Find("Text").GetComponent<Text>().text);
        Assert.Equal(new[] { "00:45内完成" }, Texts());
    }

    [Fact]
    public void DeleteWithNoMissionsAMissingFileAndInspectorMissions()
    {
        SavingSandboxLevel.levelName = "None";
        loadMissions = true;
        // With no .miss file for "None", loading logs "No missions." and turns the Array's
        // loadMissions off.
        Assert.Contains("No missions.", Output(() => Level(1, 1, Part(1))));
        Assert.False(missions.loadMissions);
        Assert.Contains("Missions count = 0", Output(missions.Delete));
        missions.missionText = "Collect 4 bonus";
        missions.missionType = Array.MissionType.Bonuses;
        missions.bonusesCount = 4;
        // Create without a type takes the inspector fields, and the Array's Bonuses type becomes
        // Mission.MissionType.Bonuses on the row; this path writes no .miss file.
        missions.Create();
        var mission = missions.missionsSpawn.GetChild(0).GetComponent<Mission>();
        Assert.Equal((Mission.MissionType.Bonuses, 4, "Collect 4 bonus"), (mission.missionType, mission.countBonuses, mission.missionText));
        Assert.False(File.Exists(LevelFile(".miss")));
    }

    [Fact]
    public void DraggingBlocksOntoTheGridBuildsTheCar()
    {
        Level(2, 2, Part(1));
        // Each block is a copy of a part prefab with DragHandeler and forRotationGrid (rotation
        // set true), put into the given inventory holder.
        GameObject Block(int id, int slot)
        {
            var prefab = Part(id, more: g => { g.AddComponent<DragHandeler>(); g.AddComponent<forRotationGrid>().rotation = true; });
            return Object.Instantiate(prefab, inventory[slot].transform);
        }
        void Drop(GameObject block, GameObject target)
        {
            var handler = block.GetComponent<DragHandeler>();
            // Every drop uses the same pointer, whose pointerEnter is the target; null means
            // nothing is under the pointer.
            var pointer = new PointerEventData { pointerEnter = target, position = new Vector2(5, 5) };
            handler.OnBeginDrag(pointer);
            handler.OnDrag(pointer);
            handler.OnEndDrag(pointer);
        }
        GameObject a = Block(1, 0), b = Block(1, 0), c = Block(5, 1);
        // By the time the copies exist, the id 1 blocks have had rotation turned off while the id
        // 5 block keeps it on.
        Assert.False(a.GetComponent<forRotationGrid>().rotation);
        Assert.True(c.GetComponent<forRotationGrid>().rotation);
        Host.Frame();
        // Dropping on the free grid slot 1 parents the block there, and one frame later the
        // Play/Clear buttons are shown.
        Drop(a, massive.slots[1]);
        Assert.Same(massive.slots[1].transform, a.transform.parent);
        Host.Frame();
        Assert.True(massive.buttons.activeSelf);
        // A drop on the occupied slot 1 sends the block back to its inventory holder, and a drop
        // on nothing does the same.
        Drop(b, massive.slots[1]);
        Drop(c, null);
        Assert.Same(inventory[0].transform, b.transform.parent);
        Assert.Same(inventory[1].transform, c.transform.parent);
        Drop(c, massive.slots[2]);
        c.transform.rotation = Quaternion.Euler(0, 0, 90);
        Drop(a, massive.slots[3]);
        // With c in slot 2, turned 90 degrees, and a moved to slot 3, the static Massive.matches
        // is 2.
        Assert.Equal(2, Massive.matches);
        Host.Frame();
        // The next frame stores slot 2's rotation, and its z is compared to 3 decimal places.
        Assert.Equal(90, massive.rot_ids[2].eulerAngles.z, 3);
        // Clear returns each grid block to the inventory holder it came from.
        massive.Clear();
        Assert.Same(inventory[0].transform, a.transform.parent);
        Assert.Same(inventory[1].transform, c.transform.parent);
        Host.RunSeconds(0.1f);
        // The buttons then shrink over time: after 0.1 s the first child's scale is part way down,
        // and after 0.4 s in all the buttons are hidden.
        Assert.InRange(massive.buttons.transform.GetChild(0).localScale.x, 0.01f, 0.9f);
        Host.RunSeconds(0.3f);
        Assert.False(massive.buttons.activeSelf);
    }
}
