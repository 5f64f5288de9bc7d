/*
 * Translates UI text in every loaded scene by rewriting the Text components found under the object
 * named "Canvas". A single persistent instance hooks the scene-loaded event and, on each load,
 * handles each text in turn. Mission-goal texts are rebuilt from their embedded value, one
 * confirmation prompt is swapped for a fixed string, and any other text is matched exactly against
 * the configured replacement table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Unity.Linq;
[System.Serializable]
public class ReplaceTextData
{
    public string srcText = string.Empty;
    public string dstText = string.Empty;
    public Font newfont;
}
public class SceneTextReplace : MonoBehaviour
{

    /// <summary>
    /// Only the first instance stays alive, so the handler is subscribed exactly once and runs once
    /// per scene load.
    /// </summary>
    static SceneTextReplace _instance;
    /// <summary>
    /// Applied only to rewritten mission texts; if unset, their font is left as it is.
    /// </summary>
    public Font defaultReplaceFont;
    public List<ReplaceTextData> replaceTextDatas;
    // Use this for initialization
    private void Awake()
    {
        // A copy found in a later scene destroys its whole GameObject, not just this component.
        if (_instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
            DontDestroyOnLoad(this.gameObject);
        }
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode loadSceneMode)
    {
        MonoBehaviour.print("dev:SceneTextReplace OnSceneLoaded " + scene.name);
        GameObject canvasGo = GameObject.Find("Canvas");
        // Empty and numeric labels are skipped so that counters and scores are never translated.
        foreach (var textGameObject in
                    canvasGo.Descendants().Where(x => x.GetComponent<UnityEngine.UI.Text>() != null))
        {
            string text = textGameObject.GetComponent<UnityEngine.UI.Text>().text;
            text = text.Trim();
            if (text == string.Empty)
            {
                continue;
            }
            float NumberOut;
            if (float.TryParse(text, out NumberOut))
            {
                continue;
            }
            // The original is kept because the branches below edit text, and the mission check
            // must still see the untranslated wording.
            string srcText = text;
            if (text.Contains("Collect") && text.Contains("bonus"))
            {
                // For example, "Collect 5 bonus" is reduced to "5", which is then placed inside
                // the translated sentence.
                text = text.Replace("Collect ", string.Empty);
                text = text.Replace(" bonus", string.Empty);
                textGameObject.GetComponent<UnityEngine.UI.Text>().text = "收集" + text + "个奖金";
            }
            if (text.Contains("Details count < "))
            {
                text = text.Replace("Details count < ", string.Empty);
                textGameObject.GetComponent<UnityEngine.UI.Text>().text = "造出" + text + "个以内零件的车";
            }
            if (text.Contains("Win <"))
            {
                text = text.Replace("Win <", string.Empty);
                textGameObject.GetComponent<UnityEngine.UI.Text>().text = text + "内完成";
            }
            if (srcText.Contains("Win <") || srcText.Contains("Details count < ") || (srcText.Contains("Collect") && srcText.Contains("bonus")))
            {
                // The parent must carry a Mission component, and it is given the translated goal.
                textGameObject.Parent().GetComponent<Mission>().missionText = textGameObject.GetComponent<UnityEngine.UI.Text>().text;
                if (defaultReplaceFont)
                {
                    textGameObject.GetComponent<UnityEngine.UI.Text>().font = defaultReplaceFont;
                }
                continue;
            }
            if (text.Contains("Delete all objects?"))
            {
                textGameObject.GetComponent<UnityEngine.UI.Text>().text = "你确定清空所有物体吗？";
                continue;
            }
            // Every entry is checked, so when several share a srcText the last one wins.
            foreach (var replaceInfo in replaceTextDatas)
            {
                if (text == replaceInfo.srcText)
                {
                    textGameObject.GetComponent<UnityEngine.UI.Text>().text = replaceInfo.dstText;
                    if (replaceInfo.newfont)
                    {
                        textGameObject.GetComponent<UnityEngine.UI.Text>().font = replaceInfo.newfont;
                    }
                }
            }
        }
        foreach (var textGameObject in
            canvasGo.Descendants().Where(x => x.GetComponent<UnityEngine.UI.Text>() != null))
        {
            string text = textGameObject.GetComponent<UnityEngine.UI.Text>().text;
            text = text.Trim();
            if (text == string.Empty)
            {
                continue;
            }
            float NumberOut;
            if (float.TryParse(text, out NumberOut))
            {
                continue;
            }
        }
    }
}
