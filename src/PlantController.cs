/*
 * A plant that, on each tick, applies its current level's resource list, changing the shared
 * oxygen in ResourcesCenter and its own water store. It earns XP while water stays above a set
 * share of capacity, and climbs through the levels in PlantData. Its level's housing is registered
 * with ResourcesCenter in Start, which spawns creatures. Each level change adds the housing
 * difference, and running dry removes all of it. The UI and other listeners follow it through four
 * delegates. The A and S keys trigger the upgrade and die animations.
 */
using UnityEngine;
using UnityEngine.UI;
using VRTK;

public class PlantController : CynotorMonoBehaviour
{
    #region Delegates and Events

    public delegate void OnWaterLevelChanged(float amountOfWater);

    public OnWaterLevelChanged onWaterLevelChanged;

    public delegate void OnXPChanged(float xp);

    public OnXPChanged onXPChanged;

    public delegate void OnPlantDie();

    public OnPlantDie onPlantDie;

    public delegate void OnLevelChanged(string imageName, int level);

    public OnLevelChanged onLevelChanged;

    #endregion

    #region Fields

    [SerializeField]
    private float scaleVariance = 0.5f;

    #endregion;

    #region Properties

    /// <summary>
    /// A 0–1 fraction of capacity: 5 water with a max of 10 gives 0.5.
    /// </summary>
    public float AmountOfWaterPercentage => amountOfWater / currentLevel.maxAmountOfWater;
    public float CurrentXPPercentage => currentXP / currentLevel.experienceRequiredToUpgrade;
    public bool IsAlive => isAlive;

    #endregion

    [HideInInspector]
    public PlantData.LevelData currentLevel;

    private bool isAlive = true;

    [Header("Game Balancing")]
    [SerializeField]
    private float minAmountOfWaterRequiredForExperience = 0.5f;

    [Header("References")]
    [SerializeField]
    private GameObject plantRig_;

    [SerializeField]
    private PlantData plantData;

    private float currentXP;

    private int currentLevelIndex = 0;

    [SerializeField]
    private Animator plantAnimator;

    private float amountOfWater;

    /// <summary>
    /// This hides the base Awake and calls it first, so the tick subscription and resourcesCenter
    /// exist before the level data is read.
    /// </summary>
    protected new void Awake()
    {
        base.Awake();

        currentLevel = plantData.levels[currentLevelIndex];
        // It starts at half capacity. With the default threshold of 0.5, the plant earns no XP
        // until it is watered, because 0.5 does not exceed 0.5.
        amountOfWater = currentLevel.maxAmountOfWater / 2;
    }

    private void Start()
    {
        plantRig_.transform.localEulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
        // Each plant is scaled by a random factor from 1 to 1 + scaleVariance, which is 1 to 1.5
        // by default.
        plantRig_.transform.localScale *= 1f + Random.Range(0f, scaleVariance);
        resourcesCenter.AddRemoveHousing(currentLevel.numberOfHousing);
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.A))
        {
            UpgradePlant();
        }

        if(Input.GetKeyDown(KeyCode.S))
        {
            Die();
        }
    }

    void ProduceConsume(PlantData.PlantResource[] resources)
    {
        foreach (PlantData.PlantResource resource in resources)
        {
            switch(resource.type)
            {
                case PlantData.ResourceType.Oxygen:
                    resourcesCenter.AddOxygen(resource.amount);
                    break;
                case PlantData.ResourceType.Water:
                    // Negative amounts consume water. At zero the store is clamped and the plant
                    // dies, but listeners still receive the final level of 0.
                    amountOfWater += resource.amount;
                    if(amountOfWater <= 0)
                    {
                        amountOfWater = 0;
                        OnWaterEnded();
                    }

                    onWaterLevelChanged?.Invoke(amountOfWater);
                    break;
                default:
                    break;
            }
        }
    }

    void OnWaterEnded()
    {
        // Clearing isAlive stops later ticks and makes Seed stop passing water to this plant.
        isAlive = false;
        resourcesCenter.AddRemoveHousing(-currentLevel.numberOfHousing);
        onPlantDie?.Invoke();
        Die();
    }

    public void AddWater(float amount)
    {
        amountOfWater += amount;

        if(amountOfWater > currentLevel.maxAmountOfWater)
        {
            amountOfWater = currentLevel.maxAmountOfWater;
        }

        onWaterLevelChanged?.Invoke(amountOfWater);
    }

    public void UpgradePlant()
    {
        plantAnimator?.SetTrigger("Upgrade");
    }

    protected override void OnTick()
    {
        if (!isAlive)
            return;

        ProduceConsume(currentLevel.resources);

        // ShouldAddXP adds the point itself, so the level check runs only on ticks where XP was
        // earned.
        if(ShouldAddXP())
        {
            // The plant upgrades only while a higher level exists. At the last level, XP keeps
            // growing without limit.
            if(currentLevel.experienceRequiredToUpgrade <= currentXP && currentLevelIndex < plantData.levels.Length - 1)
            {
                // Overflow carries over: 11 XP against a requirement of 10 leaves 1 after the
                // modulo.
                currentXP %= currentLevel.experienceRequiredToUpgrade;
                ChangeLevel();
            }
        }
    }

    private bool ShouldAddXP()
    {
        if(AmountOfWaterPercentage > minAmountOfWaterRequiredForExperience)
        {
            currentXP += 1;
            onXPChanged?.Invoke(currentXP);
            return true;
        }

        return false;
    }

    private void ChangeLevel()
    {
        // Only the housing difference is sent, so a change from 2 to 5 spawns 3 more creatures.
        int numberOfHousingBeforeChange = currentLevel.numberOfHousing;

        currentLevelIndex += 1;
        currentLevel = plantData.levels[currentLevelIndex];
        // Reports the new level's sprite name with its one-based level number.
        onLevelChanged?.Invoke(currentLevel.spriteName, currentLevelIndex + 1);

        resourcesCenter.AddRemoveHousing(currentLevel.numberOfHousing - numberOfHousingBeforeChange);

        UpgradePlant();
        print("Level Change: " + currentLevel.name);
    }

    public void Die()
    {
        plantAnimator?.SetTrigger("Die");
    }
}
