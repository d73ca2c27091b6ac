/*
 * Holds one parameter's power level, starting at 2, and its state, which moves from Automatic to
 * Manual to LowPower. Power above 1 means automatic control and above 0 means validity feedback;
 * LoosePower lowers the level, rescales the bar and, when a threshold is crossed, recolours the
 * bar and tells the controller.
 */
using UnityEngine;

public class PowerModule : MonoBehaviour
{
    public enum PowerModuleState
    {
        Automatic,
        Manual,
        LowPower
    }

    public MeshRenderer barForegroundMesh;
    private MapParameterController parameterController;

    private PowerModuleState currentState;

    private float currentPower
    {
        get;set;
    }

	// Use this for initialization
	void Awake ()
    {
		// The controller may already have set this through Init in its own Awake.
		if (parameterController == null)
        {
            parameterController = GetComponentInParent<MapParameterController>();
        }
        currentPower = 2.0f;
    }

    public void Init(MapParameterController controller)
    {
        parameterController = controller;
    }

    public bool IsAuto()
    {
        return currentPower > 1.0f;
    }

    public bool HasValidityFeedback()
    {
        return currentPower > 0.0f;
    }

    public bool LoosePower(float lostRatio)
    {
        if (currentPower > 0.0f)
        {
            currentPower = Mathf.Max(0.0f, currentPower - lostRatio);
            // The bar's parent is scaled vertically by power / 2, so it is full at 2 and empty at
            // 0.
            barForegroundMesh.transform.parent.localScale = new Vector3(1.0f, currentPower / 2.0f, 1.0f);

            if (currentState == PowerModuleState.Automatic && !IsAuto())
            {
                currentState = PowerModuleState.Manual;
                barForegroundMesh.material = GameUtils.Instance.lightOrangeMaterial;
                parameterController.ActivateManualControl(true);
            }
            // Checked after the Automatic step, so a single loss that takes power from above 1
            // down to 0 passes through both transitions.
            if (currentState == PowerModuleState.Manual && !HasValidityFeedback())
            {
                currentState = PowerModuleState.LowPower;
                barForegroundMesh.material = GameUtils.Instance.lightRedMaterial;
                parameterController.DisableValidityFeedback();
            }

            return true;
        }
        // Returns false for an empty module, so the manager does not count it.
        return false;
    }
}
