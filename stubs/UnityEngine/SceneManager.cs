// Stands in for the Unity engine: loading a scene replaces the running one with the scene the host registered.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static void LoadScene(string sceneName)
    {
        Host.objects = new List<GameObject>();
        Host.scenes[sceneName]();
    }
}
