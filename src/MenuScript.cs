/*
 * Loads the "main" scene from Play, or quits from Exit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour
{
    public void PlayButton()
    {
        SceneManager.LoadScene("main");
    }
    public void ExitButton()
    {
        Application.Quit();
    }

}
