using UnityEngine;
using Firebase.Auth;
using Firebase.Extensions;

public class PlayUserHandler : MonoBehaviour
{
    public static bool isSignedIn;

    /// <summary>
    /// Signs in, then loads the progress that the server keeps for the user.
    /// </summary>
    public void ButtonSignInPressed()
    {
        FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsCompletedSuccessfully)
            {
                isSignedIn = true;
                DatabaseHandler.instance.LoadServerData();
            }
        });
    }
}
