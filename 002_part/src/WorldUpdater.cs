/*
 * Runs one level as a small state machine kept in state: 0 waits on a tutorial or the Ready panel
 * with Time.timeScale at 0, 1 is play, and 2 is the pause menu. Start resets the static counters,
 * loads clips and textures, and lays out rects relative to the screen. Update forwards touches on
 * layer 9 to the hit object's OnMouseUp and maps the Android back keys to pause or exit. During
 * play, OnGUI polls checkFinal every frame until it reports a result, then latches finished, plays
 * one result clip, animates the stars and saves the score once. The static click, TNT and gold
 * counters are reset here and read by the HUD and the star formula.
 */
using UnityEngine;

public class WorldUpdater: MonoBehaviour {

	public string tutorial;
	public int minClicks; // < Con este n+1 ya puedes tener 2 estrellas (y haberlo pasado claro :P)
	public int numTNT;
	public int targetMoney;
	bool has_tnt;
	
	float moveSpeed = 3;

	[HideInInspector]
	public static int num_clicks = 0;
	[HideInInspector]
	public static int num_tnt_restantes = 0;
	public static float time_last_bomb;
	
	[HideInInspector]
	public static float gold_earned =0;

	[HideInInspector]
	public bool finish;
	[HideInInspector]
	public int finish_result;
	
	GameObject[] trains;
	GameObject txt;
	
	GUIStyle textstyle;
	GUIStyle butstyle;
	public GUIStyle  tutstyle;
	
	bool finished;
	int end;
	Rect rect_title;
	Rect rect_tut;
	Rect rect_tutplay;
	Rect rect_button_levels;
	Rect rect_button_restart;
	Rect rect_button_next;
	Rect rect_button_pause;
	Rect rect_button_lupa;
	
	Texture tex_levels;
	Texture tex_restart;
	Texture tex_next;
	Texture tex_play;
	Texture tex_pause;
	Texture tex_star;
	Texture tex_bomb;
	Texture tex_gold;
	Texture tex_bg;
	Texture tex_ready;
	
	float time_to_start = 5;
	float start_time;
	/// <summary>
	/// 0 = ready or tutorial, 1 = playing, 2 = paused; it starts at 0 by default.
	/// </summary>
	int state;
	AudioClip click_clip;
	AudioClip ding_clip;
	AudioClip yahoo_clip;
	AudioClip try_again_clip;
	bool result_sound_played;
	
	GUIStyle buttonstyle;
	
	float time_finish;
	
	Rect rect_bg;
	Rect rect_bg2;
	Rect rect_play2;
	
