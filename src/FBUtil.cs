/*
 * Wraps the Facebook SDK so callers can log in, read the user's profile, check permissions and
 * post photos or videos, with every result delivered through callbacks. Public calls pass their
 * work as a delegate to LoginAndDoFacebookAction, which initialises the SDK, logs in, checks
 * permissions and then runs the delegate, re-entering itself after each asynchronous step.
 * Permissions and the profile are cached on the object that the instance property creates on first
 * use and keeps across scene loads. Failures reach the caller only through the optional error
 * callbacks.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Handles the Facebook logic to get and cache the user's profile, authenticate for specific permissions, 
/// and even share images and videos on thier behalf.
/// </summary>
public class FBUtil : MonoBehaviour
{
	private static FBUtil _instance;

	// Whether data is cached to prevent excessive Facebook queries
	private bool useCache = true;
	/// <summary>
	/// Turning caching off clears cached permissions and the raw login result first; the cached
	/// profile and login result are left in place.
	/// </summary>
	public bool UseCache
	{
		get
		{
			return useCache;
		}
		set
		{
			if (!value)
			{
				ClearCache();
			}
			useCache = value;
		}
	}

	// Cached data
	public string cachedLoginResultRaw = null;
	/// <summary>
	/// Written by GetPermissions after every successful fetch, even with caching off, but read back
	/// only while useCache is true.
	/// </summary>
	public Dictionary<string, PermissionAuthorization> cachedPermissions = null;
	/// <summary>
	/// Set by GetProfile after each fetch; Logout clears it, ClearCache does not.
	/// </summary>
	public FacebookProfile cachedProfile = null;
	/// <summary>
	/// Stored after every successful login, whether or not caching is on.
	/// </summary>
	public ILoginResult cachedLoginResult = null;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static FBUtil instance
	{
		get
		{
			// The first access creates a GameObject carrying this component and marks it to
			// survive scene loads.
			if (_instance == null)
			{
				GameObject obj = new GameObject("FBUtil");
				_instance = obj.AddComponent<FBUtil>();
				DontDestroyOnLoad(obj);
			}
			return _instance;
		}
		private set
		{
			_instance = value;
		}
	}

	/// <summary>
	/// doneCallback receives no profile; the profile fetched or reused here is left in
	/// cachedProfile for the caller to read.
	/// </summary>
	public void LoginAndGetProfile(Action doneCallback, Action<string> errorCallback = null, bool shouldRequestWritePermissionsThisLogin = false, params string[] requiredPermissions)
	{
		Action doFb = delegate
		{
			GetProfile(delegate { if (doneCallback != null) { doneCallback(); } }, errorCallback);
		};

		LoginAndDoFacebookAction(doFb, errorCallback, shouldRequestWritePermissionsThisLogin, requiredPermissions);
	}

	public void Logout()
	{
		// When no one is logged in, nothing is cleared.
		if (FB.IsLoggedIn)
		{
			FB.LogOut();
			ClearCache();
			// The next login may be someone else.
			cachedProfile = null;
			cachedLoginResult = null;
		}
	}

	public void ClearCache()
	{
		cachedPermissions = null;
		cachedLoginResultRaw = null;
	}

	/// <summary>
	/// The video bytes are sent as the multipart field "file" to me/videos; the title and
	/// description are added only when non-empty.
	/// </summary>
	public void ShareVideo_Facebook(string filename, byte[] videoBytes, string shareTitle, string shareDescription, Action successCallback = null, Action<string> errorCallback = null)
	{
		LoginAndDoFacebookAction(
			delegate
			{
				WWWForm query = new WWWForm();
				if (!string.IsNullOrEmpty(shareTitle))
				{
					query.AddField("title", shareTitle);
				}
				if (!string.IsNullOrEmpty(shareDescription))
				{
					query.AddField("description", shareDescription);
				}
				query.AddBinaryData("file", videoBytes, filename, "multipart/form-data");
				// The Graph response counts as success when its Error is empty.
				FB.API("me/videos", HttpMethod.POST, delegate(IGraphResult result) { FacebookResponseCallback(result, successCallback, errorCallback); }, query);
			},
			errorCallback,
			// A login made here asks for the publish permission, which a read login cannot.
			!FB.IsLoggedIn,
			new string[] { "publish_actions" });
	}

	/// <summary>
	/// Bad input is rejected at once, before any login; the texture is encoded to JPG only inside
	/// the delegate, so once login and the permission check have passed.
	/// </summary>
	public void SharePhoto_Facebook(Texture2D textureToShare, string filename, string caption, Action successCallback = null, Action<string> errorCallback = null)
	{
		if (textureToShare == null)
		{
			if (errorCallback != null)
			{
				errorCallback("textureToShare is null");
			}
			return;
		}
		if (string.IsNullOrEmpty(filename))
		{
			if (errorCallback != null)
			{
				errorCallback("filename is not provided");
			}
			return;
		}
		LoginAndDoFacebookAction(
			delegate
			{
				WWWForm query = new WWWForm();
				if (!string.IsNullOrEmpty(caption))
				{
					query.AddField("caption", caption);
				}
				query.AddBinaryData("source", textureToShare.EncodeToJPG(), filename, "multipart/form-data");
				FB.API("me/photos", HttpMethod.POST, delegate(IGraphResult result) { FacebookResponseCallback(result, successCallback, errorCallback); }, query);
			},
			errorCallback,
			// A login made here asks for the publish permission, which a read login cannot.
			!FB.IsLoggedIn,
			new string[] { "publish_actions" });
	}

	/// <summary>
	/// Either callback may be null, in which case that outcome is silent.
	/// </summary>
	private void FacebookResponseCallback(IResult result, Action successCallback, Action<string> errorCallback)
	{
		if (string.IsNullOrEmpty(result.Error))
		{
			if (successCallback != null)
			{
				successCallback();
			}
		}
		else
		{
			if (errorCallback != null)
			{
				errorCallback(result.Error);
			}
		}
	}

	/// <summary>
	/// Each step re-enters this method once it finishes: init, then login, then the permission
	/// check, then the action. After login the write flag is reset to false.
	/// </summary>
	private void LoginAndDoFacebookAction(Action facebookAction, Action<string> errorCallback = null, bool shouldRequestWritePermissionsThisLogin = false, params string[] requiredPermissions)
	{
		// A trace from a cold start: not initialised, so Init re-enters; now initialised, so login
		// runs and re-enters; now logged in, so the permission check runs and, on success, the
		// action.
		if (!FB.IsLoggedIn)
		{
			// init FB if necessary
			if (!FB.IsInitialized)
			{
				FB.Init(
					// initCallback
					delegate
					{
						LoginAndDoFacebookAction(facebookAction, errorCallback, shouldRequestWritePermissionsThisLogin, requiredPermissions);
					});
			}
			else
			{
				// login to FB
				FacebookDelegate<ILoginResult> LoginCallback = delegate(ILoginResult loginResult)
				{
					// On a login error nothing is cached and the chain stops.
					if (!string.IsNullOrEmpty(loginResult.Error))
					{
						if (errorCallback != null)
						{
							errorCallback("Failed to login: " + loginResult.Error);
						}
					}
					else
					{
						cachedLoginResult = loginResult;
						if (useCache)
						{
							cachedLoginResultRaw = loginResult.RawResult;
						}
						// Re-entering with false means a permission still not specified gets one
						// publish login below before it is reported as an error.
						LoginAndDoFacebookAction(facebookAction, errorCallback, false, requiredPermissions);
					}
				};

				// The share methods request publish permissions only when they started logged out.
				if (shouldRequestWritePermissionsThisLogin)
				{
					FB.LogInWithPublishPermissions(requiredPermissions, LoginCallback);
				}
				else
				{
					FB.LogInWithReadPermissions(requiredPermissions, LoginCallback);
				}
			}
		}
		else
		{
			// do the callback
			CheckPermissionsAndDoAction(facebookAction, delegate(List<string> deniedPermissions, List<string> notSpecifiedPermissions)
			{

				// Declined permissions end the chain; no further login is attempted for them.
				if (deniedPermissions.Count > 0)
				{
					if (errorCallback != null)
					{
						errorCallback("Cannot do facebook action, permissions denied");
					}
				}
				else if (notSpecifiedPermissions.Count > 0)
				{
					// A true flag here means a publish login has already been tried, so the
					// missing permissions are reported instead.
					if (shouldRequestWritePermissionsThisLogin)
					{
						if (errorCallback != null)
						{
							errorCallback("Permissions not specified as granted: " + string.Join(",", notSpecifiedPermissions.ToArray()));
						}
					}
					else
					{
						// Clearing the cache makes the retry fetch permissions from the server.
						// Publish permissions need their own login call, made here while logged
						// in; the retry passes true, so a second "not specified" result ends in
						// `errorCallback` and the recursion stops after one retry.
						ClearCache();
						FB.LogInWithPublishPermissions(notSpecifiedPermissions, delegate { LoginAndDoFacebookAction(facebookAction, errorCallback, true, notSpecifiedPermissions.ToArray()); });
					}
				}
			}, requiredPermissions);
		}
	}

	/// <summary>
	/// The action runs only when every permission passes the check, and then only through
	/// DoFacebookAction, which also requires a login; otherwise the declined and not-specified
	/// lists go to errorCallback.
	/// </summary>
	private void CheckPermissionsAndDoAction(Action facebookAction, Action<List<string>, List<string>> errorCallback = null, params string[] requiredPermissions)
	{
		CheckPermissions(
			delegate { DoFacebookAction(null, facebookAction); },
			delegate(Dictionary<string, PermissionAuthorization> permissions)
			{
				List<string> deniedPermissions = new List<string>();
				List<string> notSpecifiedPermissions = new List<string>();
				// Each entry goes into at most one list; for example {publish_actions:
				// NotSpecified} gives an empty denied list and a not-specified list of
				// [publish_actions].
				foreach (KeyValuePair<string, PermissionAuthorization> p in permissions)
				{
					if (p.Value == PermissionAuthorization.Declined)
					{
						deniedPermissions.Add(p.Key);
					}
					if (p.Value == PermissionAuthorization.NotSpecified)
					{
						notSpecifiedPermissions.Add(p.Key);
					}
				}

				if (deniedPermissions.Count > 0)
				{
					if (errorCallback != null)
					{
						errorCallback(deniedPermissions, notSpecifiedPermissions);
					}
				}
				else if (notSpecifiedPermissions.Count > 0)
				{
					if (errorCallback != null)
					{
						errorCallback(deniedPermissions, notSpecifiedPermissions);
					}
				}
			}, requiredPermissions);
	}

	/// <summary>
	/// Mirrors the /me/permissions JSON: a data array of permission and status pairs.
	/// </summary>
	public class FacebookPermissionsResponse
	{
		public List<FacebookPermission> data;
	}

	public class FacebookPermission
	{
		public string permission;
		public string status;
	}

	/// <summary>
	/// NotSpecified is the enum's default value.
	/// </summary>
	public enum PermissionAuthorization { NotSpecified, Granted, Declined }
	private void CheckPermissions(Action successCallback, Action<Dictionary<string, PermissionAuthorization>> errorCallback, params string[] requiredPermissions)
	{
		Action<Dictionary<string, PermissionAuthorization>> check = delegate(Dictionary<string, PermissionAuthorization> permissions)
		{

			// The map is copied so that adding missing keys never changes cachedPermissions.
			Dictionary<string, PermissionAuthorization> currentAuthorization = new Dictionary<string, PermissionAuthorization>(permissions);
			// A required permission the server did not report is added as NotSpecified.
			foreach (string permission in requiredPermissions)
			{
				if (!currentAuthorization.ContainsKey(permission))
				{
					currentAuthorization.Add(permission, PermissionAuthorization.NotSpecified);
				}
			}

			// Every entry is checked, including ones the server reported but nobody required, so
			// any declined permission on the account fails the check; the first non-granted entry
			// ends it.
			foreach (KeyValuePair<string, PermissionAuthorization> p in currentAuthorization)
			{
				if (p.Value != PermissionAuthorization.Granted)
				{
					if (errorCallback != null)
					{
						errorCallback(currentAuthorization);
					}
					return;
				}
			}
			if (successCallback != null)
			{
				successCallback();
			}
		};
		// Permissions that cannot be fetched count as not specified, as missing ones do: the check
		// runs on an empty list.
		GetPermissions(check, delegate(string error) { check(new Dictionary<string, PermissionAuthorization>()); });
	}

	private void GetPermissions(Action<Dictionary<string, PermissionAuthorization>> doneCallback, Action<string> errorCallback)
	{
		// The cache is skipped when doneCallback is null, so a request is still made.
		if (useCache && cachedPermissions != null && doneCallback != null)
		{
			doneCallback(cachedPermissions);
			return;
		}
		FB.API("/me/permissions", HttpMethod.GET, delegate(IGraphResult response)
		{
			if (!string.IsNullOrEmpty(response.Error))
			{
				if (errorCallback != null)
				{
					errorCallback(response.Error);
				}
				return;
			}
			FacebookPermissionsResponse r = Newtonsoft.Json.JsonConvert.DeserializeObject<FacebookPermissionsResponse>(response.RawResult);

			Dictionary<string, PermissionAuthorization> p = new Dictionary<string, PermissionAuthorization>();
			// Statuses other than granted or declined are skipped, so those permissions later
			// count as NotSpecified.
			foreach (FacebookPermission perm in r.data)
			{
				if (perm.status == "granted")
				{
					p.Add(perm.permission, PermissionAuthorization.Granted);
				}
				if (perm.status == "declined")
				{
					p.Add(perm.permission, PermissionAuthorization.Declined);
				}
			}
			cachedPermissions = p;
			if (doneCallback != null)
			{
				doneCallback(p);
			}
		});
	}

	public class FacebookProfile
	{
		public string id;
		public string name;
		public string last_name;
		public string first_name;
		public string rawJson;
	}

	/// <summary>
	/// The default fields match the members of FacebookProfile.
	/// </summary>
	public void GetProfile(Action<FacebookProfile> doneCallback, Action<string> errorCallback)
	{
		GetProfile(doneCallback, errorCallback, "id", "name", "last_name", "first_name");
	}

	public void GetProfile(Action<FacebookProfile> doneCallback, Action<string> errorCallback, params string[] fieldsRequested)
	{
		// A cached profile is returned whichever fields are requested.
		if (useCache && cachedProfile != null && doneCallback != null)
		{
			doneCallback(cachedProfile);
			return;
		}
		// The defaults give the request "/me?fields=id,name,last_name,first_name".
		string commaSepFields = string.Join(",", fieldsRequested);
		FB.API("/me?fields=" + commaSepFields, HttpMethod.GET, delegate(IGraphResult response)
		{
			if (!string.IsNullOrEmpty(response.Error))
			{
				if (errorCallback != null)
				{
					errorCallback(response.Error);
				}
				return;
			}
			FacebookProfile p = Newtonsoft.Json.JsonConvert.DeserializeObject<FacebookProfile>(response.RawResult);
			// The raw JSON is kept so fields outside the four typed members stay available.
			p.rawJson = response.RawResult;
			cachedProfile = p;
			if (doneCallback != null)
			{
				doneCallback(p);
			}
		});
	}

	private void DoFacebookAction(IResult result, Action facebookAction)
	{
		// result is read only when not logged in.
		if (FB.IsLoggedIn)
		{
			if (facebookAction != null)
			{
				facebookAction();
			}
		}
		else
		{
			Debug.LogError("Facebook not logged in, error: " + result.Error + "\n" + result.RawResult);
		}
	}
}
