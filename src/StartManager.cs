/*
 * Starts the game by asking the persistent fader to load the Title scene.
 */
using UnityEngine;

public class StartManager : MonoBehaviour
{
    void Start ()
    {
        SceneManager2.instance.Load ("Title");
    }

    void Update ()
    {
    }
}
