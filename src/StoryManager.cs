/*
 * Counts the nine jumps and drives the audio through four AudioSources created in Start. At start
 * the computer acquiring clip plays, and once it ends the paulClips clip for the current jump
 * follows. When a jump becomes available during the first three jumps, the acquired clip plays;
 * after each of jumps 1 to 3 the failure clip plays before the paulClips clip, while later jumps
 * play it directly. HyperspaceJump is the only place the jump counter grows.
 */
using UnityEngine;

public class StoryManager : MonoBehaviour
{
    public static StoryManager Instance;

    public AudioClip computerClipAcquiring;
    public AudioClip computerClipAcquired;
    public AudioClip computerClipFailure;

    public AudioClip[] paulClips;
    public AudioClip jumpButtonEnabledClip;
    public AudioClip jumpClip;

    private int currentJump;
    private const int totalJumpsAmount = 9;

    private AudioSource computerSource;
    private AudioSource paulSource;
    private AudioSource jumpButtonEnabledSource;
    private AudioSource jumpSource;
    
    private bool waitingForPaulClip;

    // Use this for initialization
    void Awake ()
    {
        Instance = this;
    }

    /// <summary>
    /// Goes from 9 down to 0.
    /// </summary>
    public int RemainingJumpsAmount
    {
        get
        {
            return (totalJumpsAmount - currentJump);
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Separate sources let clips overlap.
        computerSource = gameObject.AddComponent<AudioSource>();
        paulSource = gameObject.AddComponent<AudioSource>();
        jumpButtonEnabledSource = gameObject.AddComponent<AudioSource>();
        jumpSource = gameObject.AddComponent<AudioSource>();

        jumpButtonEnabledSource.clip = jumpButtonEnabledClip;
        jumpSource.clip = jumpClip;

        GameEventManager.OnJumpReady += OnJumpReady;
        GameEventManager.OnJumpEnd += OnJumpEnd;

        // Game start: computer activation
        computerSource.clip = computerClipAcquiring;
        computerSource.Play();
        waitingForPaulClip = true;
    }

    void OnDestroy()
    {
        GameEventManager.OnJumpReady -= OnJumpReady;
        GameEventManager.OnJumpEnd -= OnJumpEnd;
    }

    // Update is called once per frame
    void Update ()
    {
        // Polled every frame so the paulClips clip starts once the computer clip has finished.
        if (waitingForPaulClip)
        {
            if (!computerSource.isPlaying)
            {
                waitingForPaulClip = false;
                PlayCurrentPaulClip();
            }
        }
    }

    public int GetLostSystemsAmount()
    {
        // 9 to 6 jumps remaining loses 1 system, 5 to 2 loses 2, and 1 or 0 loses 3.
        if (RemainingJumpsAmount >= 6)
        {
            return 1;
        }
        else if (RemainingJumpsAmount > 1)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }

    private void OnJumpReady()
    {
        // Only before the first three jumps (counter 0, 1 or 2).
        if (currentJump < 3)
        {
            computerSource.clip = computerClipAcquired;
            computerSource.Play();
        }
    }

    public void OnJumpLightOn()
    {
        jumpButtonEnabledSource.Play();
    }

    public void HyperspaceJump()
    {
        // The counter grows before the event, so listeners already see the new remaining count.
        if (currentJump < totalJumpsAmount)
        {
            currentJump++;
            GameEventManager.HyperspaceJump();
            jumpSource.Play();
        }
    }

    private void OnJumpEnd()
    {
        Debug.Log("OnJumpEnd, current jump: " + currentJump);
        // Read after the increment, so jumps 1 to 3 get the failure clip.
        if (currentJump <= 3)
        {
            computerSource.clip = computerClipFailure;
            computerSource.Play();
            waitingForPaulClip = true;
        }
        else
        {
            PlayCurrentPaulClip();
        }
    }

    private void PlayCurrentPaulClip()
    {
        int paulClipIndex = GetCurrentPaulClipIndex();
        // -1 means no clip for this jump.
        if (paulClipIndex >= 0)
        {
            paulSource.clip = paulClips[paulClipIndex];
            paulSource.Play();
        }
    }

    private int GetCurrentPaulClipIndex()
    {
        // Jumps 5 and 6 have no clip; jumps 7 to 9 use indexes 5 to 7, so paulClips needs at least
        // 8 entries.
        switch (currentJump)
        {
            case 0:
                return 0;
            case 1:
                return 1;
            case 2:
                return 2;
            case 3:
                return 3;
            case 4:
                return 4;
            case 7:
                return 5;
            case 8:
                return 6;
            case 9:
                return 7;
            default:
                return -1;
        }
    }
}
