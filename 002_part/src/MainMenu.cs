/*
 * Runs the game's menu front end with Unity's immediate-mode GUI. The screens are an intro splash,
 * the main menu, a horizontally dragged strip of worlds, a grid of levels per world, an
 * end-of-content screen, a coin screen and an offer to unlock an era. The static state, last_state
 * and time_start pick the screen that OnGUI draws and the screen it slides or fades out of during
 * the first second after a change. Because they are static they survive scene reloads, so
 * loadNextLevel can send the player back to a chosen screen. Update handles the Android back key
 * and drag gestures, and OnGUI draws every frame and reacts to clicks. A modal alert drawn last
 * returns a yes/no answer in alerta_result, which a later frame reads for the quit prompt or for
 * an era unlock.
 */
using UnityEngine;

[System.Serializable]
public class MainMenu : MonoBehaviour
{
	//textures
	Texture tex_mute;
	Texture tex_unmute;
	Texture tex_facebook;
	Texture tex_twitter;
	Texture tex_gplus;
	Texture tex_playbg;
	Texture tex_pausebg;
	Texture tex_logo;
	Texture tex_next;
	Texture tex_play;
	Texture tex_no;
	Texture tex_preview;
	Texture tex_candau;
	Texture tex_lite;
	Texture tex_full_version;
	Texture tex_1_era;
	Texture tex_2_eras;
	Texture tex_get_free;
	Texture tex_unlock;
	Texture tex_coins;
	Texture tex_renmetra;
	Texture tex_welcome;
	
	//Buttons rect
	Rect rect_button_mute;
	Rect rect_button_facebook;
	Rect rect_button_twitter;
	Rect rect_button_gplus;
	
	Rect rect_button_play;
	Rect rect_logo;
	Rect rect_next;
	Rect rect_preview;
	Rect rect_ok;
	Rect rect_no;
	Rect rect_lite;
	Rect rect_full_version;
	Rect rect_full;
	
	//style
	GUIStyle buttonstyle;
	GUIStyle playbuttonstyle;
	GUIStyle logostyle;
	
	//aux
	int audio_active; //0 muted, 1 unmuted
	static int state = 0; //0 intro, 1 mainmenu, 2 init, 3 world selection, 4 level selection, 5 end of demo, 6 incorrect version, 7 coins purchase, 8 proposeunlock
	static int last_state; //like in 0
	
	/// <summary>
	/// Real time of the last screen change. OnGUI measures fades and slides from it, and Update
	/// uses it for the one-second back-key guard. It is static, so loadNextLevel can restart it
	/// before the menu scene reloads.
	/// </summary>
	static float time_start;
	
	//stage 3
	Texture[] tex_worlds;
	
	/// <summary>
	/// Scratch size that several methods overwrite: social buttons and back button in Start, world
	/// card width in drawWorldSelection, level tile width in drawLevelSelection. What it holds
	/// depends on which draw method ran last. drawCoinsPurchase, for example, sizes its coin icon
	/// from the level tile width.
	/// </summary>
	float bw;
	/// <summary>
	/// Static gap between buttons. Start sets it to 5% of screen height before computing bw_w, and
	/// drawLevelSelection later sets it to 0.5% of screen width. The world strip pitch bw_w+bm uses
	/// whichever value is current.
	/// </summary>
	static float bm;
	float bh;
	/// <summary>
	/// Horizontal margin that centres the six-column level grid. It is also used as the grid's top
	/// margin.
	/// </summary>
	float bm2;//level strip centering margin
	/// <summary>
	/// Width of one world card, set in Start as (width - 5*bm)/1.8 with bm at 5% of height. On
	/// 800x480, bm is 24 and bw_w is (800-120)/1.8, about 377.8. It is static so that the static
	/// loadNextLevel can compute strip positions.
	/// </summary>
	static float bw_w;
	
	//stage 4
	Texture tex_level_complete;
	Texture tex_level_blocked;
	Texture tex_level_blocked_grey;
	Texture tex_star;
	Texture tex_backbutton;
	
	Rect rect_level;
	Rect rect_star;
	Rect rect_button_back;
	
	Rect rect_bg;
	
	GUIStyle levelbuttonstyle;
	GUIStyle starstyle;
	
	int next_level = 0; //if next_level>0 fade out and load next level
	float next_level_time = 0;
	
	public static int currentWorld;
	public static int currentLevel;
	/// <summary>
	/// Index of the world whose padlock fades out during the second after time_start. -1 means no
	/// world is fading.
	/// </summary>
	static int unlocking_level = -1;
	
	/// <summary>
	/// Alignment for the next showLabel call only. showLabel resets it to MiddleCenter afterwards,
	/// so each caller sets it just before the call.
	/// </summary>
	public static TextAnchor default_anchor = TextAnchor.MiddleCenter;
	
	/// <summary>
	/// Settled horizontal offset of the world strip in pixels. 0 centres world 0, and negative
	/// values bring later worlds to the centre.
	/// </summary>
	static float scrollOffset = 0;
	/// <summary>
	/// Offset of the drag in progress, added on top of scrollOffset until release.
	/// </summary>
	static float scrollCurrent = 0;
	float scrollStart;
	bool scrolling = false;
	/// <summary>
	/// Snapped target offset. drawWorldSelection eases scrollOffset toward it whenever no drag is
	/// active.
	/// </summary>
	static float scrollDest = 0;
	/// <summary>
	/// Snapped card index from the previous release, 0 or negative, used to limit each release to a
	/// one-card step.
	/// </summary>
	float lastCw;
	
	AudioClip click_clip;
	AudioClip error_clip;
	
	/// <summary>
	/// True while the alert is on screen. Every screen's input still runs underneath, so some
	/// buttons check it before acting.
	/// </summary>
	bool alerta_visible=false;
	string alerta_text;
	/// <summary>
	/// Picks the yes/no button pair rather than the single dismiss button. closeAlerta clears it.
	/// </summary>
	bool alerta_buttons=false;
	/// <summary>
	/// Last yes/no answer. It stays set after closing so that a waiting reader can consume it on a
	/// later frame.
	/// </summary>
	bool alerta_result=false;
	/// <summary>
	/// Marks a pending era-unlock confirmation for readUnlockAnswer.
	/// </summary>
	bool alerta_waiting=false;
	
	/// <summary>
	/// Marks a pending quit confirmation for drawMainMenu.
	/// </summary>
	bool waiting_result=false;
	
	/// <summary>
	/// When true, OnGUI draws the preview picture over every screen until it is tapped.
	/// </summary>
	static bool show_preview_full = false;
	
	//----------
	//COINS
	int num_coins = 0;
	TapJoyCode tapjoy;
	
	/// <summary>
	/// Recomputed each time drawLevelSelection runs from the string stored for currentWorld. It is
	/// static, so loadNextLevel reads the value from the last level-list draw.
	/// </summary>
	public static bool world_unlocked = false;
	
	//----------
	
	public void createAlerta(string text)
	{
		alerta_text = text;
		alerta_visible = true;
	}
	
