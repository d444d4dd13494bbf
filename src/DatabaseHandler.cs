using System;
using UnityEngine;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;

/// <summary>
/// Keeps the signed-in user's progress in the cloud under users/id/highscores and
/// users/id/ownedBalls, as the same strings that are saved locally.
/// </summary>
public class DatabaseHandler : MonoBehaviour
{
    public static DatabaseHandler instance;

    void Awake()
    {
        instance = this;
    }

    public void SetServerHighscores(string data)
    {
        UserReference()?.Child("highscores").SetValueAsync(data);
    }

    public void SetServerOwnedBalls(string data)
    {
        UserReference()?.Child("ownedBalls").SetValueAsync(data);
    }

    /// <summary>
    /// Merges the stored scores with the local ones, keeping the better of each, and takes the
    /// stored balls.
    /// </summary>
    public void LoadServerData()
    {
        LoadValue("highscores", data => UserHandler.instance.DivideScore(data, true));
        LoadValue("ownedBalls", UserHandler.instance.DivideOwnedBalls);
    }

    private void LoadValue(string key, Action<string> use)
    {
        UserReference()?.Child(key).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.Result.Exists)
            {
                use((string)task.Result.Value);
            }
        });
    }

    // Nobody signed in has no place on the server.
    private DatabaseReference UserReference()
    {
        FirebaseUser user = FirebaseAuth.DefaultInstance.CurrentUser;
        return user == null ? null : FirebaseDatabase.DefaultInstance.RootReference.Child("users").Child(user.UserId);
    }
}
