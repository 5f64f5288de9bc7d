// The start: does the engine's part of loading the game's first scenes, and no more. It loads the
// boot scene, presses its start button, runs a few seconds of frames in the menu, adds one level
// (its name from the command line) and prints the level rows. The data folder is ./data.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Host.Reset(Path.GetFullPath("data"));
Scenes.Register();
SceneManager.LoadScene(0);
Host.Frame();
Scenes.start.onClick.Invoke();
Host.RunSeconds(3);
CreateLevel.instance.levelName.text = args.Length > 0 ? args[0] : "";
CreateLevel.instance.Check();
foreach (Transform level in CreateLevel.instance.table)
{
    Debug.Log("level " + level.Find("id").GetComponent<Id>().id + ": " + level.Find("label/Text").GetComponent<Text>().text);
}
