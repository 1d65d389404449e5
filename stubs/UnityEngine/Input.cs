// Stand-in for the Unity engine: the keys that the host holds, read by both input systems.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This stub holds only these keys, numbered from zero, while Unity's KeyCode has many more,
    /// with A at 97.
    /// </summary>
    public enum KeyCode
    {
        A,
        D,
        W,
        T,
        Space,
        LeftArrow,
        RightArrow,
        Mouse0
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        // Keys on the first frame that they are held
        internal static HashSet<KeyCode> fresh = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return fresh.Contains(key); }
    }
}

namespace UnityEngine.InputSystem
{
    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();

        public readonly KeyControl aKey = new KeyControl(KeyCode.A);
        public readonly KeyControl dKey = new KeyControl(KeyCode.D);
        public readonly KeyControl wKey = new KeyControl(KeyCode.W);
        public readonly KeyControl spaceKey = new KeyControl(KeyCode.Space);
        public readonly KeyControl leftArrowKey = new KeyControl(KeyCode.LeftArrow);
        public readonly KeyControl rightArrowKey = new KeyControl(KeyCode.RightArrow);
    }

    public class KeyControl
    {
        readonly KeyCode key;

        internal KeyControl(KeyCode key) { this.key = key; }

        public bool isPressed { get { return Input.held.Contains(key); } }
        public bool wasPressedThisFrame { get { return Input.fresh.Contains(key); } }
    }
}
