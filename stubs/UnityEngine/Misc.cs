// Stand-in for the engine: immediate-mode GUI layout, the Android bridge and UnityEngine.UI.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }

    // Nothing is drawn; a text area answers its text unchanged, as with no typing.
    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static string TextArea(string text, int maxLength, params GUILayoutOption[] options)
        {
            return text;
        }
    }

    // No Android device: calls reach nothing, so nothing they start ever answers.
    public class AndroidJavaObject
    {
        readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(_className + "." + fieldName) : default(FieldType);
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android " + _className + "." + methodName + ": no device");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; }
    }
}
