// The scenes of the start, made as Unity would load them: the boot scene with its start button,
// and the menu with the level list, the privacy dialog and Zalrelix.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the start's scenes as code the host runs when each scene loads, and keeps the Load
/// scene's start button for Program to press.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Reassigned each time the Load scene is built, so after a reload it points at the newest
    /// button.
    /// </summary>
    public static Button start;

    public static void Register()
    {
        // Children are later looked up by name, as Program does with id and label/Text, so these
        // names must stay as they are; SetParent with false keeps the child's local position as it
        // is.
        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        // Kept under the Resources path AdsManager; being a prefab it never runs itself, only
        // copies made from it do.
        Host.AddResource("AdsManager", Host.Prefab(() =>
        {
            var ads = new GameObject("AdsManager");
            ads.AddComponent<AdsManager>();
            return ads;
        }));

        // Build index 0 is the scene Program loads first, and the start button's click is wired to
        // this canvas's LoadMenuScene.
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
            // The level row is a prefab handed to CreateLevel as level, so it neither runs nor
            // sits in the scene; Program reads the id and label/Text children of each row under
            // table.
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
            // The dialog's buttons and texts all hang under ShowPrivate, so the whole dialog
            // starts hidden.
            privacy.ShowPrivate.SetActive(false);
            privacy.agree = Child(privacy.ShowPrivate, "Agree");
            privacy.refuse = Child(privacy.ShowPrivate, "Refuse");
            privacy.exit = Child(privacy.ShowPrivate, "Exit");
            privacy.content_private = Child(privacy.ShowPrivate, "Private");
            privacy.content_term = Child(privacy.ShowPrivate, "Term");

            new GameObject("Zalrelix").AddComponent<Zalrelix>();
        });
    }
}
