using UnityEngine;

/// <summary>
/// Shows and hides the popups, one for each Dialog.
/// </summary>
public class Graphic : MonoBehaviour
{
    public enum Dialog
    {
        MoreGame,
        Upgrade,
        Manager,
        Overview
    }

    [SerializeField]
    private GameObject[] popups;

    public void ShowPopup(bool value, Dialog dialog)
    {
        popups[(int)dialog].SetActive(value);
    }
}
