/*
 * Applies the saved music and sound volumes. The music level goes to this object's AudioSource and
 * to the Settings music source, and the sound level goes to the global AudioListener volume.
 */
using UnityEngine;

public class BGSoundControll : MonoBehaviour {

	public static BGSoundControll instance;
	public AudioSource bg_music;
	void Start()
	{
		instance = this;
		bg_music = GetComponent<AudioSource>();
		if(bg_music)
		{
			bg_music.volume = PlayerPrefs.GetInt("Music", 1);
		}
		SetupVolume();
	}
	void Update()
	{
	
	}
	public void SetupVolume()
	{
		float SoundsVal = PlayerPrefs.GetFloat("SoundsVal", 1);
		float MusicVal = PlayerPrefs.GetFloat("MusicVal", 1);
		int Music = PlayerPrefs.GetInt("Music", 1);
		int Sounds = PlayerPrefs.GetInt("Sounds", 1);
		// A stored toggle of 0 mutes that channel whatever its slider value.
		if(Music== 0)
		{
			MusicVal = 0f;
		}
		if(Sounds ==0)
		{
			SoundsVal = 0f;
		}	
		if(instance && instance.bg_music) instance.bg_music.volume = MusicVal;
		if (Settings.instance && Settings.instance.bg_music) Settings.instance.bg_music.volume = MusicVal;
		AudioListener.volume = SoundsVal;
	}
}
