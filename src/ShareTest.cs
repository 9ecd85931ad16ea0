/*
 * On start, sends share requests to Facebook, VK and Twitter through EzSharing, spaced two seconds
 * apart; the last Twitter call passes null for both arguments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShareTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(ShareCoroutine());
	}

    IEnumerator ShareCoroutine()
    {
        EzSharing.FacebookShare("https://play.google.com/store/apps/details?id=com.example.skygame");

        // Each WaitForSeconds places the next share call two seconds after the previous one.
        yield return new WaitForSeconds(2.0f);

        EzSharing.VKShare("https://play.google.com/store/apps/details?id=com.example.skygame", "wdwdwdwd", null, null, false);

        yield return new WaitForSeconds(2.0f);

        EzSharing.TwitterShare("https://play.google.com/store/apps/details?id=com.example.skygame", null);

        yield return new WaitForSeconds(2.0f);

        EzSharing.TwitterShare(null, null);
    }
	
}
