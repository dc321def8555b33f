/*
 * Loads LevelName in the background from Start while holding its activation back, then counts
 * WaitTime down in FixedUpdate and lets the scene activate once it runs out. Once the switch has
 * been allowed and the load has finished, the component disables itself and can destroy its
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelAsyncLoader : MonoBehaviour
{
    public string LevelName;
    public bool DestroyOnLoad = false;
    public float WaitTime;
    private AsyncOperation async = null;
    private bool m_switch_complete = false;
    private bool m_loading_complete = false;

    private void Awake()
    {
        // Keeps this object alive through the scene change so FixedUpdate can still see the load
        // finish.
        DontDestroyOnLoad(gameObject);
        async = null;
        m_switch_complete = false;
        m_loading_complete = false;
    }

    void Start() 
    {
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        if (LevelName == string.Empty) {
            yield break;
        }
        async = Application.LoadLevelAsync(LevelName);
        // With activation held back, the yield below does not finish until SwitchScene allows
        // activation.
        async.allowSceneActivation = false;
        yield return async;
        m_loading_complete = true;
    }

    bool SwitchScene()
    {
        // Returns false while no load is running, so FixedUpdate tries again on the next step.
        if (async != null) {
            async.allowSceneActivation = true;
            return true;
        }
        return false;
    }

    public void FixedUpdate()
    {
        // A WaitTime of zero or less allows the switch on the first FixedUpdate.
        if (WaitTime > float.Epsilon) {
            WaitTime -= Time.fixedDeltaTime;
            if (WaitTime < 0 && m_switch_complete == false) {
                m_switch_complete = SwitchScene();
                return;
            }
        }
        else {
            if (m_switch_complete == false) {
                m_switch_complete = SwitchScene();
                return;
            }
        }

        // Both flags are needed, because activation is allowed before the load finishes.
        if (m_switch_complete && m_loading_complete) {
            // next level loaded
            enabled = false;
            if (DestroyOnLoad) {
                Destroy(gameObject);
            }
        }
    }
}
