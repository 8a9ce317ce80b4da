/*
 * Loads the scene with the given name, replacing the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneMover : MonoBehaviour
{
    public void MoveScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
