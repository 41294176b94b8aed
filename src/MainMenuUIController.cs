/*
 * Starts the game from the main menu: a coroutine waits frame by frame until SceneLoader exists,
 * then loads GameScene asynchronously, replacing the open scenes.
 */
using System.Collections;
using GALMEZA.Reusable.SceneLoader;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuUIController : MonoBehaviour
{
    public void Play()
    {
        StartCoroutine(Loading());
    }

    IEnumerator Loading()
    {
        while (SceneLoader.Instance == null)
        {
            yield return null;
        }

        SceneLoader.Instance.LoadSceneAsync("GameScene", LoadSceneMode.Single);
    }
}
