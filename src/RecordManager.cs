/*
 * Holds only private state for a 512 by 512 thumbnail texture, sprite and renderer, plus readiness
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordManager : MonoBehaviour {

    private Texture2D myThumbnailTexture;
    private Sprite myThumbnailSprite;
    private SpriteRenderer mySpriteRenderer;
    private int thumbnailWidth = 512, thumbnailHeight = 512;

    private bool thumbnailReady;
    private string mLastThumbnailPath;
    private bool mThumbnailReady;
}
