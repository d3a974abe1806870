using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A sprite button of the scene. A tap raises onClicked only while it is interactable;
/// Interactable(true) raises onEnabled, and the sprite shows which state it is in.
/// </summary>
public class GUIButton : MonoBehaviour
{
    private bool        interactable = true;
    [SerializeField]
    private Sprite      normalSprite;
    [SerializeField]
    private Sprite      disabledSprite;

    public UnityEvent   onClicked = new UnityEvent();
    public UnityEvent   onEnabled = new UnityEvent();

    public void Interactable(bool value)
    {
        interactable = value;
        GetComponent<SpriteRenderer>().sprite = value ? normalSprite : disabledSprite;
        if (value)
        {
            onEnabled.Invoke();
        }
    }

    private void OnMouseUpAsButton()
    {
        if (interactable)
        {
            onClicked.Invoke();
        }
    }
}
