using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using Firebase.Auth;
using Firebase;
using Firebase.Database;
using Com.Google.Android.Gms.Games;

public class UserHandler : MonoBehaviour {

	public static UserHandler instance;
	public static int numLevels;
    private int totalScore;
	private int currentLevel;
	public bool setUp;

	private int[] levelHighScores;
	private int levelScoresLoaded = 0;

	public float simulationSpeed = 1f;
	public float backgroundColor;
    public float backgroundBrightness;
    public float sensitivity = .5f;
    public int sound = 1;
    public int trail = 1;
    public int antiAliasing = 1;
    public List<Material> materialList0 = new List<Material>();
    public List<Material> materialList1 = new List<Material>();
    public List<Material> materialList2 = new List<Material>();
    public List<Material> materialList3 = new List<Material>();
    
    public int chosenBall;
    public bool[] ownedBalls;
    public int usedStars;

    public Texture2D sliderTexture;
    public Material gameBackgroundMaterial;

	void Awake () {
        DontDestroyOnLoad(this);
        instance = this;

        // Every scene but one counts as a level, and ChangeLevel loads them by the names "Level1"
        // to "LevelN".
        numLevels = SceneManager.sceneCountInBuildSettings - 1;

        Debug.Log (numLevels + " Scenes avaliable");

        //initialize owned item array
        ownedBalls = new bool[13];

        //intitialize scores to 0
        levelHighScores = new int[numLevels];
        for (int i = 0; i < numLevels; i++) {
            levelHighScores[i] = 0;
        }

        //initialize owned item options to false
        for (int j = 0; j < ownedBalls.Length; j++) {
            ownedBalls[j] = false;
        }

        //give starter balls item ball
        ownedBalls[0] = true;
        //black ball
        ownedBalls[1] = true;

        //load all saved settings and options on awake
		LoadAllSettings ();
    }

    void Start () {
        setUp = true;
        // An older version saved each level on its own; that save is moved over once.
        if (!PlayerPrefs.HasKey("settings")) {
            LoadOldLevelHighScore();
        }
        LoadLevelHighScoreLocal();
    }

    void LoadAllSettings()
    {
        //load simulation speed (gameplay speed)
        simulationSpeed = PlayerPrefs.GetFloat("SimulationSpeed", 0.75f);

        //load background color (slider color)
        backgroundColor = PlayerPrefs.GetFloat("BackgroundColor", .02f);

        //load background brightness (slider darken)
        backgroundBrightness = PlayerPrefs.GetFloat("BackgroundBrightness", -.35f);

        //load sensitivity (user drag slider)
        sensitivity = PlayerPrefs.GetFloat("Sensitivity", .35f);

        //load sound on/off (sounds)
        sound = PlayerPrefs.GetInt("Sound", 1);

        //load trail on/off (ball trail)
        trail = PlayerPrefs.GetInt("Trail", 1);

        //load antiAliasing on/off (graphics improvement)
        antiAliasing = PlayerPrefs.GetInt("AntiAliasing", 0);

        //load the chosen ball
        chosenBall = PlayerPrefs.GetInt("ChosenBall", 0);

        /* Set the background color */
        Color color = sliderTexture.GetPixelBilinear(backgroundColor, .5f);

        // Brightness is subtracted, so a negative value lightens the colour: with the default
        // -.35, a red of 0.5 becomes 0.85.
        color.r -= backgroundBrightness;
        color.g -= backgroundBrightness;
        color.b -= backgroundBrightness;

        // Each channel is clamped to 0..1, since the subtraction can leave that range.
        color.r = Mathf.Clamp01(color.r);
        color.g = Mathf.Clamp01(color.g);
        color.b = Mathf.Clamp01(color.b);
        color.a = 1.0f;

        gameBackgroundMaterial.color = color;

        color.r = 1f - color.r;
        color.g = 1f - color.g;
        color.b = 1f - color.b;
    }

    public void SaveOwnedBalls()
    {
        //save owned balls 
        string data = "";
        for (int i = 0; i < ownedBalls.Length; i++) {
            data += ownedBalls[i] ? "1" : "0";
        }

        DatabaseHandler.instance.SetServerOwnedBalls(data);
    }

