// The host side of the stand-in engine, used by example/ and tests/ only: it registers scenes,
// makes prefabs, steps frames, sets the input and resets everything between tests.
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static ShowResult adResult = ShowResult.Failed;

        public static void RegisterScene(string sceneName, Action build) { SceneManager.scenes[sceneName] = build; }

        // An object in no scene: no messages, no ray hits; Instantiate of it gives a scene object
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name) { prefab = true };
            foreach (Type type in components) go.AddComponent(type);
            return go;
        }

        public static void Step(float deltaTime = 1 / 60f) { Engine.Step(deltaTime); }

        public static void SetMouse(Vector3 position, params int[] buttonsHeld)
        {
            Input.mousePosition = position;
            Input.held.Clear();
            Input.held.UnionWith(buttonsHeld);
        }

        public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }

        public static void SetTouches(params Vector2[] positions)
        {
            Input.touches.Clear();
            foreach (Vector2 p in positions) Input.touches.Add(new Touch { position = p });
        }

        // Calls each handler of type T on the object, as the EventSystem would
        public static void Send<T>(GameObject target, Action<T> call)
        {
            foreach (T handler in target.GetComponents<T>()) call(handler);
        }

        public static void Reset()
        {
            foreach (GameObject go in Engine.objects.ToArray()) Engine.DestroyNow(go);
            Engine.components.Clear();
            Engine.coroutines.Clear();
            Engine.building = Engine.frame = 0;
            SceneManager.Reset();
            Time.time = Time.deltaTime = 0;
            Input.touchSupported = false;
            Input.mousePosition = Vector3.zero;
            Input.held.Clear();
            Input.heldLastFrame.Clear();
            Input.axes.Clear();
            Input.touches.Clear();
            Screen.width = 800;
            Screen.height = 600;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.systemLanguage = SystemLanguage.English;
            EventSystem.current = null;
            adResult = ShowResult.Failed;
        }
    }
}
