/*
 * Title-screen button handlers. Start loads the scene at build index 1, the description button
 * toggles its panel, and quit plays the click and then calls Application.Quit 0.5 s later through
 * Invoke.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleFunc : MonoBehaviour
{
    public GameObject description;
    bool isOnDescription = false;
    public void Btn_GameStart()
    {
        SoundManager.instance.Play("Click", false, 1);
        SceneManager.LoadScene(1);
    }

    public void Btn_GameDescription()
    {
        SoundManager.instance.Play("Click", false, 1);
        isOnDescription = !isOnDescription;        
        description.SetActive(isOnDescription);
    }
    public void Btn_GameQuit()
    {
        SoundManager.instance.Play("Click", false, 1);
        // Invoke looks the method up by name, so renaming QuitInvoke breaks this without a compile
        // error.
        Invoke("QuitInvoke", 0.5f);
    }

    void QuitInvoke()
    {
        Application.Quit();
    }
}
