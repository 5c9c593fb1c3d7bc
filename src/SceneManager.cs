/*
 * Shows one scene root object at a time, switching under the load fade. Each SceneObject pairs a
 * root GameObject with a Scene value. Start moves every root under this object, hides it and
 * requests the inspector scene, or develop.scene when isDevelop is set, turning None into Title.
 * SceneChange only records the target and starts the fade-out on load; FinishFadeOut then swaps in
 * the matching root and starts the fade-in, and FinishFadeIn hides the loader.
 */
using System;
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    [Serializable] public class SceneObject
    {
        public SceneObject (GameObject gameObject, Scene scene)
        {
            this.gameObject = gameObject;
            this.scene = scene;
        }

        /// <summary>
        /// Returns the root only when asked for its own scene, so SetScene can search the array by
        /// scene.
        /// </summary>
        public GameObject GetGameObject (Scene scene)
        {
            if (this.scene != scene)
            {
                return null;
            }

            return gameObject;
        }

        public Scene scene;
        public GameObject gameObject;
    }

    [Serializable] public class Develop
    {
        public Develop (bool isDevelop, Scene scene)
        {
            this.isDevelop = isDevelop;
            this.scene = scene;
        }

        public bool isDevelop;
        public Scene scene;
    }

    [Serializable] public enum Scene
    {
        None, Main, Title, Game, Ranking
    }

    public const Scene INIT_SCENE = Scene.Title; //初期シーン

    public Develop develop;
    public SceneObject[] sceneObject;
    public Scene scene;
    public LoadManager load;
    private GameObject current;

    private void Awake ()
    {
        // Publishes this component through Global.scene.
        Global.scene = gameObject.GetComponent<SceneManager> ();
    }

    private void Start ()
    {
        InitSceneObject ();
    }
    
    private void InitSceneObject ()
    {
        if (sceneObject == null)
        {
            return;
        }
        
        for (int i = 0; i < sceneObject.Length; i++)
        {
            if (sceneObject [i] != null)
            {
                // Every root starts hidden under this object; a null entry is skipped.
                sceneObject [i].gameObject.transform.parent = transform;
                sceneObject [i].gameObject.SetActive (false);
            }
        }
        
        // When develop is null, no scene is requested at all.
        if (develop != null && !develop.isDevelop)
        {
            if (scene == Scene.None)
            {
                scene = Scene.Title;
            }
            SceneChange (scene);
        }
        else if (develop != null && develop.isDevelop)
        {
            if (develop.scene == Scene.None)
            {
                develop.scene = Scene.Title;
            }
            SceneChange (develop.scene);
        }
    }
    
    public void SceneChange (Scene scene)
    {
        // Without a loader the request is dropped and scene keeps its old value.
        if (load == null)
        {
            return;
        }
        
        load.gameObject.SetActive (true);
        load.StartFadeOut ();
        this.scene = scene;
    }
    
    /// <summary>
    /// The first entry whose scene matches wins; with no match, the current root stays active.
    /// </summary>
    private void SetScene ()
    {
        if (sceneObject == null)
        {
            return;
        }
        
        for (int i = 0; i < sceneObject.Length; i++)
        {
            if (sceneObject [i] != null)
            {
                GameObject sceneRoot = sceneObject [i].GetGameObject (scene);
                if (sceneRoot != null)
                {
                    ChangeSceneObject (sceneRoot);
                    scene = sceneObject [i].scene;
                    break;
                }
            }
        }
    }
    
    private void ChangeSceneObject (GameObject gameObject)
    {
        if (current != null)
        {
            current.transform.parent = transform;
            // The old root is parked under this object at near-zero scale and hidden, while the
            // new root is detached to the top of the hierarchy at full scale.
            current.transform.localScale = Vector3.one * 0.0001f;
            current.SetActive (false);
        }
        
        gameObject.transform.parent = null;
        gameObject.transform.localScale = Vector3.one;
        gameObject.SetActive (true);
        current = gameObject;
    }
    
    public void FinishFadeIn ()
    {
        load.gameObject.SetActive (false);
    }
    
    public void FinishFadeOut ()
    {
        SetScene ();
        load.StartFadeIn ();
    }
}
