/*
 * Holds the shared oxygen total and the housing count that plants add to. It keeps the number of
 * living creatures equal to housing by spawning or removing them. AddOxygen changes oxygen, and
 * the first drop below zero shows the game-over screen, stops ticks, and reloads the scene five
 * seconds later. The counter texts follow each change. The W key drains 5 oxygen for testing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResourcesCenter : MonoBehaviour
{
    /// <summary>
    /// Removal pops from the stack, so the most recently spawned creatures go first.
    /// </summary>
    private Stack<LivingCreature> livingCreatures = new Stack<LivingCreature>();

    private int housing;
    private float oxygenLevel;
    public Transform uiNode;
    public Text oxygenCounter;
    public Text spiritsCounter;
    public GameObject gameOverScreen;

    [SerializeField] private LivingCreature livingCreaturePrefab;

    private void Start()
    {
        oxygenCounter.text = oxygenLevel.ToString();
        spiritsCounter.text = livingCreatures.Count.ToString();
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.W))
        {
            AddOxygen(-5f);
        }
    }

    private void LateUpdate()
    {
        oxygenCounter.text = oxygenLevel.ToString();
    }

    public void AddOxygen(float amount)
    {
        oxygenLevel += amount;
        // Only the first call below zero starts EndingFlow; the game-over screen is up from then.
        if (oxygenLevel < 0 && !gameOverScreen.activeSelf)
        {
            StartCoroutine("EndingFlow");
            print("Game ended, not enough life energy");
        }
        oxygenCounter.text = oxygenLevel.ToString();
    }

    public void AddRemoveHousing(int amount)
    {
        int numberOfSpawnedLivingCreatures = livingCreatures.Count;
        housing += amount;
        // With housing raised to 3 and 1 creature present, 2 are spawned. Dropping housing to 0
        // then removes 3.
        if(housing > numberOfSpawnedLivingCreatures)
        {

            SpawnLivingCreatures(housing - numberOfSpawnedLivingCreatures);
        }
        else if(housing < numberOfSpawnedLivingCreatures)
        {
            RemoveLivingCreatures(numberOfSpawnedLivingCreatures - housing);
        }
    }

    private void SpawnLivingCreatures(int amount)
    {
        for(int i = 0; i < amount; i++)
        {
            livingCreatures.Push(Instantiate(livingCreaturePrefab));
        }
        spiritsCounter.text = livingCreatures.Count.ToString();
    }

    private void RemoveLivingCreatures(int amount)
    {
        for(int i = 0; i < amount; i++)
        {
            LivingCreature livingCreature = livingCreatures.Pop();
            // Unity's == null is true for a destroyed creature, which ?. would not see, so Die is skipped for it.
            if (livingCreature != null)
            {
                livingCreature.Die();
            }
        }
        spiritsCounter.text = livingCreatures.Count.ToString();
    }

    private void ShowGameOverScreen()
    {
        // Stopping ticks freezes breathing and plant production while the screen is shown.
        FindObjectOfType<TickCounter>().shouldTick = false;
        gameOverScreen.SetActive(true);
    }

    IEnumerator EndingFlow()
    {
        ShowGameOverScreen();
        yield return new WaitForSeconds(5);
        gameOverScreen.SetActive(false);
        RestartGame();
    }

    void RestartGame()
    {
        SceneManager.LoadScene("Main lighting");
    }
}
