/*
 * Half a second after start, loads TitleScreen if SaveGame reports the intro as played, otherwise
 * Stage_0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugSceneLoad : MonoBehaviour {
    // Use this for initialization
    void Start() {
        // Invoke finds the method by name, so renaming LoadNewScene requires changing this string
        // too.
        this.Invoke("LoadNewScene", 0.5f);
    }

    private void LoadNewScene() {
        if (SaveGame.IsIntroPlayed) {
            SceneManager.LoadScene("TitleScreen");
        }
        else {
            SceneManager.LoadScene("Stage_0");
        }
    }
}
