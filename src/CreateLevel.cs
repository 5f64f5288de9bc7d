/*
 * Manages the list of locally created levels, shown as rows under table. Each row has child
 * objects for the label text, local id, network id, type and an upload-done marker. Awake rebuilds
 * the rows from PlayerPrefs, and SaveLevels writes them back by index. The static levelCount both
 * numbers new rows and bounds how many indices Load reads. Search hides rows whose label lacks the
 * typed text, and GetLevel finds a row by its network id.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateLevel : MonoBehaviour
{
    public static CreateLevel instance;
    public Transform table;
    public GameObject level;
    public InputField levelName;
    public Dropdown levelType;
    public  static int levelCount;
    public InputField searchName;
    public GameObject cancelSearch;
    public Text publishCount;
    public GameObject newLevelButton;
    /// <summary>
    /// Returns the first row whose netid matches, or null. On a match it also refreshes the
    /// published counter, shown out of 5.
    /// </summary>
    public GameObject GetLevel(int  id){
        for(int i=0;i<table.childCount;i++){
            if(table.GetChild(i).Find("netid").GetComponent<Id>().id==id){
                publishCount.text = "已发布 "+ Table_loader.publishCount + "/5";
                return (table.GetChild(i).gameObject);
            }
        }
        return null;
    }
    void Awake() {
        instance =this;

        // Without the key, levelCount keeps its current static value, which is 0 on a fresh start.
        if(PlayerPrefs.HasKey("levelCount")){
            levelCount = PlayerPrefs.GetInt("levelCount");
        }

        Load();
    }
    public void CancelSearch(){
        for(int i=0;i<table.childCount;i++){
            table.GetChild(i).gameObject.SetActive(true);
        }
    }
    public void Search(){
        // Clearing the box shows every row again and hides the cancel control.
        if(searchName.text.Length==0){
            cancelSearch.SetActive(false);
            CancelSearch();
            return;
        }
        else {
            cancelSearch.SetActive(true);
            for(int i=0;i<table.childCount;i++){
                // The escaped text plus "+" only lets its last character repeat, so this acts as a
                // substring match: searching "ab" shows a row labelled "lab2".
                if(System.Text.RegularExpressions.Regex.IsMatch(table.GetChild(i).Find("label").Find("Text").GetComponent<Text>().text,System.Text.RegularExpressions.Regex.Escape(searchName.text)+"+")){
                    table.GetChild(i).gameObject.SetActive(true);
                }
                else{
                    table.GetChild(i).gameObject.SetActive(false);
                }
        }

        }
    }
    public void Check(){
        if(PlayerPrefs.HasKey("levelCount")){
            levelCount = PlayerPrefs.GetInt("levelCount");
        }
        if(levelName.text.Length>0){
            // Each new row grows the table's height by 120 and sets its width delta to 0.
            GameObject newLevel = Instantiate(level,table);
            table.GetComponent<RectTransform>().sizeDelta = new Vector2(0, table.GetComponent<RectTransform>().sizeDelta.y + 120);
            newLevel.transform.Find("label").Find("Text").GetComponent<Text>().text = levelName.text;
            // The new row takes the current levelCount as its id, then the counter advances: with
            // levelCount 2 the row gets id 2 and 3 is stored.
            newLevel.transform.Find("id").GetComponent<Id>().id = levelCount;
            newLevel.transform.Find("type").GetComponent<Id>().id  = levelType.value;
            levelCount ++;
            PlayerPrefs.SetInt("levelCount",levelCount);

            SaveLevels();
        }
        else {
            // An empty name is replaced by a fixed default label, written back into the input
            // field, before the same row setup runs.
            levelName.text = "未命名";
            GameObject newLevel = Instantiate(level,table);
            table.GetComponent<RectTransform>().sizeDelta = new Vector2(0, table.GetComponent<RectTransform>().sizeDelta.y + 120);
            newLevel.transform.Find("label").Find("Text").GetComponent<Text>().text = levelName.text;
            newLevel.transform.Find("id").GetComponent<Id>().id = levelCount;
            newLevel.transform.Find("type").GetComponent<Id>().id  = levelType.value;
            levelCount ++;
            PlayerPrefs.SetInt("levelCount",levelCount);
            SaveLevels();
            return;
        }
    }
    //保存关卡
    public void Saver(){
        // Defers SaveLevels by 0.2 seconds instead of calling it at once.
        Invoke("SaveLevels",0.2f);
    }
    public void SaveLevels(){
        // Keys use the row's child position i, not its id, so the stored order follows the table's
        // child order.
        for(int i =0;i<table.childCount;i++){
            //关卡名称
            string levelName = table.GetChild(i).Find("label").Find("Text").GetComponent<Text> ().text;
            //关卡本地id
            int levelid = table.GetChild(i).Find("id").GetComponent<Id>().id;
            //关卡网络id
            int netid = table.GetChild(i).Find("netid").GetComponent<Id>().id;
            //关卡类型
            int type = table.GetChild(i).Find("type").GetComponent<Id>().id;
            //关卡是否上传
            int published = 0;
            // An active upok marker is what counts as published.
            if(table.GetChild(i).Find("upok").gameObject.activeSelf){
                published =1;
            }
            else {
                published = 0;
            }

            PlayerPrefs.SetString("levelload"+i,levelName);
            PlayerPrefs.SetInt("levelid"+i,levelid);
            PlayerPrefs.SetInt("levelnetid"+i,netid);
            PlayerPrefs.SetInt("leveltype"+i,type);
            PlayerPrefs.SetInt("published"+i,published);
        }
            print("Saving:"+table.childCount);
    }
    private void Load(){
        // With no levels recorded yet, the animator on the new-level button is switched on.
        if(levelCount==0){
            newLevelButton.GetComponent<Animator>().enabled = true;
        }
        print("Loading:"+levelCount);
        // Indices without a saved name are skipped, so levelCount can exceed the number of rows
        // built.
        for(int i=0;i<levelCount;i++){
            if(PlayerPrefs.HasKey("levelload"+i)){
                //关卡名称
                string levelname = PlayerPrefs.GetString("levelload"+i);
                //关卡本地id
                int levelid = PlayerPrefs.GetInt("levelid"+i);
                //关卡网络id
                int netid = PlayerPrefs.GetInt("levelnetid"+i);
                //关卡类型
                int type = PlayerPrefs.GetInt("leveltype"+i);
                //关卡是否上传
                int published = PlayerPrefs.GetInt("published"+i);
                GameObject newLevel = Instantiate(level,table);
                table.GetComponent<RectTransform>().sizeDelta = new Vector2(0, table.GetComponent<RectTransform>().sizeDelta.y + 120);
                newLevel.transform.Find("label").Find("Text").GetComponent<Text>().text = levelname;
                newLevel.transform.Find("id").GetComponent<Id>().id = levelid;
                newLevel.transform.Find("netid").GetComponent<Id>().id = netid;
                newLevel.transform.Find("type").GetComponent<Id>().id  = type;
                // A published row shows the upok marker and hides its upload control.
                if(published == 1){
                    newLevel.transform.Find("upok").gameObject.SetActive(true);
                    newLevel.transform.Find("upload").gameObject.SetActive(false);
                }
            }
        }
    }
}
