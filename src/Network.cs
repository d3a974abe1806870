/*
 * Checks connectivity by requesting a fixed web address in a coroutine, then either runs the
 * callback or shows a notification.
 */
using System.Collections;
using UnityEngine;

public class Network : MonoBehaviour
{
    public void CheckInternetConnection(System.Action hasConnected)
    {
        StartCoroutine(InternetChecking(hasConnected));
    }
    private IEnumerator InternetChecking(System.Action hasConnected)
    {
        WWW www = new WWW("https://www.google.com");
        yield return www;
        // Any request error counts as offline, and the callback runs only on success.
        if (www.error != null)
        {
            Notify.instance.ShowNotification("No internet connection.");
            Sound.instance.Play("Notification");
        }
        else
        {
            hasConnected();
        }
    }
}
