/*
 * Global notification banner that sets its text and plays one animation; the latest Awake becomes
 * the static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notify : MonoBehaviour
{
    public static Notify    instance = null;
    [SerializeField]
    private Animation       animations;
    [SerializeField]
    private Text            notificationLabel;

    private void Awake()
    {
        instance = this;
    }

    public void ShowNotification(string notification)
    {
        notificationLabel.text = notification;
        // A banner already showing is stopped so that the new message restarts the animation from
        // its beginning.
        if (animations.isPlaying)
        {
            animations.Stop();
        }
        animations.Play("Notification");
    }
}
