// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): scene changes without scene content, headless.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys the root objects but those kept by DontDestroyOnLoad; no scene content is created.
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in GameObject.s_Scene.ToArray())
            {
                if (go.transform.m_Parent is null && !go.m_KeepOnLoad)
                {
                    Object.Destroy(go);
                }
            }
        }
    }
}
