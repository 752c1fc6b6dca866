using UnityEngine;
using System.Collections;

public class LastThumbnailSprite : MonoBehaviour
{
	
	private Texture2D myThumbnailTexture;
	private Sprite myThumbnailSprite;
	private SpriteRenderer mySpriteRenderer;
	private bool thumbnailReady = false;
	private int thumbnailWidth = 128;
	private int thumbnailHeight = 128;
	
	void  Awake ()
	{
		mySpriteRenderer = GetComponent<SpriteRenderer>();
		
		// Height follows the screen aspect so the thumbnail is not stretched: a 1920 by 1080
		// screen gives 128 times 1.78, rounded to 228.
		float screenRatio = (float)Screen.height/(float)Screen.width;
		thumbnailHeight = Mathf.RoundToInt(thumbnailWidth*screenRatio);
		
		myThumbnailTexture = new Texture2D(thumbnailWidth, thumbnailHeight, TextureFormat.RGBA32, false);
		myThumbnailTexture.wrapMode = TextureWrapMode.Clamp;
		// Everyplay writes thumbnails straight into this texture, so it has to exist before any
		// recording begins.
		Everyplay.SetThumbnailTargetTexture (myThumbnailTexture);
		
		// Subscribe to all events
		Everyplay.ThumbnailTextureReady += ThumbnailTextureReady;
		Everyplay.RecordingStarted += RecordingStarted;
		Everyplay.RecordingStopped += RecordingStopped;
	}
	
	void  OnDestroy ()
	{
		// The events are static, so a destroyed sprite must leave them.
		Everyplay.ThumbnailTextureReady -= ThumbnailTextureReady;
		Everyplay.RecordingStarted -= RecordingStarted;
		Everyplay.RecordingStopped -= RecordingStopped;
	}
	
	private void  RecordingStarted ()
	{
		//Clear thumbnail sprite if any
		mySpriteRenderer.sprite = null;	
		
		//Refresh the target thumbnail by taking a new one from last frame
		StartCoroutine(TakeThumbnail());
	}
	
	private void  ThumbnailTextureReady (Texture2D texture, bool portrait)
	{
	}
	
	private void  RecordingStopped ()
	{
		//Update the sprite so we have up-to-date thumbnail attached to it
		UpdateSprite();
	}
	
	private IEnumerator TakeThumbnail ()
	{
		//Wait that the last frame has been rendered
		yield return new WaitForSeconds(1.0f);
		
		//Take a thumbnail from the last frame
		Everyplay.TakeThumbnail();
	}
	
	private void  UpdateSprite ()
	{
		// The pivot at the origin anchors the sprite by its bottom left corner.
		myThumbnailSprite = Sprite.Create(myThumbnailTexture, 
		                                  new Rect(0.0f, 0.0f, thumbnailWidth, thumbnailHeight), 
		                                  Vector2.zero);
		mySpriteRenderer.sprite = myThumbnailSprite;
	}
}
