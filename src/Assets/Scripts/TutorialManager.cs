using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour
{
    public GameObject[] panels;

    private int panelID = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void NextPanel()
    {
        // After the last panel every panel is hidden, and a further call indexes past the array.
        panels[panelID].SetActive(false);
        panelID++;
        if (panels.Length > panelID)
        {
            panels[panelID].SetActive(true);
        }
    }

    public void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
    }
}
