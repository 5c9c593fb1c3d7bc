/*
 * Requests Android runtime permissions through a Java class and turns its replies into Success or
 * Failure calls on a listener. RequestPermissions creates one persistent GameObject carrying this
 * component on first use, stores the listener on it, drops duplicate permissions and passes the
 * object's name and dialog texts to Java. The public On...Root methods read the stored listener:
 * the result method parses a "name,code;name,code" string, and the other three report a fixed
 * outcome with null lists. RuntimePermissionsDialog separately holds per-language dialog texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR
{
	public class RuntimePermissions : MonoBehaviour
	{
		/// <summary>
		/// Index 0 separates entries and index 1 separates a permission name from its grant code in
		/// the result string.
		/// </summary>
		private static readonly string[] Split = new string[] { ";", "," };
		
		/// <summary>
		/// Single shared component, created on the first request and reused afterwards.
		/// </summary>
		private static RuntimePermissions _instance;
		
		private IRequestPermissionsEvent _iRequestPermissionsEvent;
		
		public static void RequestPermissions(IRequestPermissionsEvent iRuntimePermissionsEvent, bool useDialog, string title, string message, string button, params Permission[] permissions)
	    {
            if (_instance == null)
	        {
                GameObject gameObject = new GameObject("RequestPermissions_");
                // Appending the instance ID makes the name distinct; this name is what the Java
                // call receives.
                gameObject.name += gameObject.GetInstanceID();
                // Keeps the object alive across scene loads so later replies can still reach it.
                DontDestroyOnLoad(gameObject);
                _instance = gameObject.AddComponent<RuntimePermissions>();
            }

		    // Each request overwrites the listener, so a still-pending result from an earlier
		    // request is reported to the newest listener.
		    _instance._iRequestPermissionsEvent = iRuntimePermissionsEvent;

		    List<Permission> requestPermissions = new List<Permission>(permissions);
            // Removes duplicates while keeping first occurrences. Scanning j downward keeps
            // indices valid after RemoveAt. Example: [A,B,A,C,B] becomes [A,B,C]. The count is
            // read on each pass, so i stays inside the shrunk list.
            for (int i = 0; i < requestPermissions.Count; i++)
		    {
				for (int j = requestPermissions.Count - 1; j > i; j--)
			    {
		            if (requestPermissions[i] == requestPermissions[j])
                    {
                        requestPermissions.RemoveAt(j);
                    }
                }
            }

            using AndroidJavaClass permissionManagerClass = new AndroidJavaClass("com.obveza.runtimepermissions.RuntimePermissions");
            // The using declaration disposes the Java class handle when the method ends.
            permissionManagerClass.CallStatic("requestPermissions", useDialog, _instance.gameObject.name, title, message, button, PermissionExtentions.ToStringArray(requestPermissions));
		}

		public void OnNoPermissionsRoot()
        {
            Debug.Log("RuntimePermissions.OnNoPermissionsRoot()");

            if (_iRequestPermissionsEvent == null)
			{
			    return;
			}
			
			// No permission lists exist on this path, so listeners must accept null.
			_iRequestPermissionsEvent.Failure(null);
		}

		public void OnAlreadyPermissionsRoot()
        {
            Debug.Log("RuntimePermissions.OnAlreadyPermissionsRoot()");

            if (_iRequestPermissionsEvent == null)
			{
			    return;
			}

			_iRequestPermissionsEvent.Success(null);
		}

		public void OnRequestPermissionsResultRoot(string permissionResult)
        {
		    Debug.Log("RuntimePermissions.OnRequestPermissionsResultRoot(string permissionResult) : " + (permissionResult == null ? string.Empty : permissionResult));
		    
			if (_iRequestPermissionsEvent == null)
			{
				return;
			}

			string[] splitPermissionResults = permissionResult.Split(new string[] { Split[0] }, StringSplitOptions.None);
			if (splitPermissionResults == null || splitPermissionResults.Length == 0)
			{
				_iRequestPermissionsEvent.Failure(null);
				
				return;
			}
			
			List<Permission> successPermissions = new List<Permission>();
			List<Permission> failurePermissions = new List<Permission>();
			
			for (int i = 0, length = splitPermissionResults.Length; i < length; i++)
			{
				string[] splitPermissionResult = splitPermissionResults[i].Split(new string[] { Split[1] }, StringSplitOptions.None);
				if (splitPermissionResult == null || splitPermissionResult.Length == 0)
				{
					continue;
				}
				
				string permission = splitPermissionResult[0];
				// A missing or unparsable code stays -1, refused.
				int grantResult = -1;
				
				if (splitPermissionResult.Length > 1 && !int.TryParse(splitPermissionResult[1], out grantResult))
				{
					// TryParse writes 0 on failure, which would otherwise count as granted, so the
					// refusal code is restored.
					grantResult = -1;
				}
				
				// Only code 0 counts as granted; any other value, such as -1, is refused.
				if (grantResult == 0)
				{
					successPermissions.Add(permission.ToPermission());
				}
				else
				{
					failurePermissions.Add(permission.ToPermission());
				}
			}

			// Success only when nothing was refused, and Failure then gets only the refused list.
			// Example: "a,0;b,-1" puts a in the granted list and b in the refused list, so Failure
			// receives just b.
			if (failurePermissions.Count == 0)
			{
			    _iRequestPermissionsEvent.Success(successPermissions);
			}
			else
		    {
		        _iRequestPermissionsEvent.Failure(failurePermissions);
            }
	    }

		public void OnRequestPermissionsErrorRoot(string error)
		{
			Debug.Log("RuntimePermissions.OnRequestPermissionsErrorRoot : " + (error == null ? string.Empty : error));

			if (_iRequestPermissionsEvent == null)
			{
				return;
			}

			// The error text is only logged; the listener sees the same Failure(null) as a
			// missing-permission reply.
			_iRequestPermissionsEvent.Failure(null);
		}

		public void OnRequestPermissionsResultErrorRoot(string error)
		{
			Debug.Log("RuntimePermissions.OnRequestPermissionsResultErrorRoot : " + (error == null ? string.Empty : error));

			if (_iRequestPermissionsEvent == null)
			{
				return;
			}

			_iRequestPermissionsEvent.Failure(null);
		}
	}

    /// <summary>
    /// Serializable bundle of a language with title, message and button texts, set by the
    /// constructor or Unity serialization and read through getters.
    /// </summary>
    [Serializable]
    public class RuntimePermissionsDialog
    {
        [SerializeField]
        protected SystemLanguage _language;

        [SerializeField]
        protected string _title;

        [SerializeField]
        protected string _messsge;

        [SerializeField]
        protected string _button;

        public RuntimePermissionsDialog(SystemLanguage language, string title, string messsge, string button)
        {
            _language = language;

            _title = title;
            _messsge = messsge;
            _button = button;
        }

        public SystemLanguage SystemLanguage
        {
            get
            {
                return _language;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
        }

        public string Messsge
        {
            get
            {
                return _messsge;
            }
        }

        public string Button
        {
            get
            {
                return _button;
            }
        }
    }
}
