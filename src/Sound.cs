/*
 * Plays a named clip once through one audio source, reached through the instance that Awake sets.
 */
using UnityEngine;

/// <summary>
/// Plays the clip of a name.
/// </summary>
public class Sound : MonoBehaviour
{
    public static Sound     instance = null;
    [SerializeField]
    private AudioSource     source;
    [SerializeField]
    private AudioClip[]     clips;

    private void Awake()
    {
        instance = this;
    }

    public void Play(string clip)
    {
        // Picks the first clip in the array whose name equals the one given.
        source.PlayOneShot(System.Array.Find(clips, target => target.name == clip));
    }
}
