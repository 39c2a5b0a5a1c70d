/*
 * Fits the orthographic camera to the screen once, in Awake. The size is scaled so the design
 * width of 1920×1080 stays visible. When that would crop more than MaxCropWorldUnits of height,
 * the crop is capped and the camera is lowered by half of it. Example: a 2:1 screen with size 5
 * gives 4.444, a crop of 1.11 capped to 1, so the size is 4.5 at y -0.5.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ControllingCameraAspectScript : MonoBehaviour
{
	private float DesignTimeOrthographicSize;
	private float DesignTimeAspectRatio;
	public int DesignTimeScreenWidth = 1920;
	public int DesignTimeScreenHeight = 1080;
	public float MaxCropWorldUnits = 1.0f;
	
	void Awake()
	{
		Camera camera = GetComponent<Camera>();
		DesignTimeOrthographicSize = camera.orthographicSize;
		DesignTimeAspectRatio = (float)DesignTimeScreenWidth / (float)DesignTimeScreenHeight;
		
		float currentAspectRatio = (float)Screen.width / (float)Screen.height;
		
		// Example: a 4:3 screen gives ratio 0.75, so size 5 becomes 6.667; the crop is negative,
		// so y becomes +1.667.
		float newOrthographicSize = DesignTimeOrthographicSize / (currentAspectRatio / DesignTimeAspectRatio);
		float diff = DesignTimeOrthographicSize - newOrthographicSize;
		float crop = diff * 2.0f;
		
		if (crop > MaxCropWorldUnits)
		{
			diff = MaxCropWorldUnits / 2.0f;
			newOrthographicSize = DesignTimeOrthographicSize - diff;
		}
		
		camera.orthographicSize = newOrthographicSize;
		
		Vector3 temp = camera.transform.localPosition;
		temp.y = -diff;
		camera.transform.localPosition = temp;
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
