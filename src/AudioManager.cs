/*
 * Plays background music and sound effects through two long-lived AudioSources held by a lazily
 * created singleton. init must run first to create the sources. Scene music is looked up by the
 * loaded scene name, and some scenes silence it. Clips come from FileUtil's asynchronous loader
 * and are cached per path, separately for music and sounds. Each sound remembers when it last
 * started, so it cannot restart before it has finished. dubSay turns a player's avatar and an
 * action into a voice file path and plays it like any other sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

public class AudioManager  {
	/// <summary>
	/// Maps scene name to music file path; only the hall has music.
	/// </summary>
	Dictionary<string,string> sceneMusic;
	
	/// <summary>
	/// Path of the music last requested. It is set before the clip loads, so repeat requests for
	/// the same path are ignored, and it is cleared whenever music stops.
	/// </summary>
	public String playing_music = String.Empty;
	
	Dictionary<string,AudioClip> m_music_cache = new Dictionary<string, AudioClip>();
	List<string> bOnPlaySoundFile = new List<string>();
	string curSoundFile = string.Empty;
	Dictionary<string,AudioClip> m_sound_cache = new Dictionary<string,AudioClip>();
	/// <summary>
	/// Start time of each sound's last play, in seconds from Environment.TickCount.
	/// </summary>
	Dictionary<string,float> m_sound_playtime = new Dictionary<string,float>();
	
	AudioSource audioMusic;
	AudioSource audioSource;
	
	AudioManager()
	{
		sceneMusic = new Dictionary<string, string>();
		sceneMusic.Add("hall","music/背景音乐.ogg");
	}

    //单例模拟
	static AudioManager m_AudioManager = null;
	public static AudioManager getInstance()
	{
		if(m_AudioManager == null)
		{
			m_AudioManager = new AudioManager();
		}
		
		return m_AudioManager;
	}
	
	public void init()
	{
		// The Find guards make repeated calls create nothing new. Both objects survive scene
		// loads. The sources must exist before playMusic or playSound is called, since those
		// methods use them directly.
		if(!GameObject.Find("music"))
		{
			GameObject music = new GameObject("music");
			GameObject.DontDestroyOnLoad(music);
			AudioSource source = music.AddComponent<AudioSource>();
			audioMusic = source;
		}
		if(!GameObject.Find("sound"))
		{
			GameObject sound = new GameObject("sound");
			GameObject.DontDestroyOnLoad(sound);
			AudioSource sounds = sound.AddComponent<AudioSource>();
			audioSource = sounds;
		}
	}
	
	public void playCurSceneMusic()
	{
		if (!DataGlobal.isInit) {
			return;
		}
		if(!DataGlobal.player.musicSwitch)
		{    
			return;
		}
		if(audioMusic== null)
			return;

		
		string level = Application.loadedLevelName;        
        // The table and tips scenes run without music. Clearing playing_music lets playMusic
        // restart the hall track when it is requested again. A scene with no entry leaves whatever
        // is already playing.
        if (level == "table")
        {
            audioMusic.Stop();
            playing_music = String.Empty;
        }
        else if (level == "tips")
        {
            audioMusic.Stop();
            playing_music = String.Empty;
        }
        else
        {
            if (!sceneMusic.ContainsKey(level))
            {
                return;
            }
            string file = sceneMusic[level];
            
            playMusic(file);
        }
	}
	
	public void playMusic(string file,bool loop = true)
	{
        Debug.Log ("playMusic ...:"+file);
		if(!DataGlobal.player.musicSwitch)
		{   
			return;
		}
        if (playing_music == file)
        {
            return;
        }
        // Recorded before the load starts, so a second call for the same file while it is still
        // loading returns early.
        playing_music = file;
		
		if (m_music_cache.ContainsKey(file))
		{
			AudioClip clip = m_music_cache[file];
			audioMusic.clip = clip;
			audioMusic.loop = loop;
			audioMusic.Play();
		}else
		{
			// On a cache miss, the clip plays only when the load callback fires; a null clip plays
			// nothing.
			FileUtil.getInstance().loadfile<AudioClip>(file,
				delegate(AudioClip m)
					{
					
					if(m != null)
					{
						audioMusic.clip = m;
						audioMusic.loop = loop;
						audioMusic.Play();
						if (!m_music_cache.ContainsKey(file))
						{
							m_music_cache.Add(file,m);
						}
					}
				}
			);
		}	
	}
	
	/// <summary>
	/// Same as playCurSceneMusic, but playback starts after time seconds. It does not check
	/// DataGlobal.isInit, and only the table scene stops the music.
	/// </summary>
	public void playCurSceneMusicDelay(float time)
	{
		if(!DataGlobal.player.musicSwitch)
		{    
			return;
		}
		if(audioMusic== null)
			return;
		
		string level = Application.loadedLevelName;        
		if(level == "table")
		{
			audioMusic.Stop();
			playing_music = String.Empty;
		}
		else
		{
			if (!sceneMusic.ContainsKey(level))
			{
				return;
			}
			string file = sceneMusic[level];
			
			if (playing_music != file)
			{
				playing_music = file;
                
                if (m_music_cache.ContainsKey(file))
                {
                    
                    AudioClip clip = m_music_cache[file];
                    audioMusic.clip = clip;
                    audioMusic.loop = true;
                    audioMusic.PlayDelayed(time);
                }else
                {
                    FileUtil.getInstance().loadfile<AudioClip>(file,
                        delegate(AudioClip m)
                        {
                        
                        if(m != null)
                        {
                            audioMusic.clip = m;
                            audioMusic.loop = true;
                            audioMusic.PlayDelayed(time);
                            if (!m_music_cache.ContainsKey(file))
                            {
                                m_music_cache.Add(file,m);
                            }
                        }
                    }
                );
                }
			}
		}
	}
	
	/// <summary>
	/// Sets music and sound volume together, and only while the music switch is on.
	/// </summary>
	public void setMusicVolume(float value)
	{
		if(!DataGlobal.player.musicSwitch)
		{    
			return;
		}
		if(audioMusic == null)
			return;
		audioMusic.volume = value;
		audioSource.volume = value;
	}
	
	
	
	
	/**
	 * 播放普通音效
	 * 
	 * */
	public void playSound(String file)
	{
		if (!DataGlobal.isInit) {
			return;
		}
        if (!DataGlobal.player.soundSwitch)
        {
            return;
        }
        if (m_sound_cache.ContainsKey(file))
        {
            float length = m_sound_cache[file].length;
            float playTime = 0.0f;
            float currentTime = Environment.TickCount/1000.0f;
            m_sound_playtime.TryGetValue(file, out playTime);
            // A cached sound replays only after its previous play has ended: a 1.5 second clip
            // last started at 100.0 can play again once the clock passes 101.5. A file never
            // played reads 0 from TryGetValue and always plays.
            if ((playTime + length) < currentTime)
            {
                
                audioSource.PlayOneShot(m_sound_cache[file]);
                if (!m_sound_playtime.ContainsKey(file))
                {
                    m_sound_playtime.Add(file, currentTime);
                }else
                {
                    m_sound_playtime[file] = currentTime;
                }
            }
           
        }else
        {
            // Uncached sounds play as soon as they load, then are cached with their start time. If
            // two calls arrive before the first load ends, both load and play, and the later clip
            // replaces the earlier one in the cache.
            FileUtil.getInstance().loadfile<AudioClip>(file, delegate(AudioClip m)
            {
                if (m != null)
                {
                    audioSource.PlayOneShot(m);
                    if (!m_sound_cache.ContainsKey(file))
                    {
                        m_sound_cache.Add(file, m);
                    }else
                    {
                        m_sound_cache[file] = m;
                    }
                    
					if (!m_sound_playtime.ContainsKey(file))
                    {
                        m_sound_playtime.Add(file, Environment.TickCount/1000.0f);
                    }else
                    {
                        m_sound_playtime[file] = Environment.TickCount/1000.0f;
                    }
                }
            }
            );
        }
    }

    /// <summary>
    /// Plays a clip directly, with no throttle and no DataGlobal.isInit check.
    /// </summary>
    public void playSound(AudioClip m)
    {
        if (!DataGlobal.player.soundSwitch)
        {
            return;
        }
        audioSource.PlayOneShot(m);
    }

	public void playSoundOnNewObject(String file)
	{
		playSound(file);
	}


	
	/// <summary>
	/// Clearing playing_music lets the same file be played again later.
	/// </summary>
	public void stopMusic()
	{
		if (audioMusic == null)
		{
			return ;
		}
		playing_music = String.Empty;
		audioMusic.Stop();
	}

    

    /// <summary>
    /// Each value selects the suffix dubSay appends to the voice file path.
    /// </summary>
    public enum DUB_TYPE
    {
        ALLIN,
        RAISE,
        CALL,
        CHECK,
        FOLD,
        HELLO,
        GOOLD,
        COWED,
        COMEON,
        URGE,
        TAUNT,
        BESORRY
    }

    public void dubSay(DUB_TYPE tp = DUB_TYPE.ALLIN, Player player = null)
    {
        string dub_tp = DataGlobal.player.avatar;
        if (player != null)
        {
            dub_tp = player.avatar;
        }
        

        // The avatar a-0 has no voice.
        if (dub_tp == "a-0")
        {
            return;
        }
        // Accepts one or two letters, a hyphen, then digits: b-12 passes, while abc-1 and b12 do
        // not.
        bool res = Regex.IsMatch(dub_tp, "^[a-zA-Z]{1,2}-\\d*$");
        if (!res)
        {
            //not match
            return;
        }
        // Any avatar containing the letter a takes the 男 prefix and all others take 女: a-3 and
        // ba-1 give 男, b-3 gives 女.
        string dub_tp_s = (dub_tp.IndexOf("a") !=-1? "男": "女");
        string tp_s = String.Empty;
        switch (tp)
        {
            case DUB_TYPE.ALLIN:
                tp_s = "ALLIN";
                break;

            case DUB_TYPE.RAISE:
                tp_s = "加注";
                break;
            
            case DUB_TYPE.CALL:
                tp_s = "跟注";
                break;
            
            case DUB_TYPE.CHECK:
                tp_s = "看牌";
                break;
            
            case DUB_TYPE.FOLD:
                tp_s = "弃牌";
                break;
            
            case DUB_TYPE.HELLO:
                tp_s = "问候";
                break;
            
            case DUB_TYPE.GOOLD:
                tp_s = "赞扬";
                break;
            
            case DUB_TYPE.COWED:
                tp_s = "威胁";
                break;
            
            case DUB_TYPE.COMEON:
                tp_s = "加油";
                break;
            
            case DUB_TYPE.URGE:
                tp_s = "催促";
                break;
            
            case DUB_TYPE.TAUNT:
                tp_s = "嘲讽";
                break;
            
            case DUB_TYPE.BESORRY:
                tp_s = "抱歉";
                break;

            // Unmatched values fall back to the HELLO line.
            default:
                tp_s = "问候";
                break;

        }

        // The path is the prefix followed by the action, for example sound/dub/男跟注 for a CALL from
        // avatar a-3. playSound then applies its switch check and throttle.
        string sound_file = string.Format("sound/dub/{0}{1}", dub_tp_s, tp_s);

        this.playSound(sound_file);
    }
    
    
}
