/*
 * Plays the game's UI and effect sounds by name through a persistent singleton. Start gives each
 * clip its own AudioSource on a new child object, so different sounds can overlap, and SetupVolume
 * sets all of them at once. Calling Play or SetupVolume before Start has run would reach
 * unassigned sources.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	public AudioClip click;
	public AudioClip upgrade;
	public AudioClip buy;
	public AudioClip addMoney;
	public AudioClip color;
	public AudioClip scream;
	public AudioClip fuel;
	private AudioSource as_click;
	private AudioSource as_upgrade;
	private AudioSource as_buy;
	private AudioSource as_addMoney;
	private AudioSource as_color;
	private AudioSource as_scream;
	private AudioSource as_fuel;

	public static AudioController instance;

	void Start () {
		if(instance != null)
		{
			// Only this component is removed from the duplicate, not its GameObject.
			Destroy(this);
			return;
		}
		instance = this;
		// Persists across scene loads, so the sources created below survive.
		DontDestroyOnLoad(this);
		as_upgrade = CreateSource();
		as_addMoney = CreateSource();
		as_click = CreateSource();
		as_buy = CreateSource();
		as_color = CreateSource();
		as_scream = CreateSource();
		as_fuel = CreateSource();
		as_addMoney.clip = addMoney;
		as_buy.clip = buy;
		as_click.clip = click;
		as_color.clip = color;
		as_upgrade.clip = upgrade;
		as_scream.clip = scream;
		as_fuel.clip = fuel;
		// The scream plays quieter until SetupVolume gives every source the same volume.
		as_scream.volume = 0.7f;
	}

	private AudioSource CreateSource()
	{
		// A fresh empty GameObject under this one holds the source.
		GameObject holder = new GameObject();
		holder.transform.SetParent(gameObject.transform, false);
		holder.AddComponent<AudioSource>();
		return holder.GetComponent<AudioSource>();
	}

	public void Play(string name)
	{
		// Names not listed here are ignored without any message.
		switch(name)
		{
			case "upgrade":
				as_upgrade.Play();
				break;
			case "addMoney":
				as_addMoney.Play();
				break;
			case "buy":
				as_buy.Play();
				break;
			case "color":
				as_color.Play();
				break;
			case "click":
				as_click.Play();
				break;
			case "scream":
				as_scream.Play();
				break;
			case "fuel":
				as_fuel.Play();
				break;
		}
	}

	public void SetupVolume(float volume)
	{
		as_addMoney.volume = volume;
		as_buy.volume = volume;
		as_click.volume = volume;
		as_color.volume = volume;
		as_upgrade.volume = volume;
		as_scream.volume = volume;
		as_fuel.volume = volume;
	}
}
