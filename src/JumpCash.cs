/*
 * Shows a text label at a given position and hides it one second later. A new Spawn stops the
 * pending hide, so rapid calls keep the label visible until one second after the last call.
 */
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a cash text at a position for a moment.
/// </summary>
public class JumpCash : MonoBehaviour
{
    private Coroutine   hiding;
    [SerializeField]
    private TextMeshPro label;

    public void Spawn(Vector3 position, string text)
    {
        label.transform.position = position;
        label.text = text;
        label.gameObject.SetActive(true);
        if (hiding != null)
        {
            StopCoroutine(hiding);
        }
        hiding = StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(1.0f);
        label.gameObject.SetActive(false);
    }
}
