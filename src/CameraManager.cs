/*
 * Turns the mouse position into a small, smoothed camera tilt every frame, and during a hyperspace
 * jump jitters the cockpit and the camera around their starting local positions. Jump start and
 * end arrive as GameEventManager events subscribed in Start, and the shake size is read from
 * StarsManager each frame. Awake must run first so that OnJumpEnd can restore the positions it
 * saves.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Transform cockpit;

    private Camera myCamera;

    private Vector3 currentOrientation;
    private const float maxHorizontalRotation = 5.0f;
    private const float maxVerticalRotation = 4.0f;
    private const float maxAngularSpeed = 50.0f;
    private const float maxAngularSpeedThreshold = 5.0f;

    private Vector3 defaultCockpitPosition;
    private Vector3 defaultPosition;

    private bool isShaking = false;

    // Use this for initialization
    void Awake ()
    {
        myCamera = Camera.main;
        currentOrientation = Vector3.zero;
        defaultCockpitPosition = cockpit.localPosition;
        defaultPosition = transform.localPosition;
    }

    void Start()
    {
        GameEventManager.OnHyperspaceJump += OnJumpStart;
        GameEventManager.OnJumpEnd += OnJumpEnd;
    }

    void OnDestroy()
    {
        GameEventManager.OnHyperspaceJump -= OnJumpStart;
        GameEventManager.OnJumpEnd -= OnJumpEnd;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Update camera orientation
        Vector2 mousePosition = Input.mousePosition;
        // Maps the mouse to -1..1 from the screen centre; e.g. x = 1440 on a 1920-wide screen
        // gives 480 * 2 / 1920 = 0.5.
        mousePosition -= new Vector2(Screen.width / 2.0f, Screen.height / 2.0f);
        mousePosition.x *= 2.0f / Screen.width;
        mousePosition.y *= 2.0f / Screen.height;

        mousePosition.x = Mathf.Clamp(mousePosition.x, -1.0f, 1.0f);
        mousePosition.y = Mathf.Clamp(mousePosition.y, -1.0f, 1.0f);
        // Multiplying by sign(x) * x gives x * |x|, which squares the size but keeps the sign (0.5
        // becomes 0.25, -0.5 becomes -0.25), so small moves near the centre tilt the camera only
        // slightly.
        mousePosition.x *= Mathf.Sign(mousePosition.x) * mousePosition.x;
        mousePosition.y *= Mathf.Sign(mousePosition.y) * mousePosition.y;

        // Vertical mouse drives pitch (negated) up to 4 degrees and horizontal drives yaw up to 5
        // degrees.
        Vector3 targetOrientation = new Vector3(-mousePosition.y * maxVerticalRotation, mousePosition.x * maxHorizontalRotation);

        // Distance to the target in degrees, summed over both axes.
        float diffOrientation = Mathf.Abs(targetOrientation.x - currentOrientation.x) + Mathf.Abs(targetOrientation.y - currentOrientation.y);
        float angularSpeed = maxAngularSpeed;
        // Near the target the speed eases off as 1 - (1 - d/5)^2; e.g. d = 2.5 gives 1 - 0.25 =
        // 0.75, so the speed is 37.5 degrees per second.
        if (diffOrientation < maxAngularSpeedThreshold)
        {
            float ratio = diffOrientation / maxAngularSpeedThreshold;
            ratio = 1.0f - ratio;
            ratio *= ratio;
            ratio = 1.0f - ratio;
            angularSpeed = maxAngularSpeed * ratio;
        }

        // Skipping a zero distance avoids dividing by zero in the lerp fraction.
        if (diffOrientation > 0.0f)
        {
            // A fraction of deltaTime * speed / distance moves about speed * deltaTime degrees per
            // frame, and the clamp stops it at the target.
            currentOrientation = Vector3.Lerp(currentOrientation, targetOrientation, Mathf.Clamp01(Time.deltaTime * angularSpeed / diffOrientation));
            myCamera.transform.rotation = Quaternion.Euler(currentOrientation);
        }

        // Move camera on jump
        if (isShaking)
        {
            float amplitude = StarsManager.Instance.GetShakeAmplitude();

            // The cockpit moves up to half the amplitude on each axis, while the camera below
            // moves only 1% of it.
            Vector3 shakePosition = new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude)) * 0.5f;
            cockpit.localPosition = defaultCockpitPosition + shakePosition;

            shakePosition = new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude)) * 0.01f;
            transform.localPosition = defaultPosition + shakePosition;
        }
    }

    private void OnJumpStart()
    {
        isShaking = true;
    }

    private void OnJumpEnd()
    {
        isShaking = false;
        cockpit.localPosition = defaultCockpitPosition;
        transform.localPosition = defaultPosition;
    }
}
