/*
 * Runs a level's three collectible stars. For levels above 2, Start finds the children named
 * StarPoint1 to StarPoint3, shows only the first, and looks up the LevelManager two parents up and
 * the PlayPanelManager among the parent's children. Each star's collider reports back through
 * collisionComplete. That marks the star on the play panel and disables its collider. It reveals
 * the next star unless the ball was clicked, and counts the star with the level manager.
 */
using System;
using UnityEngine;
using _Constants;

public class StarManager : MonoBehaviour
{
    public GameObject starpoint1;
    public StarPointCollider starpoint1Collider;
    public GameObject starpoint2;
    public StarPointCollider starpoint2Collider;
    public GameObject starpoint3;
    public StarPointCollider starpoint3Collider;
    public LevelManager levelManager;
    public PlayPanelManager playManager;

    // Use this for initialization
    void Start()
    {
        // At level 2 or below nothing is looked up here, so collisionComplete relies on fields set
        // in the Inspector.
        if (Singleton<GameManager>.Instance.selectedLevel > 2)
        {
            foreach (Transform child in gameObject.transform)
            {
                if (child.gameObject.name.Contains("StarPoint1"))
                {
                    starpoint1 = child.gameObject;
                }
                if (child.gameObject.name.Contains("StarPoint2"))
                {
                    starpoint2 = child.gameObject;
                }
                if (child.gameObject.name.Contains("StarPoint3"))
                {
                    starpoint3 = child.gameObject;
                }

            }
            //Find the LevelManger component
            levelManager = gameObject.transform.parent.parent.GetComponent<LevelManager>();


            //starpoint1
            starpoint1.SetActive(true);
            starpoint1Collider = starpoint1.GetComponent<StarPointCollider>();


            //starpoint2
            starpoint2.SetActive(false);
            starpoint2Collider = starpoint2.GetComponent<StarPointCollider>();


            //starpoint3
            starpoint3.SetActive(false);
            starpoint3Collider = starpoint3.GetComponent<StarPointCollider>();


            //Find the PlayPanelManager component
            playManager = gameObject.transform.parent.gameObject.GetComponentInChildren<PlayPanelManager>();
        }
    }

    /// <summary>
    /// name is the star object's name sent by StarPointCollider, and an unmatched name still
    /// increments the star count. Example: StarPoint1 marks index 0 and reveals StarPoint2 if the
    /// ball is unclicked.
    /// </summary>
    public void collisionComplete(string name)
    {
        switch (name)
        {
            case "StarPoint1":
                playManager.markStar(0);
                starpoint1.GetComponent<Collider2D>().enabled = false;
                // The next star's ballObj supplies the BallController, so each StarPointCollider
                // needs ballObj assigned.
                BallController bc1 = starpoint2Collider.ballObj.GetComponent<BallController>();
                if (!bc1.ballClicked)
                {
                    starpoint2.SetActive(true);
                }
                break;
            case "StarPoint2":
                playManager.markStar(1);
                starpoint2.GetComponent<Collider2D>().enabled = false;
                BallController bc2 = starpoint3Collider.ballObj.GetComponent<BallController>();
                if (!bc2.ballClicked)
                {
                    starpoint3.SetActive(true);
                }
                break;
            case "StarPoint3":
                starpoint3.GetComponent<Collider2D>().enabled = false;
                playManager.markStar(2);
                break;
        }
        levelManager.incrementStarsTaken();
    }
}
