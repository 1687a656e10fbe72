using UnityEngine;

/// <summary>
/// The farm's ground; in edit mode taps move buildings instead of using them.
/// </summary>
public class Background : MonoBehaviour
{
    public bool isEditMode = false;
}
