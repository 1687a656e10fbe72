/*
 * Static utilities shared by the game: a session clock in Unix seconds, timer text, crystal
 * pricing, weighted random choice, item filters and UI hit testing against the GUI tree under
 * GameManager.instance.GUI. Crystals are item 3 here, as in GameState's purchase flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public static class Helpers
{
    /// <summary>
    /// Unix seconds read from the system clock once per run; GetCurrentTime then advances with the
    /// engine's real time since startup.
    /// </summary>
    static readonly int _gameStartTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    public static int GetCurrentTime()
    {
        return _gameStartTime + (int)Time.realtimeSinceStartup;
    }

    public static string SecondsToHHMMSS(int seconds)
    {
        // Hours don't wrap at 24: 90061 seconds gives 25:01:01.
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    public static string SecondsToDDHHMMSS(int seconds, bool localizedDays)
    {
        string days = (seconds / 86400).ToString("00");
        if (localizedDays)
        {
            days += LanguageManager.Instance.GetTextValue("event_timer_dd");
        }
        // 90061 seconds gives 01:01:01:01, with the optional localized suffix placed after the day
        // count.
        return days + ":" + SecondsToHHMMSS(seconds % 86400);
    }

    public static int GetItemsCost(List<UserItem> items)
    {
        return items.Sum(item => item.item_count * GameConfiguration.GetItem(item.item_id).crystal_price);
    }

    public static List<ItemWithCount> CrystalsToCost(int crystals)
    {
        return new List<ItemWithCount> { new ItemWithCount { item_id = 3, item_count = crystals } };
    }

    public static int GetSpeedUpCost(int seconds)
    {
        int secondsPerCrystal = Convert.ToInt32(GameConfiguration.GetCustomVariable("speed_up_seconds_per_crystal"));
        // Rounds up: 125 seconds at 60 seconds per crystal costs (125 + 59) / 60 = 3, and 0
        // seconds costs 0.
        return (seconds + secondsPerCrystal - 1) / secondsPerCrystal;
    }

    public static int GetEventIndex(List<float> probabilities)
    {
        // Weighted pick: with [1, 3] and a roll of 2.5, subtracting gives 1.5 then -1.5, so index
        // 1; each index's chance is its share of the sum.
        float value = UnityEngine.Random.Range(0f, probabilities.Sum());
        for (int i = 0; i < probabilities.Count; i++)
        {
            value -= probabilities[i];
            if (value < 0)
            {
                return i;
            }
        }
        // Reached when the roll equals the sum exactly, as the float range includes its upper end;
        // an empty list returns -1.
        return probabilities.Count - 1;
    }

    public static int GetValuableItemCount<T>(IEnumerable<T> items) where T : ItemWithCount
    {
        return items.Where(item => item.item_id >= ItemConfiguration.MINIMUM_VALUABLE_ITEM).Sum(item => item.item_count);
    }

    public static List<T> GetAllItemsWithFieldValueFromList<T>(List<T> list, string field, object value)
    {
        var fieldInfo = typeof(T).GetField(field);
        // object.Equals compares boxed numbers by value; field must name a public instance field
        // of T, or GetField returns null and the lookup throws.
        return list.Where(item => Equals(fieldInfo.GetValue(item), value)).ToList();
    }

    public static void RemoveAllInactiveChildren(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            // Only children with activeSelf true are destroyed; inactive ones are kept.
            if (child.gameObject.activeSelf)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
    }

    public static bool CheckIfGUIElementTouchedFirst(GameObject element)
    {
        if (Input.touchCount == 0)
        {
            return false;
        }
        // Only the first touch counts; the element wins if it is the topmost hit Graphic or one of
        // that Graphic's ancestors.
        Transform topmost = FindTopmostAt(GameManager.instance.GUI.transform, Input.GetTouch(0).position);
        for (Transform t = topmost; t != null; t = t.parent)
        {
            if (t == element.transform)
            {
                return true;
            }
        }
        return false;
    }

    static Transform FindTopmostAt(Transform parent, Vector2 point)
    {
        Transform found = null;
        foreach (Transform child in parent)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            var corners = new Vector3[4];
            (child as RectTransform).GetWorldCorners(corners);
            // corners[0] is bottom-left and corners[2] top-right, giving the rectangle the point
            // is tested against; only objects with a Graphic can be hit.
            if (child.GetComponent<Graphic>() && new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y).Contains(point))
            {
                found = child;
            }
            // Searching children after the own check lets descendants and later siblings override,
            // following UI draw order; an inactive child hides its whole subtree.
            found = FindTopmostAt(child, point) ?? found;
        }
        return found;
    }

    public static Vector3 ConvertLocalGUIPointInObjectToOtherObject(Transform from, Vector3 point, GameObject to)
    {
        // Local point in from, to world space, then into to's local space.
        return to.transform.InverseTransformPoint(from.TransformPoint(point));
    }
}
