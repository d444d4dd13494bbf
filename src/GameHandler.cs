using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the score of the level that is played: the elements with the points they can give, and
/// the points the ball has collected since the last reset.
/// </summary>
public class GameHandler : MonoBehaviour
{
    public static GameHandler instance;
    public bool levelRunning;
    public bool levelDone;
    private List<Element> elements = new List<Element>();
    private int totalPoints;
    private int score;

    void Awake()
    {
        instance = this;
    }

    public void AddElementToList(Element element, int points)
    {
        elements.Add(element);
        totalPoints += points;
    }

    public void AddPoints(int points)
    {
        score += points;
    }

    public void ResetLevel()
    {
        levelRunning = false;
        levelDone = false;
        score = 0;
        foreach (Element element in elements)
        {
            element.ResetElement();
        }
    }

    /// <summary>
    /// Called when the ball reaches the goal. Every point gives 3 stars, half of them 2, less 1:
    /// 0 would mean an unfinished level to DivideScore.
    /// </summary>
    public void FinishLevel()
    {
        levelDone = true;
        int stars = score >= totalPoints ? 3 : (score * 2 >= totalPoints ? 2 : 1);
        UserHandler.instance.CheckLevelScore(UserHandler.instance.GetCurrentLevel(), stars);
        UserHandler.instance.UpdateTotalStars();
    }
}
