/*
 * Connects the game to Facebook through the Facebook Unity SDK. Awake initializes the SDK if it is
 * not already initialized, then ShowUI switches the login and logout buttons. When the user is
 * logged in, ShowUI also sends three Graph API requests, whose callbacks fill the profile picture
 * and name label, store the user id, and log the friend list. Share needs that stored id and
 * uploads a screenshot read from persistentDataPath to the user's photos. Invite sends an app
 * request, and OnHideUnity throttles game time while the SDK covers the game.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;
using System.IO;

public class FacebookManager : MonoBehaviour {
    /// <summary>
    /// Share reads this file from persistentDataPath and uploads it under the same name.
    /// </summary>
    private const string m_ScreenShotFileName = "ScreenShot.png";
    public UIButton m_UIButton_Logout = null;
    public UIButton m_UIButton_Login = null;

    public UIButton m_UIButton_Invite = null;
    public UIButton m_UIButton_Share = null;

    public UITexture m_UITexture_Profile = null;
    public UILabel m_UILabel_UserName = null;

    /// <summary>
    /// Set only by NameCallBack; while it is null or empty, Share does nothing.
    /// </summary>
    string m_id = null;
    GameObject Friend;

	// Use this for initialization
    void Awake() {
        if (!FB.IsInitialized) {
            // ShowUI on the next line runs at once and does not wait for InitCallBack, which only
            // logs.
            FB.Init(InitCallBack, OnHideUnity);
        }
        ShowUI();
    }

    void InitCallBack() {
        if (FB.IsLoggedIn) {
            Debug.Log("fb login");
        } else {
            Debug.Log("fb login fail");
        }
    }

    void OnHideUnity(bool isGameShown) {
        if (!isGameShown) {
            // Slows game time to almost nothing while the SDK hides the game; a value of 1
            // restores normal speed when it is shown again.
            Time.timeScale = 0.001f;
        } else {
            Time.timeScale = 1f;
        }
    }

    public void Login() {
        if (!FB.IsLoggedIn) {
            FB.LogInWithReadPermissions (new List<string> () { "public_profile", "email", "user_friends" , "publish_actions" , "manage_friendlists"}, LoginCallBack);
        }
    }

    private void LoginCallBack (IResult result){
        // ShowUI reads FB.IsLoggedIn again, so a login that ends without an error but also without
        // a session leaves the login button showing.
        if (result.Error == null) {
            ShowUI();
            if (FB.IsLoggedIn) {
                Debug.Log("fb login");
            } else {
                Debug.Log("fb login fail");
            }
        } else {
            Debug.Log(result.Error);
        }
    }

    private void ShowUI() {
        if (FB.IsLoggedIn) {
            m_UIButton_Login.gameObject.SetActive(false);
            m_UIButton_Logout.gameObject.SetActive(true);

            // The three requests are independent, and nothing here orders their callbacks; only
            // NameCallBack supplies m_id.
            FB.API("me/picture?width=100&height=100", HttpMethod.GET, PictureCallBack);
            FB.API("me?fields=name,id", HttpMethod.GET, NameCallBack);
            FB.API("me/friends", HttpMethod.GET, FriendCallBack);

        } else {
            m_UIButton_Login.gameObject.SetActive(true);
            m_UIButton_Logout.gameObject.SetActive(false);
        }
    }

    private void PictureCallBack(IGraphResult result) {
        Texture2D texture = result.Texture;
        if (texture != null) {
            Debug.Log(texture.name);
            m_UITexture_Profile.mainTexture = texture;
        }
    }

    private void NameCallBack (IGraphResult result) {
        IDictionary<string, object> dicData = result.ResultDictionary;

        // The name and id fields of the Graph response are cast straight to strings.
        m_UILabel_UserName.text = (string)dicData["name"];
        m_id = (string)dicData["id"];
    }

    public void LogOut() {
        FB.LogOut();
        ShowUI();
    }

    public void Share() {
        // Uploads only after NameCallBack has stored the user id.
        if (!string.IsNullOrEmpty(m_id)) {
            string filePath = Application.persistentDataPath + "/" + m_ScreenShotFileName;
            byte[] imgBytes = File.ReadAllBytes(filePath);
            WWWForm form = new WWWForm();
            // The PNG bytes are sent as a multipart field named "image", which is what the
            // me/photos POST uses.
            form.AddBinaryData("image", imgBytes, m_ScreenShotFileName);

            FB.API("me/photos", HttpMethod.POST, FacebookFeedCallBack, form);
        }
    }

    void FacebookFeedCallBack(IGraphResult result) {
        // A cancelled result and a non-empty error are both logged as failures.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) {
            Debug.Log("ShareLink Error: " + result.Error);
        } else {
            Debug.Log("ShareLink success!");
        }
    }

    void ShareCallback(IShareResult result) {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) {
            Debug.Log("ShareLink Error: " + result.Error);
        } else if (!string.IsNullOrEmpty( result.PostId) ){
            Debug.Log(result.PostId);
        } else {
            Debug.Log("ShareLink success!");
        }
    }

    public void Invite() {
        FB.AppRequest("You should really try this game.", null, null, null, null, string.Empty, "check this super game!", null);
    }


    /// <summary>
    /// Only logs each friend's name and id from the response's "data" array.
    /// </summary>
    void FriendCallBack (IGraphResult result) {
        IDictionary<string, object> dicData = result.ResultDictionary;
        List<object> friends = (List<object>)dicData["data"];
        foreach (Dictionary<string, object> friend in friends) {
            Debug.Log(friend["name"].ToString() + " , " + friend["id"].ToString());
        }
    }

    void CreateFriend (string name, string id) {

    }

    void Start () {

    }

	// Update is called once per frame
	void Update () {
	
	}
}
