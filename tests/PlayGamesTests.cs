/*
 * Checks that building a Games_BaseGamesApiMethodImpl from a GoogleApiClient records the Java
 * class path, keeps the client as its only argument, and ends with a nonzero raw object.
 */
using System;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games;
using Xunit;

// Engine state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayGamesTests
{
    [Fact]
    public void FromAClientTheWrapperCreatesTheJavaObjectNamedInClassName()
    {
        GoogleApiClient client = new GoogleApiClient(new IntPtr(7));
        Games_BaseGamesApiMethodImpl<Result> method = new Games_BaseGamesApiMethodImpl<Result>(client);
        Assert.Equal("com/google/android/gms/games/Games$BaseGamesApiMethodImpl", method.ClassName);
        // Arguments must hold exactly one element, the same client passed to the constructor.
        Assert.Equal(new object[] { client }, method.Arguments);
        // A nonzero RawObject shows that construction produced an object handle rather than
        // leaving it empty.
        Assert.NotEqual(IntPtr.Zero, method.RawObject);
    }
}
