/*
 * Wraps a Java Games$BaseGamesApiMethodImpl object, either adopting an existing native pointer or
 * creating a new instance from a GoogleApiClient.
 */
namespace Com.Google.Android.Gms.Games {
public class Games_BaseGamesApiMethodImpl<R> : global::Google.Developers.JavaObjWrapper where R : global::Com.Google.Android.Gms.Common.Api.Result { // Extension< com.google.android.gms.games.Games.BaseGamesApiMethodImpl, R >
private const string CLASS_NAME = "com/google/android/gms/games/Games$BaseGamesApiMethodImpl";

public Games_BaseGamesApiMethodImpl(System.IntPtr ptr) : base(ptr) {
}

public Games_BaseGamesApiMethodImpl(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1) {
// Passes the Java class path and the client, as the only constructor argument, to the base
// CreateInstance.
CreateInstance(CLASS_NAME, new object[] { arg_GoogleApiClient_1 });
}

}
}
