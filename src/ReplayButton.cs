/*
 * Reloads the active scene by build index, restarting the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReplayButton : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void OnClickFunc() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
