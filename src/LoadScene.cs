/*
 * Initializes the ad manager, creating it if needed, before switching to the Menu scene. It can
 * also reveal a health-game canvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public GameObject healthGame;
    void Start()
    {

    }
    void Update()
    {
        
    }

    public void LoadMenuScene(){
        AdsManager.Instance.Init();
        SceneManager.LoadScene("Menu");
    }

    public void ShowHealthGameCanvas()
    {
        healthGame.SetActive(true);
    }
}
