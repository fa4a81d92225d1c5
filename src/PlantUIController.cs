/*
 * Mirrors its PlantController on screen. In Start it subscribes to the plant's delegates and sets
 * the fill bars. After that, water and XP changes refresh both bars, a level change swaps the
 * plant image, and the plant's death hides the UI. Every frame, the container is moved onto the
 * reference point.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PlantController))]
public class PlantUIController : MonoBehaviour
{
    public GameObject uiParentNode;
    public GameObject xpNode;

    private PlantController plant;

    public Image waterFill;
    public Image xpFill;
    public Image plantImage;

    public GameObject uiContainer;
    public GameObject uiReferencePoint;

    // Start is called before the first frame update
    void Start()
    {
        plant = GetComponent<PlantController>();
        plant.onWaterLevelChanged += OnWaterLevelChanged;
        plant.onXPChanged += OnXPChanged;
        plant.onPlantDie += HideUI;
        plant.onLevelChanged += OnLevelChanged;

        // The plant's Awake has already set its level and water, so both percentages are valid
        // here.
        UpdatePlantUI();
    }

    // Update is called once per frame
    void Update()
    {
        uiContainer.transform.position = uiReferencePoint.transform.position;
    }

    private void UpdatePlantUI()
    {
        waterFill.fillAmount = plant.AmountOfWaterPercentage;
        xpFill.fillAmount = plant.CurrentXPPercentage;
    }

    void OnWaterLevelChanged(float amountOfWater)
    {
        UpdatePlantUI();
    }

    void OnXPChanged(float xp)
    {
        UpdatePlantUI();
    }

    void HideUI()
    {
        uiParentNode?.SetActive(false);
    }

    void OnLevelChanged(string imageName, int level)
    {
        // Level numbers are one-based, so reaching the second level or higher hides the XP
        // display.
        if (level >= 2) xpNode?.SetActive(false);
        // The sprite is loaded by name from a Resources folder.
        plantImage.sprite = Resources.Load<Sprite>(imageName);
    }
}
