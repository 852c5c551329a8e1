/*
 * Runs the match. It spawns random objects on a cooldown and moves a shared score toward one side
 * while only that side's radio transmits. When the score reaches either end, it shows a win panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class WorldController : MonoBehaviour
{
    float score = 0.5f;
    public Slider winSlider;
    public Text winText;
    public GameObject winPanel;
    enum Transmission { none, green, red }
    Transmission transmission = Transmission.none;
    public bool transmissionGreen;
    public Transform radioGreen;
    public bool transmissionRed;
    public Transform radioRed;

    public List<GameObject> stuffToRandomSpawn;
    public List<GameObject> placesToRandomSpawn;
    float randomSpawnTimer = 0;
    public float randomSpawnCooldown = 5;
    public void MainMenu()
    {
        SceneManager.LoadScene("mainmenu");
    }
    private void Update()
    {
        randomSpawnTimer += Time.deltaTime;
        if (randomSpawnTimer > randomSpawnCooldown)
        {
            // Random.Range with ints excludes the upper bound, so any prefab and spawn point can
            // be chosen. Both lists must be non-empty.
            GameObject go = Instantiate(stuffToRandomSpawn[Random.Range(0, stuffToRandomSpawn.Count)]);
            go.transform.position = placesToRandomSpawn[Random.Range(0, placesToRandomSpawn.Count)].transform.position;
            randomSpawnTimer = 0;
        }

        int state = 0;
        if (transmissionGreen)
        {
            state += 1;
        }
        if (transmissionRed)
        {
            state -= 1;
        }
        // Green alone gives 1 and red alone gives -1. Both or neither cancel to 0, and the score
        // stays put.
        if (state == 1)
        {
            transmission = Transmission.green;
        }
        else if (state == -1)
        {
            transmission = Transmission.red;
        }
        else
        {
            transmission = Transmission.none;
        }
        switch (transmission)
        {
            case Transmission.green:
                // From the starting 0.5, it takes 15 seconds of uncontested transmission to reach
                // 1 or 0.
                score += Time.deltaTime / 30;
                break;
            case Transmission.red:
                score -= Time.deltaTime / 30;
                break;
        }

        winSlider.value = score;
        // Score is not clamped, so PlayerWon runs every frame while the score stays at or beyond
        // an end.
        if (score >= 1)
        {
            PlayerWon(true);
        }
        if (score <= 0)
        {
            PlayerWon(false);
        }
    }
    public void PlayerWon(bool Green)
    {
        if (Green)
        {
            winText.text = "Player Green WON";
            winPanel.GetComponent<Image>().color = Color.green;
        }
        else
        {
            winText.text = "Player Red WON";
            winPanel.GetComponent<Image>().color = Color.red;
        }
        winPanel.SetActive(true);

    }
    public void OpenTransmission(Transform radio)
    {
        // Any radio other than radioGreen counts as red.
        if (radio == radioGreen)
        {
            transmissionGreen = true;
        }
        else
        {
            transmissionRed = true;
        }
    }
    public void CloseTransmission(Transform radio)
    {
        // Closing one side leaves the other side's flag untouched.
        if (radio == radioGreen)
        {
            transmissionGreen = false;
        }
        else
        {
            transmissionRed = false;
        }
    }
}