	void Start () {

		bannerHidden = false;
		
		// Maps the aspect ratio to a Lerp weight: 16:9 (1.7777) gives 0 and a field of view of 14,
		// while 4:3 (1.333) gives about 1 and 18; Lerp clamps its weight, so wider screens stay at
		// 14 and narrower ones at 18.
		float ratio_wh = (1f*Screen.width)/Screen.height;
		ratio_wh = -2.25f*(ratio_wh-1.7777f);
		camera.fieldOfView = Mathf.Lerp(14,18,ratio_wh);
		
		float perc = 0.05f;
		// A 5% margin on every side leaves the dimming panel at 90% of the screen in each
		// direction.
		float w = Screen.width*(1-perc*2);
		float h = Screen.height*(1-perc*2);
		rect_bg = new Rect(Screen.width*perc,Screen.height*perc,w,h);
		
		num_clicks = 0;
		num_tnt_restantes = numTNT;
		gold_earned = 0;
		
		click_clip = (AudioClip)Resources.Load("Audio/click",typeof(AudioClip));
		ding_clip = (AudioClip)Resources.Load("Audio/Rails/Start",typeof(AudioClip));
		yahoo_clip = (AudioClip)Resources.Load("Audio/WinLoose/Level complete con yahoo",typeof(AudioClip));
		// The parity of the level index picks suffix 1 or 2, so even-indexed scenes use clip 1 and
		// odd ones clip 2.
		try_again_clip = (AudioClip)Resources.Load("Audio/WinLoose/Try again"+((Application.loadedLevel%2)+1),typeof(AudioClip));
		
		// Inicializamos el audio con lo que halla en las preferencias
		int audio_pref = PlayerPrefs.GetInt("GameAudio",1);
		if(audio_pref==0)
		{
			AudioListener.volume = 0;
			AudioListener.pause = true;
		}
		else
		{
			AudioListener.volume = 1;
			AudioListener.pause = false;
		}
		
		// realtimeSinceStartup keeps running while timeScale is 0, so the fade and ad timers in
		// OnGUI still advance; timeScale 0 freezes the level until Ready is pressed.
		start_time = Time.realtimeSinceStartup;
		Time.timeScale = 0;
		
		rect_title = new Rect(Screen.width*0.1f,Screen.height*0.2f,Screen.width*0.8f,Screen.height*0.4f);
		
		rect_button_levels = new Rect(Screen.width*0.25f,Screen.height*0.6f,Screen.width*0.1f,Screen.width*0.1f);
		rect_button_restart = new Rect(Screen.width*0.45f,Screen.height*0.6f,Screen.width*0.1f,Screen.width*0.1f);
		rect_button_next = new Rect(Screen.width*0.65f,Screen.height*0.6f,Screen.width*0.1f,Screen.width*0.1f);
		rect_button_pause = new Rect(Screen.height*0.05f,Screen.height*0.05f,Screen.width*0.1f,Screen.width*0.1f);
		rect_play2 = new Rect(Screen.width*0.25f,Screen.height*0.017f,Screen.width*0.1f,Screen.width*0.1f);
		rect_button_lupa = new Rect(Screen.width*0.65f,Screen.height*0.6f,Screen.width*0.1f,Screen.width*0.1f);
		
		rect_tutplay = new Rect(Screen.width*0.45f,Screen.height*0.7f,Screen.width*0.1f,Screen.width*0.1f);
		rect_tut = new Rect(Screen.width*0.1f,Screen.height*0.1f,Screen.width*0.8f,Screen.height*0.8f);

		tex_levels = (Texture)Resources.Load("Buttons/backlevels");
		tex_restart = (Texture)Resources.Load("Buttons/reload");
		tex_next = (Texture)Resources.Load("Buttons/next");
		tex_play = (Texture)Resources.Load("Buttons/play");
		tex_pause = (Texture)Resources.Load("Buttons/pause");
		tex_star = (Texture)Resources.Load("Buttons/star");
		tex_bomb = (Texture)Resources.Load("Buttons/bomb");
		tex_gold = (Texture)Resources.Load("Buttons/gold");
		tex_bg = (Texture)Resources.Load("Textures/pause_bg");
		tex_ready = (Texture)Resources.Load("Textures/ready_bg");
		// The panel is 38% of the screen width, and its height follows the ready texture's aspect
		// ratio.
		rect_bg2 = new Rect(0,0,Screen.width*0.38f,Screen.width*0.38f*tex_ready.height/tex_ready.width);
		
		trains = GameObject.FindGameObjectsWithTag("Player");
		
		txt = GameObject.Find("wintext");
		if(txt != null)
			txt.SetActive(false);
		
		textstyle = new GUIStyle();
		textstyle.font = (Font)Resources.Load("Fonts/GLAWB");
		textstyle.normal.textColor = Color.white;
		textstyle.alignment = TextAnchor.MiddleCenter;
		
		butstyle = new GUIStyle();
		
		buttonstyle = new GUIStyle();
		buttonstyle.normal.textColor = Color.white;
		buttonstyle.alignment = TextAnchor.MiddleCenter;

		// An empty string becomes null so that OnGUI's null test treats it as no tutorial.
		if(tutorial=="")
			tutorial = null;
		
		// The TNT counter appears in the HUD only when the level starts with bombs.
		if(numTNT>0)
			has_tnt = true;
		else
			has_tnt = false;

		mobileIntegration.trackPageView(Application.loadedLevelName);
		
		if(LevelSelection.isLite && !MainMenu.world_unlocked)
			mobileIntegration.showAd();
	}

	private int frames = 0; // Frames drawn over the interval
    private int fps = 15; // Frames drawn over the last interval
	private float updateInterval = 1.0F; // How often should the number of frames be updated
	private double lastInterval; // Last interval end time
	
	void Update()
	{
		// Counts frames, and once a second of real time has passed it stores the count in fps and
		// starts again; lastInterval starts at 0, so the first Update stores at once.
		frames++;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow >= lastInterval + updateInterval) 
		{
            fps = frames;
            frames = 0;
            lastInterval = timeNow;
        }
	