	public void closeAlerta()
	{
		// Also resets alerta_buttons, so the next alert defaults to a single dismiss button.
		// alerta_result is kept for whoever is waiting.
		alerta_visible = false;
		alerta_buttons = false;
	}
	
	public void showAlerta()
	{
		// Draws a pause background tinted 75% black inside rect_bg, then the text in a box with
		// 20% side and top margins and 40% of the height. On 800x480 the box is 160,96 with size
		// 480x192, at font size 40.
		if(alerta_visible)
		{
			GUI.color = new Color(0,0,0,0.75f);
			
			buttonstyle.normal.background = (Texture2D)tex_pausebg;
			GUI.Box(rect_bg,"", buttonstyle);
			GUI.color = new Color(1, 1, 1, 1);
			
			float xmargin = 0.2f;
			
			showLabel(Screen.width*xmargin, Screen.height*xmargin, Screen.width*(1-2*xmargin), Screen.height*(1-3*xmargin), 40, alerta_text);
			
			// Background is cleared so the full-screen window is transparent and only the alert
			// buttons show. GUI.Window is drawn after ordinary controls, which keeps those buttons
			// on top.
			buttonstyle.normal.background = null;
			GUI.Window(0,new Rect(0,0,Screen.width,Screen.height),showAlertaWindow,"",buttonstyle);
		}
	}
	
