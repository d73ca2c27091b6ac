/*
 * Owns all child parameter controllers, deals them random goals at start and after each jump, and
 * decides when the jump button lights and JumpReady is raised. It also drains power: 0.01 every 3
 * seconds and a full unit after each jump, spread over a shuffled subset of the controllers whose
 * size grows as the story advances.
 */
using UnityEngine;

public class MapParametersManager : MonoBehaviour
{
    public static MapParametersManager Instance;

    public MeshRenderer playerQuad;
    public MeshRenderer resultQuad;

    private MapParameterController[] controllers;
    private int[] randomControllerIndexes;

    private float powerTimeDecreaseTimer;

    private const float powerTimeDecrease = 0.01f;
    private const float powerTimeDecreaseDelay = 3.0f;

    private bool parametersMingle;

    // Use this for initialization
    void Awake ()
    {
        Instance = this;

        powerTimeDecreaseTimer = powerTimeDecreaseDelay;
    }

    // Use this for initialization
    void Start ()
    {
        // Gathered in Start, after the children's Awake has linked their power modules.
        controllers = GetComponentsInChildren<MapParameterController>();
        randomControllerIndexes = new int[controllers.Length];
        // While parametersMingle is set, CheckParameters does nothing, so half-assigned goals
        // cannot light the button or raise JumpReady; a single check follows the loop.
        parametersMingle = true;
        for (int i = 0; i < controllers.Length; i++)
        {
            // Starts as 0..n-1 and is reordered by LoosePower.
            randomControllerIndexes[i] = i;
            controllers[i].Init();
            controllers[i].AssignRandomValue(resultQuad);
        }
        parametersMingle = false;
        CheckParameters();

        GameEventManager.OnJumpEnd += OnJumpEnd;
    }

    void OnDestroy()
    {
        GameEventManager.OnJumpEnd -= OnJumpEnd;
    }

    // Update is called once per frame
    void Update ()
    {
        powerTimeDecreaseTimer -= Time.deltaTime;
        if (powerTimeDecreaseTimer <= 0.0f)
        {
            LoosePower(powerTimeDecrease);
            powerTimeDecreaseTimer = powerTimeDecreaseDelay;
        }
    }

    public void CheckParameters()
    {
        if (!parametersMingle)
        {
            // The button follows the result, and JumpReady is raised on every passing check, not
            // only the first.
            UIManager.Instance.ActivateJumpButton(AreAllParametersCorrect());
            if (AreAllParametersCorrect())
            {
                GameEventManager.JumpReady();
            }
        }
    }

    public bool AreAllParametersCorrect()
    {
        bool result = true;
        for (int i = 0; i < controllers.Length; i++)
        {
            if (!controllers[i].IsCorrect())
            {
                result = false;
            }
        }
        return result;
    }

    public void OnJumpEnd()
    {
        // No new goals or power loss come after the final jump.
        if (StoryManager.Instance.RemainingJumpsAmount > 0)
        {
            // A full unit drops a module from 2.0 to 1.0, below the automatic level.
            LoosePower(1.0f);

            parametersMingle = true;

            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i].AssignRandomValue(resultQuad);
            }

            parametersMingle = false;
            CheckParameters();
        }
    }

    private void LoosePower(float powerRatio)
    {
        // Shuffle modules
        for (int i = 0; i < 20; i++)
        {
            // Twenty random pair swaps mix the order; a pair may repeat or be the same index.
            int index = Random.Range(0, randomControllerIndexes.Length);
            int index2 = Random.Range(0, randomControllerIndexes.Length);
            int temp = randomControllerIndexes[index];
            randomControllerIndexes[index] = randomControllerIndexes[index2];
            randomControllerIndexes[index2] = temp;
        }

        // Set power to power modules
        int loosedSystems = StoryManager.Instance.GetLostSystemsAmount();
        // The walk follows the shuffled order and stops once the lost-systems count of modules
        // have actually lost power; modules already at zero return false and do not count. E.g.
        // with a count of 2, the first two powered modules in the order are drained.
        for (int i = 0; i < randomControllerIndexes.Length; i++)
        {
            if (controllers[randomControllerIndexes[i]].LoosePower(powerRatio))
            {
                loosedSystems--;
                if (loosedSystems <= 0)
                {
                    break;
                }
            }
        }
    }
}
