/*
 * Applies one of the configured WeatherOld presets to the scene's skybox, directional light and
 * fog, then manages the fog end distance every frame. Start registers the static instance and
 * applies preset 0 or a random preset. ApplyWeather copies the preset into RenderSettings and
 * dirLight and keeps its fog end in endFog. Update restores endFog whenever setFog is off, there
 * is no player car, or the car has not passed distActivFog on the x axis.
 */
using UnityEngine;

[System.Serializable]
public class Weather
{
	public Vector3 lightRot;
	public Material sky;
	public Color skyColor;
	public Color fogColor;
	public float fogEnd;
	public bool isRain;
	public bool isAmplify;
	public Texture LutTexture;
	public bool isBloom;
	public WeatherType weather = WeatherType.Day_Clear;
	public float lightInt=1;
	public Color lightColor=Color.white;
	public Color aColor = Color.white;
	public float shadowStrength = 1f;
	public float BlendAmount = 0.65f;
	public float bloomIntensity = 0.05f;
	public float bloomRadius = 1f;
}

public class WeatherManagerOld : MonoBehaviour
{
	public WeatherOld[] weathers;
	public Light dirLight;
	public static WeatherManagerOld instance;
	public bool setFog;
	public float distActivFog=2000f;
	public bool baseWeather=true;
	float endFog=50;


	void Start ()
	{
		instance=this;
		SetWeather(baseWeather);
		SetWeather(baseWeather);
		
	}

	public void SetWeather(bool isBase )
	{
			
		if (isBase) {
						
		
			ApplyWeather (0);
		} else
		{
			// Random.Range with int arguments excludes the upper bound, so any index from 0 to
			// weathers.Length - 1 can be chosen.
			ApplyWeather (Random.Range (0, weathers.Length));
		}
	}

	void ApplyWeather(int i)
	{

		RenderSettings.skybox=weathers[i].sky;
		dirLight.gameObject.transform.eulerAngles=weathers[i].lightRot;
		dirLight.color=weathers[i].lightColor;
		dirLight.intensity=weathers[i].lightInt;
		RenderSettings.fogColor=weathers[i].fogColor;
		RenderSettings.fogEndDistance=weathers[i].fogEnd;
		weathers[i].sky.SetColor("_Tint",weathers[i].skyColor);
		
		endFog=weathers[i].fogEnd;

	}


	public void Update()
	{
		if (setFog && RCC_CarControllerV3.instance && RCC_CarControllerV3.instance.gameObject.transform.position.x>distActivFog) {
			// Each frame moves the fog end a deltaTime fraction of the remaining gap toward 40, so
			// the fog thickens smoothly instead of jumping.
			RenderSettings.fogEndDistance=Mathf.Lerp(RenderSettings.fogEndDistance,40f,Time.deltaTime);
		}
		else
		{
			RenderSettings.fogEndDistance=endFog;
		}
	}
}

[System.Serializable]
public class WeatherOld
{
	public Vector3 lightRot;
	public Material sky;
	public Color skyColor;
	public Color fogColor;
	public float fogEnd;
	public float lightInt=1;
	public Color lightColor=Color.white;
}
