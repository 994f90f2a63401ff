using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on loading screen 4. Level loads a build scene additively, so the menu scene and this
/// screen stay while it loads.
/// </summary>
public class Loading : MonoBehaviour {

    public void Level(int index) {
        SceneManager.LoadScene(index, LoadSceneMode.Additive);
    }
}
