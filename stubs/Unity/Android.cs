// Stand-in for the Unity engine: UnityEngine.AndroidJavaObject and AndroidJavaClass. There is no
// Java side here; every call is logged with its arguments, and answers are stand-ins: a string
// field answers "<class>.<field>", an object result is a new stand-in named after the call.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected string className;

        protected AndroidJavaObject()
        {
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("AndroidJavaObject new " + className + "(" + describe(args) + ")");
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log(GetType().Name + " " + className + "." + methodName + "(" + describe(args) + ")");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return answer<ReturnType>(methodName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Debug.Log(GetType().Name + " " + className + "." + fieldName);
            return answer<FieldType>(fieldName);
        }

        public override string ToString()
        {
            return className;
        }

        private T answer<T>(string name)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)(className + "." + name);
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                AndroidJavaObject result = new AndroidJavaObject();
                result.className = className + "." + name;
                return (T)(object)result;
            }
            return default(T);
        }

        private static string describe(object[] args)
        {
            return args == null ? string.Empty : string.Join(", ", args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            this.className = className;
            Debug.Log("AndroidJavaClass " + className);
        }
    }
}
