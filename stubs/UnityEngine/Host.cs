// Stand-in for the Unity engine (not Unity's code).
// Host calls: not Unity's. The start (example/) and the tests play Unity's part through them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        // Every Debug.Log/LogWarning/LogError/LogException line and Application.OpenURL (also printed); warnings,
        // errors and exceptions start with "Warning: ", "Error: ", "Exception: ".
        public static IReadOnlyList<string> Log { get { return Runtime.log; } }

        // Exceptions thrown by game code the engine called (messages, coroutines, trigger messages, FrameUpdated
        // handlers): logged as Unity does, the frame goes on, and they are kept here until Reset.
        public static IReadOnlyList<Exception> Exceptions { get { return Runtime.exceptions; } }

        // Each frame after Update (and the agents' and bodies' moves), before LateUpdate: (scaled dt, unscaled dt).
        public static event Action<float, float> FrameUpdated;

        // Raised first thing by Reset.
        public static event Action Resetting;

        // Destroys every object (scene and prefabs; OnDisable/OnDestroy are sent), stops all
        // coroutines, forgets registered scenes, puts time back to 0 and timeScale to 1, clears the Resources cache,
        // the Log and Exceptions and a pending GUI click, and reloads PlayerPrefs from persistentDataPath on next use.
        public static void Reset()
        {
            if (Resetting != null)
            {
                Resetting();
            }
            Coroutine.StopAll();
            Runtime.DestroyRoots(true);
            Runtime.Clear();
            Runtime.ResetScenes();
            Physics.Reset();
            GUI.click = null;
            Time.Reset();
            Resources.Clear();
            PlayerPrefs.Reload();
        }

        // Application.persistentDataPath (created if missing); PlayerPrefs are read from there next.
        public static void SetPersistentDataPath(string path)
        {
            Application.persistentDataPath = path;
            PlayerPrefs.Reload();
        }

        // One frame: time advances; pending Destroy; an async scene load steps; Start for components enabled since;
        // Update; NavMeshAgents and Rigidbodies move; FrameUpdated; LateUpdate; OnGUI; trigger enter/exit; coroutines;
        // then pending Destroy.
        public static void RunFrame(float deltaTime = 1f / 60f) { Runtime.RunFrame(deltaTime); }

        public static void RunFrames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                Runtime.RunFrame(deltaTime);
            }
        }

        // Frames until that much unscaled time has passed.
        public static void RunSeconds(float seconds, float deltaTime = 1f / 60f)
        {
            for (double passed = 0; passed < seconds - 1e-6; passed += deltaTime)
            {
                Runtime.RunFrame(deltaTime);
            }
        }

        // A click at a point in GUI coordinates (pixels from the screen's top-left, as OnGUI's rects), taken by the
        // next frame's OnGUI pass: the first GUI.Button whose rect holds it answers true.
        public static void ClickGUI(Vector2 point) { GUI.click = point; }

        // What SceneManager.LoadSceneAsync(name) and LoadScene(name) build.
        public static void RegisterScene(string name, Action build) { Runtime.scenes[name] = build; }

        // Takes the object (and its children) out of the running scene: no messages, not found by Find*, but
        // Instantiate copies it and Resources.Load<GameObject>(go.name) finds it. Components added after this get no
        // messages either, so a prefab is best kept right after new GameObject(...) and filled afterwards; components
        // that were already active just stop (no OnDisable).
        public static GameObject KeepAsPrefab(GameObject go) { return Runtime.KeepAsPrefab(go); }

        internal static void RaiseFrameUpdated(float deltaTime, float unscaledDeltaTime)
        {
            if (FrameUpdated == null)
            {
                return;
            }
            foreach (Action<float, float> handler in FrameUpdated.GetInvocationList())
            {
                try
                {
                    handler(deltaTime, unscaledDeltaTime);
                }
                catch (Exception e)
                {
                    Runtime.Report(e);
                }
            }
        }
    }
}
