/*
 * Provides one shared instance, reached through Instance, that groups private Facebook and Twitter
 * state fields with Init and posting methods; since the fields are private, only methods of this
 * class can set them.
 */
using UnityEngine;


public sealed class SocialMedia {

	#region SINGLETON
	
	/// <summary>
	/// Created by the static initializer, so exactly one instance exists and callers need no
	/// locking to obtain it.
	/// </summary>
	private static readonly SocialMedia instance = new SocialMedia();
	
	/// <summary>
	/// Private so code outside the class cannot create a second instance.
	/// </summary>
	private SocialMedia() {
	}
	
	public static SocialMedia Instance {
	    get {
	    	return instance;
	    }
	}
	
	#endregion
	
	
	
	#region FACEBOOK

	private string _fb_userId;

	private bool _fb_canUserUseFacebookComposer;
    private bool _fb_hasPublishPermission;
    private bool _fb_hasPublishActions;
	
	#endregion
	
	
	
	#region TWITTER

	private const string TW_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	private const string TW_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
	
	private bool _tw_canUseTweetSheet;
	
	#endregion
	
	
	
	/*##########################################################################
	 *
	 * METHODS
	 *  
	 *########################################################################*/
	
	#region PUBLIC METHODS

	public void Init () {
	}
	
   	public void PostToFacebook() {
   	}
   	
   	public void PostToTwitter() {
   	}

	private void TwitterAlertHandler (string button) {
	}

	#endregion



	#region PRIVATE METHODS
		
	private void CompletionHandlerFB (string error, object result){
   	}
		
	private void InitFB () {
	}

	private void InitTwitter () {
	}

	#endregion
}
