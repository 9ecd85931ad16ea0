/*
 * Builds share links for Twitter, Facebook and VK from the strings the caller passes, and opens
 * them with Application.OpenURL. Each value is escaped with Uri.EscapeDataString before it is
 * appended, and nothing is kept between calls.
 */
using System;
using UnityEngine;

public static class EzSharing
{
    
    public static void TwitterShare(string url, string text = null)
    {
        // A null or empty url leaves the url parameter out.
        var tweetLink = string.IsNullOrEmpty(url) ? string.Empty : "&url=" + Uri.EscapeDataString(url);
        // The text parameter is always sent, as an empty value when text is null; for example "Hi
        // there" becomes text=Hi%20there.
        var webLink = "https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(text ?? string.Empty) + tweetLink;

        Application.OpenURL(webLink);
    }

    //Share function for Facebook
    public static void FacebookShare(string url)
    {
        // Only null is rejected; an empty url still opens the sharer with an empty u parameter.
        if (null == url)
        {
            Debug.Log("URL can't be null");
            return;
        }

        var webLink = "https://fb.com/sharer.php?u=" + Uri.EscapeDataString(url);

        Application.OpenURL(webLink);
    }

    //Share function for VK
    public static void VKShare(string url, string title = null, string description = null, string imageURL = null, bool noparse = false)
    {
        if (null == url)
        {
            Debug.Log("URL can't be null");
            return;
        }

        // Null parameters are omitted, and noparse is written as "True" or "False".
        var titleParam = title == null ? string.Empty : "&title=" + Uri.EscapeDataString(title);
        var descriptionParam = description == null ? string.Empty : "&description=" + Uri.EscapeDataString(description);
        var imageURLParam = imageURL == null ? string.Empty : "&image=" + Uri.EscapeDataString(imageURL);
        var webLink = "https://vk.com/share.php?url=" + Uri.EscapeDataString(url) + titleParam + descriptionParam + imageURLParam + "&noparse=" + noparse;

        Application.OpenURL(webLink);
    }
}
