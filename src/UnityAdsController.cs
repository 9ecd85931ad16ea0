using System;
using UnityEngine;
using UnityEngine.Advertisements;

// PLACEHOLDER (issue 3)
public class UnityAdsController : MonoBehaviour
{
    public static UnityAdsController instance { get { return null; } }

    public void ShowRewardedVideo(Action<ShowResult> callback) { }
}
