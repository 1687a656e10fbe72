/*
 * Base behaviour for farm buildings. Awake picks up optional marker children, and both Start and
 * updateBuilding route into UpdateState, which subclasses override. A touch reaches OnClick only
 * outside edit mode, and the base OnClick just hides the GUI's bottom and speed-up panels.
 * RemoveBuilding unlinks the player's record from the game state and the building from the
 * location list before destroying the object.
 */
using UnityEngine;

/// <summary>
/// A building on the farm, made by Location from the player's UserBuilding.
/// </summary>
public class Building : MonoBehaviour
{
    public UserBuilding userBuilding;

    public int indicatorType = Indicator.NO_INDICATOR;

    public GameObject tutorialArrowPosition;
    public GameObject topCornerPosition;

    public virtual void Awake()
    {
        // Both markers are optional; when a child is absent the field keeps its inspector value,
        // which is null on a plain prefab.
        Transform arrow = transform.Find("TutorialArrowPosition");
        if (arrow != null)
        {
            tutorialArrowPosition = arrow.gameObject;
        }
        Transform corner = transform.Find("TopCornerPosition");
        if (corner != null)
        {
            topCornerPosition = corner.gameObject;
        }
    }

    public virtual void Start()
    {
        UpdateState();
    }

    public virtual void Update()
    {
    }

    public virtual void UpdateState()
    {
    }

    public virtual void OnClick(bool fromSwype = false, string swypeType = "", int swypeItemId = 0)
    {
        GameManager.instance.GUI.HideAllPanels();
    }

    public virtual void OnCreateBuilding()
    {
    }

    public virtual void updateBuilding(bool onCreate = false)
    {
        UpdateState();
    }

    public virtual void RemoveBuilding()
    {
        GameManager.instance.gameState.buildings.Remove(userBuilding);
        GameManager.instance.location.buildings.Remove(this);
        Destroy(gameObject);
    }

    public void ProcessTouch()
    {
        if (!GameManager.instance.background.isEditMode)
        {
            OnClick();
        }
    }
}