	public void showAlertaWindow(int windowID)
	{
		// Window callback. The single mode shows one dismiss button at rect_next. The yes/no mode
		// puts yes one button-width right of centre (rect_ok) and no one button-width left
		// (rect_no). Every path ends in closeAlerta, so readers watching alerta_visible react on a
		// later frame.
		if(!alerta_buttons)
		{
			buttonstyle.normal.background = (Texture2D)tex_next;
			if(GUI.Button(rect_next, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				closeAlerta();
			}
		}else{
			buttonstyle.normal.background = (Texture2D)tex_play;
			if(GUI.Button(rect_ok, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				alerta_result = true;
				closeAlerta();
			}
				
			buttonstyle.normal.background = (Texture2D)tex_no;
			if(GUI.Button(rect_no, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				alerta_result = false;
				closeAlerta();
			}
		}
	}
	
	public void Start ()
	{
		//music for main menu
		if(state>0) audio.Play();
		
		float xmargin = 0.1f;
		// Dark backdrop for the alert, inset 10% on each side.
		rect_bg = new Rect(Screen.width*xmargin, Screen.height*xmargin, Screen.width*(1-2*xmargin), Screen.height*(1-2*xmargin));
		
		click_clip = (AudioClip)Resources.Load("Audio/click",typeof(AudioClip));
		error_clip = (AudioClip)Resources.Load("Audio/error",typeof(AudioClip));
		
		// Mute choice is stored under GameAudio, defaulting to 1 (sound on). It is applied by both
		// zeroing the listener volume and pausing it.
		audio_active = PlayerPrefs.GetInt("GameAudio",1);
		
		if(audio_active == 0)
		{
			AudioListener.volume=0;
			AudioListener.pause=true;
		}else{
			AudioListener.volume=1;
			AudioListener.pause=false;
		}
		
		tex_mute = (Texture)Resources.Load ("Buttons/mute");
		tex_unmute = (Texture)Resources.Load ("Buttons/unmute");
		tex_facebook = (Texture)Resources.Load ("Buttons/facebook");
		tex_twitter = (Texture)Resources.Load ("Buttons/twitter");
		tex_gplus =(Texture)Resources.Load ("Buttons/plus");
		tex_next = (Texture)Resources.Load ("Buttons/next");
		tex_play = (Texture)Resources.Load ("Buttons/play");
		tex_no = (Texture)Resources.Load ("Buttons/no");
		tex_preview = (Texture)Resources.Load ("Textures/final_demo");
		tex_candau = (Texture)Resources.Load ("Buttons/candau");
		tex_pausebg = (Texture)Resources.Load ("Textures/pause_bg");
		tex_playbg = (Texture)Resources.Load ("Buttons/playbg");
		tex_logo = (Texture)Resources.Load ("Buttons/logo_tc");
		tex_renmetra = (Texture)Resources.Load("Textures/renmetra");
		tex_welcome = (Texture)Resources.Load("Textures/welcome");
		
		tex_1_era = (Texture)Resources.Load("Buttons/1_era");
		tex_2_eras = (Texture)Resources.Load("Buttons/2_eras");
		
		tex_get_free = (Texture)Resources.Load("Buttons/get_free");
		tex_unlock = (Texture)Resources.Load("Buttons/unlock_era");
		
		tex_coins = (Texture)Resources.Load("Buttons/gold");
		
		
		
		if (LevelSelection.isLite)
		{
			tex_lite = (Texture)Resources.Load ("Textures/lite");
			tex_full_version = (Texture)Resources.Load("Textures/buy_full");
		
			// Lite badge is 20% of screen width at 40%,25%, with height taken from the texture's
			// aspect ratio. The buy button is 30% wide and right-aligned at 99% of the width.
			rect_lite = new Rect(Screen.width*0.4f, Screen.height*0.25f, Screen.width*0.2f, Screen.width*0.2f*tex_lite.height/tex_lite.width);
			
			float w = Screen.width*0.3f;
			rect_full_version = new Rect(Screen.width*0.99f-w, Screen.height*0.46f, w, w*tex_full_version.height/tex_full_version.width);
		}
		
		int i;
		// One card texture per entry of LevelSelection.LevelCount, loaded by the name in
		// LevelButton. drawWorldSelection reads index 0 for the card aspect, so the list needs at
		// least one world.
		tex_worlds = new Texture[LevelSelection.LevelCount.Length];
		
		for (i=0; i<LevelSelection.LevelCount.Length; i++)
		{
			tex_worlds[i] = (Texture)Resources.Load ("Worlds/"+LevelSelection.LevelButton[i]);
		}
		//adjust to screen resolution
		bw = Screen.height*0.15f;
		bm = Screen.height*0.015f;
		
		rect_button_mute = new Rect(bm, Screen.height-bw-bm, bw, bw);
		
		bw = Screen.height*0.15f;
		bm = Screen.height*0.015f;
		
		rect_button_facebook = new Rect(Screen.width-bw-bm, Screen.height-bw-bm, bw, bw);
		rect_button_twitter = new Rect(Screen.width-2*(bw+bm), Screen.height-bw-bm, bw, bw);
		rect_button_gplus = new Rect(Screen.width-3*(bw+bm), Screen.height-bw-bm, bw, bw);
		
		float h = Screen.height;
		// Full-screen image scaled to screen height, with width from its aspect ratio, centred so
		// that the overflow is cut evenly from both sides. A 1024x512 texture on 800x480 becomes
		// 960 wide at x -80.
		float wi = h * tex_renmetra.width / tex_renmetra.height;
		
		
		float ex = (wi-Screen.width)/2;
		
		rect_full = new Rect(-ex, 0, wi, h);
		
		buttonstyle = new GUIStyle();
		buttonstyle.normal.textColor = Color.white;
		buttonstyle.alignment =  TextAnchor.MiddleCenter;
		
		playbuttonstyle = new GUIStyle();
		playbuttonstyle.normal.textColor = Color.white;
		playbuttonstyle.normal.background = (Texture2D)tex_playbg;
		playbuttonstyle.alignment =  TextAnchor.MiddleCenter;
		playbuttonstyle.font = (Font)Resources.Load("Fonts/GLAWB");
		
		float wp = Screen.width*0.3f;
		
		float hp = wp * tex_playbg.height / tex_playbg.width;
		// Play button is 30% of screen width with height from its texture, centred horizontally,
		// with its top wp/6 above the vertical centre.
		rect_button_play = new Rect(Screen.width/2-wp/2, Screen.height/2-wp/6, wp, hp);
		
		logostyle = new GUIStyle();
		logostyle.normal.background = (Texture2D)tex_logo;
		// Logo spans 80% of the width at a fixed 4:1 ratio, and clicking it acts like the play
		// button.
		rect_logo = new Rect(Screen.width*0.1f, Screen.height*0.05f, Screen.width*0.8f, Screen.width*0.8f*1/4);

		//stage1 level selection styles and rects
		tex_level_complete = (Texture)Resources.Load("Buttons/levelbg");
		tex_level_blocked = (Texture)Resources.Load("Buttons/levelblockbg");
		tex_level_blocked_grey = (Texture)Resources.Load("Buttons/levelblockbg_grey");
		tex_star = (Texture)Resources.Load("Buttons/star");
		tex_backbutton = (Texture)Resources.Load("Buttons/back");
		
		bh = Screen.height*0.8f;
		// End-of-content picture is 80% of screen height with width from its aspect ratio, centred
		// on both axes.
		bw = bh * tex_preview.width/tex_preview.height;
		
		
		rect_preview = new Rect((Screen.width-bw)/2, (Screen.height-bh)/2, bw, bh);
		
		// Back, dismiss, yes and no buttons are squares 10% of screen width. Back sits bottom-left
		// with a 5%-of-height margin, and the other three sit in a row at 60% height, centred on
		// the dismiss position.
		bw = Screen.width*0.1f;
		bm = Screen.height*0.05f;
		
		rect_button_back = new Rect(bm, Screen.height-bm-bw, bw, bw);
		
		
		rect_next = new Rect(Screen.width/2-bw/2,		Screen.height*0.6f, bw, bw);
		rect_ok = new Rect(Screen.width/2-bw/2+bw,		Screen.height*0.6f, bw, bw);
		rect_no = new Rect(Screen.width/2-bw/2-bw,		Screen.height*0.6f, bw, bw);
		
		levelbuttonstyle = new GUIStyle();
		levelbuttonstyle.normal.textColor = Color.white;
		levelbuttonstyle.normal.background = (Texture2D)tex_level_complete;
		levelbuttonstyle.alignment =  TextAnchor.UpperCenter;
		levelbuttonstyle.font = (Font)Resources.Load("Fonts/sketch");
		// Padding comes from bh (80% of height, the preview) and bw (10% of width) as they stand
		// here. drawLevelSelection resets it each frame from the values the previous draw left.
		levelbuttonstyle.padding.top = (int)(bh*0.3f);
		levelbuttonstyle.padding.right = (int)(bw*0.2f);
		
		// Computed while bm is 5% of screen height, before drawLevelSelection shrinks bm. Later
		// strip positions therefore pair this width with whatever bm holds then.
		bw_w = (Screen.width-bm*2-bm*3)/1.8f;
		
		// Restarts the screen timer for the freshly loaded scene. Time scale is set to 1 so a
		// paused level does not leave the menu frozen, even though the menu animations use real
		// time.
		time_start = Time.realtimeSinceStartup;
		Time.timeScale = 1;
		
		// Looked up by name. GetComponent yields null when no such component is attached.
		tapjoy = GetComponent("TapJoyCode") as TapJoyCode;
		
		mobileIntegration.inicializar();
		
		mobileIntegration.trackPageView(Application.loadedLevelName);

		if (LevelSelection.isLite)
			mobileIntegration.hideAd();
	}
	
	public void Update()
	{
		// On Android the back key steps one screen back, and that frame skips drag handling. Each
		// step records last_state so that OnGUI can play the slide-out of the screen being left.
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			// Splash, welcome and main menu all lead to the quit prompt. waiting_result makes
			// drawMainMenu act on the answer.
			if(state<=2)
			{
				// GetKeyDown reports a held Escape once, and the 1-second guard blocks two quick
				// presses from re-triggering the action. A second press while the alert is open
				// quits immediately.
				if(Time.realtimeSinceStartup-time_start>1) //prevent error for two quick successive presses
				if(!alerta_visible)
				{
					createAlerta("Leave the tracks?");
					alerta_buttons=true;
					waiting_result = true;
				}else {
					Application.Quit();
				}
			}else if(state==3)
			{
				if(Time.realtimeSinceStartup-time_start>1)
				{
					state=2;
					last_state=3;
					time_start = Time.realtimeSinceStartup;
				}
			}else if(state==4)
			{
				if(Time.realtimeSinceStartup-time_start>1)
				{
					state=3;
					last_state=4;
					time_start = Time.realtimeSinceStartup;
				}
			}else if(state == 7)
			{
				if(Time.realtimeSinceStartup-time_start>1)
				{
					state=4;
					last_state=7;
					time_start = Time.realtimeSinceStartup;
				}
			}
			
		}else{
			if(state==3)
			{
				// A press records the start x, and while held scrollCurrent follows the finger. On
				// release the drag is folded into scrollOffset and the strip snaps to a card.
				if(Input.GetMouseButtonDown(0))
				{
					scrolling = true;
					scrollStart = Input.mousePosition.x;
				}
				
				if(scrolling)
				{
					if(Input.GetMouseButton(0))
					{
						scrollCurrent = (Input.mousePosition.x-scrollStart);
					}else{
						scrolling = false;
						scrollOffset += scrollCurrent;
						scrollCurrent = 0;
						
						//align
						float cw = scrollOffset/(bw_w+bm);
						if(cw-lastCw < -0.1f) cw = lastCw-1;
						else if(cw-lastCw<0) cw = lastCw;
						
						if(cw-lastCw > 0.1f) cw = lastCw+1;
						else if(cw-lastCw>0) cw = lastCw;
						
						// Clamped so the strip stops at world 0 on one side and at the last world
						// on the other.
						if(cw > 0) cw =0;
						if(cw < -(LevelSelection.LevelCount.Length-1)) cw = -(LevelSelection.LevelCount.Length-1);
						
						lastCw = cw;
						scrollDest = cw * (bw_w+bm);
					}
					
				}
			}
		}
	}
	
	public void OnGUI()
	{
		// Seconds since the last screen change. Each state branch uses it to time fades and
		// slides.
		float t = Time.realtimeSinceStartup-time_start;
		
		float alpha = 1;
		float zoom = 1;
		Vector3 v = new Vector3();
		
		if(state == 0)
		{
			// For the first two seconds the splash covers everything. From 2 to 3 seconds the
			// splash alpha falls from 1 to 0, uncovering the welcome image drawn beneath it at
			// full opacity.
			if (t>2)
			{
				alpha = 3-t; //2-1
				
				GUI.color = new Color(1, 1, 1, 1);
				buttonstyle.normal.background = (Texture2D)tex_welcome;
				GUI.Button (rect_full,"",buttonstyle);
			}
			
			// Zoom grows from 1 to 1.1 over three seconds. The translation of -(zoom-1)*size/2
			// keeps the zoom centred: at t=3 on an 800-wide screen it shifts by -40 pixels.
			zoom = 1+t/3*0.1f; //4-3
			
			
			v = new Vector3(-(zoom-1)*Screen.width/2, -(zoom-1)*Screen.height/2,0);
			
			GUI.matrix = Matrix4x4.TRS (v, Quaternion.identity, Vector3.one*zoom);
			
			GUI.color = new Color(1, 1, 1, alpha);
			buttonstyle.normal.background = (Texture2D)tex_renmetra;
			if(GUI.Button (rect_full,"",buttonstyle) || t>3)
			{
				time_start = Time.realtimeSinceStartup;
				state = 1;
				last_state = 0;
				// Tap or timeout moves on to the welcome screen and starts the menu music with a
				// 65000-sample delay.
				audio.Play(65000);
			}
			
		}
		
		else if(state == 1)
		{
			// Main menu is drawn under the welcome image, which stays opaque until 2.5 seconds and
			// then fades out in half a second. At t=2.75 its alpha is 0.5.
			drawMainMenu();
			
			if(t>2.5f)
				alpha = (3-t)*2;
			
			GUI.color = new Color(1, 1, 1, alpha);
			buttonstyle.normal.background = (Texture2D)tex_welcome;
			if(GUI.Button (rect_full,"",buttonstyle) || t>3)
			{
				time_start = Time.realtimeSinceStartup;
				last_state = 1; //con un time start diferente no debería haber reboot
				state = 2;
			}
			
		}
		
		else if(state == 2)
		{
			alpha = 1;
			
			// Coming back from the world strip, the strip slides right and fades out over the
			// first half second. The menu's alpha stays at or below 0 until 0.5 seconds and
			// reaches 1 at one second. From any other screen the menu appears at full opacity at
			// once.
			if(last_state == 3)
			{
				//world selection out
				
				
				if(t<0.5f)
				{
					alpha = 1-t*2;
					
					v = new Vector3(Mathf.SmoothStep(0,Screen.width, t*2), 0, 0);
					
					GUI.matrix = Matrix4x4.TRS (v, Quaternion.identity, Vector3.one);
					drawWorldSelection(alpha);
				}
				
				if(t<1)
				{
					alpha = (t-0.5f)*2;
				}else{
					alpha = 1;
				}
			}
			
			GUI.color = new Color(1, 1, 1, alpha);
			GUI.matrix = Matrix4x4.identity;
			drawMainMenu();
			
		}
		
		else if(state == 3)
		{
			// For the first half second the screen being left slides out and fades: the main menu
			// slides to the left, the level list to the right.
			if(t<0.5f)
			{
				alpha = 1-t*2;
				
				if(last_state == 2)
				{
					v = new Vector3(Mathf.SmoothStep(0,-Screen.width, t*2), 0, 0);
					
					GUI.matrix = Matrix4x4.TRS (v, Quaternion.identity, Vector3.one);
					drawMainMenu();
					
				}else if(last_state == 4)
				{
					v = new Vector3(Mathf.SmoothStep(0,Screen.width, t*2), 0, 0);
					
					GUI.matrix = Matrix4x4.TRS (v, Quaternion.identity, Vector3.one);
					drawLevelSelection();
				}
			}
			
			// Strip fades in between 0.5 and 1 second. When last_state is 3, as set by
			// loadNextLevel and by the propose-unlock buttons, it shows at full opacity at once.
			if(t<1 && last_state !=3)
			{
				alpha = (t-0.5f)*2;
			}else{
				alpha = 1;
			}
			
			GUI.color = new Color(1, 1, 1, alpha);
			GUI.matrix = Matrix4x4.identity;
			drawWorldSelection(alpha);
		}
		
		else if(state == 4)
		{
			// From the world strip, the strip slides left and fades while the level grid fades in
			// between 0.5 and 1 second. From anywhere else, such as the coin screen, the grid
			// fades in over the first half second.
			if(last_state == 3)
			{
				if(t<0.5f)
				{
					alpha = 1-t*2;
					
					v = new Vector3(Mathf.SmoothStep(0,-Screen.width, t*2), 0, 0);
			
					GUI.matrix = Matrix4x4.TRS (v, Quaternion.identity, Vector3.one);
					
					GUI.color = new Color(1, 1, 1, alpha);
					drawWorldSelection(alpha);
				}
				
				if(t<1)
				{
					alpha = (t-0.5f)*2;
				}else{
					alpha = 1;
				}
			}else{
				
				if(t<0.5f)
				{
					alpha = t*2;
				}else{
					alpha = 1;
				}
			}
			
			GUI.color = new Color(1, 1, 1, alpha);
			GUI.matrix = Matrix4x4.identity;
			drawLevelSelection();
			
		}else if(state == 5)
		{
			buttonstyle.normal.background = (Texture2D)tex_preview;
			// End-of-content screen. Tapping the picture opens the store in the lite build and
			// otherwise returns to the main menu. The back button always returns to the menu.
			if(GUI.Button(rect_preview,"",buttonstyle))
			{
				state = 2;
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				if (LevelSelection.isLite)
				{
					goToAppStore();
				}else{
					state = 2;
					last_state = 2;
					time_start = Time.realtimeSinceStartup;
				}
			}
			
			showLabel(rect_preview.xMin+rect_preview.width*0.1f, rect_preview.yMin+rect_preview.height*0.1f, rect_preview.width*0.8f, rect_preview.height*0.25f, 24, (LevelSelection.isLite == false)?"Contratulations! you're all-time greatest engineer! we will be publishing some new eras and tons of new levels very soon. Stay tuned!":"New worlds, more levels, new challenges, download now the complete Train Crisis game!" );
			
			GUI.color = new Color(1, 1, 1, alpha);
			buttonstyle.normal.background = (Texture2D)tex_backbutton;
			if(GUI.Button(rect_button_back,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				state = 2;
				last_state = 2;
				time_start = Time.realtimeSinceStartup;
			}
			
		}else if(state == 6)
		{
			buttonstyle.normal.background = (Texture2D)tex_preview;
			// Same layout as the end-of-content screen, with a message about the copy of the game
			// instead.
			if(GUI.Button(rect_preview,"",buttonstyle))
			{
				state = 2;
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				if (LevelSelection.isLite)
				{
					goToAppStore();
				}else{
					state = 2;
					last_state = 2;
					time_start = Time.realtimeSinceStartup;
				}
			}
			
			showLabel(rect_preview.xMin+rect_preview.width*0.1f, rect_preview.yMin+rect_preview.height*0.1f, rect_preview.width*0.8f, rect_preview.height*0.25f, 24,"Your version of Train Crisis HD seems to be not geniune. Please, connect to internet to validate your copy or buy your copy in the Android Market.");
			
			GUI.color = new Color(1, 1, 1, alpha);
			buttonstyle.normal.background = (Texture2D)tex_backbutton;
			if(GUI.Button(rect_button_back,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				state = 2;
				last_state = 2;
				time_start = Time.realtimeSinceStartup;
			}
		}else if(state == 7)
		{
			drawCoinsPurchase();
		}else if(state == 8)
		{
			drawProposeUnlock();
		}
		
		
		//if alerta exists, draw window with controls active
		//dont draw it from inside any state with RIDICULOUS states and if()
		showAlerta();
		
		//draw preview picture in windowed on android
		if(show_preview_full)
		{
			buttonstyle.normal.background = (Texture2D)tex_preview;
			if(GUI.Button(rect_preview,"",buttonstyle))
				show_preview_full = false;
			
			showLabel(rect_preview.xMin+rect_preview.width*0.1f, rect_preview.yMin+rect_preview.height*0.1f, rect_preview.width*0.8f, rect_preview.height*0.2f, 24, "New eras, more levels, new challenges, coming soon to your iPhone or Android!");
		}
	}
	
	
	public void drawMainMenu()
	{
		//mute button
		buttonstyle.normal.background = (Texture2D)((audio_active==0)?tex_mute:tex_unmute);
		
		if(GUI.Button (rect_button_mute, "", buttonstyle))
		{
			if(state == 2)
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				if(audio_active == 0)
					audio_active=1;
				else
					audio_active=0;
				
				PlayerPrefs.SetInt("GameAudio", audio_active);
				PlayerPrefs.Save();
				
				if(audio_active == 0)
				{
					AudioListener.volume=0;
					AudioListener.pause=true;
				}else{
					AudioListener.volume=1;
					AudioListener.pause=false;
				}
			}
		}
		
		//follows us
		buttonstyle.normal.background = (Texture2D)tex_facebook;
		// The social buttons open their pages only in state 2. Pressed while the menu sits under
		// the welcome image or slides out, they jump straight to state 2 and restart the timer.
		if(GUI.Button (rect_button_facebook,"",buttonstyle))
		{
			if(state == 2)
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				Application.OpenURL("http://www.facebook.com/examplegamestudio");
			}else 
			{
				last_state = 1;
				state = 2;
				time_start = Time.realtimeSinceStartup;
			}
		}
		
		buttonstyle.normal.background = (Texture2D)tex_twitter;
		if(GUI.Button(rect_button_twitter,"",buttonstyle))
		{
			if(state == 2)
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				Application.OpenURL("http://www.twitter.com/examplegamestudio");
			}else 
			{
				last_state = 1;
				state = 2;
				time_start = Time.realtimeSinceStartup;
			}
		}
		
		buttonstyle.normal.background = null;
		if(GUI.Button(rect_button_gplus,tex_gplus, buttonstyle))
		{
			if(state == 2)
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				Application.OpenURL("https://plus.google.com/000000000000000000000/posts");
			}else {
				last_state = 1;
				state = 2;
				time_start = Time.realtimeSinceStartup;
			}
		}
		
		// The || short-circuits, so on a frame where the play button is clicked the logo button is
		// not drawn. From state 2 either one leads to the world strip; from another state it only
		// jumps to state 2.
		if(GUI.Button(rect_button_play, "", playbuttonstyle) || GUI.Button(rect_logo, "",logostyle))
		{
			if(checkGenuineVersion())
			{
				if(state == 2)
				{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					state = 3;
					last_state = 2;
				}else {
					last_state = 1;
					state = 2;
				}
				time_start = Time.realtimeSinceStartup;
			}else{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				state = 6;
				last_state = 2;
			}
		}
		
		if (LevelSelection.isLite)
		{
			GUI.DrawTexture(rect_lite, tex_lite);
			buttonstyle.normal.background = (Texture2D)tex_full_version;
			if (GUI.Button (rect_full_version, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				goToAppStore();
			}
		}
		
		// Quit prompt answer, read on the first menu frame after the alert closes. Yes quits, and
		// no just clears the pending flag.
		if(waiting_result && !alerta_visible)
		{
			if(alerta_result)
				Application.Quit();
			else
				waiting_result = false;
		}
	}
	
	
	public void drawWorldSelection(float alpha)
	{
		int i;
		Rect r;
		
		// Card height comes from the first world texture's aspect ratio and applies to every card.
		bw = bw_w;
		bh = bw*tex_worlds[0].height/tex_worlds[0].width;
		
		Vector3 v;
		
		// Only in state 3 does the strip scroll. It eases toward scrollDest by 5*deltaTime of the
		// remaining distance per frame (about 8% at 60 fps) until within a pixel. The translation
		// centres the card at index -offset/pitch. In the sliding-out states the caller's matrix
		// is used and no scroll offset is applied.
		if(state == 3)
		{
			if(!scrolling && Mathf.Abs(scrollDest-scrollOffset)>1)
				scrollOffset += Time.deltaTime*50*(scrollDest-scrollOffset)/10;
			
			v = new Vector3((scrollOffset+scrollCurrent)+Screen.width/2-bw/2, 0, 0);
			
			GUI.matrix = Matrix4x4.TRS (v, Quaternion.identity, Vector3.one);
		}
		
		for(i=0;i<LevelSelection.LevelCount.Length;i++)
		{
			// Worlds with no levels are drawn grey at 60% opacity.
			if (LevelSelection.LevelCount[i]==0)
				GUI.color = new Color(0.7f, 0.7f, 0.7f, alpha*0.6f);
			else
				GUI.color = new Color(1, 1, 1, alpha);
			
			r = new Rect(i*(bm+bw), (Screen.height- bh)/2, bw, bh);
			
			buttonstyle.normal.background = (Texture2D)tex_worlds[i];
			
			// A click counts only when no drag is in progress and the strip has settled within a
			// pixel. This way releasing a drag over a card does not open it.
			if(GUI.Button(r, "", buttonstyle) && scrollCurrent == 0 && Mathf.Abs(scrollDest-scrollOffset)<1)
			{
				if (LevelSelection.LevelCount[i] > 0)
				{
					// World i opens when it is the first world or when the last free level of
					// world i-1 (LevelsUnlocked[i-1]) has a stored completion. For example, with
					// 10 free levels the check is LevelComplete_0_10.
					if (i == 0 || PlayerPrefs.GetInt("LevelComplete_"+(i-1)+"_"+LevelSelection.LevelsUnlocked[i-1],0)>0)			
					{
						if (LevelSelection.LevelCount[i] > 0)
						{
							AudioSource.PlayClipAtPoint(click_clip, transform.position);
							currentWorld = i;
							state = 4;
							last_state = 3;
							time_start = Time.realtimeSinceStartup;
						}
						else
							AudioSource.PlayClipAtPoint(error_clip, transform.position);
					}else
						createAlerta("You must complete the previous world to access this one.");
				}else{
					createAlerta("This new world will be available very soon with new levels and new challeges.");
				}
			}
			
			// The padlock shows under the same lock condition as the click check. It is half a
			// card high, with width from its aspect ratio, and is placed inside the card.
			if(i>0 && (PlayerPrefs.GetInt("LevelComplete_"+(i-1)+"_"+LevelSelection.LevelsUnlocked[i-1],0)==0 || LevelSelection.LevelCount[i]==0))
			{
				r = new Rect(i*(bm+bw)+(bw-bh)/2, (Screen.height-bh)/2, 0.5f*tex_candau.width*bh/tex_candau.height, 0.5f*bh);
				
				GUI.DrawTexture(r, tex_candau);
			}else{
				//if coins from tapjoy, substitute candau with animated effect from candau to open candau
				if(unlocking_level == i)
				{
					// The padlock fades from full to transparent over the second after time_start,
					// after which the fade is cleared.
					float val = Time.realtimeSinceStartup-time_start;
					
					if(val<1)
					{
						GUI.color = new Color(1,1,1,(1-val/1)*alpha);
						
						r = new Rect(i*(bm+bw)+(bw-bh)/2, (Screen.height-bh)/2, 0.5f*tex_candau.width*bh/tex_candau.height, 0.5f*bh);
				
						GUI.DrawTexture(r, tex_candau);
					}else{
						unlocking_level = -1;
					}
				}
			}
		}
		
		// Resets the matrix so the back button stays fixed while the strip scrolls.
		if(state==3)
			GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, Vector3.one);
		
		GUI.color = new Color(1, 1, 1, alpha);
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		if(GUI.Button(rect_button_back,"",buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			state = 2;
			last_state = 3;
			time_start = Time.realtimeSinceStartup;
		}
	}
	
	
	public void drawLevelSelection()
	{
		int i;
		
		// Padding uses bw and bh as left by the previous draw call, before they are reset below.
		levelbuttonstyle.padding.top = (int) (bh*0.3f);
		levelbuttonstyle.padding.right = (int)(bw*0.2f);
		
		// Six-column grid: tiles 15% of screen width, gaps 0.5%, and bm2 centres the row and also
		// sets the top margin. On 800 wide: bw 120, bm 4, bm2 (800-720-20)/2 = 30. Level i sits at
		// column i%6, row i/6.
		bw = Screen.width*0.15f;
		bh = bw*tex_level_complete.height/tex_level_complete.width;
		bm = Screen.width*0.005f;
		
		bm2 = (Screen.width-6*bw-5*bm)/2;
		
		int stars = 0;
		
		string num;
		bool prev_done = true;
		
		int acum_stars = 0;
		
		// Recomputed every frame from the string stored under World plus the world index, checked
		// together with this device's identifier.
		world_unlocked = EncDec.isWorldChainCorrect(PlayerPrefs.GetString("World"+currentWorld,""), currentWorld, "WORLD_CHAIN_SECRET", SystemInfo.deviceUniqueIdentifier);
		
		// prev_done says whether the previous level has a stored completion, and starts true so
		// level 1 is open. acum_stars sums the stars of earlier completed levels, used to meet
		// LevelStarsNeeded.
		for(i=0;i<LevelSelection.LevelCount[currentWorld];i++)
		{
			rect_level = new Rect((i%6)*(bm+bw)+bm2, (i/6)*(bh+bm)+bm2, bw, bh);
			
			stars = PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(i+1),0);
			// A tile is reachable in the full build, within the free levels of a lite build, or
			// once the world is unlocked. Otherwise it falls to the paid-lock branch at the end.
			if(!LevelSelection.isLite || (i<LevelSelection.LevelsUnlocked[currentWorld]) || world_unlocked )
			{
				// An uncompleted level after an uncompleted one is blocked and only plays the
				// error sound. It turns grey when the stars gathered so far fall short of its
				// requirement.
				if(stars==0 && !prev_done)
				{
					levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked;
					
					if(acum_stars<LevelSelection.LevelStarsNeeded[currentWorld][i])
						levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
					
					if(GUI.Button(rect_level, "", levelbuttonstyle))
					{
						if(!alerta_visible)
							AudioSource.PlayClipAtPoint(error_clip, transform.position);
					}
					
					// The requirement label is drawn only while the level list is the active
					// screen, not while it slides out.
					if(LevelSelection.LevelStarsNeeded[currentWorld][i]>0 && state==4)
					{
						rect_star = new Rect(rect_level.xMin+bw*0.1f, rect_level.yMax-bw*0.15f, bw*0.15f, bw*0.15f);
						levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star, "", levelbuttonstyle);
						
						default_anchor = TextAnchor.MiddleLeft;
						showLabel(rect_level.xMin+bw*0.25f, rect_level.yMax-bw*0.15f, rect_level.width, bw*0.15f,14,"" +LevelSelection.LevelStarsNeeded[currentWorld][i]+" needed" );
					}
				}else{
					levelbuttonstyle.normal.background = (Texture2D)tex_level_complete;
		
					
					num = ""+(i+1);
					
					
					// Previous level done but not enough stars: the tile is grey and a tap
					// explains how many stars are needed.
					if(stars==0 && acum_stars<LevelSelection.LevelStarsNeeded[currentWorld][i])
					{
						levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
					
						if(GUI.Button(rect_level, "", levelbuttonstyle))
						{
							AudioSource.PlayClipAtPoint(error_clip, transform.position);
							createAlerta("You need to earn "+LevelSelection.LevelStarsNeeded[currentWorld][i]+" stars to access this level.");
						}
						
						rect_star = new Rect(rect_level.xMin+bw*0.1f, rect_level.yMax-bw*0.15f, bw*0.15f, bw*0.15f);
						levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star, "", levelbuttonstyle);
						
						default_anchor = TextAnchor.MiddleLeft;
						showLabel(rect_level.xMin+bw*0.25f, rect_level.yMax-bw*0.15f, rect_level.width, bw*0.15f,14,"" +LevelSelection.LevelStarsNeeded[currentWorld][i]+" needed" );
						
					}else{
						levelbuttonstyle.normal.background = (Texture2D)tex_level_complete;
						
						// A tap only marks the level and starts the fade. The scene is loaded at
						// the end of this method once the fade completes.
						if(GUI.Button(rect_level, "", levelbuttonstyle) && !alerta_visible)
						{
							AudioSource.PlayClipAtPoint(click_clip, transform.position);
							currentLevel = i+1;
							last_state = 4;
							next_level = i+1;
							next_level_time = Time.realtimeSinceStartup;
						}
						
						if(state!=3)showLabel(rect_level.left+rect_level.width*0.02f, rect_level.top, rect_level.width*0.8f, rect_level.height, 55, num);
						
						int s;
						// The stored value is stars plus one, so a stored 4 draws three stars
						// stacked down the tile's right side.
						for(s=0;s<(stars-1);s++) //pintar stars
						{
							rect_star = new Rect(rect_level.xMax-bw*0.4f, rect_level.yMin+bw*0.18f*s+bw*0.05f, bw*0.15f, bw*0.15f);
							
							levelbuttonstyle.normal.background = (Texture2D)tex_star;
							GUI.Button(rect_star, "", levelbuttonstyle);
						}
						
					}
				}
				
			}else{
				Color tmp = GUI.color;
				// Paid-locked tiles are drawn at half of the current opacity. A tap either asks to
				// spend coins or, with too few coins, opens the coin screen.
				GUI.color = new Color(1,1,1,0.5f*tmp.a);
				levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked;
				
				if(acum_stars<LevelSelection.LevelStarsNeeded[currentWorld][i])
						levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
					
				if(GUI.Button(rect_level, "", levelbuttonstyle) && !alerta_visible)
				{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					
					// Coins that reach the price ask to confirm the unlock; fewer go to the coins screen.
					if(num_coins >= LevelSelection.era_unlock_price)
					{
						alerta_buttons=true;
						alerta_waiting = true;
						createAlerta("You have "+num_coins+" coins. Unlocking this era will cost you "+LevelSelection.era_unlock_price+" coins. Are you sure?");
					}else{
						last_state = 4;
						state = 7;
						time_start = Time.realtimeSinceStartup;
					}
				}
				
				if(LevelSelection.LevelStarsNeeded[currentWorld][i]>0)
				{
					rect_star = new Rect(rect_level.xMin+bw*0.1f, rect_level.yMax-bw*0.15f, bw*0.15f, bw*0.15f);
					levelbuttonstyle.normal.background = (Texture2D)tex_star;
					GUI.Button(rect_star, "", levelbuttonstyle);
					
					default_anchor = TextAnchor.MiddleLeft;
					showLabel(rect_level.xMin+bw*0.25f, rect_level.yMax-bw*0.15f, rect_level.width, bw*0.15f,14,"" +LevelSelection.LevelStarsNeeded[currentWorld][i]+" needed" );
				}
				GUI.color = tmp;
			}
		
			
		
