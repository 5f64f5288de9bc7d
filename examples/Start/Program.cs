// The start: does the engine's part of loading the game's first scenes, and no more. It loads the
// boot scene, presses its start button, runs a few seconds of frames in the menu, adds one level
// (its name from the command line) and prints the level rows. The data folder is ./data.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static GameObject Child(GameObject parent, string name)
{
    var child = new GameObject(name);
    child.transform.SetParent(parent.transform, false);
    return child;
}

Host.Reset(Path.GetFullPath("data"));
Host.AddResource("AdsManager", Host.Prefab(() =>
{
    var ads = new GameObject("AdsManager");
    ads.AddComponent<AdsManager>();
    return ads;
}));

Button start = null;
Host.AddScene("Load", 0, () =>
{
    var canvas = new GameObject("Canvas");
    var load = canvas.AddComponent<LoadScene>();
    load.healthGame = Child(canvas, "HealthGame");
    start = Child(canvas, "Start").AddComponent<Button>();
    start.onClick.AddListener(load.LoadMenuScene);
});

Host.AddScene("Menu", 1, () =>
{
    var canvas = new GameObject("Canvas");
    var row = Host.Prefab(() =>
    {
        var level = new GameObject("Level");
        Child(Child(level, "label"), "Text").AddComponent<Text>();
        foreach (string id in new[] { "id", "netid", "type" }) Child(level, id).AddComponent<Id>();
        Child(level, "upok").SetActive(false);
        Child(level, "upload");
        return level;
    });
    var create = Child(canvas, "Levels").AddComponent<CreateLevel>();
    create.table = Child(canvas, "Table").transform;
    create.level = row;
    create.levelName = Child(canvas, "LevelName").AddComponent<InputField>();
    create.levelType = Child(canvas, "LevelType").AddComponent<Dropdown>();
    create.searchName = Child(canvas, "SearchName").AddComponent<InputField>();
    create.cancelSearch = Child(canvas, "CancelSearch");
    create.publishCount = Child(canvas, "PublishCount").AddComponent<Text>();
    create.newLevelButton = Child(canvas, "NewLevel");
    create.newLevelButton.AddComponent<Animator>().enabled = false;

    var privacy = Child(canvas, "Privacy").AddComponent<Private_controll>();
    privacy.ShowPrivate = Child(canvas, "ShowPrivate");
    privacy.ShowPrivate.SetActive(false);
    privacy.agree = Child(privacy.ShowPrivate, "Agree");
    privacy.refuse = Child(privacy.ShowPrivate, "Refuse");
    privacy.exit = Child(privacy.ShowPrivate, "Exit");
    privacy.content_private = Child(privacy.ShowPrivate, "Private");
    privacy.content_term = Child(privacy.ShowPrivate, "Term");

    new GameObject("Zalrelix").AddComponent<Zalrelix>();
});

SceneManager.LoadScene(0);
Host.Frame();
start.onClick.Invoke();
Host.RunSeconds(3);
CreateLevel.instance.levelName.text = args.Length > 0 ? args[0] : "";
CreateLevel.instance.Check();
foreach (Transform level in CreateLevel.instance.table)
{
    Debug.Log("level " + level.Find("id").GetComponent<Id>().id + ": " + level.Find("label/Text").GetComponent<Text>().text);
}
