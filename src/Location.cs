/*
 * Unity component for the farm scene that turns each saved UserBuilding into a child object, built
 * from the prefab that its configuration names in Resources, and keeps the Building components for
 * lookup by type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The farm: makes a building from each of the player's UserBuildings.
/// </summary>
public class Location : MonoBehaviour
{
    public List<Building> buildings = new List<Building>();

    public void CreateBuildings(List<UserBuilding> userBuildings)
    {
        foreach (var userBuilding in userBuildings)
        {
            CreateBuilding(userBuilding);
        }
    }

    public Building CreateBuilding(UserBuilding userBuilding)
    {
        // Resources.Load gives null for an unknown path, and Instantiate then throws.
        var prefab = Resources.Load<GameObject>(userBuilding.configuration.prefab);
        GameObject buildingObject = Instantiate(prefab, transform);
        Building building = buildingObject.GetComponent<Building>();
        // userBuilding must be set before OnCreateBuilding and updateBuilding run so both see the
        // saved data; true marks this first update.
        building.userBuilding = userBuilding;
        buildings.Add(building);
        building.OnCreateBuilding();
        building.updateBuilding(true);
        return building;
    }

    public Building GetBuildingByType(int type)
    {
        // First match in creation order, or null when none.
        return buildings.FirstOrDefault(building => building.userBuilding.configuration.type == type);
    }
}
