/*
 * Checks how a runtime permission request reports back through its listener, using a faked device.
 * The fake holds two sets: UserGrants, which the user will allow when asked, and Granted, which
 * are already held. Each test asks through Ask, which returns the listener's last result text.
 */
using System.Collections.Generic;
using JALNEDOR;
using UnityEngine;
using Xunit;
using static JALNEDOR.Permission;
using Device = com.obveza.runtimepermissions.RuntimePermissions;

public class PermissionsTests : GameTest
{
    class Listener : IRequestPermissionsEvent
    {
        public string result;
        public void Success(List<Permission> p) { result = "ok " + Names(p); }
        public void Failure(List<Permission> p) { result = "no " + Names(p); }
        /// <summary>
        /// A null list prints as "null", so the tests can tell a callback without a list ("ok
        /// null") from one with an empty list ("ok ").
        /// </summary>
        static string Names(List<Permission> p) { return p == null ? "null" : string.Join(",", p); }
    }

    readonly Listener listener = new Listener();

    /// <summary>
    /// Clearing both device sets means every test starts with nothing granted and nothing the user
    /// will grant.
    /// </summary>
    public PermissionsTests()
    {
        Device.Granted.Clear();
        Device.UserGrants.Clear();
    }

    string Ask(params Permission[] permissions)
    {
        // Resetting first means a request that never calls back returns null rather than the
        // previous answer; the callback must come before RequestPermissions returns.
        listener.result = null;
        RuntimePermissions.RequestPermissions(listener, false, "t", "m", "b", permissions);
        return listener.result;
    }

    [Fact]
    public void GrantedRequestSucceedsOnceAskedThenAlreadyGranted()
    {
        Device.UserGrants.UnionWith(new[] { "android.permission.CAMERA", "android.permission.RECORD_AUDIO" });
        // The repeated CAMERA is reported only once; the second request asks for nothing new, so
        // Success gets no list.
        Assert.Equal("ok CAMERA,RECORD_AUDIO", Ask(CAMERA, RECORD_AUDIO, CAMERA));
        Assert.Equal("ok null", Ask(CAMERA, RECORD_AUDIO));
    }

    [Fact]
    public void RefusedMissingOrUnparsableAnswersFail()
    {
        Device.UserGrants.UnionWith(new[] { "android.permission.CAMERA", "android.permission.SEND_SMS" });
        // Only RECORD_AUDIO is refused, and it is reported once although asked twice; an empty
        // request fails with no list.
        Assert.Equal("no RECORD_AUDIO", Ask(CAMERA, RECORD_AUDIO, CAMERA, SEND_SMS, RECORD_AUDIO));
        Assert.Equal("no null", Ask());
        listener.result = null;
        var root = (RuntimePermissions)Object.FindObjectOfType(typeof(RuntimePermissions));
        // A result string fed straight to the root object is expected to fail with CAMERA and
        // SEND_SMS listed.
        root.SendMessage("OnRequestPermissionsResultRoot", "android.permission.CAMERA,x;android.permission.SEND_SMS");
        Assert.Equal("no CAMERA,SEND_SMS", listener.result);
    }
}
