/*
 * Checks the menu scene and the UI scripts it shares with levels. Menu loads the scenes that
 * Scenes.Register sets up, like a new start of the game, so that state kept in PlayerPrefs shows
 * on the second load. That state covers privacy consent, stored levels and publish flags. The
 * other tests each build a small scene for one script: the text and font replacement, the back key
 * handled by Zalrelix, button scaling, the frame counter, screen-width layout and objects kept
 * over scene loads. Host runs the frames, time, keys and screen size that these scripts react to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    // A new start of the game's menu, as the start loads it.
    static CreateLevel Menu()
    {
        // levelCount is static, so it is set back to 0 before each load; the reloaded rows then
        // get ids 0 and 1 again, as on a fresh start.
        CreateLevel.levelCount = 0;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Host.Frame();
        return CreateLevel.instance;
    }

    static string[] Rows(CreateLevel create)
    {
        // Each row reads as "label id type", for example "Rocket 0 2": the label's text, then the
        // Id of the id child and of the type child.
        return create.table.Cast<Transform>().Select(r => r.Find("label/Text").GetComponent<Text>().text + " " + r.Find("id").GetComponent<Id>().id + " " + r.Find("type").GetComponent<Id>().id).ToArray();
    }

    static void Escape()
    {
        // The key is held down for exactly one frame and then released, so each call counts as one
        // press.
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Host.Release(KeyCode.Escape);
    }

    [Fact]
    public void PrivacyIsAskedOnceThenOnlyExitIsShown()
    {
        // On the first run the dialog shows agree and refuse but no exit.
        Menu();
        var privacy = Object.FindObjectOfType<Private_controll>();
        Assert.True(privacy.ShowPrivate.activeSelf && privacy.agree.activeSelf && privacy.refuse.activeSelf && !privacy.exit.activeSelf);
        privacy.ClickTerm();
        Assert.True(privacy.content_term.activeSelf && !privacy.content_private.activeSelf);
        privacy.ClickPrivate();
        Assert.True(!privacy.content_term.activeSelf && privacy.content_private.activeSelf);
        // Agree stores AgreePrivate = 1, and the next load of the menu shows only the exit button.
        privacy.Agree();
        Assert.Equal(1, PlayerPrefs.GetInt("AgreePrivate"));
        Assert.False(privacy.ShowPrivate.activeSelf);
        Menu();
        privacy = Object.FindObjectOfType<Private_controll>();
        Assert.True(!privacy.ShowPrivate.activeSelf && !privacy.agree.activeSelf && !privacy.refuse.activeSelf && privacy.exit.activeSelf);
    }

    [Fact]
    public void LevelsAreAddedStoredAndListedAgain()
    {
        var create = Menu();
        // With no levels stored, the new-level button's Animator is on; after levels exist and are
        // reloaded it is off.
        Assert.True(create.newLevelButton.GetComponent<Animator>().enabled);
        create.levelName.text = "Rocket";
        create.levelType.value = 2;
        create.Check();
        create.levelName.text = "";
        // An empty name is stored as "未命名" with the next id, 1.
        create.Check();
        Assert.Equal(new[] { "Rocket 0 2", "未命名 1 2" }, Rows(create));
        // Two rows give the table a height of 240.
        Assert.Equal(240, create.table.GetComponent<RectTransform>().sizeDelta.y);
        create.table.GetChild(0).Find("upok").gameObject.SetActive(true);
        // The save lands between 0.1 s and 0.3 s: published0 is still 0 at the first check and 1
        // at the second.
        create.Saver();
        Host.RunSeconds(0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("published0"));
        Host.RunSeconds(0.2f);
        Assert.Equal(1, PlayerPrefs.GetInt("published0"));
        create = Menu();
        Assert.Equal(new[] { "Rocket 0 2", "未命名 1 2" }, Rows(create));
        Assert.True(create.table.GetChild(0).Find("upok").gameObject.activeSelf && !create.table.GetChild(0).Find("upload").gameObject.activeSelf);
        Assert.False(create.newLevelButton.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void SearchFiltersRowsAndGetLevelFindsANetId()
    {
        var create = Menu();
        foreach (string name in new[] { "Rocket", "Boat" })
        {
            create.levelName.text = name;
            create.Check();
        }
        create.table.GetChild(1).Find("netid").GetComponent<Id>().id = 7;
        // "ock" matches inside "Rocket" but not "Boat", and the cancel button shows while the
        // filter text is not empty.
        create.searchName.text = "ock";
        create.Search();
        Assert.Equal(new[] { true, false }, create.table.Cast<Transform>().Select(t => t.gameObject.activeSelf));
        Assert.True(create.cancelSearch.activeSelf);
        create.searchName.text = "";
        create.Search();
        Assert.Equal(new[] { true, true }, create.table.Cast<Transform>().Select(t => t.gameObject.activeSelf));
        Assert.False(create.cancelSearch.activeSelf);
        // GetLevel finds the row whose netid is 7 and also writes the static publishCount into the
        // label, as 3 out of 5; an unknown id gives null.
        Table_loader.publishCount = 3;
        Assert.Same(create.table.GetChild(1).gameObject, create.GetLevel(7));
        Assert.Equal("已发布 3/5", create.publishCount.text);
        Assert.Null(create.GetLevel(99));
    }

    [Fact]
    public void LabelsAreTranslatedAfterEachSceneLoad()
    {
        var replace = new GameObject("Replace").AddComponent<SceneTextReplace>();
        Font font = new Font(), listFont = new Font();
        replace.defaultReplaceFont = font;
        replace.replaceTextDatas = new List<ReplaceTextData> { new ReplaceTextData { srcText = "Play", dstText = "开始", newfont = listFont } };
        Text[] labels = null;
        Load(() =>
        {
            var canvas = new GameObject("Canvas");
            // Items whose text has '<' or "bonus" get a Mission, so the replacement must also
            // update the Mission's own missionText.
            labels = new[] { "Collect 3 bonus", "Details count < 5", " Win <01:30 ", "Delete all objects?", "Play", "12", " " }.Select(text =>
            {
                var item = Child(canvas, "Item");
                if (text.Contains('<') || text.Contains("bonus")) item.AddComponent<Mission>();
                var label = Add<Text>(item, "text");
                label.text = text;
                return label;
            }).ToArray();
        });
        // For example, " Win <01:30 " becomes 01:30 followed by the completion words, while "12"
        // and " " stay as they are.
        Assert.Equal(new[] { "收集3个奖金", "造出5个以内零件的车", "01:30内完成", "你确定清空所有物体吗？", "开始", "12", " " }, labels.Select(l => l.text));
        Assert.Equal("01:30内完成", labels[2].transform.parent.GetComponent<Mission>().missionText);
        // The three mission texts get the default font, "Play" gets the font from its entry, and
        // the confirm text and "12" keep none; the blank last label is not compared.
        Assert.Equal(new[] { font, font, font, null, listFont, null }, labels.Take(6).Select(l => l.font));
        var copy = new GameObject("Copy").AddComponent<SceneTextReplace>();
        Host.Frame();
        // After a frame the second SceneTextReplace is destroyed and the first remains, as Unity's
        // bool check on a destroyed object shows.
        Assert.False(copy);
        Assert.True(replace);
    }

    [Fact]
    public void BackKeyInTheMenuPressesBackButtonsOrExits()
    {
        var pressed = new List<string>();
        GameObject settings = null, side = null, error = null;
        Button Back(GameObject parent)
        {
            var back = Add<Button>(parent, "Back");
            back.onClick.AddListener(() => pressed.Add(parent.name));
            return back;
        }
        Load(() =>
        {
            var canvas = new GameObject("Canvas");
            settings = Child(canvas, "Settings");
            Back(settings).onClick.AddListener(() => settings.SetActive(false));
            side = Child(canvas, "SunSidelevels");
            // At x 2000 this panel does not count as open; moved to x 1400 below, its Back button
            // is pressed.
            side.transform.localPosition = new Vector3(2000, 0);
            Back(side);
            error = Child(canvas, "Error", false);
            Add<Text>(error, "Text");
            Add<Button>(error, "Button");
            new GameObject("Error_manager").AddComponent<ErrorCatcher>();
            new GameObject("Zalrelix").AddComponent<Zalrelix>();
        }, "Menu");
        Host.Frame();
        // The open error panel is closed by the same Escape that presses the Settings back button.
        GameObject.Find("Error_manager").GetComponent<ErrorCatcher>().Error("oops");
        Escape();
        Assert.Equal(new[] { "Settings" }, pressed);
        Assert.False(error.activeSelf);
        Assert.Empty(Host.activityCalls);
        // With Settings hidden and the side panel away, Escape in the menu asks the activity to
        // exit.
        Escape();
        Assert.Equal(new[] { "exit" }, Host.activityCalls);
        side.transform.localPosition = new Vector3(1400, 0);
        Escape();
        Assert.Equal(new[] { "Settings", "SunSidelevels" }, pressed);
        // The side panel's Back is pressed, and no second exit is asked for.
        Assert.Single(Host.activityCalls);
    }

    [Fact]
    public void BackKeyInALevelClosesPauseAndMissionsThenLooksAtPlay()
    {
        var pressed = new List<string>();
        Load(() =>
        {
            var canvas = new GameObject("Canvas");
            foreach (var (panel, button) in new[] { ("Pause", "Button"), ("Missions", "exit") })
            {
                var parent = Child(canvas, panel);
                Add<Button>(parent, button).onClick.AddListener(() => { pressed.Add(panel); parent.SetActive(false); });
            }
            Add<Button>(Child(canvas, "Panel"), "LookPlay").onClick.AddListener(() => pressed.Add("LookPlay"));
            new GameObject("Zalrelix").AddComponent<Zalrelix>();
        });
        // One Escape presses every open back button in this order, and each panel hides itself;
        // nothing is sent to the activity.
        Escape();
        Assert.Equal(new[] { "Pause", "Missions", "LookPlay" }, pressed);
        Assert.Empty(Host.activityCalls);
    }

    [Fact]
    public void ExitGameAndZalrelixFromResources()
    {
        new GameObject("Init").AddComponent<ZalrelixInit>().ExitGame();
        Assert.Equal(new[] { "exit" }, Host.activityCalls);
        // With a "Zalrelix" resource registered, Instance creates the object by cloning it, hence
        // the "(Clone)" name.
        Host.AddResource("Zalrelix", Host.Prefab(() => new GameObject("Zalrelix").AddComponent<Zalrelix>().gameObject));
        var zalrelix = Zalrelix.Instance;
        Assert.Equal("Zalrelix(Clone)", zalrelix.name);
    }

    [Fact]
    public void ButtonGrowsOnPointerEnterAndShrinksBackOnExit()
    {
        var button = new GameObject("Button").AddComponent<ButtonAnimationController>();
        button.defaultScale = new Vector2(1, 1);
        button.toScale = new Vector2(1.2f, 1.2f);
        button.speedVector = 0.1f;
        button.delay = 0.02f;
        button.transform.localScale = Vector3.one;
        // Entering grows the scale toward 1.2 within five frames, and exiting brings it back
        // toward 1.
        button.OnPointerEnter(null);
        Host.RunFrames(5);
        Assert.InRange(button.transform.localScale.x, 1.19f, 1.31f);
        button.OnPointerExit(null);
        Host.RunFrames(5);
        Assert.InRange(button.transform.localScale.x, 0.89f, 1.01f);
    }

    [Fact]
    public void FpsCapsTheFrameRateAndShowsTheCount()
    {
        Fps fps = null;
        Load(() =>
        {
            fps = new GameObject("Fps").AddComponent<Fps>();
            fps.targetFrameOn = true;
            fps.targetFrame = 30;
            fps.showFps = true;
            fps.text = new GameObject("Text").AddComponent<Text>();
        });
        // The cap is applied while the scene loads; after one host second the label holds a number
        // between 45 and 55.
        Assert.Equal(30, Application.targetFrameRate);
        Host.RunSeconds(1);
        Assert.InRange(float.Parse(fps.text.text), 45, 55);
    }

    [Fact]
    public void NarrowScreenHalvesThePanelsHeight()
    {
        foreach (var (width, y) in new[] { (1600, 100f), (2400, 200f) })
        {
            // The screen size is set before each load so that buildPlansh sees it: at 1600 wide
            // the y of 200 becomes 100, and at 2400 it stays 200.
            Host.SetScreen(width, 1200);
            RectTransform panel = null;
            Load(() =>
            {
                panel = new GameObject("Panel").AddComponent<buildPlansh>().GetComponent<RectTransform>();
                panel.anchoredPosition = new Vector2(0, 200);
            });
            Assert.Equal(y, panel.anchoredPosition.y);
        }
    }

    [Fact]
    public void SoundPlaysAndMusicAndManagersOutliveSceneLoads()
    {
        // The static flag is cleared so that the first load below creates the music object.
        musicManager.instance = false;
        var music = Host.Prefab(() => new GameObject("Music") { tag = "music" });
        for (int i = 0; i < 2; i++)
        {
            Load(() =>
            {
                new GameObject("Music manager").AddComponent<musicManager>().Audio = music;
                new GameObject("Oppo") { tag = "oppo" }.AddComponent<OppoManager>();
                var effect = new GameObject("Effect");
                effect.AddComponent<AudioSource>();
                effect.AddComponent<effectPlay>();
            });
        }
        // Over two loads only one "music" object exists, while both "oppo" objects, one from each
        // load, are still there.
        Assert.Single(GameObject.FindGameObjectsWithTag("music"));
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("oppo").Length);
        // effectPlay.instance is static, and Play starts the AudioSource on its object.
        effectPlay.instance.Play();
        Assert.True(effectPlay.instance.GetComponent<AudioSource>().isPlaying);
    }
}