    /// <summary>
    /// Each character holds one level's star count as a single digit. The string must not be longer
    /// than the number of levels. The method returns the 1-based number of the first level with no
    /// stars, or 0 if every level has stars.
    /// </summary>
    public int DivideScore(string data, bool compare = false)
    {
        int firstNullScore = 0;

        for (int index = 0; index < data.Length; index++) {

            // When compare is true, the higher of the stored and incoming score is kept, and the
            // result is saved.
            if (compare) {
				int newHighScore = (int)Char.GetNumericValue(data[index]);

				levelHighScores [index] = (newHighScore >= levelHighScores [index]) ? newHighScore : levelHighScores [index];
			}
			else {
				levelHighScores[index] = (int)Char.GetNumericValue(data[index]);
			}
			if (ScrollViewLevel.instance != null) {
				ScrollViewLevel.instance.UpdateLevelStars (index + 1);
			}
            // The check on firstNullScore keeps only the first zero-star level.
            if (levelHighScores[index] == 0 && firstNullScore <= 0) {
                firstNullScore = index + 1;
            }
		}
		//reset rest of scores, unless merging, where the stored ones are the higher
		for (int i = data.Length; i < levelHighScores.Length; i++) {
			if (!compare) {
				levelHighScores [i] = 0;
			}
			if (levelHighScores[i] == 0 && firstNullScore <= 0) {
				firstNullScore = i + 1;
			}
		}
		//update stars
        UpdateTotalStars();

        if(MainMenu.instance != null) {
            MainMenu.instance.labelStarCount.text = UserHandler.instance.GetTotalStars().ToString();
        }
		//save highscores
		if (compare) {
			SaveLevelHighScore ();
		}

        return firstNullScore;
	}

	/// <summary>
	/// Only '1' marks a ball as owned. Balls past the end of the string are cleared.
	/// </summary>
	public void DivideOwnedBalls(string data)
	{
		for (int i = 0; i < data.Length; i++) {
            ownedBalls [i] = (data [i] == '1');
		}
		//reset rest of options 
		for (int i = data.Length; i < ownedBalls.Length; i++) {
			ownedBalls [i] = false;
		}
        //give back starter balls item ball
        ownedBalls[0] = true;
        ownedBalls[1] = true;
    }

    public void SetPrefChoseBall(int value)
    {
        chosenBall = value;
        PlayerPrefs.SetInt("ChosenBall", value);
    }

    public int UpdateTotalStars()
    {
        totalScore = 0;
        foreach (int value in levelHighScores)
        {
            totalScore += value;
        }

        return totalScore;
    }

    public int GetTotalStars()
    {
        return totalScore;
    }

    public int GetLevelHighScore(int level)
	{
		return levelHighScores [level - 1];
	}
	public void CheckLevelScore(int level, int score)
	{
		if (levelHighScores [level - 1] < score) {
			levelHighScores [level - 1] = score;
			SaveLevelHighScore ();
		}
	}

	/// <summary>
	/// Scores are joined with nothing between them, so each must stay a single digit for
	/// DivideScore to read them back one character per level.
	/// </summary>
	private void SaveLevelHighScore()
	{
		//save all scores into a string
		string data = "";
		for (int i = 0; i < levelHighScores.Length; i++) {
			data += levelHighScores[i].ToString ();
		}

		if (PlayUserHandler.isSignedIn) {


			//save score to cloud
			DatabaseHandler.instance.SetServerHighscores(data);
		}

		//save score to local
		PlayerPrefs.SetString ("settings", data);

	}

	public void LoadLevelHighScoreLocal()
	{
        int firstNull = DivideScore(PlayerPrefs.GetString("settings", ""));

        // A return of 0 means every level has stars, so ChangeLevel moves on from the current
        // level.
        ChangeLevel(firstNull);
    }

	//only usefull to update players who used the older game version
	public void LoadOldLevelHighScore()
	{
		for (int i = 1; i <= levelHighScores.Length; i++) {

			string data = PlayerPrefs.GetString ("Level" + i, "");

			if (data.Length == 6) {

				// The digits are interleaved: "123456" gives level "152" and score "624".
				// int.Parse throws on any non-digit character.
				string level = data [0].ToString () + data [4].ToString () + data [2].ToString ();
				string score = data [5].ToString () + data [1].ToString () + data [3].ToString ();

				if (int.Parse (level) == i) {
					//score found at the level.
					levelHighScores [i - 1] = int.Parse (score);
				}
			}

		}

		SaveLevelHighScore ();
	}



	public int GetCurrentLevel()
	{
		return currentLevel;
	}

	public void ChangeLevel(int level)
	{
		// Level 0 means the next level. Every result is clamped to 1..numLevels, so the last level
		// loads again instead of going past the end.
		if(level == 0)
		{
			currentLevel = Mathf.Clamp(currentLevel + 1, 1, numLevels);
		}
		else 
		{
			currentLevel = Mathf.Clamp(level, 1, numLevels);
		}
        string sceneName = "Level" + currentLevel.ToString();

        AdsHandler.instance.HideBannerAd();
        SceneManager.LoadScene(sceneName);
	}
}
