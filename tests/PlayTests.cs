/*
 * Checks playing a level: spawning the editor grid as a car, restarting, spring chains, pause and
 * scene changes, the finish zone countdown, missions with their notifications and progress,
 * bonuses, and dragging the camera. Level, Part, Play and AddMission build the level and its
 * missions, and massive and finish reach its main objects. Box makes a gravity-free body tagged
 * box whose collider is fed to the finish trigger by SendMessage. Bonus creates a bonusItem and
 * immediately sends it one trigger entry from the given body. Body makes a rigidbody on a chosen
 * layer and tag.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayTests : LevelTest
{
    [Fact]
    public void PlaySpawnsTheGridAsACar()
    {
        Level(2, 2, Part(1), Part(2));
        Play(1, 2, 0, 2);
        var car = GameObject.FindGameObjectsWithTag("car").Single();
        // Cells are spaced 1.32 across and 1.29 down. The third part also gets z 0.001.
        Assert.Equal(new[] { new Vector3(0, 0), new Vector3(1.32f, 0), new Vector3(1.32f, -1.29f, 0.001f) }, car.transform.Cast<Transform>().Select(t => t.position));
        Assert.Equal(new[] { "Part1(Clone)", "Part2(Clone)", "Part2(Clone)" }, Massive.carElements.Select(e => e.name));
        Assert.Equal(3, Massive.detailCount);
        Assert.Equal(3, Massive.spawnCount);
        // The camera follows the third part. After one second the camera size has settled at 12.
        Assert.Same(car.transform.GetChild(2).gameObject, Camera.main.GetComponent<SmoothCamera>().target);
        Assert.True(Massive.isPlaying && massive.PlayButtons.activeSelf && !massive.Panel.activeSelf);
        Host.RunSeconds(1);
        Assert.Equal(12, Camera.main.orthographicSize);
    }

    [Fact]
    public void PlayWithNoPartsRestarts()
    {
        Level(1, 2, Part(1));
        // Playing with no parts placed leaves no car and keeps the editor panel shown.
        massive.Play();
        Host.Frame();
        Assert.Empty(GameObject.FindGameObjectsWithTag("car"));
        Assert.True(massive.Panel.activeSelf && !massive.PlayButtons.activeSelf && !Massive.isPlaying);
    }

    [Fact]
    public void ChainOfTwoSpringsJoinsThePartsAroundIt()
    {
        // The spring part gets a LineRenderer and ItemDetectionSpring, so springs placed in a row
        // can join.
        GameObject spring = Part(2, "spring", g => { g.AddComponent<LineRenderer>(); g.AddComponent<ItemDetectionSpring>(); });
        Level(1, 4, Part(1), spring);
        Play(1, 2, 2, 1);
        Host.RunSeconds(0.2f);
        var parts = Massive.carElements;
        var first = parts[1].GetComponent<ItemDetectionSpring>();
        Assert.Equal(2, Massive.springCount);
        // In the two-spring chain the first spring links the parts on either side of it, and the
        // second spring loses its script. Its line starts at the far part.
        Assert.Same(parts[0], first.ropeShooter);
        Assert.Same(parts[3], first.connect);
        Assert.Null(parts[2].GetComponent<ItemDetectionSpring>());
        Assert.Equal(parts[3].transform.position, parts[1].GetComponent<LineRenderer>().GetPosition(0));
    }

    [Fact]
    public void RestartPutsTheEditorBack()
    {
        Level(1, 1, Part(1));
        Play(1);
        // A kind 1 mission with limit "0" fails within a second once the one-part car plays.
        var mission = AddMission(1, "0");
        Host.RunSeconds(1);
        Assert.True(mission.check && mission.isFail);
        // Finished is set first so the test can check that restart clears it.
        Finish.finished = true;
        massive.Restart();
        Host.RunSeconds(0.5f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("car"));
        Assert.False(mission.check || mission.isFail);
        // Restart returns the camera to size 5 on defaultCameraPosition and plays shadowOff.
        Assert.Equal(5, Camera.main.orthographicSize);
        Assert.Same(GameObject.Find("defaultCameraPosition"), Camera.main.GetComponent<SmoothCamera>().target);
        Assert.True(massive.Panel.activeSelf && !Finish.finished);
        Assert.Equal("shadowOff", massive.shadow.GetComponent<Animation>().played.Last());
    }

    [Fact]
    public void PauseAndNavigation()
    {
        Level(1, 1, Part(1));
        // kol is set to 2 before pausing and before unpausing, and each of those steps then
        // records activity calls.
        Show_Ad.kol = 2;
        // Pausing three times in a row still leaves one paused state. The menu scales from zero to
        // one over the next second.
        for (int i = 0; i < 3; i++) massive.PauseEnable();
        Assert.True(Massive.isPause && massive.pause.activeSelf && massive.shadow.activeSelf);
        Assert.Equal(Vector3.zero, massive.pause.transform.localScale);
        Host.RunSeconds(1);
        Assert.Equal(Vector3.one, massive.pause.transform.localScale);
        Assert.NotEmpty(Host.activityCalls);
        Host.activityCalls.Clear();
        Show_Ad.kol = 2;
        massive.PauseDisabe();
        Assert.False(Massive.isPause);
        Assert.Equal("shadowOff", massive.shadow.GetComponent<Animation>().played.Last());
        Assert.NotEmpty(Host.activityCalls);
        var old = massive;
        massive.PauseRestart();
        Host.Frame();
        // PauseRestart destroys the old Massive and reloads the Level scene.
        Assert.False(old);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Host.activityCalls.Clear();
        // The reloaded scene's Massive is found fresh, since the field still points at the
        // destroyed one. nextLevel moves to build index 2.
        Object.FindObjectOfType<Massive>().nextLevel();
        Host.Frame();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.NotEmpty(Host.activityCalls);
        // The level is rebuilt so toMenu has a live Massive to call.
        Level(1, 1, Part(1));
        massive.toMenu();
        Host.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    void Box(out GameObject box, out Collider2D collider)
    {
        box = new GameObject("Box") { tag = "box" };
        box.AddComponent<Rigidbody2D>().gravityScale = 0;
        collider = box.AddComponent<Collider2D>();
    }

    [Fact]
    public void FinishZoneCountsDownAndFinishes()
    {
        Level(1, 1, Part(1));
        Box(out var box, out var collider);
        int ads = 0;
        // Each of three runs starts the countdown at "3", shows "1" after 2.1 seconds and finishes
        // by 4.2 seconds. Only one run in total makes an activity call.
        for (int run = 0; run < 3; run++)
        {
            // Playing is set again each run because finishing clears it.
            Massive.isPlaying = true;
            Host.activityCalls.Clear();
            finish.gameObject.SendMessage("OnTriggerStay2D", collider);
            Assert.Equal("3", finish.count.text);
            Host.RunSeconds(2.1f);
            Assert.Equal("1", finish.count.text);
            Host.RunSeconds(2.1f);
            ads += Host.activityCalls.Count;
            finish.gameObject.SendMessage("OnTriggerExit2D", collider);
        }
        Assert.Equal(new[] { "countdown", "countdown", "countdown", "countdown" }, finish.count.GetComponent<Animation>().played.Take(4));
        Assert.True(Finish.finished && !Massive.isPlaying && finish.clearLevel.activeSelf && massive.shadow.activeSelf);
        // Finishing sets the box's gravity scale to 20.
        Assert.Equal(20, box.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(1, ads);
    }

    [Fact]
    public void LeavingTheZoneStopsTheCountdown()
    {
        Level(1, 1, Part(1));
        Box(out _, out var collider);
        Massive.isPlaying = true;
        Finish.finished = false;
        finish.gameObject.SendMessage("OnTriggerStay2D", collider);
        Host.RunSeconds(1.5f);
        // Leaving after 1.5 seconds stops the countdown. Four more seconds pass with no finish, a
        // hidden counter and play still running.
        finish.gameObject.SendMessage("OnTriggerExit2D", collider);
        Host.RunSeconds(4);
        Assert.False(finish.count.gameObject.activeSelf || Finish.finished || Finish.isRun);
        Assert.True(Massive.isPlaying);
    }

    [Fact]
    public void MissionsArePassedAndShown()
    {
        // A unique level name keeps these missions apart from other tests' saved missions.
        SavingSandboxLevel.levelName = "Missions";
        Level(1, 1, Part(1));
        missions.loadMissions = true;
        Child(massive.missionsList.gameObject, "Passed");
        AddMission(0, "10");
        AddMission(2, "2");
        AddMission(1, "4");
        // Bonuses, part count and finished are set directly so all three missions pass within 0.6
        // seconds. The notification hides again about a second later.
        Array.checkBonuses = 2;
        Massive.isPlaying = true;
        Massive.detailCount = 3;
        Finish.finished = true;
        Host.RunSeconds(0.6f);
        var notification = massive.missionManager.GetComponent<Notifications>().notification;
        Assert.True(notification.gameObject.activeSelf && notification.Find("Complete").gameObject.activeSelf);
        Host.RunSeconds(1.1f);
        Assert.False(notification.gameObject.activeSelf);
        var progress = massive.missionsList.parent.Find("Progress").gameObject;
        progress.SetActive(true);
        // All three passed gives 100% text and a full fill.
        Assert.Equal("100% 完成", progress.transform.Find("text").GetComponent<Text>().text);
        Assert.Equal(1, progress.transform.Find("fill").GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void TimeMissionFailsPastItsLimitAndCoinsFailWhenTheCountdownRunsFirst()
    {
        SavingSandboxLevel.levelName = "Failing";
        Level(1, 1, Part(1));
        // A kind 0 mission with limit "1" is still fine at 0.6 seconds and failed by 1.2. Its text
        // shows "00:01".
        var time = AddMission(0, "1");
        var coins = AddMission(2, "3");
        Massive.isPlaying = true;
        Host.RunSeconds(0.6f);
        Assert.False(time.isFail);
        Host.RunSeconds(0.6f);
        Assert.True(time.isFail);
        var notification = massive.missionManager.GetComponent<Notifications>().notification;
        Assert.True(notification.Find("Fail").gameObject.activeSelf);
        Assert.Equal("00:01内完成", notification.Find("text").GetComponent<Text>().text);
        Assert.False(coins.isFail);
        // One frame with isRun set fails the kind 2 mission. It is reset so later code does not
        // see a running countdown.
        Finish.isRun = true;
        Host.Frame();
        Finish.isRun = false;
        Assert.True(coins.isFail);
        var progress = massive.missionsList.parent.Find("Progress").gameObject;
        progress.SetActive(true);
        Assert.Equal("0% 完成", progress.transform.Find("text").GetComponent<Text>().text);
    }

    static GameObject Bonus(GameObject body)
    {
        var bonus = new GameObject("Bonus").AddComponent<bonusItem>();
        bonus.isBonus = true;
        bonus.breakIce = Part(9);
        // Uses the body's existing collider when it has one, otherwise adds one, so entering twice
        // reuses the same collider.
        bonus.SendMessage("OnTriggerEnter2D", body.GetComponent<Collider2D>() ?? body.AddComponent<Collider2D>());
        return bonus.gameObject;
    }

    static GameObject Body(int layer = 0, string tag = "Untagged")
    {
        var body = new GameObject("Body") { layer = layer, tag = tag };
        body.AddComponent<Rigidbody2D>();
        return body;
    }

    [Fact]
    public void BonusBreaksAndCountsOnce()
    {
        Array.checkBonuses = 0;
        var body = Body();
        var bonus = Bonus(body);
        // A second entry from the same body must not count again. The bonus is destroyed and the
        // Part9 clone appears.
        bonus.SendMessage("OnTriggerEnter2D", body.GetComponent<Collider2D>());
        Host.Frame();
        Assert.False(bonus);
        Assert.Equal(1, Array.checkBonuses);
        Assert.NotNull(GameObject.Find("Part9(Clone)"));
    }

    [Fact]
    public void BonusIgnoresLayer10StonesAndBodiesWithoutRigidbody()
    {
        Array.checkBonuses = 0;
        // A body on layer 10, a stone-tagged body and a body with no rigidbody all leave their
        // bonus in place and uncounted.
        var bonuses = new[] { Bonus(Body(10)), Bonus(Body(0, "stone")), Bonus(new GameObject("Ghost")) };
        Host.Frame();
        Assert.All(bonuses, b => Assert.True(b));
        Assert.Equal(0, Array.checkBonuses);
    }

    [Fact]
    public void DraggingMovesTheCameraInsideItsClamp()
    {
        Level(1, 1, Part(1));
        new GameObject("Drag").AddComponent<MouseTransform>();
        Host.RunSeconds(1);
        // After one second the camera size is 14, and beginning a touch sets the max size to 28.
        Assert.Equal(14, Camera.main.orthographicSize);
        Host.Touch(new Vector3(960, 540), TouchPhase.Began);
        Host.Frame();
        Assert.True(SmoothCamera.search);
        Assert.Equal(28, CameraHandler.maxSize);
        Host.Touch(new Vector3(860, 540), TouchPhase.Moved);
        Host.Frame();
        // A 100-pixel move left shifts the camera right by 100 × 14 / 540 world units.
        Assert.Equal(100 * 14 / 540f, Camera.main.transform.position.x, 3);
        Massive.isPause = true;
        // While paused, a move does not shift the camera.
        Host.Touch(new Vector3(0, 540), TouchPhase.Moved);
        Host.Frame();
        Assert.Equal(100 * 14 / 540f, Camera.main.transform.position.x, 3);
        Massive.isPause = false;
        // A huge move is clamped at x = 94.
        Host.Touch(new Vector3(-100000, 540), TouchPhase.Moved);
        Host.Frame();
        Assert.Equal(94, Camera.main.transform.position.x);
    }
}
