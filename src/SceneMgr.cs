/*
 * Thin wrapper over Unity's SceneManager that records the name of the last scene loaded in single
 * mode. It also offers a two-step load: LoadAsyncAddScene opens one scene and remembers a second,
 * which LoadSceneAsync later loads asynchronously.
 */
using UnityEngine;

public static class SceneMgr
{
    static string currentScene = string.Empty;
    static string asyncScene = string.Empty;

    public static string CurrentScene
    {
        get { return currentScene; }
    }

    public static void LoadScene(string name)
    {
        currentScene = name;
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
    }

    /// <summary>
    /// Additive loads and UnloadScene leave CurrentScene unchanged.
    /// </summary>
    public static void LoadAdditiveScene(string name)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(name, UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    public static void LoadAsyncAddScene(string _curScene, string _asyncScene)
    {
        currentScene = _curScene;
        asyncScene = _asyncScene;

        UnityEngine.SceneManagement.SceneManager.LoadScene(_curScene);
    }

    public static string GetAsyncScene()
    {
        return asyncScene;
    }

    /// <summary>
    /// CurrentScene is updated before the operation finishes, so it already names the target while
    /// loading is still in progress.
    /// </summary>
    public static AsyncOperation LoadSceneAsync()
    {
        currentScene = asyncScene;

        return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(asyncScene);
    }

    public static void UnloadScene(string name)
    {
        UnityEngine.SceneManagement.SceneManager.UnloadScene(name);
    }
}
