// Stand-in for Firebase. Auth is a sign-in service that is not rebuilt: one local user signs in.
// The Database server can't be had: a small working replacement keeps the values in memory by
// path. Tasks are complete when returned; ContinueWithOnMainThread runs the continuation on the
// next frame, as on a phone.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        public string UserId { get; internal set; }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; internal set; } = new FirebaseAuth();
        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            CurrentUser = CurrentUser ?? new FirebaseUser { UserId = "local-user" };
            return Task.FromResult(CurrentUser);
        }
    }
}

namespace Firebase.Database
{
    public class DataSnapshot
    {
        public object Value { get; internal set; }
        public bool Exists => Value != null;
    }

    public class DatabaseReference
    {
        readonly Dictionary<string, object> values;
        readonly string path;

        internal DatabaseReference(Dictionary<string, object> values, string path)
        {
            this.values = values;
            this.path = path;
        }

        public DatabaseReference Child(string pathString) => new DatabaseReference(values, path + "/" + pathString);

        public Task SetValueAsync(object value)
        {
            values[path] = value;
            return Task.CompletedTask;
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.FromResult(new DataSnapshot { Value = values.GetValueOrDefault(path) });
        }
    }

    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; internal set; } = new FirebaseDatabase();
        public DatabaseReference RootReference { get; } = new DatabaseReference(new Dictionary<string, object>(), "");
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static void ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            Engine.mainThread.Add(() => continuation(task));
        }
    }
}
