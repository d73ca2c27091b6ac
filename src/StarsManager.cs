/*
 * Creates 60 star copies plus the starModel itself as a 61st star, and plays the jump as three
 * timed phases. During the 1-second spawn phase, stars trail outward at a rising rate; a
 * 1.5-second stay phase follows; then every star is placed again with a pop, after which JumpEnd
 * is raised. IsJumping and GetShakeAmplitude read the same phase timers.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarsManager : MonoBehaviour
{
    public static StarsManager Instance;

    public GameObject starModel;
    public Star finalPlanet;

    public static readonly float spawnMaxX = 125;
    public static readonly float spawnMaxY = 30;
    public static readonly float spawnMaxZ = 20;

    private List<Star> stars;

    private float spawnTimer = -1.0f;
    private const float spawnsDuration = 1.0f;
    private float lastSpawnDate;

    private int currentStarIndex;

    private const float initialSpawnDelay = 0.02f;
    private const float finalSpawnDelay = 0.0005f;

    private float stayTimer = -1.0f;
    private const float stayDuration = 1.5f;

    private bool respawningStars = false;

    // Use this for initialization
    void Awake ()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        stars = new List<Star>();
		for (int i = 0; i < 60; i++)
        {
            GameObject star = Instantiate(starModel, transform);
            Star starComponent = star.GetComponent<Star>();
            starComponent.Init();
            stars.Add(starComponent);
        }
        // The template object itself also serves as a star.
        Star sunComponent = starModel.GetComponent<Star>();
        sunComponent.Init();
        stars.Add(sunComponent);

        GameEventManager.OnHyperspaceJump += OnHyperspaceJump;
    }

    void OnDestroy()
    {
        GameEventManager.OnHyperspaceJump -= OnHyperspaceJump;
    }

    // Update is called once per frame
    void Update ()
    {
	    if (spawnTimer >= 0.0f)
        {
            // The delay shrinks linearly from 0.02 to 0.0005 seconds as the phase runs; halfway
            // gives 0.01025.
            float spawnDelay = initialSpawnDelay + (finalSpawnDelay - initialSpawnDelay) * (1.0f - spawnTimer / spawnsDuration);
            spawnTimer -= Time.deltaTime;
            // Trails last for the rest of the spawn phase plus the stay phase.
            float trailDuration = spawnTimer + stayDuration;
            // Several stars may fire in one frame; lastSpawnDate advances by the delay instead of
            // jumping to now, so the rate does not depend on frame time. The index wraps, so stars
            // are reused.
            while (Time.time - lastSpawnDate >= spawnDelay)
            {
                lastSpawnDate += spawnDelay;
                stars[currentStarIndex].TriggerTrail(trailDuration);
                currentStarIndex = (currentStarIndex + 1) % stars.Count;
            }
            if (spawnTimer < 0.0f)
            {
                stayTimer = stayDuration;

                // At the end of the spawn phase, half of the stars trail at once.
                for (int i = 0; i < stars.Count / 2; i++)
                {
                    lastSpawnDate += spawnDelay;
                    stars[currentStarIndex].TriggerTrail(trailDuration);
                    currentStarIndex = (currentStarIndex + 1) % stars.Count;
                }
            }
        }
        else if (stayTimer > 0.0f)
        {
            stayTimer -= Time.deltaTime;
            if (stayTimer <= 0.0f)
            {
                respawningStars = true;
                currentStarIndex = 0;
                lastSpawnDate = Time.time;
            }
        }

        if (respawningStars)
        {
            // Respawns one star every 1 to 10 ms of game time, catching up within a frame.
            while (lastSpawnDate <= Time.time)
            {
                stars[currentStarIndex].Init(true);
                lastSpawnDate += Random.Range(0.001f, 0.01f);
                currentStarIndex++;
                if (currentStarIndex == stars.Count)
                {
                    currentStarIndex = 0;
                    respawningStars = false;
                    lastSpawnDate = Time.time + 2.0f;

                    // After the last jump, the final planet pops in.
                    if (StoryManager.Instance.RemainingJumpsAmount == 0)
                    {
                        finalPlanet.TriggerSpawn();
                    }

                    // Raised once, after every star has been placed again.
                    GameEventManager.JumpEnd();
                }
            }
        }
    }

    public bool IsJumping()
    {
        return respawningStars || stayTimer > 0.0f || spawnTimer >= 0.0f;
    }

    private void OnHyperspaceJump()
    {
        spawnTimer = spawnsDuration;
        // Backdated by one delay so the first trail fires on the next Update.
        lastSpawnDate = Time.time - initialSpawnDelay;
    }

    public float GetShakeAmplitude()
    {
        if (spawnTimer >= 0.0f)
        {
            // The amplitude rises from 0 to 1 over the spawn phase (a timer of 0.25 gives 0.75),
            // is 1.2 during the stay phase and 0 otherwise.
            return 1.0f - spawnTimer / spawnsDuration;
        }
        else if (stayTimer > 0.0f)
        {
            return 1.2f;
        }
        else
        {
            return 0.0f;
        }
    }
}
