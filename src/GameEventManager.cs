/*
 * Static events for the three stages of a jump (ready, started, ended); each raiser logs a message
 * and then invokes any subscribers. The events are static, so subscribers here remove themselves
 * in OnDestroy.
 */
using UnityEngine;

public class GameEventManager
{
    public static event System.Action OnJumpReady;
	public static void JumpReady()
    {
        Debug.Log("JUMP READY");
        if (OnJumpReady != null)
        {
            OnJumpReady();
        }
    }

    public static event System.Action OnHyperspaceJump;
    public static void HyperspaceJump()
    {
        Debug.Log("JUMP");
        if (OnHyperspaceJump != null)
        {
            OnHyperspaceJump();
        }
    }

    public static event System.Action OnJumpEnd;
    public static void JumpEnd()
    {
        Debug.Log("JUMP END");
        if (OnJumpEnd != null)
        {
            OnJumpEnd();
        }
    }
}
