// Stand-in for the Java side of the runtime-permissions plug-in and the device's user behind it.
// Its state: the permissions already granted, and the ones the user grants when asked (set by a
// test, or for a run by the comma-separated environment variables RUNTIME_PERMISSIONS_GRANTED and
// RUNTIME_PERMISSIONS_USER_GRANTS). It answers through a message to the named object, as the
// plug-in does through UnitySendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.obveza.runtimepermissions
{
    public static class RuntimePermissions
    {
        public static readonly HashSet<string> Granted = Read("RUNTIME_PERMISSIONS_GRANTED");
        public static readonly HashSet<string> UserGrants = Read("RUNTIME_PERMISSIONS_USER_GRANTS");

        static HashSet<string> Read(string variable)
        {
            var value = Environment.GetEnvironmentVariable(variable) ?? string.Empty;
            return new HashSet<string>(value.Split(',', StringSplitOptions.RemoveEmptyEntries));
        }

        public static void requestPermissions(bool useDialog, string gameObjectName, string title, string message, string button, string[] permissions)
        {
            var target = GameObject.Find(gameObjectName);
            if (permissions.Length == 0)
            {
                target.SendMessage("OnNoPermissionsRoot");
                return;
            }
            if (permissions.All(Granted.Contains))
            {
                target.SendMessage("OnAlreadyPermissionsRoot");
                return;
            }
            var answers = new List<string>();
            foreach (var permission in permissions)
            {
                bool granted = Granted.Contains(permission) || UserGrants.Contains(permission);
                if (granted) Granted.Add(permission);
                answers.Add(permission + "," + (granted ? 0 : -1));
            }
            target.SendMessage("OnRequestPermissionsResultRoot", string.Join(";", answers));
        }
    }
}
