/*
 * Sets scene lighting, skybox, fog, rain and camera post-effects from a table of Weather presets.
 * ApplyWeather switches to a preset instantly. Start waits 0.05 s before making the default first
 * choice, so a type already set through SetWeather(WeatherType) stands. With isRandom, Update
 * picks a random preset every few seconds and eases light, sky and fog toward it. The fog end
 * distance is rewritten every frame.
 */
using UnityEngine;
using Kino;

public class WeatherManager : MonoBehaviour {

    [HideInInspector] public float distActivFog = 2000;
    public Weather[] weathers;
    public Light dirLight;

    public bool baseWeather = true;

    public float timerSetRandMin = 5;
    public float timerSetRandMax = 15;
    public float timeChange = 0.1f;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static WeatherManager instance;

    public bool setFog;
    public bool isRandom;
    private float timerSet;
    private bool isChange;

    public Weather weatherCurr;
    public Weather weatherNext;

    private Color colorSkyCurr;

    public GameObject go_Rain;

    private bool isSetWeatherAlready;

    /// <summary>
    /// Target fog end distance that Update writes to RenderSettings each frame, unless the
    /// car-distance fog override is active.
    /// </summary>
    private float endFog = 50;

    private void Awake() {
        instance = this;
    }

	void Start () {
        Invoke("Init", 0.05F);

        if (isRandom) {
            timerSet = Random.Range(timerSetRandMin, timerSetRandMax);
        }
    }

    void Init()
    {
        if (!isSetWeatherAlready)
        {
            SetWeather(baseWeather);
        }
    }

    public void SetWeather(bool isBase) {
        if (isBase)
        {
            ApplyWeather(0);
        }
        else {
            ApplyWeather(Random.Range(0, weathers.Length));
        }
    }

    /// <summary>
    /// Shared by SetWeatherLate and the rain retry in ApplyWeather, so a later call to either
    /// replaces the type that the pending invoke will apply.
    /// </summary>
    WeatherType weather_temp;
    public void SetWeatherLate(WeatherType weather) {
        weather_temp = weather;
        Invoke("SetWeatherInvoke", 0.05F);
    }

    public void SetWeatherInvoke()
    {
        SetWeather(weather_temp);
    }

    public void SetWeather(WeatherType weather) {        
        // Every match is applied in turn, so with duplicate types the last one wins; an unknown
        // type changes nothing and leaves the flag unset.
        for (int i = 0; i < weathers.Length; i++)
        {
            if (weathers[i].weather == weather)
            {
                isSetWeatherAlready = true;
                ApplyWeather(i);
            }
        }
    }

    void ApplyWeather(int i) {
        // Setting next as well makes any blend in Update hold at this preset instead of drifting
        // toward an earlier target.
        weatherNext = weathers[i];
        weatherCurr = weathers[i];
        colorSkyCurr = weatherCurr.skyColor;
        RenderSettings.skybox = weathers[i].sky;
        dirLight.gameObject.transform.eulerAngles = weathers[i].lightRot;
        dirLight.color = weathers[i].lightColor;
        dirLight.intensity = weathers[i].lightInt;
        dirLight.shadowStrength = weathers[i].shadowStrength;
        RenderSettings.fogColor = weathers[i].fogColor;
        RenderSettings.fogEndDistance = weathers[i].fogEnd;
        weathers[i].sky.SetColor("_Tint", weathers[i].skyColor);
        endFog = weathers[i].fogEnd;
        RenderSettings.ambientSkyColor = weathers[i].aColor;

        // If the camera or its rain object is not ready yet, this weather is applied again every
        // 0.05 s until it is.
        if (CameraController.instance && CameraController.instance.rain && weatherCurr != null)
            CameraController.instance.rain.SetActive(weatherCurr.isRain);
        else
        {
            weather_temp = weatherCurr.weather;
            Invoke("SetWeatherInvoke", 0.05F);
        }

        var amplify = Camera.main.GetComponent<AmplifyColorEffect>();
        var bloom = Camera.main.GetComponent<Bloom>();

        if (amplify != null)
        {
            amplify.enabled = weatherCurr.isAmplify;
            amplify.LutTexture = weatherCurr.LutTexture;
            amplify.BlendAmount = weatherCurr.BlendAmount;
        }

        if (bloom != null)
        {
            bloom.enabled = weatherCurr.isBloom; 
            bloom.intensity = weatherCurr.bloomIntensity;
            bloom.radius = weatherCurr.bloomRadius;
        }
    }

    public void Update() {
       
        if (isChange) {            

            // Each blend covers Time.deltaTime * timeChange of the remaining gap, so it approaches
            // the target without reaching it; at 60 fps with timeChange 0.1 that is about 0.17%
            // per frame.
            RenderSettings.skybox.Lerp(RenderSettings.skybox, weatherNext.sky, Time.deltaTime * timeChange);
            dirLight.gameObject.transform.eulerAngles = Quaternion.Lerp(dirLight.gameObject.transform.rotation, Quaternion.Euler(weatherNext.lightRot.x, weatherNext.lightRot.y, weatherNext.lightRot.z), Time.deltaTime * timeChange).eulerAngles;

            dirLight.color = Color.Lerp(dirLight.color, weatherNext.lightColor, Time.deltaTime * timeChange);
            dirLight.intensity = Mathf.Lerp(dirLight.intensity, weatherNext.lightInt, Time.deltaTime * timeChange);
            dirLight.shadowStrength = Mathf.Lerp(dirLight.shadowStrength, weatherNext.shadowStrength, Time.deltaTime * timeChange);

            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, weatherNext.fogColor, Time.deltaTime * timeChange);
            // This value is overwritten at the end of Update, so the fog blend that shows is the
            // one on endFog.
            RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, weatherNext.fogEnd, Time.deltaTime * timeChange);

            colorSkyCurr = Color.Lerp(colorSkyCurr, weatherNext.skyColor, Time.deltaTime * timeChange);

            weatherNext.sky.SetColor("_Tint", colorSkyCurr);
            endFog = Mathf.Lerp(endFog, weatherNext.fogEnd, Time.deltaTime * timeChange);
        }

        if (isRandom) {
            if (timerSet > 0) {
                timerSet -= Time.deltaTime;
            }
            else {
                timerSet = Random.Range(timerSetRandMin, timerSetRandMax);
                weatherCurr = weatherNext;
                colorSkyCurr = weatherCurr.skyColor;
                weatherNext = weathers[Random.Range(0, weathers.Length)];
                // Rain switches at once, while the other settings blend over the following frames.
                if(CameraController.instance.rain)
                    CameraController.instance.rain.SetActive(weatherNext.isRain);
                isChange = true;
            }
        }

        // Past the x threshold the fog end eases toward 40 at a rate of Time.deltaTime per frame;
        // otherwise it snaps back to endFog.
        if (setFog && RCC_CarControllerV3.instance && RCC_CarControllerV3.instance.gameObject.transform.position.x > distActivFog) {
            RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, 40, Time.deltaTime);
        } else RenderSettings.fogEndDistance = endFog;
    }
}
