/*
 * Lets the player rebuild a target colour whose red, green and blue channels are each fully on or
 * off, by toggling three buttons. Each toggle flips one channel of currentValue, swaps that
 * channel's indicator material, writes the colour into the player quad's shader parameter and
 * refreshes the preview. A random goal is written to a result quad, and AutoUpdate flips one
 * mismatched channel per call.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class MapParameterControllerColorButtons : MapParameterController
{
    public Image previewImage;

    public Button rButton;
    public Button gButton;
    public Button bButton;

    public MeshRenderer rMeshRenderer;
    public MeshRenderer gMeshRenderer;
    public MeshRenderer bMeshRenderer;

    /// <summary>
    /// The target colour: Awake sets only its alpha, and SelectRandomValue fills r, g and b with 0
    /// or 1.
    /// </summary>
    Color currentGoalValue;
    Color currentValue;

    protected override void Awake()
    {
        base.Awake();
        // The buttons stay disabled until ActivateManualControl(true) is called.
        rButton.interactable = false;
        gButton.interactable = false;
        bButton.interactable = false;
        currentValue = Color.black;
        currentGoalValue.a = 1f;
    }
    public override void ActivateManualControl(bool manual)
    {
        base.ActivateManualControl(manual);
        rButton.interactable = manual;
        gButton.interactable = manual;
        bButton.interactable = manual;
    }
    public void OnRButton()
    {
        // Channels only hold 0 or 1, so 1 - r flips them: 0 becomes 1 and 1 becomes 0.
        currentValue.r = 1f - currentValue.r;
        rMeshRenderer.material = currentValue.r > 0f ? GameUtils.Instance.lightGreenMaterial : GameUtils.Instance.lightOffMaterial;
        OnNewColor();
    }
    public void OnGButton()
    {
        currentValue.g = 1f - currentValue.g;
        gMeshRenderer.material = currentValue.g > 0f ? GameUtils.Instance.lightGreenMaterial : GameUtils.Instance.lightOffMaterial;
        OnNewColor();
    }
    public void OnBButton()
    {
        currentValue.b = 1f - currentValue.b;
        bMeshRenderer.material = currentValue.b > 0f ? GameUtils.Instance.lightGreenMaterial : GameUtils.Instance.lightOffMaterial;
        OnNewColor();
    }

    void OnNewColor()
    {
        // The player quad gets the colour before CheckNewValue runs, and the preview is updated
        // afterwards.
        AssignValue(MapParametersManager.Instance.playerQuad, currentValue);
        CheckNewValue();
        previewImage.color = currentValue;
    }

    public override void Init()
    {
    }

    protected override void SelectRandomValue(MeshRenderer resultQuad)
    {
        // Rerolls until the goal differs from currentValue, so a new round never starts already
        // solved. Each channel is off with chance 0.4: a roll of 0.3 gives 0, and a roll of 0.7
        // gives 1.
        while (IsCorrect())
        {
            currentGoalValue.r = Random.Range(0f, 1f) < 0.4 ? 0f : 1f;
            currentGoalValue.g = Random.Range(0f, 1f) < 0.4 ? 0f : 1f;
            currentGoalValue.b = Random.Range(0f, 1f) < 0.4 ? 0f : 1f;
        }
        AssignValue(resultQuad, currentGoalValue);
    }

    void AssignValue(MeshRenderer quad, Color value)
    {
        quad.material.SetColor(shaderParameterName, value);
    }

    protected override void AutoUpdate()
    {
        // Fixes one channel per call, checking red first, then green; when both match, blue is
        // flipped.
        if (currentValue.r != currentGoalValue.r)
        {
            OnRButton();
        }
        else if (currentValue.g != currentGoalValue.g)
        {
            OnGButton();
        }
        else
        {
            OnBButton();
        }
    }

    public override bool IsCorrect()
    {
        // Alpha is not compared. Each channel must be within 0.05, which for values of 0 or 1
        // means an exact match.
        return System.Math.Abs(currentValue.r - currentGoalValue.r) < 0.05f && 
            System.Math.Abs(currentValue.g - currentGoalValue.g) < 0.05f && 
            System.Math.Abs(currentValue.b - currentGoalValue.b) < 0.05f;
    }
}
