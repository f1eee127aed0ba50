/*
 * Reads a level number from the digits in this GameObject's name and hides the lock overlay when
 * that level is within the unlocked count saved in PlayerPrefs. Pressing the button starts that
 * level through GameManager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using System;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Game_LevelButton : MonoBehaviour
{

    private int Num;

    private GameManager GM;

    void Awake()
    {
        GM = FindObjectOfType<GameManager>();
        // GetInt returns 0 for a missing key, so level 1 is always unlocked.
        if (PlayerPrefs.GetInt("Game_LevelsUnlocked") == 0)
        {
            PlayerPrefs.SetInt("Game_LevelsUnlocked", 1);
        }
    }

    void OnEnable()
    {
        // TryParse writes 0 when it fails, so Num ends with the value of the last piece. For
        // "Level12" the pieces are "" and "12", which gives 12.
        string[] arr = Regex.Split(transform.name, @"\D+");

        foreach (var s in arr)
        {
            Int32.TryParse(s, out Num);
        }

        if (Num <= PlayerPrefs.GetInt("Game_LevelsUnlocked"))
        {
            transform.Find("LevelLock").gameObject.SetActive(false);
        }
    }

    public void LevelButtonPressed()
    {
        if (Num <= PlayerPrefs.GetInt("Game_LevelsUnlocked"))
        {
            // CurrentLevel is zero-based, so button 1 maps to index 0.
            GM.CurrentLevel = Num - 1;
            GM.StartGame(false);
            GM.SM.ClickSound();
        }
    }

}
