using UnityEngine;
using System.Reflection;
using PixelCrushers.DialogueSystem;

/// <summary>
/// Game-wide sounds, kept across scenes: GUI sounds at the SFX volume, and the music named by the
/// dialogue variable Music at the music volume. Both volumes live in PlayerPrefs.
/// </summary>
public class AudioManager : MonoBehaviour {
	
	private static AudioManager instance = null;
	
	//sons de l'interface
	public AudioClip onHintAviable;
	public AudioClip onItemAddedToInventory;
	public AudioClip onItemBackToInventory;
	public AudioClip onInventoryOpen;
	public AudioClip onInventoryClose;
	public AudioClip onCraftFailure;
	public AudioClip onCraftSuccess;
	public AudioClip onIndicationClic;
	
	private AudioSource sfxSource;
	private AudioSource musicSource;
	
	private float _volumeSFX = 1f;
	private float _volumeMusic = 1f;
	
	public static AudioManager GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		}
		return instance;
	}
	
	void Awake(){
		// un seul AudioManager survit aux changements de scène
		if(instance != null && instance != this){
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		sfxSource = gameObject.AddComponent<AudioSource>();
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		
		_volumeSFX = PlayerPrefs.GetFloat("volumeSFX", 1f);
		_volumeMusic = PlayerPrefs.GetFloat("volumeMusic", 1f);
	}
	
	public float volumeSFX{
		get{ return _volumeSFX; }
		set{
			_volumeSFX = Mathf.Clamp01(value);
			sfxSource.volume = _volumeSFX;
		}
	}
	
	public float volumeMusic{
		get{ return _volumeMusic; }
		set{
			_volumeMusic = Mathf.Clamp01(value);
			musicSource.volume = _volumeMusic;
		}
	}
	
	public void saveVolumes(){
		PlayerPrefs.SetFloat("volumeSFX", _volumeSFX);
		PlayerPrefs.SetFloat("volumeMusic", _volumeMusic);
		PlayerPrefs.Save();
	}
	
	public void playGUISound(AudioClip clip){
		if(clip == null){
			return;
		}
		sfxSource.volume = _volumeSFX;
		sfxSource.PlayOneShot(clip);
	}
	
	/// <summary>
	/// Watches the dialogue variable Music: a new name plays that clip as music, an empty one
	/// stops it.
	/// </summary>
	public void initChatMapperListener(){
		DialogueManager.AddLuaObserver("Variable['Music']", LuaWatchFrequency.EveryDialogueEntry, OnMusicChanged);
	}
	
	private void OnMusicChanged(LuaWatchItem luaWatchItem, Lua.Result newValue){
		string musicName = newValue.AsString;
		if(musicName == string.Empty){
			stopMusic();
			return;
		}
		AudioClip clip = null;
		// un champ de ce nom, sinon un clip des Resources
		FieldInfo field = GetType().GetField(musicName);
		if(field != null && field.FieldType == typeof(AudioClip)){
			clip = field.GetValue(this) as AudioClip;
		}
		if(clip == null){
			clip = Resources.Load(musicName, typeof(AudioClip)) as AudioClip;
		}
		if(clip == null){
			Debug.LogWarning("music " + musicName + " not found");
			return;
		}
		if(musicSource.clip == clip && musicSource.isPlaying){
			return;
		}
		Debug.Log("music : " + musicName);
		musicSource.clip = clip;
		musicSource.volume = _volumeMusic;
		musicSource.Play();
	}
	
	public void stopMusic(){
		if(musicSource.isPlaying){
			musicSource.Stop();
		}
	}
}
