/*
 * Exposes itself as Instance from Awake and holds five sources that the scene fills; Play starts
 * whichever one the caller passes, restarting it if it is already playing.
 */
using UnityEngine;

/// <summary>
/// The game's sound effects.
/// </summary>
public class AudioCtrl : MonoBehaviour
{
    public static AudioCtrl Instance { get; private set; }

    public AudioSource collectBall;
    public AudioSource checkpoint;
    public AudioSource gameover;
    public AudioSource collectStar;
    public AudioSource contactBrick;

    #region GameManager Method

    private void Awake()
    {
        Instance = this;
    }

    #endregion

    #region Public Method

    public void Play(AudioSource source)
    {
        source.Play();
    }

    #endregion
}
