/*
 * Runs a game of 37 screens spread over nine Unity scenes, moving the player between them with a
 * shared open/close movie. Initialize does one-time service setup and then hands the active scene
 * to PrepareNewScene. PrepareNewScene finds that scene's screen objects by name, stores them in
 * mScreens at fixed global indices, hooks their finish event and calls SetScreen. SetScreen starts
 * a screen already in the loaded scene. If the index belongs to another scene, it destroys the
 * current scene's screens and loads that scene asynchronously, which leads back to
 * PrepareNewScene. When a screen finishes, OnScreenFinished records play time, saves, and plays
 * the movie's "close" sequence, whose stop callback opens the next screen.
 */
using UnityEngine;
using System.Collections;
using GAFInternal.Core;
using GAF.Core;
using GAF.Assets;
using GAF.MovieClips;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreensManager : Singleton<ScreensManager> {

	protected ScreensManager() {}

	/// <summary>
	/// Indexed by global screen number, 0 to 36; only the slots of the loaded scene hold objects,
	/// the others are nulled by PrepareToUnloadScene.
	/// </summary>
	GameObject[] mScreens;




	/// <summary>
	/// Besides forcing the first load, -1 also tells SetScreen there is no previous screen to
	/// deactivate.
	/// </summary>
	public int currentScreen = -1; //start at -1 to force loading first screen

	public GAFBakedMovieClip mOpeningMovie;

	/// <summary>
	/// True from the moment a screen is opened until OnScreenFinished; while it is true, the end of
	/// the "close" sequence does not trigger SetScreen.
	/// </summary>
	bool mDuringScreen;

	/// <summary>
	/// Guards the one-time setup in Initialize, so later calls only reset the screen tracking
	/// fields.
	/// </summary>
	bool mBInitialized;

	/// <summary>
	/// Holds the target index from OnScreenFinished until the close movie stops and
	/// OnOpeningMovieStop passes it to SetScreen.
	/// </summary>
	int mNextScreenIndex;
	/// <summary>
	/// Also forwarded by PrepareNewScene after a scene load; false until the first screen finishes.
	/// </summary>
	bool mKeepBackgroundMusicNextScreenIndex;
	/// <summary>
	/// Passed to SetScreen as needToShowCheckpointAnimation, both from OnOpeningMovieStop and from
	/// PrepareNewScene.
	/// </summary>
	bool mGameWasSaved;

	public GameObject mGameMenuCanvas;
	public PauseMenuScript mGameMenuCanvasScript;
	Animator mGameMenuCanvasAnimator;

	//Layout stuff
	GameObject mBadClickImage;
	GameObject mGoodUICircleImage;


	/// <summary>
	/// setting total screen play time counter
	/// </summary>
	float mTotalScreenTimeCounter = 0;


	/// <summary>
	/// Null until SetScreen activates a screen; pic hint, binocular hint and currentScreenName all
	/// read it.
	/// </summary>
	ScreenBaseScript mCurrentScreenScript = null;

	GameObject mAllGameObject;


	/// <summary>
	/// True while the privacy popup opened by Initialize is showing, cleared by
	/// OnPrivacyPolicyClosed.
	/// </summary>
	public bool PrivacyPolicyShown
	{
		get
		{
			return mPrivacyPolicyShown;
		}
		set
		{
			mPrivacyPolicyShown = value;
		}
	}


	bool mPrivacyPolicyShown = false;

	/// <summary>
	/// The object name of the screen shown now, set in SetScreen.
	/// </summary>
	public string currentScreenName
	{
		get
		{
			// Only valid after SetScreen has started a screen; before that, and right after
			// Initialize, the script reference is null.
			return mCurrentScreenScript.name;
		}
	}



	/// <summary>
	/// Each call resets the screen tracking; only the first call also loads the movie, signs in,
	/// sets language, initializes services and data, and prepares the active scene.
	/// </summary>
	public void Initialize()
	{
		mDuringScreen = false;
		currentScreen = -1;
		mCurrentScreenScript = null;

		if (!mBInitialized)
		{
			mBInitialized = true;

			// The movie is kept across scene loads because every transition plays its "close" and
			// "open" sequences, and its stop event drives OnOpeningMovieStop.
			mOpeningMovie = ((GameObject)Instantiate(Resources.Load("open_close_baked", typeof(GameObject)))).GetComponent<GAF.Core.GAFBakedMovieClip>();
			mOpeningMovie.on_stop_play += OnOpeningMovieStop;
			DontDestroyOnLoad(mOpeningMovie.gameObject);


			//Initialize play services/ social network services
		    GooglePlayGames.PlayGamesPlatform.Activate();
		    Singleton<SocialServicesHelper>.Instance.SignIn(false);


			//set language
			Debug.Log("Current language: " + Application.systemLanguage);
			LangScript.setLanguage(Application.systemLanguage.ToString());

			//Initialize FB and load game data
			Singleton<FBUtils>.Instance.Initialize();

			Singleton<MyIAPManager>.Instance.Initialize();

			Singleton<SupersonicUtils>.Instance.Initialize();

			//load game data
			Singleton<GameManager>.Instance.Initialize();

			//send analytic event for new users
			bool bWasFirstTime = Singleton<GameManager>.Instance.playerData.general.isFirstTime;
			// bWasFirstTime was read before the flag is cleared and saved below, so the server
			// update still receives the original first-launch value.
			if(Singleton<GameManager>.Instance.playerData.general.isFirstTime)
			{
				Singleton<GameManager>.Instance.playerData.general.isFirstTime = false;
				Singleton<GameManager>.Instance.SaveData();
				Singleton<AnalyticsUtils>.Instance.SendABTestingInit(Singleton<GameManager>.Instance.playerData.general.ABNumber);
			}


			//check if we need to show privacy policy
			if(!Singleton<GameManager>.Instance.playerData.general.privacyPolicyAgreed)
			{
				//show policy and wait until he clicks agree
				Singleton<EventManagerScript>.Instance.StartListening("event_privacyPopupClosed", OnPrivacyPolicyClosed);
				PrivacyPolicyShown = true;

				//show privacy popup
				Instantiate(Resources.Load("PrivacyPolicyCanvas", typeof(GameObject)));
			}

		    // Registered before StartCoroutine, which runs the coroutine up to its first yield
		    // right away.
		    Singleton<EventManagerScript>.Instance.StartListening("event__serverTransactionFinished", OnServerTransactionFinished);
			StartCoroutine(Singleton<ServerUtilsScript>.Instance.UpdataDataFromServer(bWasFirstTime));


			// Scene1 starts at screen 0; any other scene starts at the first index of its own
			// range, for example Scene6 gives 10 and Scene7 gives 17, the same ranges
			// PrepareToUnloadScene uses.
			if(SceneManager.GetActiveScene().name == "Scene1")
			{
				PrepareNewScene("Scene1", 0);
			}
			else//scene1 is the first scene, any other scene is started directly only for debug
			{
				

				Debug.Log("We are on scene (" + SceneManager.GetActiveScene().name + "), this is only for debug purpose!!!");
				// PrepareNewScene creates this canvas only when it is null, so on this path the
				// one made here is reused.
				mGameMenuCanvas = ((GameObject)Instantiate(Resources.Load("GameMenuCanvas", typeof(GameObject))));
				mGameMenuCanvasScript = mGameMenuCanvas.GetComponent<PauseMenuScript>();
				mGameMenuCanvasAnimator = mGameMenuCanvas.GetComponent<Animator>();

				AppConfigurationScript.SHOW_UI_MARKS = true;

				int newScreenindex = 0;
				if(SceneManager.GetActiveScene().name == "Scene2")
				{
					newScreenindex = 2;
				}
				else if(SceneManager.GetActiveScene().name == "Scene3")
				{
					newScreenindex = 4;
				}
				else if(SceneManager.GetActiveScene().name == "Scene4")
				{
					newScreenindex = 6;
				}
				else if(SceneManager.GetActiveScene().name == "Scene5")
				{
					newScreenindex = 8;
				}
				else if(SceneManager.GetActiveScene().name == "Scene6")
				{
					newScreenindex = 10;
				}
				else if(SceneManager.GetActiveScene().name == "Scene7")
				{
					newScreenindex = 17;
				}
				else if(SceneManager.GetActiveScene().name == "Scene8")
				{
					newScreenindex = 28;
				}
				else if(SceneManager.GetActiveScene().name == "Scene9")
				{
					newScreenindex = 34;
				}

				PrepareNewScene(SceneManager.GetActiveScene().name, newScreenindex);
			}
		}

	}


	/// <summary>
	/// Unsubscribes so it runs once, then saves the agreement so later launches skip the popup.
	/// </summary>
	void OnPrivacyPolicyClosed(object obj)
	{
		Singleton<EventManagerScript>.Instance.StopListening("event_privacyPopupClosed", OnPrivacyPolicyClosed);
		PrivacyPolicyShown = false;

		Singleton<GameManager>.Instance.playerData.general.privacyPolicyAgreed = true;
		Singleton<GameManager>.Instance.SaveData();
	}

	public bool IsCurrentScreenAfterDLC()
	{
		if(mCurrentScreenScript != null)
		{
			// Index 8 is the first screen of Scene5; any later index gives true, and false is
			// returned while no screen has started.
			if(this.currentScreen >= 8)
			{
				return true;
			}
		}

		return false;
	}


	void OnServerTransactionFinished(object obj)
	{
		// One-shot listener; if the server data marks the user as blocked, a block canvas is
		// created showing the stored message.
		Singleton<EventManagerScript>.Instance.StopListening("event__serverTransactionFinished", OnServerTransactionFinished);

		if(Singleton<GameManager>.Instance.playerData.blockUser.blockUser)
		{
			Debug.Log("Blocking user with reason: " + Singleton<GameManager>.Instance.playerData.blockUser.blockMessage);
			//show block user popup
			GameObject blockScreenObj = ((GameObject)Instantiate(Resources.Load("BlockUserCanvas", typeof(GameObject))));
			BlockUserCanvasScript blockScript = blockScreenObj.GetComponent<BlockUserCanvasScript>();
			blockScript.SetMessage(Singleton<GameManager>.Instance.playerData.blockUser.blockMessage);
		}
	}




	void OnOpeningMovieStop(IGAFMovieClip movieClip)
	{
		// The movie reports the end of any sequence, so the sequence name is checked; only a
		// finished "close" while no screen is running advances to the stored next screen.
		string startSequence = movieClip.sequenceIndexToName(movieClip.getCurrentSequenceIndex());

		if (!mDuringScreen && startSequence == "close")
		{
			//start opening screen for the next screen

			SetScreen(mNextScreenIndex, mKeepBackgroundMusicNextScreenIndex, mGameWasSaved);

		}

			
	}

	/// <summary>
	/// screen finished, close it
	/// </summary>
	void OnScreenFinished(bool needToSaveGame, int nextScreenIndex, bool keepBackgroundMusic)
	{
		//compute total game play time for this screen
		float screenPlayTime = Time.time - this.mTotalScreenTimeCounter;
		// Example: a screen started at Time.time 12.0 and finished at 47.456 adds 35.456 seconds;
		// the next line rounds the total to hundredths, 35.456 becomes 3545.6, then 3546, then
		// 35.46.
		Singleton<GameManager>.Instance.playerData.general.totalGameTimePlayed += screenPlayTime;
		Singleton<GameManager>.Instance.playerData.general.totalGameTimePlayed = Mathf.Round(Singleton<GameManager>.Instance.playerData.general.totalGameTimePlayed * 100f) / 100f; //round to convert to %.2f
		Debug.Log("Screen " + (currentScreen+1) + " finished, Total game play time: " + Singleton<GameManager>.Instance.playerData.general.totalGameTimePlayed + " sec ");

		// Runs before SaveData below, so a newly set FB event flag is saved in the same write.
		CheckTotalGamePlayTime();

		// An index of -1 means advance by one, for example from 5 to 6; 6 belongs to Scene4, so
		// SetScreen will load that scene.
		if(nextScreenIndex != -1)
		{
			mNextScreenIndex = nextScreenIndex;
		}
		else
		{
			mNextScreenIndex = currentScreen + 1; //go to next screen
		}

		// lastScreenPlayed changes only when the caller asks, but SaveData runs either way so the
		// play time is always written.
		if(needToSaveGame)
		{
			Singleton<GameManager>.Instance.playerData.general.lastScreenPlayed = mNextScreenIndex;
		}
		Singleton<GameManager>.Instance.SaveData();



		mKeepBackgroundMusicNextScreenIndex = keepBackgroundMusic;
		mGameWasSaved = needToSaveGame;

		// Clearing the flag before starting "close" is what lets OnOpeningMovieStop open the next
		// screen when that sequence ends.
		mDuringScreen = false;

		mOpeningMovie.setSequence("close", true);

	}





	void PrepareScreen(GameObject screen)
	{
		Debug.Log("Preparing screen: " + screen.name);
		// Subscribing here and deactivating keeps each screen hidden until SetScreen activates it
		// by index.
		ScreenBaseScript bs = screen.GetComponent<ScreenBaseScript>();
		//do event registration (related to closing the screen
		bs.on_screen_finish += OnScreenFinished;


		screen.SetActive(false);

	}

	void UnloadScreen(GameObject screen)
	{
		Debug.Log("Unloading screen: " + screen.name);
		// Unsubscribing before Destroy keeps the manager's handler off the destroyed screen's
		// event.
		ScreenBaseScript bs = screen.GetComponent<ScreenBaseScript>();
		//do event unregistration
		bs.on_screen_finish -= OnScreenFinished;

		//destroy it
		GameObject.Destroy(screen);
	}


	void PrepareToUnloadScene()
	{
		// Picks the index range by the still-active scene name, the same ranges PrepareNewScene
		// fills, and nulls the slots so no destroyed objects stay in mScreens.
		if(SceneManager.GetActiveScene().name == "Scene1")
		{
			UnloadScreen(mScreens[0]);
			UnloadScreen(mScreens[1]);
			mScreens[0] = null;
			mScreens[1] = null;
		}
		else if(SceneManager.GetActiveScene().name == "Scene2")
		{
			UnloadScreen(mScreens[2]);
			UnloadScreen(mScreens[3]);
			mScreens[2] = null;
			mScreens[3] = null;
		}
		else if(SceneManager.GetActiveScene().name == "Scene3")
		{
			UnloadScreen(mScreens[4]);
			UnloadScreen(mScreens[5]);
			mScreens[4] = null;
			mScreens[5] = null;
		}
		else if(SceneManager.GetActiveScene().name == "Scene4")
		{
			UnloadScreen(mScreens[6]);
			UnloadScreen(mScreens[7]);
			mScreens[6] = null;
			mScreens[7] = null;
		}
		else if(SceneManager.GetActiveScene().name == "Scene5")
		{
			UnloadScreen(mScreens[8]);
			UnloadScreen(mScreens[9]);
			mScreens[8] = null;
			mScreens[9] = null;
		}
		else if(SceneManager.GetActiveScene().name == "Scene6")
		{
			UnloadScreen(mScreens[10]);
			UnloadScreen(mScreens[11]);
			UnloadScreen(mScreens[12]);
			UnloadScreen(mScreens[13]);
			UnloadScreen(mScreens[14]);
			UnloadScreen(mScreens[15]);
			UnloadScreen(mScreens[16]);
			mScreens[10] = null;
			mScreens[11] = null;
			mScreens[12] = null;
			mScreens[13] = null;
			mScreens[14] = null;
			mScreens[15] = null;
			mScreens[16] = null;
		}
		else if(SceneManager.GetActiveScene().name == "Scene7")
		{
			UnloadScreen(mScreens[17]);
			UnloadScreen(mScreens[18]);
			UnloadScreen(mScreens[19]);
			UnloadScreen(mScreens[20]);
			UnloadScreen(mScreens[21]);
			UnloadScreen(mScreens[22]);
			UnloadScreen(mScreens[23]);
			UnloadScreen(mScreens[24]);
			UnloadScreen(mScreens[25]);
			UnloadScreen(mScreens[26]);
			UnloadScreen(mScreens[27]);
			mScreens[17] = null;
			mScreens[18] = null;
			mScreens[19] = null;
			mScreens[20] = null;
			mScreens[21] = null;
			mScreens[22] = null;
			mScreens[23] = null;
			mScreens[24] = null;
			mScreens[25] = null;
			mScreens[26] = null;
			mScreens[27] = null;
		}
		else if(SceneManager.GetActiveScene().name == "Scene8")
		{
			UnloadScreen(mScreens[28]);
			UnloadScreen(mScreens[29]);
			UnloadScreen(mScreens[30]);
			UnloadScreen(mScreens[31]);
			UnloadScreen(mScreens[32]);
			UnloadScreen(mScreens[33]);
			mScreens[28] = null;
			mScreens[29] = null;
			mScreens[30] = null;
			mScreens[31] = null;
			mScreens[32] = null;
			mScreens[33] = null;
		}
		else if(SceneManager.GetActiveScene().name == "Scene9")
		{
			UnloadScreen(mScreens[34]);
			UnloadScreen(mScreens[35]);
			UnloadScreen(mScreens[36]);
			mScreens[34] = null;
			mScreens[35] = null;
			mScreens[36] = null;
		}
	}
		
	/// <summary>
	/// Does nothing when the index equals currentScreen; showDelay 0 opens the screen at once, any
	/// other value waits that many seconds in StartScreenDelayed.
	/// </summary>
	public void SetScreen(int newScreenindex, bool keepBackgroundMusicNextScreenIndex = false, bool needToShowCheckpointAnimation = false, float showDelay = 0.0f)
	{
		//do not reload current screen
		if(currentScreen != newScreenindex)
		{
			Debug.Log("Screen changed from: " + currentScreen + " to: " + newScreenindex);//show on going animation

			//collect memory
			System.GC.Collect();

			ShowOnGoingAnimation();


			// The old screen is told it will close before it is deactivated, and this happens for
			// both same-scene and cross-scene moves.
			if(currentScreen != -1)
			{
				ScreenBaseScript curScreenScript = mScreens[currentScreen].GetComponent<ScreenBaseScript>();
				//let the screen know that we are going to close it
				curScreenScript.OnPrepareToCloseScreen();
				mScreens[currentScreen].SetActive(false);
			}

			// Each index range maps to one scene, 0-1 Scene1 up to 34-36 Scene9; when the target
			// lies outside the active scene, the index is recorded, the old screens are destroyed
			// and LoadNewScene takes over, returning early.
			if(newScreenindex == 0 || newScreenindex == 1)
			{
				if(SceneManager.GetActiveScene().name != "Scene1")
				{	
					currentScreen = newScreenindex;
					PrepareToUnloadScene();

					StartCoroutine(LoadNewScene("Scene1", newScreenindex));
					return;
				}						
			}
			else if(newScreenindex == 2 || newScreenindex == 3)
			{
				if(SceneManager.GetActiveScene().name != "Scene2")
				{				
					currentScreen = newScreenindex;
					PrepareToUnloadScene();

					StartCoroutine(LoadNewScene("Scene2", newScreenindex));
					return;
				}	
			}
			else if(newScreenindex == 4 || newScreenindex == 5)
			{
				if(SceneManager.GetActiveScene().name != "Scene3")
				{
					currentScreen = newScreenindex;
					PrepareToUnloadScene();

					StartCoroutine(LoadNewScene("Scene3", newScreenindex));
					return;
				}
			}
			else if(newScreenindex == 6 || newScreenindex == 7)
			{
				if(SceneManager.GetActiveScene().name != "Scene4")
				{
					currentScreen = newScreenindex;
					PrepareToUnloadScene();

					StartCoroutine(LoadNewScene("Scene4", newScreenindex));
					return;
				}	
			}
			else if(newScreenindex == 8 || newScreenindex == 9)
			{
				if(SceneManager.GetActiveScene().name != "Scene5")
				{
					currentScreen = newScreenindex;
					PrepareToUnloadScene();

					StartCoroutine(LoadNewScene("Scene5", newScreenindex));
					return;
				}	
			}
			else if(newScreenindex >= 10 && newScreenindex <= 16)
			{
				if(SceneManager.GetActiveScene().name != "Scene6")
				{
					currentScreen = newScreenindex;
					PrepareToUnloadScene();

					StartCoroutine(LoadNewScene("Scene6", newScreenindex));
					return;
				}	
			}
			else if(newScreenindex >= 17 && newScreenindex <= 27)
			{
				if(SceneManager.GetActiveScene().name != "Scene7")
				{
					currentScreen = newScreenindex;
					PrepareToUnloadScene();

					StartCoroutine(LoadNewScene("Scene7", newScreenindex));
					return;
				}	
			}
			else if(newScreenindex >= 28 && newScreenindex <= 33)
			{
				if(SceneManager.GetActiveScene().name != "Scene8")
				{
					currentScreen = newScreenindex;
					PrepareToUnloadScene();

					StartCoroutine(LoadNewScene("Scene8", newScreenindex));
					return;
				}	
			}
			else if(newScreenindex >= 34 && newScreenindex <= 36)
			{
				if(SceneManager.GetActiveScene().name != "Scene9")
				{
					currentScreen = newScreenindex;
					PrepareToUnloadScene();

					StartCoroutine(LoadNewScene("Scene9", newScreenindex));
					return;
				}	
			}

			// Reached only when the target screen is in the active scene.
			currentScreen = newScreenindex;


			// Pipe audio is loaded for indices 10 to 27 and unloaded at 9 or 28, the neighbours of
			// that range, so stepping from 27 to 28 releases it.
			if(newScreenindex >= 10 && newScreenindex <= 27)
			{
				//loading pipe animation sounds (Screen 10 - 27)
				Singleton<AudioManager>.Instance.PreparePipesAudio();
			}
			else if(newScreenindex == 9|| newScreenindex == 28)
			{
				Singleton<AudioManager>.Instance.UnLoadPipesAudio();
			}
				


			if(!keepBackgroundMusicNextScreenIndex)
			{
				Singleton<AudioManager>.Instance.StopBackgroundMusic();
			}
				
			Singleton<AudioManager>.Instance.StopAllSound();

			Singleton<AudioManager>.Instance.PrepareAudioForScreen(keepBackgroundMusicNextScreenIndex);



			mScreens[newScreenindex].SetActive(true);
			
			Debug.Log("Starting screen: " + newScreenindex);

			// Stored here and in GameManager so both measure play time from the same start.
			mTotalScreenTimeCounter = Time.time;//measure play time this screen
			Singleton<GameManager>.Instance.screenTimeCounter = mTotalScreenTimeCounter;

			//Reset pic hint
			SetPicHintActive(false);
			SetBinocularHintActive(false);

			// Kept in mCurrentScreenScript for the hint handlers and currentScreenName until the
			// next screen starts.
			mCurrentScreenScript = mScreens[newScreenindex].GetComponent<ScreenBaseScript>();

			// The delayed branch runs the same steps after waiting; PrepareNewScene passes 0 for
			// Scene1 and Scene2 and 1.0 for the other scenes.
			if(showDelay == 0.0f)
			{
				//make sure the all game object is in the correct place
				mAllGameObject.transform.position = Vector2.zero;


				//give the opportunity to the screen script to check if user need to start screen from checkpoint
				mCurrentScreenScript.CheckStartScreen(needToShowCheckpointAnimation);

				HideOnGoingAnimation();


				//open the screen
				mOpeningMovie.setSequence("open", true);

				// Set last, after the "open" sequence starts, so the screen counts as running only
				// once it is opened.
				mDuringScreen = true;
			}
			else
			{
				Debug.Log("Show delay for this scene is: " + showDelay);

				StartCoroutine(StartScreenDelayed(showDelay, needToShowCheckpointAnimation));

			}

		}
	}


	/// <summary>
	/// Repeats the immediate branch of SetScreen after the wait; the two must stay in step.
	/// </summary>
	IEnumerator StartScreenDelayed(float showDelay, bool needToShowCheckpointAnimation)
	{
		yield return new WaitForSeconds(showDelay);

		//make sure the all game object is in the correct place
		mAllGameObject.transform.position = Vector2.zero;

		//give the opportunity to the screen script to check if user need to start screen from checkpoint
		mCurrentScreenScript.CheckStartScreen(needToShowCheckpointAnimation);
		HideOnGoingAnimation();		
		//open the screen
		mOpeningMovie.setSequence("open", true);

		mDuringScreen = true;
	}


	IEnumerator LoadNewScene(string sceneName, int newScreenindex)
	{
		Debug.Log("Loading new scene: " + sceneName);


		// Items are taken out before the single-mode load and re-added after PrepareNewScene, so
		// the player keeps them across the scene change.
		ItemsManager.GAME_ITEMS[] gameItems = Singleton<ItemsManager>.Instance.GetAllItems();
		Singleton<ItemsManager>.Instance.ClearItems();//clear items and give it back when moving to the new scene


		AsyncOperation newSceneAsyncLoad = null;





		newSceneAsyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);

		// Polls once per frame until the async load reports done, then sets up the new scene's
		// screens.
		while(!newSceneAsyncLoad.isDone)
		{			
			yield return new WaitForEndOfFrame();
		}

		Debug.Log("Loading scene finished");

		PrepareNewScene(sceneName, newScreenindex);


		//give the items back
		Singleton<ItemsManager>.Instance.AddItems(gameItems);
	}

	void PrepareNewScene(string sceneName, int newScreenindex)
	{
		// "All" is the root that SetScreen and StartScreenDelayed move back to the origin before a
		// screen opens.
		mAllGameObject = GameObject.Find("All");
		bool enableUpdateUI = true;
		float showDelay = 1.0f;



		if(mGameMenuCanvas == null)
		{
			mGameMenuCanvas = ((GameObject)Instantiate(Resources.Load("GameMenuCanvas", typeof(GameObject))));
			mGameMenuCanvasScript = mGameMenuCanvas.GetComponent<PauseMenuScript>();
			mGameMenuCanvasAnimator = mGameMenuCanvas.GetComponent<Animator>();
		}



		// Allocated once with 37 slots, indices 0 to 36, and reused by every later scene.
		if(mScreens == null)
		{			
			mScreens = new GameObject[37];
		}

		if(sceneName == "Scene1")
		{						
			showDelay = 0.0f; //no need for this scene
			// The game menu is hidden in Scene1 and shown in every other scene.
			mGameMenuCanvas.SetActive(false);


			mScreens[0] = GameObject.Find("OpeningScreen");
			mScreens[1] = GameObject.Find("IntroMovie");



			PrepareScreen(mScreens[0]);
			PrepareScreen(mScreens[1]);



		}
		else if(sceneName == "Scene2")
		{
			showDelay = 0.0f; //no need for this scene
			mGameMenuCanvas.SetActive(true);

			// From Scene2 on, index n holds the object named "Screen(n-1)", for example index 2 is
			// "Screen1" and index 36 is "Screen35".
			mScreens[2] = GameObject.Find("Screen1");
			mScreens[3] = GameObject.Find("Screen2");




			PrepareScreen(mScreens[2]);
			PrepareScreen(mScreens[3]);
		}



		else if(sceneName == "Scene3")
		{						
			mGameMenuCanvas.SetActive(true);

			mScreens[4] = GameObject.Find("Screen3");
			mScreens[5] = GameObject.Find("Screen4");





			PrepareScreen(mScreens[4]);
			PrepareScreen(mScreens[5]);
		}




		else if(sceneName == "Scene4")
		{						
			mGameMenuCanvas.SetActive(true);
			mScreens[6] = GameObject.Find("Screen5");
			mScreens[7] = GameObject.Find("Screen6");





			PrepareScreen(mScreens[6]);
			PrepareScreen(mScreens[7]);
		}



		else if(sceneName == "Scene5")
		{						
			mGameMenuCanvas.SetActive(true);
			mScreens[8] = GameObject.Find("Screen7");
			mScreens[9] = GameObject.Find("Screen8");






			PrepareScreen(mScreens[8]);
			PrepareScreen(mScreens[9]);
		}

		else if(sceneName == "Scene6")
		{						
			mGameMenuCanvas.SetActive(true);



			mScreens[10] = GameObject.Find("Screen9");
			mScreens[11] = GameObject.Find("Screen10");
			mScreens[12] = GameObject.Find("Screen11");
			mScreens[13] = GameObject.Find("Screen12");
			mScreens[14] = GameObject.Find("Screen13");
			mScreens[15] = GameObject.Find("Screen14");
			mScreens[16] = GameObject.Find("Screen15");






			PrepareScreen(mScreens[10]);
			PrepareScreen(mScreens[11]);
			PrepareScreen(mScreens[12]);
			PrepareScreen(mScreens[13]);
			PrepareScreen(mScreens[14]);
			PrepareScreen(mScreens[15]);
			PrepareScreen(mScreens[16]);
		}

		else if(sceneName == "Scene7")
		{						
			mGameMenuCanvas.SetActive(true);


			mScreens[17] = GameObject.Find("Screen16");
			mScreens[18] = GameObject.Find("Screen17");
			mScreens[19] = GameObject.Find("Screen18");
			mScreens[20] = GameObject.Find("Screen19");
			mScreens[21] = GameObject.Find("Screen20");
			mScreens[22] = GameObject.Find("Screen21");
			mScreens[23] = GameObject.Find("Screen22");
			mScreens[24] = GameObject.Find("Screen23");
			mScreens[25] = GameObject.Find("Screen24");
			mScreens[26] = GameObject.Find("Screen25");
			mScreens[27] = GameObject.Find("Screen26");





			PrepareScreen(mScreens[17]);
			PrepareScreen(mScreens[18]);
			PrepareScreen(mScreens[19]);
			PrepareScreen(mScreens[20]);
			PrepareScreen(mScreens[21]);
			PrepareScreen(mScreens[22]);
			PrepareScreen(mScreens[23]);
			PrepareScreen(mScreens[24]);
			PrepareScreen(mScreens[25]);
			PrepareScreen(mScreens[26]);
			PrepareScreen(mScreens[27]);
		}

		else if(sceneName == "Scene8")
		{
			// Scene8 and Scene9 pass false to PrepareUIPlacements; every other scene passes true.
			enableUpdateUI = false;


			mGameMenuCanvas.SetActive(true);


			mScreens[28] = GameObject.Find("Screen27");
			mScreens[29] = GameObject.Find("Screen28");
			mScreens[30] = GameObject.Find("Screen29");
			mScreens[31] = GameObject.Find("Screen30");
			mScreens[32] = GameObject.Find("Screen31");
			mScreens[33] = GameObject.Find("Screen32");



			PrepareScreen(mScreens[28]);
			PrepareScreen(mScreens[29]);
			PrepareScreen(mScreens[30]);
			PrepareScreen(mScreens[31]);
			PrepareScreen(mScreens[32]);
			PrepareScreen(mScreens[33]);
		}

		else if(sceneName == "Scene9")
		{
			enableUpdateUI = false;
			mGameMenuCanvas.SetActive(true);



			mScreens[34] = GameObject.Find("Screen33");
			mScreens[35] = GameObject.Find("Screen34");
			mScreens[36] = GameObject.Find("Screen35");



			PrepareScreen(mScreens[34]);
			PrepareScreen(mScreens[35]);
			PrepareScreen(mScreens[36]);
		}




		mGameMenuCanvasScript.PrepareUIPlacements(enableUpdateUI);
		// Uses the music and save flags left by the last OnScreenFinished; on the first start both
		// are still false.
		SetScreen(newScreenindex, mKeepBackgroundMusicNextScreenIndex, mGameWasSaved, showDelay);
	}





	/// <summary>
	/// Clears states, hides both hint buttons and empties items, then finishes the current screen
	/// with next index 0 without updating lastScreenPlayed.
	/// </summary>
	public void GoToMainMenu()
	{
		//clear all temp game states, we will load a new scene that might have similar levels with unexpected states (like game state)
		Singleton<GameManager>.Instance.ClearAllStates();

		mGameMenuCanvasScript.SetPicHintActive(false);
		mGameMenuCanvasScript.SetBinocularHintActive(false);
		Singleton<ItemsManager>.Instance.ClearItems();
		OnScreenFinished(false, 0, false);

	}



	#region Layout Animation


	public void ShowOnGoingAnimation()
	{
		// The ongoing animation uses layer 0, click feedback layer 1 and the checkpoint layer 2; a
		// normalized time of 0 restarts the state each call.
		mGameMenuCanvasAnimator.Play("OnGoingShow", 0, 0);
	}

	public void HideOnGoingAnimation()
	{
		mGameMenuCanvasAnimator.Play("OnGoingHide", 0, 0);		
	}

	public void ShowBadUIClick(Vector3 position)
	{
		mGameMenuCanvasAnimator.Play("BadUIClickAnimation", 1, 0);//use layer 1

		//get bad click image
		if(mBadClickImage == null)
		{
			// Looked up by name on first use and then cached.
			mBadClickImage = GameObject.Find("BadClickImage");
		}

		mBadClickImage.transform.position = position;
	}


	public void ShowCheckpointAnimation()
	{
		mGameMenuCanvasAnimator.Play("CheckPointNoTextAnimation", 2, 0);//use layer 2
	}


	public void ShowGoodIClick(Vector3 position)
	{
		mGameMenuCanvasAnimator.Play("GoodUIClickAnimation", 1, 0);//use layer 1




		//get good click image
		if(mGoodUICircleImage == null)
		{
			mGoodUICircleImage = GameObject.Find("GoodUICircleImage");
		}

		mGoodUICircleImage.transform.position = position;
	}


	#endregion



	private void CheckTotalGamePlayTime() 
	{


	    // Sends the FB event once: after the total exceeds the configured minimum, the saved flag
	    // blocks any repeat.
	    if(Singleton<GameManager>.Instance.playerData.general.totalGameTimePlayed > AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC)
	    {
	        if(!Singleton<GameManager>.Instance.playerData.general.fbMinTimeEventSent)
	        {
	            //user played at least the minimum time, tell facebook
	            Debug.Log("Sending min time for game play event to FB (" + AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC + ")");
	            Singleton<GameManager>.Instance.playerData.general.fbMinTimeEventSent = true;
				Singleton<FBUtils>.Instance.SendUserPlayedMinTimeEvent(AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC);
	        }
	    }
	}


	/// <summary>
	/// called when the user presses the pic hint button
	/// </summary>
	public void OnPicHintPressed()
	{
		// Indices at or above the self-handled base go to the screen script; other non-zero
		// indices are shown by the menu canvas; 0 means no hint and sends nothing.
		int hintIndex = mCurrentScreenScript.GetPicHintIndex();
				
		if(hintIndex >= HintsManager.PIC_HINT_SELF_HANDLED_BASE_ID)
		{
			mCurrentScreenScript.HandleSelfPicHint(hintIndex);

			Singleton<AnalyticsUtils>.Instance.SendPicHIntActivated(mCurrentScreenScript.name, hintIndex);
		}
		else if(hintIndex != 0)
		{
			mGameMenuCanvasScript.ShowPicHint(mCurrentScreenScript.name, hintIndex);

			Singleton<AnalyticsUtils>.Instance.SendPicHIntActivated(mCurrentScreenScript.name, hintIndex);
		}
	}

	public void SetPicHintActive(bool isActive)
	{
		// SetScreen calls this and SetBinocularHintActive with false each time a screen starts.
		mGameMenuCanvasScript.SetPicHintActive(isActive);
	}


	public void ShowBinocularHint()
	{
		mCurrentScreenScript.ShowBinocularHint();
	}

	public void SetBinocularHintActive(bool isActive)
	{
		mGameMenuCanvasScript.SetBinocularHintActive(isActive);
	}




	public void ShowHintButtons(bool bShow)
	{
		mGameMenuCanvasScript.ShowHintButtons(bShow);
	}
}
