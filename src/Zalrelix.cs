/*
 * Persistent handler that maps the Escape/back key to UI buttons under the object named "Canvas".
 * In the Menu scene it clicks active Back buttons, or asks the activity to exit when none applies.
 * In other scenes it closes an open pause or missions panel and may press LookPlay.
 */
using System.Linq;
using Unity.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Zalrelix : MonoBehaviour
{
    public void Init (){
        print("Zalrelix.Init");
    }
    private static Zalrelix _instance;
    /// <summary>
    /// Created lazily from the Resources prefab "Zalrelix". It becomes persistent once Start runs.
    /// </summary>
    public static Zalrelix Instance {
        get{
            if(_instance==null ){
                _instance = (Instantiate(Resources.Load("Zalrelix")) as GameObject).GetComponent<Zalrelix>();
            }
            return _instance;
        }
    }
       private void Start()
    {
        _instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
    void Update()
    {
         if (Input.GetKeyDown(KeyCode.Escape))
        {
            Transform canvas = GameObject.Find("Canvas").transform;
            if(SceneManager.GetActiveScene().name=="Menu"){
                bool shouldExit = true;
            // Matches any descendant whose name contains "Back" and that has a Button. Every match
            // under an active parent is handled, not only the first.
            var backButtonsInCanvas = canvas.gameObject.Descendants().Where(x => x.name.Contains("Back") && x.GetComponent<Button>() != null);

            foreach(var  button in backButtonsInCanvas){
                if(button.Parent().activeSelf){
                        if((button.transform.parent.name == "SunSidelevels" || button.transform.parent.name == "MoonSidelevels") )
                        {
                            // The two level panels count only within 1400 units of the origin: one
                            // at local position (1500,0,0) is skipped, while one at the origin
                            // gets its Back clicked.
                            if (Vector3.Distance(button.transform.parent.localPosition,Vector3.zero) <= 1400)
                            {
                                shouldExit = false;
                                button.GetComponent<Button>().onClick.Invoke();
                            }
                        }
                        else {
                                shouldExit =false;
                                button.GetComponent<Button>().onClick.Invoke();
                                 Transform error = canvas.Find("Error");
                            // An open Error panel is also dismissed through its own Button.
                            if(error.gameObject.activeSelf){
                                error.Find("Button").GetComponent<Button>().onClick.Invoke();
                            }
                        }
                    
                }
            }
            // Reached only when no Back button was clicked.
            if(shouldExit)    {
                     AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call("exit");

            }
            }
            else {
                 Transform pausePanel = null;
                  // Only objects named "Pause" without a Button qualify, so a pause button of the
                  // same name is not taken for the panel; the last match wins.
                  var pauses = canvas.gameObject.Descendants().Where(x => x.name == "Pause" && x.GetComponent<Button>() == null);

            foreach(var  p in pauses){
                pausePanel = p.transform;
            }
            if(pausePanel != null && pausePanel.gameObject.activeSelf){
                pausePanel.Find("Button").GetComponent<Button>().onClick.Invoke();
            }
            Transform missions = canvas.Find("Missions");
            if(missions!=null&&missions.gameObject.activeSelf){
                missions.Find("exit").GetComponent<Button>().onClick.Invoke();
            }
            Transform lookPlayMissions = canvas.Find("Panel/LookPlay");
            // LookPlay is pressed only when Missions and the pause panel both exist and are
            // inactive at this point.
            if(lookPlayMissions!=null&&lookPlayMissions.gameObject.activeSelf&&missions!=null&&!missions.gameObject.activeSelf&&pausePanel!=null&&!pausePanel.gameObject.activeSelf){
                lookPlayMissions.GetComponent<Button>().onClick.Invoke();
            }
            }
           
        }
    }

}
