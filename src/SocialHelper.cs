/*
 * Activates the Google Play Games platform in Awake and authenticates the local user in Start.
 * Whether authentication succeeds, fails or throws, authComplete runs. It copies the user's id and
 * name into saved data only on success, then asks AWSHelper to update stats.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;




public class SocialHelper : MonoBehaviour {
  public static SocialHelper SH;
  public bool Success;
	void Awake () {
    SH = this;
    PlayGamesPlatform.Activate();
  }
	void Start () {
    GooglePlayAuthenicate();
	}

	void Update () {
	}
	
  void authComplete() {
    if (Success == true) {
      DataAccess.DA.Data.Data.PlayerID = Social.localUser.id;
      DataAccess.DA.Data.Data.AcountName = Social.localUser.userName;
    }
    AWSHelper.AWS.UpdateStats();
    
    
  }


  public void GooglePlayAuthenicate() {
    try {
      Social.localUser.Authenticate((bool success) => {
        // Success counts if either the callback flag or an already authenticated user says so;
        // this class only ever sets Success to true.
        if (success == true || Social.localUser.authenticated == true) {
          Debug.Log(string.Format("GooglePlayGames Authenticated. ID: {0}, Username: {1}", Social.localUser.id, Social.localUser.userName));

          Success = true;
        } else {

          Debug.Log("Authentication failed.");
        }

        authComplete();
      });
    } catch (Exception e) {
      // If Authenticate throws, the stats update still runs, with Success left unchanged.
      authComplete();
      Debug.Log(string.Format("Error: {0}\n Stacktrace: {1}", e.Message, e.StackTrace));
    }
  }

  /// <summary>
  /// Follows the same flow as GooglePlayAuthenicate; only the log text differs.
  /// </summary>
  public void GameCenterAuthenicate() {
    try {
      Social.localUser.Authenticate((bool success) => {
        if (success == true || Social.localUser.authenticated == true) {
          Success = true;
          Debug.Log(string.Format("GameCenter Authenticated. ID: {0}, Username: {1}", Social.localUser.id, Social.localUser.userName));

        } else {
          Debug.Log("Authentication failed");
        }
        authComplete();
      });
    } catch (Exception e) {
      authComplete();
      Debug.Log(string.Format("Error: {0}\n Stacktrace: {1}", e.Message, e.StackTrace));
    }
  }
}
