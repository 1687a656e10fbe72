/*
 * Drives the game headlessly: it builds the scene, runs frames, then acts as a player would. It
 * opens the bank through its button, walks each tab printing the slots, and closes it. Then it
 * taps the warehouse, and finally fast-forwards a tree to ripeness and harvests it. Every action
 * goes through a button's onClick or a building's ProcessTouch and is followed by a frame. Every
 * printed value is read back from the Text components the game has filled in.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: loads the scene, runs frames, and plays as a player would through the
/// entry points Unity calls, printing what the screens show.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameManager game = Scene.Build();
        // Two frames let start-up finish, including GameManager.Start creating the farm's
        // buildings, before the farm is read.
        Frames(2);
        GUIManager gui = game.GUI;
        Console.WriteLine("Farm: " + string.Join(", ", game.location.buildings.Select(b => b.name)));

        Click(gui.normalMode.transform, "ButtonBank");
        Transform bank = gui.GetWindow("BankWindow").transform;
        PrintSlots("Bank, gold tab", bank);
        // Tab buttons call BankWindow.SwitchTab with the tab's index in the Scene's tab list, so
        // this passes 1.
        Click(bank, "TabCrystalsPassive");
        PrintSlots("Bank, crystals tab", bank);
        Click(bank, "TabVipPassive");
        foreach (Transform slot in bank.Find("ContentVIP"))
        {
            Console.WriteLine("  " + Text(slot, "Header") + ": " + Text(slot, "Features/Feature1/Text1") + ", " + Text(slot, "Features/Feature2/Text1") + ", " + Text(slot, "Prices/Price/TextPrice") + Text(slot, "Prices/Period"));
        }
        Click(bank, "TabSpecialPassive");
        foreach (Transform slot in bank.Find("ContentPacks"))
        {
            // ContentPacks also holds a child named Timer next to the three pack slots, so that
            // child is printed differently.
            Console.WriteLine("  " + (slot.name == "Timer" ? "ends in " + Text(slot, "TextTimer") : Text(slot, "Header") + ": " + Text(slot, "PriceNew/TextPrice")));
        }
        bank.GetComponent<Window>().closeWindow(true);

        Building warehouse = game.location.GetBuildingByType(GameState.WAREHOUSE_TYPE);
        warehouse.ProcessTouch();
        Console.WriteLine("Tapped " + warehouse.name + ": window on top " + gui.CurrentVisibleWindow.name);

        Building tree = game.location.GetBuildingByType(20);
        // The tree's whole growTime is passed as the frame's seconds, so a single frame covers the
        // wait.
        Frames(1, ((TreeBuilding)tree).growTime);
        tree.ProcessTouch();
        Frames(1);
        string stage = tree.transform.Cast<Transform>().First(child => child.gameObject.activeSelf).name;
        Console.WriteLine("Tapped " + tree.name + " when ready: picks " + ((TreeBuilding)tree).userTree.growCount + ", now " + stage
            + ", warehouse " + string.Join(" ", game.gameState.warehouse.Select(pair => pair.Key + "x" + pair.Value)));
    }

    static void PrintSlots(string title, Transform bank)
    {
        Console.WriteLine(title + ":");
        foreach (var row in new[] { "Content1", "Content2" })
        {
            foreach (Transform slot in bank.Find(row))
            {
                if (slot.gameObject.activeSelf)
                {
                    // SlotAd has no Price child, so it is printed as paid for by a video.
                    Console.WriteLine("  " + slot.name + ": " + Text(slot, "TextProduct/TextCount") + (slot.name == "SlotAd" ? " for a video" : " for " + Text(slot, "Price/TextPrice")));
                }
            }
        }
    }

    static void Click(Transform parent, string path)
    {
        parent.Find(path).GetComponent<Button>().onClick.Invoke();
        Frames(1);
    }

    static string Text(Transform parent, string path)
    {
        return parent.Find(path).GetComponent<Text>().text;
    }

    static void Frames(int count, float seconds = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame(seconds);
        }
    }
}
