// Stand-in for UnityEngine's AndroidJavaObject and AndroidJavaClass: there is no Java VM here, so an object only remembers its class name, every call or field read gives default(T), and a call without a result is only logged.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string javaClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            javaClassName = className;
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return default(ReturnType);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return default(ReturnType);
        }

        // No JVM: nothing runs.
        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject: no Java VM, " + javaClassName + "." + methodName + " not called");
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return default(FieldType);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
