// Stand-in for the Facebook SDK for Unity (a sign-in service, not rebuilt): FB.Login signs in the
// account whose /me is the JSON file named by setting FB_USER, with a fresh access token, and is
// cancelled when FB_USER is unset; FB.API("/me") answers that file's text.
using System;
using System.IO;
using Facebook;

namespace Facebook {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);
	public enum HttpMethod { GET, POST, DELETE }
}

public class FBResult {
	public string Error;
	public string Text;
}

public static class FB {
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";
	public static string AccessToken { get; private set; } = "";

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
		onInitComplete();
	}

	// Answers on the next frame, once the login dialog is through.
	public static void Login(string scope, FacebookDelegate callback) {
		UnityEngine.Engine.Later(() => LoginNow(callback));
	}

	static void LoginNow(FacebookDelegate callback) {
		string path = Environment.GetEnvironmentVariable("FB_USER");
		if (string.IsNullOrEmpty(path)) {
			callback(new FBResult { Error = "Login cancelled", Text = "{\"is_logged_in\":false}" });
			return;
		}
		var me = Facebook.MiniJSON.Json.Deserialize(File.ReadAllText(path)) as System.Collections.Generic.Dictionary<string, object>;
		UserId = me["id"].ToString();
		AccessToken = Guid.NewGuid().ToString("N");
		IsLoggedIn = true;
		callback(new FBResult { Text = "{\"is_logged_in\":true,\"user_id\":\"" + UserId + "\"}" });
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback) {
		string path = Environment.GetEnvironmentVariable("FB_USER");
		if (!IsLoggedIn || string.IsNullOrEmpty(path)) {
			callback(new FBResult { Error = "An active access token must be used to query information about the current user." });
		} else if (query != "/me") {
			callback(new FBResult { Error = "Unknown path components: " + query });
		} else {
			callback(new FBResult { Text = File.ReadAllText(path) });
		}
	}

	public static void Logout() {
		IsLoggedIn = false;
		UserId = "";
		AccessToken = "";
	}
}