		// escape button / back button on android
		if(Application.platform==RuntimePlatform.Android)
		{
			// Before play, while paused, or after the result, these keys return to scene 0; during
			// play they pause the game instead.
			if(Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
			{
				if(state==0)
				{
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					Application.LoadLevel(0);
				}
				else if(state == 2)
				{
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					Application.LoadLevel(0);
				}
				else if (!finished)
				{     
					Time.timeScale = 0;
					state=2;
				}
				else
				{
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					Application.LoadLevel(0);
				}
			}
			
		}
	
	
		// Detectamos el raycast sobre los botones del tren, de TNT, ...
		RaycastHit rch = new RaycastHit();
		for (var i = 0; i < Input.touchCount; ++i) 
		{
			// Touches are ignored outside play and after the result, and only the Began phase
			// counts, so each touch fires once.
			if(state != 0 && state != 2 && !finished)
			if(Input.GetTouch(i).phase == TouchPhase.Began) 
			{
            	// Construct a ray from the current touch coordinates
            	Ray ray = camera.ScreenPointToRay (Input.GetTouch(i).position);
            	int layerMask = 1 << 9; // <- Este valor de la máscara representa el mundo en el que solo intervienen colliders (y rbodies) del tipo TouchableTNT, TouchableTrain o TouchableVagon 
            	// The mask 1 << 9 limits hits to layer 9, and the nearest hit receives OnMouseUp,
            	// which reuses the mouse click handler for touch.
            	if (Physics.Raycast(ray, out rch, Mathf.Infinity, layerMask)) 
					rch.transform.SendMessage("OnMouseUp");
        	}
		
		}		
	}
	
	
	/// <summary>
	/// Returns 0 while the level runs, 1 on failure and 2 on success. Failure takes priority: a
	/// non-wagon that finished with finalizado_ok false, or any object derailed for 3 seconds or
	/// more. Success needs every non-violet, non-wagon train finished and gold_earned at least
	/// targetMoney; if all have arrived but with less gold, the result is 1. An empty trains array
	/// counts as all arrived.
	/// </summary>
	public int checkFinal()
	{
		bool all_arrived = true;
		bool fail = false;
		TrainMovement movement;
		
		foreach (GameObject train in trains) 
		{
			movement = train.GetComponent("TrainMovement") as TrainMovement;
			if(movement.color!=TRAIN_COLOR.violet && !movement.is_wagon && !movement.finalizado)
				all_arrived = false;
			
			if(!movement.is_wagon && movement.finalizado && !movement.finalizado_ok)
				fail = true;
				
			if(movement.descarrilado==1)
				if(movement.tiempo_descarrilado >= 3) // i.e. esperamos 3 segundos para que caiga por completo
					fail = true;			
		}
				

		if(fail)
			return 1;
		else if(!all_arrived)
			return 0;
		else if(gold_earned >= targetMoney)
			return 2;
		else
			return 1;
		
	}
	
