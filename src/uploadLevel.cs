/*
 * Runs the online level browser. It sends POST requests to a level server, stores the
 * newline-separated reply in rows, and then starts a second coroutine that turns each row into a
 * prefab instance in either the general table or the author's table. Paging uses scrollid: each
 * general fetch moves it forward by showCount, and Refresh and CancelSearch set it back to zero
 * after clearing the table. Search swaps the general table's contents for matching rows. Upload
 * and Load send or fetch level files through LevelPath, which keeps file paths inside the
 * persistent data folder.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.UI;

public class uploadLevel : MonoBehaviour
{
    public string levelName;
    /// <summary>
    /// Holds the lines of the latest server reply. Every list, author or search fetch overwrites
    /// it, and the coroutine that runs next reads it.
    /// </summary>
    public string[] rows;
    public Transform levelsTable;
    public Transform levelsAuthorTable;
    public GameObject levelPrefab;
    public GameObject levelAuthorPrefab;
    public Scrollbar scrollbar;
    /// <summary>
    /// Start offset for the next general page. LevelList advances it by showCount after each fetch.
    /// </summary>
    private int scrollid;
    public int showCount = 10;
    public GameObject loading;
    public GameObject authorLoading;
    public Text publishCount;
    public GameObject internetError;
    public GameObject internetErrorAuthor;
    public InputField searchName;
    public InputField searchAuthor;
    public CreateLevel createLevel;
    /// <summary>
    /// Sort mode, sent as the "type" field with every general list request.
    /// </summary>
    int types;

    /// <summary>
    /// Loads the next page once the scrollbar is at or below 0.2. An empty reply splits into a
    /// single empty element, so rows.Length &gt; 1 stops paging after a page with no rows.
    /// </summary>
    public void DynamicLoading() {
        if(scrollbar.value <= 0.2f && rows.Length > 1)
            StartCoroutine(LevelList(scrollid, showCount));
    }

    /// <summary>
    /// Stores the chosen sort mode, then reloads from the first page so the new order starts clean.
    /// </summary>
    public void Sort(int type) {
        types = type;
        Refresh();
    }

    public void Refresh() {
        // Destroy is deferred until the end of the frame, so childCount and GetChild(i) stay
        // stable while this loop runs.
        for(int i = 0; i < levelsTable.childCount; i++) {
            Destroy(levelsTable.GetChild(i).gameObject);
        }
        // Resets the content height, which the Show coroutines then grow again by 125 per row.
        levelsTable.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        scrollid = 0;
        StartCoroutine(LevelList(scrollid, showCount));
    }

    public void AuthorRefresh() {
        if (!tryConnection.isInternet()) {
            internetErrorAuthor.SetActive(true);
            return;
        }

        internetErrorAuthor.SetActive(false);
        for (int i = 0; i < levelsAuthorTable.childCount; i++) {
            Destroy(levelsAuthorTable.GetChild(i).gameObject);
        }
        levelsAuthorTable.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        // Reads the stored login key directly, without the HasKey check that LoadAuthorLevels
        // uses.
        StartCoroutine(LevelAuthorList(PlayerPrefs.GetString("login")));
    }

    private void Start()
    {
        StartCoroutine(LevelList(scrollid, showCount));
        // The counter is shown against a fixed limit of 5. Upload keeps the same key and label up
        // to date.
        publishCount.text = "已发布 " + PlayerPrefs.GetInt("publishCount") + "/5";
        LoadAuthorLevels();
    }

    private void LoadAuthorLevels() {
        if (!tryConnection.isInternet()) {
            internetErrorAuthor.SetActive(true);
            return;
        }

        internetErrorAuthor.SetActive(false);
        // Requests the author's list only when a login has been saved.
        if (PlayerPrefs.HasKey("login"))
        {
            print("Login:" + PlayerPrefs.GetString("login"));
            StartCoroutine(LevelAuthorList(PlayerPrefs.GetString("login")));
        }
    }

    /// <summary>
    /// Hides both loading indicators after half a second, whichever list was being loaded.
    /// </summary>
    IEnumerator CloseLoading() {
        yield return new WaitForSeconds(0.5f);
        loading.SetActive(false);
        authorLoading.SetActive(false);
    }

    IEnumerator ShowList() {
        foreach (string row in rows)
        {
            // The reply is split on '\n', so a trailing newline leaves an empty last element. The
            // first empty row ends the list.
            if (row.Length == 0)
            {
                StartCoroutine(CloseLoading());
                yield break;
            }
            // In the pattern, the middle dot matches any single character. Fields are: 0
            // "id]file.ext", 1 author, 2 rating value, 3 pcount, 4 date, 5 rating divisor.
            string[] levelInfo = Regex.Split(row, "!.!");
            Transform level = Instantiate(levelPrefab, levelsTable).transform;
            // Text before ']' is parsed as the numeric id, and the text after it is the file name.
            int ind = levelInfo[0].IndexOf("]");
            string name = levelInfo[0].Substring(ind + 1);
            int dotIndex = name.LastIndexOf(".");
            level.Find("id").GetComponent<Id>().id = Convert.ToInt32(levelInfo[0].Substring(0, ind));
            Transform rate = level.Find("rating");
            // The divisor is clamped to at least 1, and the division is done in floats. Example:
            // 14 / 3 = 4.67, which rounds to 5. A divisor field of 0 becomes 1.
            int rating = Mathf.RoundToInt(Convert.ToInt32(levelInfo[2]) / (Mathf.Clamp(Convert.ToInt32(levelInfo[5]), 1, Convert.ToInt32(levelInfo[5])) / 1f));
            if (rating > 0)
            {
                // Lights one star per rating point, capped at five stars.
                for (int i = 0; i < Mathf.Clamp(rating, 1, 5); i++)
                {
                    rate.GetChild(i).GetChild(0).gameObject.SetActive(true);
                }
            }
            // Drops the extension, cutting at the last '.'.
            level.Find("name").GetComponent<Text>().text = name.Substring(0, dotIndex);
            level.Find("author").GetComponent<Text>().text = levelInfo[1];
            level.Find("pcount").GetComponent<Text>().text = levelInfo[3];
            level.Find("date").GetComponent<Text>().text = levelInfo[4];
            levelsTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0, levelsTable.GetComponent<RectTransform>().sizeDelta.y + 125);
            // Adds one row per frame, so a long list does not build all at once.
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(CloseLoading());
    }

    /// <summary>
    /// Builds the author's table from rows, using the same field layout as ShowList. It does not
    /// change scrollid.
    /// </summary>
    IEnumerator ShowAuthorList() {
        foreach (string row in rows)
        {
            if (row.Length == 0)
            {
                StartCoroutine(CloseLoading());
                yield break;
            }
            string[] levelInfo = Regex.Split(row, "!.!");
            Transform level = Instantiate(levelAuthorPrefab, levelsAuthorTable).transform;
            int ind = levelInfo[0].IndexOf("]");
            string name = levelInfo[0].Substring(ind + 1);
            int dotIndex = name.LastIndexOf(".");
            level.Find("id").GetComponent<Id>().id = Convert.ToInt32(levelInfo[0].Substring(0, ind));
            level.Find("name").GetComponent<Text>().text = name.Substring(0, dotIndex);
            level.Find("author").GetComponent<Text>().text = levelInfo[1];
            Transform rate = level.Find("rating");
            int rating = Mathf.RoundToInt(Convert.ToInt32(levelInfo[2]) / (Mathf.Clamp(Convert.ToInt32(levelInfo[5]), 1, Convert.ToInt32(levelInfo[5])) / 1f));
            if (rating > 0)
            {
                for (int i = 0; i < Mathf.Clamp(rating, 1, 5); i++)
                {
                    rate.GetChild(i).GetChild(0).gameObject.SetActive(true);
                }
            }
            level.Find("pcount").GetComponent<Text>().text = levelInfo[3];
            level.Find("date").GetComponent<Text>().text = levelInfo[4];
            levelsAuthorTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0, levelsAuthorTable.GetComponent<RectTransform>().sizeDelta.y + 125);
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(CloseLoading());
    }

    public IEnumerator LevelList(int start, int count)
    {
        // Shows the error panel and stops before any request is made.
        if (!tryConnection.isInternet()) {
            internetError.SetActive(true);
            yield break;
        }

        internetError.SetActive(false);
        loading.SetActive(true);

        // Waits one frame so the loading indicator is drawn before the synchronous UploadValues
        // call blocks the main thread.
        yield return new WaitForEndOfFrame();
        NameValueCollection resumeDetails = new NameValueCollection();
        resumeDetails.Add("start", start.ToString());
        resumeDetails.Add("count", count.ToString());
        resumeDetails.Add("type", types.ToString());
        using WebClient Client = new WebClient();
        string s = (Encoding.UTF8.GetString(Client.UploadValues(new Uri("http://levels.example/show.php"), "POST", resumeDetails)));
        // Replaces rows with this page; ShowList then appends it below the rows already shown.
        rows = s.Split('\n');
        // Example: the first call uses start 0 and count 10, then sets scrollid to 10 for the next
        // page.
        scrollid += showCount;
        StartCoroutine(ShowList());
    }

    public IEnumerator LevelAuthorList(string author)
    {
        if (!tryConnection.isInternet()) {
            internetError.SetActive(true);
            yield break;
        }

        internetError.SetActive(false);
        authorLoading.SetActive(true);
        yield return new WaitForEndOfFrame();
        NameValueCollection resumeDetails = new NameValueCollection();
        resumeDetails.Add("author", author);
        using WebClient Client = new WebClient();
        // Asks for the levels of the given author and hands the reply to ShowAuthorList.
        string s = (Encoding.UTF8.GetString(Client.UploadValues(new Uri("http://levels.example/author.php"), "POST", resumeDetails)));
        rows = s.Split('\n');
        StartCoroutine(ShowAuthorList());
    }

    /// <summary>
    /// Type 0 searches by the name box and type 1 by the author box. Any other value does nothing.
    /// </summary>
    public void Searches(int type) {
        switch (type) {
            case 0:
                StartCoroutine(Search(searchName.text, 0));
                break;
            case 1:
                StartCoroutine(Search(searchAuthor.text, 1));
                break;
        }
    }

    /// <summary>
    /// Both cases clear and reload the general table from the first page. They differ only in which
    /// search box is emptied.
    /// </summary>
    public void CancelSearch(int type) {
        switch (type)
        {
            case 0:
                searchName.text = string.Empty;
                scrollid = 0;
                levelsTable.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                for (int i = 0; i < levelsTable.childCount; i++)
                {
                    Destroy(levelsTable.GetChild(i).gameObject);
                }
                StartCoroutine(LevelList(scrollid, showCount));
                break;
            case 1:
                searchAuthor.text = string.Empty;
                scrollid = 0;
                levelsTable.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                for (int i = 0; i < levelsTable.childCount; i++)
                {
                    Destroy(levelsTable.GetChild(i).gameObject);
                }
                StartCoroutine(LevelList(scrollid, showCount));
                break;
        }
    }

    /// <summary>
    /// The type value is sent to the server to choose between name and author search. The WebClient
    /// lives until the coroutine finishes.
    /// </summary>
    public IEnumerator Search(string name, int type)
    {
        if (!tryConnection.isInternet()) {
            internetError.SetActive(true);
            yield break;
        }
        loading.SetActive(true);
        using WebClient Client = new WebClient();
        yield return new WaitForEndOfFrame();
        NameValueCollection resumeDetails = new NameValueCollection();
        resumeDetails.Add("name", name);
        resumeDetails.Add("type", type.ToString());
        string s = (Encoding.UTF8.GetString(Client.UploadValues(new Uri("http://levels.example/search.php"), "POST", resumeDetails)));
        rows = s.Split('\n');
        StartCoroutine(SearchList());
    }

    /// <summary>
    /// Clears the general table, then fills it from rows in the same way as ShowList.
    /// </summary>
    IEnumerator SearchList() {
        levelsTable.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        for (int i = 0; i < levelsTable.childCount; i++)
        {
            Destroy(levelsTable.GetChild(i).gameObject);
        }
        foreach (string row in rows)
        {
            if (row.Length == 0)
            {
                StartCoroutine(CloseLoading());
                yield break;
            }
            string[] levelInfo = Regex.Split(row, "!.!");
            Transform level = Instantiate(levelPrefab, levelsTable).transform;
            int ind = levelInfo[0].IndexOf("]");
            string name = levelInfo[0].Substring(ind + 1);
            int dotIndex = name.LastIndexOf(".");
            level.Find("id").GetComponent<Id>().id = Convert.ToInt32(levelInfo[0].Substring(0, ind));
            Transform rate = level.Find("rating");
            int rating = Mathf.RoundToInt(Convert.ToInt32(levelInfo[2]) / (Mathf.Clamp(Convert.ToInt32(levelInfo[5]), 1, Convert.ToInt32(levelInfo[5])) / 1f));
            if (rating > 0)
            {
                for (int i = 0; i < Mathf.Clamp(rating, 1, 5); i++)
                {
                    rate.GetChild(i).GetChild(0).gameObject.SetActive(true);
                }
            }
            level.Find("name").GetComponent<Text>().text = name.Substring(0, dotIndex);
            level.Find("author").GetComponent<Text>().text = levelInfo[1];
            level.Find("pcount").GetComponent<Text>().text = levelInfo[3];
            level.Find("date").GetComponent<Text>().text = levelInfo[4];
            levelsTable.GetComponent<RectTransform>().sizeDelta = new Vector2(0, levelsTable.GetComponent<RectTransform>().sizeDelta.y + 125);
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(CloseLoading());
    }

    /// <summary>
    /// Returns the server's reply to the file upload, decoded as UTF-8, after saving levels through
    /// createLevel.
    /// </summary>
    public string Upload(string levelname, string author)
    {
        print("Uploaded: " + levelname);
        using WebClient Client = new WebClient();
        // A name with no '.' makes LastIndexOf return -1, and Substring(-1) then throws.
        int ind = levelname.LastIndexOf('.');
        string extension = levelname.Substring(ind);
        // Only ".level" files raise the publish counter and send the author as a separate request
        // before the file.
        if (extension == ".level")
        {
            Table_loader.publishCount++;
            PlayerPrefs.SetInt("publishCount", Table_loader.publishCount);
            publishCount.text = "已发布 " + Table_loader.publishCount + "/5";
            NameValueCollection resumeDetails = new NameValueCollection();
            resumeDetails.Add("author", author);
            Client.UploadValues(new Uri("http://levels.example/upload.php"), "POST", resumeDetails);
        }
        // Every file, whatever its extension, is uploaded from the data folder with a second
        // request.
        byte[] response = Client.UploadFile("http://levels.example/upload.php", "POST", LevelPath(levelname));
        string returned = Encoding.UTF8.GetString(response, 0, response.Length);
        createLevel.SaveLevels();
        return returned;
    }

    void Load(string levelname) {
        using WebClient Client = new WebClient();
        // Writes ']' as its percent-encoded form %5d in the download URL. The local file keeps the
        // unencoded name.
        print("http://levels.example/levels/" + levelname.Replace("]", "%5d"));
        Client.DownloadFile("http://levels.example/levels/" + levelname.Replace("]", "%5d"), LevelPath(levelname));
    }

    /// <summary>
    /// Resolves a level name under persistent data and throws ArgumentException if the result falls
    /// outside that folder.
    /// </summary>
    private static string LevelPath(string levelname) {
        // Trims trailing separators so that exactly one separator is added in the prefix check.
        string basePath = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        string fullPath = Path.GetFullPath(Path.Combine(basePath, levelname));
        // Example: "a.level" resolves to base/a.level and is accepted. "../a.level" or a rooted
        // path resolves outside base and is rejected.
        if (!fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            throw new ArgumentException("Level file name is outside the data folder.", "levelname");
        return fullPath;
    }
}
