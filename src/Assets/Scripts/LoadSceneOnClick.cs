/*
 * Loads scenes by build index: nextLevel advances one index and wraps from 3 back to 0 (2 → 3, 3 →
 * 0), and restart reloads the active scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadSceneOnClick : MonoBehaviour {

    public void LoadByIndex(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
    }

    public void nextLevel()
    {
        int currlevel = SceneManager.GetActiveScene().buildIndex;
        if (currlevel == 3)
        {
            SceneManager.LoadScene(0);
        }
        
        else
        {
            SceneManager.LoadScene(currlevel + 1);
        }

    }

    public void restart()
    {
        int currlevel = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(currlevel);
    }
}
