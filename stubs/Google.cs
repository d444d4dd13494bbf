// Stand-in for the Play Games plug-in's Java object wrapper (Google.Developers) and the Google API
// types it names. There is no Java VM here: a wrapper keeps the class name and arguments of the
// object it stands for, and a handle.
using System;

namespace Google.Developers
{
    public class JavaObjWrapper
    {
        static long handles;
        public IntPtr RawObject { get; private set; }
        public string ClassName { get; private set; }
        public object[] Arguments { get; private set; }

        public JavaObjWrapper()
        {
        }

        public JavaObjWrapper(IntPtr rawObject)
        {
            RawObject = rawObject;
        }

        public void CreateInstance(string clazzName, params object[] args)
        {
            ClassName = clazzName;
            Arguments = args;
            RawObject = new IntPtr(++handles);
        }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
    }

    public class GoogleApiClient : global::Google.Developers.JavaObjWrapper
    {
        public GoogleApiClient(IntPtr ptr) : base(ptr)
        {
        }
    }
}