			// Example: stored values 3, 0, 2 for three levels. Level 1 adds 2 stars. Level 2 sets
			// prev_done to false. Level 3, being completed, still draws as done and adds 1, for a
			// total of 3.
			if(stars!=0)
			{
				prev_done = true;
				acum_stars += (stars-1);
			}else
				prev_done = false;
			
		}
		
		//paint current stars of the world:
		if(state==4)
		{
			// Total stars are shown right-aligned, ending at 45% of the width, with a star icon
			// just to the right.
			default_anchor = TextAnchor.MiddleRight;
			showLabel(0, Screen.height*0.78f, Screen.width*0.45f, Screen.height*0.2f, 30, "You have "+acum_stars);
			rect_star = new Rect(Screen.width*0.455f, Screen.height*0.841f, bw*0.3f, bw*0.3f);
			levelbuttonstyle.normal.background = (Texture2D)tex_star;
			GUI.Button(rect_star, "", levelbuttonstyle);
		}
		
		if(!world_unlocked && LevelSelection.isLite)
		{
			// Reads any unlock confirmation before drawing the button. After a yes, the next
			// frame's check finds the stored string and sets world_unlocked.
			readUnlockAnswer();
			
			levelbuttonstyle.normal.background = (Texture2D)tex_unlock;
			if(GUI.Button(new Rect(Screen.width*0.6f, Screen.height*0.8f, Screen.width*0.34f, Screen.width*0.34f*tex_unlock.height/tex_unlock.width),"",levelbuttonstyle))
			{
				if(num_coins >= LevelSelection.era_unlock_price)
				{
					alerta_buttons=true;
					alerta_waiting = true;
					createAlerta("You have "+num_coins+" coins. Unlocking this era will cost you "+LevelSelection.era_unlock_price+" coins. Are you sure?");
				}else{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					
					last_state = 4;
					state = 7;
					time_start = Time.realtimeSinceStartup;
				}
    		}
		}
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		if(GUI.Button(rect_button_back,"",buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			state = 3;
			last_state = 4;
			time_start = Time.realtimeSinceStartup;
		}

		
		if(next_level>0)
		{
			// Fades to black over one second, then loads: level 1 opens the world's intro scene
			// and later levels go through loadLevel. The black cover keeps being drawn, and the
			// load requested, every frame until the scene changes.
			float alpha = Time.realtimeSinceStartup-next_level_time;
			
			if(alpha<1)
			{
				GUI.color = new Color(0,0,0,alpha);
			}else
			{
				GUI.color = new Color(0,0,0,1);
				
				if(currentLevel == 1)
					Application.LoadLevel(LevelSelection.LevelPath[currentWorld]+"intro");
				else
					loadLevel();
				
			}
			
			buttonstyle.normal.background = (Texture2D)tex_renmetra;
			
			GUI.Button(rect_full,"",buttonstyle);
		}
	}
	
	
	 public static void showLabel(float x, float y, float w, float h, float fs, string text)
	 {
		// A fresh style is built on each call, with word wrap in the rect passed in.
		GUIStyle style = new GUIStyle();
		
		style.font = (Font)Resources.Load("Fonts/GLAWB");
		style.normal.textColor = Color.white;
		
		style.alignment = default_anchor;
		
		style.wordWrap = true;
		
		// Text is drawn at a scale relative to an 800-pixel-wide reference. For example, fs 60 on
		// an 800-pixel screen gives scale 0.5. The rect is divided by scale so that it covers the same
		// screen area once scaled.
		float scale = fs/120f*(Screen.width/800f);
		
		Rect r = new Rect(x/scale, y/scale, w/scale, h/scale);
		
		// The caller's matrix is replaced, not combined, so labels are placed in screen space even
		// during a slide. The old matrix is restored afterwards.
		Matrix4x4 old_matrix = GUI.matrix;
		
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, Vector3.one*scale);
		
		// The shadow offset is 0.2% of screen width in screen pixels, converted to scaled units.
		// At scale 0.5 on 800 wide, the rect moves 3.2 units, which is 1.6 pixels.
		float shadow_offset = 0.002f/scale;
		
		style.normal.textColor = new Color(0.1f, 0.1f, 0.1f, 0.7f);
		r.x+=Screen.width*shadow_offset;
		r.y+=Screen.width*shadow_offset;
		GUI.Label(r, text,style);
		
		style.normal.textColor = Color.white;
		r.x-=Screen.width*shadow_offset;
		r.y-=Screen.width*shadow_offset;
		GUI.Label(r, text,style);
		
		
		
		GUI.matrix = old_matrix;
		
		default_anchor = TextAnchor.MiddleCenter;
	}
	
	
	
	public static void loadLevel()
	{
		// Scene name is the world's path plus a two-digit level number from LevelNumbers.
		// currentLevel is one-based, so 7 becomes "07" and 12 stays "12".
		string num="";
		
		int numlev = LevelSelection.LevelNumbers[currentWorld][currentLevel-1];
		
		if(numlev<10)
			num += "0";
		num += numlev;
		
		Application.LoadLevel(LevelSelection.LevelPath[currentWorld]+num);
	}
	
	/// <summary>
	/// Static so that level scenes can call it. If the world has more levels and the lite limit is
	/// not reached, it loads the next one. Otherwise it sets the static menu state and reloads
	/// scene 0, whose Start and OnGUI pick up that state.
	/// </summary>
	public static void loadNextLevel()
	{
		if(currentLevel >= LevelSelection.LevelCount[currentWorld] || (LevelSelection.isLite && !world_unlocked && currentLevel >=LevelSelection.LevelsUnlocked[currentWorld])  )
		{
			// Lite build at the end of its free levels: show the offer to unlock the era.
			if(LevelSelection.isLite && !world_unlocked && currentLevel >=LevelSelection.LevelsUnlocked[currentWorld])
			{
				state = 8;
				last_state = 8;
			}else{
				// World finished: the strip is shown. When a following world exists but has no
				// levels, the end-of-content screen is shown instead. When this is the last world,
				// the strip is shown with no scroll change.
				state = 3;
				last_state = 3;
				
				if(currentWorld<LevelSelection.LevelCount.Length-1)
				if(LevelSelection.LevelCount[currentWorld+1]==0)
				{
					state = 5;
					last_state = 5;
				}else{
					// scrollOffset starts at the old world's position, with no drag in scrollCurrent,
					// and scrollDest points at the new one. The strip therefore animates from the
					// finished world to the next when the menu reloads.
					scrollOffset =-currentWorld*(bw_w+bm);
					scrollCurrent = 0;
					
					currentWorld++;
					
					scrollDest = -currentWorld*(bw_w+bm);
					
					// Marks the new world so its padlock fades out, timed from time_start.
					// last_state 3 skips the strip's fade-in.
					unlocking_level = currentWorld;
					time_start = Time.realtimeSinceStartup;
				
				}
			}
			Application.LoadLevel(0);
		}else{
			currentLevel++;
			loadLevel();
		}
	}
	
	public static void goToAppStore()
	{
		// Store link by platform. Platforms other than Android and iPhone get the web store link.
		if (Application.platform == RuntimePlatform.Android)
			Application.OpenURL(LevelSelection.market_url_full);
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
			Application.OpenURL(LevelSelection.appstore_url_full);
		else
			Application.OpenURL (LevelSelection.chrome_web_store_url_full);
	}
	
	
	public static bool checkGenuineVersion()
	{
		return true;
	}
	
	public static bool checkGenuineVersionAndroid()
	{
		return true;
	}
	
	
	// The answer to the unlock confirmation, on the level list or the propose-unlock screen, is
	// read on the first frame after the alert closes. alerta_waiting ties that answer to this
	// dialog rather than to the quit prompt.
	public void readUnlockAnswer()
	{
		if(alerta_waiting && !alerta_visible)
		{
			alerta_waiting = false;
			// Yes stores the unlock string for the current world and deducts the price.
			// drawLevelSelection sees world_unlocked the next time it runs.
			if(alerta_result)
			{
				PlayerPrefs.SetString("World"+currentWorld, EncDec.getWorldChain(currentWorld, "WORLD_CHAIN_SECRET", SystemInfo.deviceUniqueIdentifier));
				num_coins -= LevelSelection.era_unlock_price;
			}
		}
	}
	
	public void drawCoinsPurchase()
	{
		// Shows the balance beside a coin icon sized from bw (15% of width when coming from the
		// level list), the price, and a free-coins button that plays a click.
		default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.22f, Screen.height*0.2f, Screen.width*0.5f, Screen.height*0.2f, 30, "You have "+num_coins);
			rect_star = new Rect(Screen.width*0.57f, Screen.height*0.2f, bw*0.4f, bw*0.4f);
			levelbuttonstyle.normal.background = (Texture2D)tex_coins;
			GUI.Button(rect_star, "", levelbuttonstyle);
			
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*0.3f, 20, "You need "+LevelSelection.era_unlock_price+" coins to fully unlock all levels in this era and disable ads. Tap this button to get free coins:");
			
			tex_get_free = (Texture)Resources.Load("Buttons/get_free");
			levelbuttonstyle.normal.background = (Texture2D)tex_get_free;
			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.56f, Screen.width*0.5f, Screen.width*0.5f*tex_get_free.height/tex_get_free.width),"",levelbuttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
			}
			
			buttonstyle.normal.background = (Texture2D)tex_backbutton;
			// Back returns to the level list, which then fades in over half a second.
			if(GUI.Button(rect_button_back,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				state = 4;
				last_state = 7;
				
				time_start = Time.realtimeSinceStartup;
			}
	}
	
	public void drawProposeUnlock()
	{
		// On Android the coin balance is polled every frame from the tapjoy component before it is
		// shown or compared.
		if(Application.platform == RuntimePlatform.Android)
		{
			tapjoy.Polling();
			
			num_coins = tapjoy.tapPoints;
		}
		
		readUnlockAnswer();
		
		default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.22f, Screen.height*0.2f, Screen.width*0.5f, Screen.height*0.2f, 30, "You have "+num_coins);
			rect_star = new Rect(Screen.width*0.57f, Screen.height*0.2f, bw*0.4f, bw*0.4f);
			levelbuttonstyle.normal.background = (Texture2D)tex_coins;
			GUI.Button(rect_star, "", levelbuttonstyle);
			
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*0.3f, 20, "You can fully unlock all levels and remove ads for free earning "+LevelSelection.era_unlock_price+" coins. To do it just tap unlock era and follow instructions.");
			
			levelbuttonstyle.normal.background = (Texture2D)tex_unlock;
			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.56f, Screen.width*0.5f, Screen.width*0.5f*tex_unlock.height/tex_unlock.width),"",levelbuttonstyle))
			{
				// Enough coins asks for confirmation, read by readUnlockAnswer on a later frame.
				// Too few opens the coin screen, whose back button leads to the level list rather
				// than here.
				if(num_coins >= LevelSelection.era_unlock_price)
				{
					alerta_buttons=true;
					alerta_waiting = true;
					createAlerta("You have "+num_coins+" coins. Unlocking this era will cost you "+LevelSelection.era_unlock_price+" coins. Are you sure?");
				}else{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					
					last_state = 4;
					state = 7;
					time_start = Time.realtimeSinceStartup;
				}
			}
			
			
			
			buttonstyle.normal.background = (Texture2D)tex_backbutton;
			// Back moves the strip to the next world, the same way loadNextLevel does at the end
			// of a world: start at the finished world, target the next, and fade out its padlock.
			if(GUI.Button(rect_button_back,"",buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				time_start = Time.realtimeSinceStartup;
				state = 3;
				last_state = 3;
				
				scrollOffset =-currentWorld*(bw_w+bm);
				scrollCurrent = 0;
				
				currentWorld ++;
				
				scrollDest = -currentWorld*(bw_w+bm);
				
				unlocking_level = currentWorld;
				
			}
			
			float w = Screen.width*0.1f;
			float hh = Screen.height*0.05f;
			
			// Continue button is a square 10% of screen width, placed bottom-right with a
			// 5%-of-height margin. It performs the same move to the next world as back.
			Rect rect_button_continue = new Rect(Screen.width-hh-w, Screen.height-hh-w, w, w);
			
			buttonstyle.normal.background = (Texture2D)tex_play;
			if(GUI.Button (rect_button_continue, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				time_start = Time.realtimeSinceStartup;
				state = 3;
				last_state = 3;
				
				scrollOffset =-currentWorld*(bw_w+bm);
				scrollCurrent = 0;
				
				currentWorld ++;
				
				scrollDest = -currentWorld*(bw_w+bm);
				
				unlocking_level = currentWorld;
				
			}
	}
}
