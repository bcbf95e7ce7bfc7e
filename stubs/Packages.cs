// Stand-in for the Unity engine and its packages, not Unity itself: scene management, the Input System
// (the device's part is set by the host), Cinemachine, TextMeshPro and UI, with only what src/ calls.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; init; }
    }

    /// <summary>
    /// Scenes themselves are not written: loading one destroys the objects of the scene left, at the end of
    /// the frame, and makes the name the active scene.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine.InputSystem
{
    public class PlayerInput : Component
    {
        public InputActionAsset actions { get; } = new InputActionAsset();
    }

    public class InputActionAsset
    {
        readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();

        public InputAction this[string actionName] => actions.TryGetValue(actionName, out InputAction a) ? a : actions[actionName] = new InputAction();
    }

    public class InputAction
    {
        /// <summary>
        /// What the device gives, set by the host.
        /// </summary>
        public Vector2 value;

        public TValue ReadValue<TValue>() => (TValue)(object)value;

        public struct CallbackContext
        {
            public bool performed { get; init; }
            public bool canceled { get; init; }
        }
    }

    public class Mouse
    {
        public static Mouse current { get; set; }

        public Vector2Control position { get; } = new Vector2Control();
        public ButtonControl leftButton { get; } = new ButtonControl();
    }

    public class Vector2Control
    {
        public Vector2 value { get; set; }

        public Vector2 ReadValue() => value;
    }

    /// <summary>
    /// The host presses and releases; this frame's edges are worked out against the last frame.
    /// </summary>
    public class ButtonControl
    {
        bool pressedLastFrame;

        public bool isPressed { get; set; }
        public bool wasPressedThisFrame => isPressed && !pressedLastFrame;
        public bool wasReleasedThisFrame => !isPressed && pressedLastFrame;

        internal void EndFrame() => pressedLastFrame = isPressed;
    }
}

namespace Unity.Cinemachine
{
    public class CinemachineCamera : Component
    {
        public int Priority { get; set; }
    }

    public class CinemachineConfiner3D : Component
    {
        public Collider BoundingVolume { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value { get; set; }
    }
}
