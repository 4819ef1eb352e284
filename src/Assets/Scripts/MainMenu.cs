/*
 * Menu buttons: shows the stored highscore, loads a named scene, opens a fixed web page and quits
 * the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public Text txtHighscore;

    // Start is called before the first frame update
    void Start()
    {
        txtHighscore.text = PlayerPrefs.GetInt("highscore", 0).ToString();
    }

    public void LoadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void website()
    {
        Application.OpenURL("http://author-site.example");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
