// Stand-in for UnityEngine.ScriptableObject and TextAsset (no engine here): data assets read from the game's Resources folder.
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // This stub names the instance after its type, while in Unity a newly created
            // ScriptableObject has an empty name.
            so.name = type.Name;
            so.Wake();
            return so;
        }

        // Unity sends Awake and OnEnable to a ScriptableObject when it is made or loaded.
        internal void Wake()
        {
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                System.Reflection.MethodInfo method = Lifecycle.FindMethod(GetType(), message, Type.EmptyTypes);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(this, null);
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                }
            }
        }
    }

    public sealed class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }
}
