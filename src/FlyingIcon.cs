using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Icons of a reward that appear over where it came from and fade out.
/// </summary>
public static class FlyingIcon
{
    public const float FADE_TIME = 1f;

    public static void AnimateIcons<T>(List<T> items, Transform from) where T : ItemWithCount
    {
        foreach (var item in items)
        {
            var icon = new GameObject("FlyingIcon");
            icon.transform.SetParent(GameManager.instance.GUI.transform, false);
            icon.transform.position = from.position;
            icon.AddComponent<Image>().sprite = GameManager.instance.GetImage(GameConfiguration.GetItem(item.item_id).IconName);
            icon.AddComponent<CanvasGroup>().DOFade(0, FADE_TIME).OnComplete(() => Object.Destroy(icon));
        }
    }
}
