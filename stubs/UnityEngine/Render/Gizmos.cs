// Stand-in for UnityEngine's Gizmos and GUILayout (Unity engine): editor and immediate-mode drawing, which does nothing here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true)
        {
        }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling, Color tint)
        {
        }
    }

    public sealed class GUILayoutOption
    {
    }

    // There is no IMGUI pass: buttons are never clicked.
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }
    }
}
