/*
 * Keeps the sound and music buttons in step with the GameManager's soundEnabled and musicEnabled
 * flags. initializeSound finds each button's child whose name contains DisableImage and shows it
 * while the matching flag is off. The toggle methods flip a flag and update its overlay, and music
 * toggling also pauses or resumes the menu music.
 */
using System;
using UnityEngine;
using _Enums;
using _Constants;
using UnityEngine.UI;

public class SoundHandler : MonoBehaviour
{

    public Sprite myImageDis;
    public Sprite myImageEn;

    public Sprite myImageDisMusic;
    public Sprite myImageEnMusic;

    public Button soundButton;
    public Button musicButton;

    public GameObject soundDisableObj;
    public GameObject musicDisableObj;
    // Use this for initialization

    void Start()
    {
        initializeSound();
    }

    /// <summary>
    /// If several children match, the last one found is kept; a button with no such child leaves
    /// the field as set in the Inspector.
    /// </summary>
    public void initializeSound()
    {
        foreach (Transform child in soundButton.transform)
        {
            if (child.gameObject.name.Contains("DisableImage"))
            {
                soundDisableObj = child.gameObject;
            }
        }
        foreach (Transform child in musicButton.transform)
        {
            if (child.gameObject.name.Contains("DisableImage"))
            {
                musicDisableObj = child.gameObject;
            }
        }
        
        if (Singleton<GameManager>.Instance.soundEnabled)
        {
            soundDisableObj.SetActive(false);
        }
        else
        {
            soundDisableObj.SetActive(true);
        }

        if (Singleton<GameManager>.Instance.musicEnabled)
        {
            musicDisableObj.SetActive(false);
        }
        else
        {
            musicDisableObj.SetActive(true);
        }
    }

    /// <summary>
    /// Relies on initializeSound having set soundDisableObj. Example: a true flag becomes false and
    /// the overlay is shown.
    /// </summary>
    public void toggleSound()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        Singleton<GameManager>.Instance.soundEnabled = !Singleton<GameManager>.Instance.soundEnabled;
        if (Singleton<GameManager>.Instance.soundEnabled == true)
        {
            soundDisableObj.SetActive(false);
        }
        else
        {
            soundDisableObj.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike toggleSound, this also resumes or pauses the menu background music to match the new
    /// flag.
    /// </summary>
    public void toggleMusic()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        Singleton<GameManager>.Instance.musicEnabled = !Singleton<GameManager>.Instance.musicEnabled;
        if (Singleton<GameManager>.Instance.musicEnabled == true)
        {
            musicDisableObj.SetActive(false);
            Singleton<GameManager>.Instance.resumeMenuBackMusic();
        }
        else
        {
            musicDisableObj.SetActive(true);
            Singleton<GameManager>.Instance.pauseMenuBackMusic();
        }
    }
}
