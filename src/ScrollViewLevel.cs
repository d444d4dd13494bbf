/*
 * Fills a scrolling level list with one button per level, spaced 120 units apart. A coroutine
 * creates them one every 0.08 seconds of real time, and ForceLoadAllScores stops it and creates
 * the rest at once, which the main menu calls before opening. Each button shows its level number,
 * enables up to three star images based on the stored high score, and on click passes its level
 * number to the ad handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ScrollViewLevel : MonoBehaviour {

    public static ScrollViewLevel instance;
    public RectTransform rectContentLevel;
    private int levelButtonsInstantiated = 0;
    public Transform prefabLevelButton;

    void Awake () {
        instance = this;
	}

    private void Start()
    {
        // The content height is set for every level up front, so scroll positions are right before
        // all buttons exist.
        rectContentLevel.sizeDelta = new Vector2(0, 120 * UserHandler.numLevels);
        StartCoroutine(LoadAllScores());
    }

    private IEnumerator LoadAllScores()
    {
        while (levelButtonsInstantiated < UserHandler.numLevels)
        {
            InstantiateLevelButton();
            yield return new WaitForSecondsRealtime(0.08f);
        }
    }

    public void ForceLoadAllScores()
    {
        if(levelButtonsInstantiated < UserHandler.numLevels)
        {
            // This stops the gradual loader, then creates the remaining buttons synchronously in
            // this call.
            StopAllCoroutines();
            while (levelButtonsInstantiated < UserHandler.numLevels)
            {
                InstantiateLevelButton();
            }
        }
    }

    private void InstantiateLevelButton()
    {
        RectTransform tempLevelButton = GameObject.Instantiate(prefabLevelButton, rectContentLevel.transform).GetComponent<RectTransform>();
        tempLevelButton.anchoredPosition = new Vector2(0, -120 * levelButtonsInstantiated);
        // The level number is copied into a local, so each click delegate captures its own value
        // rather than the shared counter.
        int levelNumber = levelButtonsInstantiated + 1;
        tempLevelButton.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = levelNumber.ToString();
        UpdateLevelStars(levelNumber);
        tempLevelButton.GetComponent<Button>().onClick.AddListener(delegate { AdsHandler.instance.ShowAdPlacement(levelNumber); });
        levelButtonsInstantiated++;
    }

    public void UpdateLevelStars(int level)
    {
        int stars = UserHandler.instance.GetLevelHighScore(level);
        // Level n is child n - 1, which holds only because buttons are created in order. Stars sit
        // at children 1 to 3 and are only ever switched on here.
        Transform tempLevelButton = rectContentLevel.GetChild(level - 1);
        for (int i = 0; i < Mathf.Clamp(stars, 0, 3); i++)
        {
            tempLevelButton.GetChild(i + 1).GetComponent<Image>().enabled = true;
        }
    }
}
