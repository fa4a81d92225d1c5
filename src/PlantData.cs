/*
 * An asset listing a plant's levels in order. Each level sets the XP needed to advance, per-tick
 * resource changes (positive amounts add, negative amounts take away), water capacity, housing
 * count, and the sprite name the UI loads.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Plant", order = 1)]
public class PlantData : ScriptableObject
{
    public enum ResourceType
    {
        None,
        Oxygen,
        Water
    }

    [System.Serializable]
    public struct PlantResource
    {
        public float amount;
        public ResourceType type;
    }

    [System.Serializable]
    public struct LevelData
    {
        public string name;
        public float experienceRequiredToUpgrade;
        public PlantResource[] resources;
        public float maxAmountOfWater;
        public int numberOfHousing;
        public string spriteName;
    }


    public LevelData[] levels;
}