	void OnGUI()
	{
		
		// Without a tutorial the Ready panel waits for a press; with one, its play button clears
		// tutorial so the next OnGUI shows the Ready panel.
		if(state==0)
		{
			if(tutorial==null)
			{
				showReadyButton(true,1);
				showHUD();
			}
			else
			{
				showBG();
				MainMenu.showLabel(rect_tut.left+0.1f*rect_tut.width,rect_tut.top,rect_tut.width*0.8f,rect_tut.height*0.8f,30,tutorial);
				if(GUI.Button(rect_tutplay,tex_play,butstyle))
				{		
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					tutorial = null;	
				}
			}
		}	
		else if(state==2)
		{
			showBG();
			
			MainMenu.showLabel(0,0,Screen.width,Screen.height*0.7f,100,"Paused");
			
			// Resume restores timeScale to 1, undoing the 0 set on pause.
			if(GUI.Button(rect_button_next,tex_play,butstyle))
			{		
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				Time.timeScale = 1;
				state=1;
			}
			
			if(GUI.Button(rect_button_levels,tex_levels,butstyle))
			{		
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				Application.LoadLevel(0);
			}
			
			if(GUI.Button(rect_button_restart,tex_restart,butstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				MainMenu.loadLevel();		
			}
			
		}
		else
		{
			
			float start_ready_time = Time.realtimeSinceStartup - start_time;
			Rect rect_star; // Rectángulo auxiliar para las estrellas
			
			// For half a second after Ready the panel fades out with alpha = 1 - 2*elapsed, so
			// 0.25 s gives 0.5; click is false here, so the fading button does nothing.
			if( (Time.realtimeSinceStartup - start_time)<0.5f)
			{
				GUI.color = new Color(1,1,1, 1-(Time.realtimeSinceStartup - start_time)*2);			
				showReadyButton(false, 1-(Time.realtimeSinceStartup - start_time)*2);
				GUI.color = new Color(1,1,1,1);
				
			}

			
			// In the lite build with the world locked, the ad is hidden once, 10 seconds after
			// Ready; bannerHidden stops it from repeating.
			if(LevelSelection.isLite && !MainMenu.world_unlocked)
				if(start_ready_time > 10)
				if(!bannerHidden)
				{
					bannerHidden = true;
					mobileIntegration.hideAd();
				}
			
			if(!finished)
			{
				// finished latches on the first nonzero result, so end keeps that value and
				// checkFinal stops being called.
				end = checkFinal();
				if(end>0)
					finished = true;
				
				if(end==2)
				{
					// result_sound_played makes the win or lose sound play only once.
					if(!result_sound_played)
					{
						AudioSource.PlayClipAtPoint(yahoo_clip,transform.position);
						result_sound_played = true;
						
						// time_finish is the zero point for the star animation.
						if(end==2)
							time_finish = Time.realtimeSinceStartup;
					}

				}
				else if(end>0 && !result_sound_played)
				{
					AudioSource.PlayClipAtPoint(try_again_clip,transform.position);
					result_sound_played = true;
				}
			
				// The pause button appears only after the fade, and it disappears once the level
				// is finished.
				if((Time.realtimeSinceStartup - start_time)>0.5f)
				{
				
					// Botón de pausa
					if(GUI.Button(rect_button_pause,tex_pause,butstyle))
					{
						AudioSource.PlayClipAtPoint(click_clip,transform.position);
						Time.timeScale = 0;
						state=2;
					}
				}
			}
			
			showHUD();
			
			if(finished)
			{
				showBG();
				if(end==2)
				{
					MainMenu.showLabel(0,0,Screen.width,Screen.height*0.55f,90,"Level complete!");
					
					if(GUI.Button(rect_button_next,tex_next,butstyle))
					{		
						AudioSource.PlayClipAtPoint(click_clip,transform.position);
						

						// Past the world's last level, or past the unlocked levels in a locked
						// lite build, the full or unlocked game loads the world's final scene,
						// while the locked lite build still calls loadNextLevel.
						if(MainMenu.currentLevel>= LevelSelection.LevelCount[MainMenu.currentWorld] ||
							(LevelSelection.isLite && !MainMenu.world_unlocked && MainMenu.currentLevel>=LevelSelection.LevelsUnlocked[MainMenu.currentWorld]))
						{
							if(!LevelSelection.isLite || MainMenu.world_unlocked)
								Application.LoadLevel(LevelSelection.LevelPath[MainMenu.currentWorld]+"final");
							else
								MainMenu.loadNextLevel();
						} else
							MainMenu.loadNextLevel();
					}
					
					// Each click over minClicks costs a star, with a floor of 0, and each full 100
					// gold adds one, capped at 3: minClicks 4 with 6 clicks gives 1, and 250 gold
					// raises it to 3.
					int stars = 3-(num_clicks-minClicks);
					if(stars<0)
						stars=0; // If you exided ;)
					
					stars += (int)Mathf.Floor(gold_earned/100f);
					if(stars>3)
						stars=3;
					
					float size = Screen.width*0.1f;
					buttonstyle.normal.background = (Texture2D)tex_star;
					float star_time = 0.5f;
					float scale=0;
					int i;
					// Star i starts growing i*0.5 s after time_finish and reaches full size 0.5 s
					// later; offsetting by size*(1-scale)/2 keeps it centred while it grows. With
					// size at 10% of the width, the stars sit at 30%, 45% and 60% of the screen
					// width.
					for(i=0;i<stars;i++)
					{
						if( (Time.realtimeSinceStartup - time_finish)>=star_time*i)
						{
							scale = (Time.realtimeSinceStartup - time_finish - star_time*i)/star_time;
	
							if(scale>1)
								scale = 1;
							
							rect_star = new Rect(Screen.width/2f-2*size+i*(size*1.5f)+size*(1-scale)/2,
								Screen.height*0.4f+size*(1-scale)/2,size*scale,size*scale);	
							
							GUI.Button(rect_star,"",buttonstyle);	
						}
					}
					
					// Runs once per result; the stored value is 1+stars (1 to 4), so a cleared
					// level is nonzero even with no stars.
					if(!finish_done)
					{
						if(LevelSelection.isLite)
							mobileIntegration.showAd();
						
						PlayerPrefs.SetInt("LevelComplete_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel,1+stars);
						PlayerPrefs.Save();
					 	finish_done = true;
					}
				}
				else if(end==1)
					MainMenu.showLabel(0,0,Screen.width,Screen.height*0.65f,90,"Try again!");
				
				// These two buttons show after both a win and a loss.
				if(GUI.Button(rect_button_levels,tex_levels,butstyle))
				{		
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
	
					Application.LoadLevel(0);
				}
				
				if(GUI.Button(rect_button_restart,tex_restart,butstyle))
				{		
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					
					MainMenu.loadLevel();

				}
			}	
		}
		
	}
	
	/// <summary>
	/// Draws the gold counter as gold/target only when targetMoney is above 0, and the remaining
	/// TNT only when the level started with TNT. The icons are buttons whose result is ignored;
	/// they share buttonstyle, so its background is set just before each draw.
	/// </summary>
	public void showHUD()
	{
		Rect rect_icon = new Rect();
		
		if(targetMoney>0)
		{
			MainMenu.default_anchor = TextAnchor.UpperLeft;
			MainMenu.showLabel(Screen.width*0.84f,0,Screen.width*0.19f,Screen.height*0.2f,30,""+gold_earned+"/"+targetMoney);	
			rect_icon = new Rect(Screen.width*0.785f,0,Screen.width*0.05f,Screen.width*0.05f);	
			buttonstyle.normal.background = (Texture2D)tex_gold;
			GUI.Button(rect_icon,"",buttonstyle);
		}
		
		if(has_tnt)
		{
			MainMenu.default_anchor = TextAnchor.UpperLeft;
			MainMenu.showLabel(Screen.width*0.75f,0,Screen.width*0.1f,Screen.height*0.2f,30,""+num_tnt_restantes);	
			rect_icon = new Rect(Screen.width*0.685f,-Screen.width*0.01f,Screen.width*0.06f,Screen.width*0.06f);	
			buttonstyle.normal.background = (Texture2D)tex_bomb;
			GUI.Button(rect_icon,"",buttonstyle);
		}
	}
	
	public void showBG()
	{
		// Tints the shared style black at 0.65 alpha, then restores opaque white so later GUI
		// calls are not dimmed.
		GUI.color = new Color(0,0,0,0.65f);
		buttonstyle.normal.background = (Texture2D)tex_bg;
		GUI.Box(rect_bg,"",buttonstyle);
		GUI.color = new Color(1,1,1,1);
	}

	public void showBG2(float alpha)
	{
		// Leaves GUI.color at white with the given alpha so the label and button drawn after it in
		// showReadyButton fade too; the caller restores full alpha.
		GUI.color = new Color(0,0,0,0.75f*alpha);	buttonstyle.normal.background = (Texture2D)tex_ready;
		GUI.Box(rect_bg2,"",buttonstyle);
		GUI.color = new Color(1,1,1,alpha);
	}
	
	/// <summary>
	/// click is true only from state 0; a press plays the ding, unfreezes time, enters play and
	/// restarts start_time so the fade and ad timers count from this moment.
	/// </summary>
	public void showReadyButton(bool click, float alpha)
	{
		showBG2(alpha);
		
		MainMenu.default_anchor = TextAnchor.MiddleLeft;
		MainMenu.showLabel(0,0,Screen.width*0.3f,Screen.height*0.16f,60," Ready?");	
		
		if(GUI.Button(rect_play2,tex_play,butstyle))
		{		
			
			if(click)
			{
				AudioSource.PlayClipAtPoint(ding_clip,transform.position);
				Time.timeScale = 1;
				state=1;
				start_time = Time.realtimeSinceStartup;
			}
		}
	}
	
	/// <summary>
	/// Guards the save and the ad after a win so they happen once per level load.
	/// </summary>
	bool finish_done;
	bool bannerHidden = false;
	
}
