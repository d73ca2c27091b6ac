/*
 * One background star. Init places it at a random point on the XY plane, at least 8 units from the
 * centre and within the StarsManager bounds, and points its movement outward. TriggerTrail sends
 * it outward at 150 units per second until IsOut and sets its particle lifetime to the trail
 * duration. The spawn timer plays a short scale pop, and any assigned clouds spin slowly.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    public Transform clouds;

    private ParticleSystem particles;

    private bool isTrailing = false;

    private Vector3 movementDirection;

    private const float speed = 150.0f;

    private float spawnFinalScale = 0.0f;

    private float spawnTimer = -1.0f;
    private const float spawnDuration = 0.1f;

    // Use this for initialization
    void Awake ()
    {
        particles = GetComponentInChildren<ParticleSystem>();
    }
 
    public void Init(bool spawn = false)
    {
        particles.Pause();

        // Define position and direction of movement
        Vector3 spawnPosition = Vector3.zero;
        // Resamples until the point lies at least 8 units from the origin, which also keeps the
        // direction from being zero.
        while (spawnPosition.sqrMagnitude < 8.0f * 8.0f)
        {
            spawnPosition = new Vector3(
                Random.Range(-StarsManager.spawnMaxX, StarsManager.spawnMaxX),
                Random.Range(-StarsManager.spawnMaxY, StarsManager.spawnMaxY),
                0.0f
                );
        }
        movementDirection = spawnPosition.normalized;
        transform.localPosition = spawnPosition;

        spawnFinalScale = Random.Range(0.18f, 0.25f);
        // A spawning star starts almost invisible and grows in Update.
        transform.localScale = Vector3.one * (spawn ? 0.001f : spawnFinalScale);

        particles.Play();

        if (spawn)
        {
            spawnTimer = spawnDuration * Random.Range(0.9f, 1.1f);
        }
    }

    // Update is called once per frame
    void Update ()
    {
	    if (isTrailing)
        {
            transform.localPosition = transform.localPosition + movementDirection * speed * Time.deltaTime;
            if (IsOut())
            {
                isTrailing = false;
            }
        }
        if (spawnTimer > 0.0f)
        {
            spawnTimer -= Time.deltaTime;
            // Squared progress t² rises to 2x scale by 0.7, then falls back to 1x at 1; e.g. 0.85
            // gives 2 - 0.15 / 0.3 = 1.5. The clamp handles timers longer than spawnDuration.
            float ratio = Mathf.Clamp01(1.0f - spawnTimer / spawnDuration);
            ratio = ratio * ratio;
            if (ratio <= 0.7f)
            {
                ratio *= (2.0f / 0.7f);
            }
            else
            {
                ratio = 2.0f - (ratio - 0.7f) / 0.3f;
            }
            transform.localScale = Vector3.one * spawnFinalScale * ratio;
        }
        if (clouds != null)
        {
            // Turns the clouds 3 degrees per second about Y.
            clouds.transform.localRotation = Quaternion.Euler(clouds.transform.localRotation.eulerAngles + new Vector3(0.0f, Time.deltaTime * 3.0f, 0.0f));
        }
    }

    public void TriggerTrail(float duration)
    {
        // A star that has left the bounds is placed again before trailing, so stars can be reused.
        if (IsOut())
        {
            Init();
        }
        isTrailing = true;
        ParticleSystem.MainModule main = particles.main;
        main.startLifetime = duration;
    }

    public void TriggerSpawn()
    {
        // Used for the final planet: it keeps its position and pops to full scale 1.
        spawnTimer = spawnDuration * Random.Range(0.9f, 1.1f);
        spawnFinalScale = 1.0f;
    }

    private bool IsOut()
    {
        // Out means beyond √1.5 times the half-diagonal of the spawn box: 1.5 * (125² + 30²) =
        // 24787.5, about 157 units.
        return transform.localPosition.sqrMagnitude > 1.5f * (StarsManager.spawnMaxX * StarsManager.spawnMaxX + StarsManager.spawnMaxY * StarsManager.spawnMaxY);
    }
}
