// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject), here standing for the
// app's activity and its billing and sign-in SDK, which are not rebuilt: every call is logged,
// sign-in is logged only, and a purchase is never answered, so it stays unpaid.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string javaName;

        internal AndroidJavaObject(string javaName)
        {
            this.javaName = javaName;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Write("Android", javaName + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Get<T>(javaName + "." + methodName + "()");
        }

        public T GetStatic<T>(string fieldName)
        {
            return Get<T>(javaName + "." + fieldName);
        }

        private static T Get<T>(string name)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
