using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALVERO.Core;
using DALVERO.SharedCore;

/// <summary>
/// Drives the nights of the house and keeps the game clock. A night starts with the house, its
/// monsters, pages, doors and books set as that night wants them; while it is played its clock
/// runs and its events are polled; it ends won (the book's monster captured: the victory events
/// run), or lost (a monster gets the player: the scare, then the retry dialog). The night's texts
/// are shown one after another as subtitles.
/// Night events are polled in Update, which must come before Night.Update in a frame (Night.Update
/// clears Monster.summonVolume), so this object comes before the nights in the scene.
/// </summary>
public class Progression : MonoBehaviour
{
	enum State
	{
		None,
		Playing,
		Caught,
		JumpScare,
		Dead,
		Victory
	}

	/// <summary>
	/// A text shown as a subtitle for a time, with its voice-over. A night action waiting on it
	/// completes when it goes.
	/// </summary>
	class Subtitle
	{
		public LocalizedStringEntry text;
		public string vo;
		public float time;
		public NightAction action;
	}

	static Progression _instance;
	public static Progression instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (Progression) FindObjectOfType(typeof(Progression));
			}
			return _instance;
		}
	}

	/// <summary>
	/// The night the level starts at, set by the menu before it loads the level. Below 0 keeps the
	/// level's own night.
	/// </summary>
	public static int startingNight = -1;

	public int night;
	public bool paused;
	[Tooltip("The level's UI, holding Canvas/Peek Stick and Canvas/Options Button")]
	public GameObject uiRef;
	[Tooltip("Types the victory title and texts line by line, where the level has one")]
	public Prolog.TypewriterScreen victoryScreen;
	[Tooltip("The dialog offered when a monster got the player")]
	public AssetManagerRef shareYourScareDialog = new AssetManagerRef("_UI_ShareYourScareDialog");
	[Tooltip("Seconds a text stays up when its event gives none")]
	public float textTime = 4f;
	[Tooltip("Seconds between the letters of a subtitle")]
	public float typingDelay = 0.05f;
	[Tooltip("The flash, camera by camera, every lightningInterval seconds of a night")]
	public List<LightningSegment> lightning = new List<LightningSegment>();
	public float lightningInterval = 30f;

	internal bool bookComplete;
	/// <summary>
	/// Seconds in the current state (playing, victory, caught...).
	/// </summary>
	internal float stateTimer;

	State state = State.None;
	Night[] nights;
	Night current;
	Door[] doors;
	BurnedBook[] burnedBooks;
	Collectible[] collectibles;
	List<Collectible> looseCollectibles = new List<Collectible>();
	JumpScareCam scareCam;
	Monster.Type scareType;
	Texture2D scareSnapshot;
	PoolRef dialog;
	Queue<Subtitle> subtitles = new Queue<Subtitle>();
	Subtitle subtitle;
	float subtitleTimer;

	/// <summary>
	/// The house is gathered while all of it is active, so books and doors hidden later are still
	/// reset.
	/// </summary>
	void Awake()
	{
		_instance = this;
		if (startingNight >= 0)
			night = startingNight;
		nights = FindObjectsOfType<Night>();
		doors = FindObjectsOfType<Door>();
		burnedBooks = FindObjectsOfType<BurnedBook>();
		collectibles = FindObjectsOfType<Collectible>();
	}

	void Start()
	{
		StartNight();
	}

	void Update()
	{
		if (paused)
			return;
		float dt = GetDeltaTime();
		stateTimer += dt;
		UpdateSubtitle(dt);
		switch (state)
		{
			case State.Playing:
				current.timeOfNight += dt;
				UpdateLightning(dt);
				current.UpdateNightEvents();
				if (!bookComplete && IsAllPagesCollected())
				{
					bookComplete = true;
					ShowText(current.bookCompleteLoc, current.bookCompleteVO);
				}
				break;
			case State.Victory:
				current.UpdateVictoryEvents();
				break;
			case State.JumpScare:
				if (scareCam == null || stateTimer > scareCam.duration)
					Dead();
				break;
			case State.Dead:
				// Without a dialog to choose from, the night starts again once its text is read.
				if (!dialog.isValid && stateTimer > textTime)
					RetryButton();
				break;
		}
	}

	/// <summary>
	/// The game's clock for this frame: 0 while paused.
	/// </summary>
	public float GetDeltaTime()
	{
		return paused ? 0f : Time.deltaTime;
	}

	/// <summary>
	/// Tonight's Night: the one whose night is the current night number.
	/// </summary>
	public Night GetNight()
	{
		return current != null ? current : FindNight(night);
	}

	Night FindNight(int n)
	{
		if (nights == null)
			return null;
		for (int i = 0; i < nights.Length; i++)
		{
			if (nights[i] != null && nights[i].night == n)
				return nights[i];
		}
		return null;
	}

	public bool IsPlaying()
	{
		return state == State.Playing;
	}

	public bool IsVictory()
	{
		return state == State.Victory;
	}

	/// <summary>
	/// True once the player holds as many pages as tonight needs.
	/// </summary>
	public bool IsAllPagesCollected()
	{
		Night n = GetNight();
		return n != null && CollectionManager.instance.GetNumCollected("page") >= n.pagesToWin;
	}

	/// <summary>
	/// True while the player is in the room the night started in (or was last, while moving).
	/// </summary>
	public bool InFirstRoom()
	{
		PlayerNodeController pnc = PlayerNodeController.instance;
		PlayerNode pn = pnc.currentNode != null ? pnc.currentNode : pnc.lastNode;
		Night n = GetNight();
		return pn != null && n != null && pn.room == n.startingRoom;
	}

	/// <summary>
	/// Pauses the game, or resumes it when paused.
	/// </summary>
	public void Pause()
	{
		paused = !paused;
	}

	public void EnableUI(bool b)
	{
		if (uiRef != null)
			uiRef.SetActive(b);
	}

	/// <summary>
	/// Starts the current night: tonight's Night alone is enabled, the house is set for it, the
	/// player is put at its start and its chapter and intro are shown.
	/// </summary>
	void StartNight()
	{
		current = FindNight(night);
		for (int i = 0; i < nights.Length; i++)
		{
			if (nights[i] != null)
				nights[i].enabled = nights[i] == current;
		}
		if (current == null)
		{
			Debug.LogError("There is no Night " + night + " in the level");
			state = State.None;
			return;
		}

		paused = false;
		bookComplete = false;
		ClearSubtitles();
		if (scareCam != null)
			scareCam.Hide();
		scareCam = null;
		DespawnDialog();
		if (victoryScreen != null && victoryScreen.gameObject.activeSelf)
			victoryScreen.Hide();

		foreach (Monster m in Monster.MonsterArray)
		{
			if (m != null && m.gameObject.activeSelf)
				m.Restart();
		}
		Monster.summonVolume = 0;
		for (int i = 0; i < looseCollectibles.Count; i++)
		{
			if (looseCollectibles[i] != null)
				looseCollectibles[i].gameObject.SetActive(false);
		}
		looseCollectibles.Clear();
		// A page or book read last time turned its LookyLoo off.
		for (int i = 0; i < collectibles.Length; i++)
			EnableLookyLoo(collectibles[i]);
		CollectionManager.instance.Reset();
		for (int i = 0; i < doors.Length; i++)
		{
			if (doors[i] != null)
				doors[i].StartOver();
		}
		for (int i = 0; i < burnedBooks.Length; i++)
		{
			EnableLookyLoo(burnedBooks[i]);
			if (burnedBooks[i] != null)
				burnedBooks[i].StartOver();
		}
		MagicBook book = MagicBook.instance;
		if (book != null)
		{
			book.gameObject.SetActive(true);
			book.Restart();
		}
		Player player = FindObjectOfType<Player>();
		if (player != null)
			player.Release();

		current.Restart();
		state = State.Playing;
		stateTimer = 0;
		EnableUI(true);
		ShowText(current.chapterTextRef, null);
		ShowText(current.introTextRef, current.introVO);
	}

	void EnableLookyLoo(Component c)
	{
		if (c == null)
			return;
		LookyLoo loo = c.GetComponent<LookyLoo>();
		if (loo != null)
			loo.enabled = true;
	}

	/// <summary>
	/// Leaving tonight: its spawned prefabs go, and so do the dialog, the scare and the texts.
	/// </summary>
	public void LeaveLevel()
	{
		DespawnDialog();
		if (current != null)
			current.ExitNight();
		ClearSubtitles();
		if (scareCam != null)
			scareCam.Hide();
		scareCam = null;
		state = State.None;
		paused = false;
		EnableUI(false);
	}

	/// <summary>
	/// The night is done: on to the next one, or back to the menu after the last.
	/// </summary>
	public void AdvanceNight()
	{
		if (current != null)
			current.ExitNight();
		night++;
		if (FindNight(night) == null)
		{
			BackToMainMenu();
			return;
		}
		StartNight();
	}

	/// <summary>
	/// Plays the same night again.
	/// </summary>
	public void RetryButton()
	{
		DespawnDialog();
		if (current != null)
			current.ExitNight();
		StartNight();
	}

	public void BackToMainMenu()
	{
		Monster.DestroyList();
		LeaveLevel();
		LevelUtil.LoadLevel("main");
	}

	/// <summary>
	/// A monster was captured or killed. Capturing the book's monster wins the night.
	/// </summary>
	public void CaptureMonster(Monster m)
	{
		Night n = GetNight();
		if (n == null)
			return;
		n.CaptureMonster(m);
		if (n.DetermineWin() && !IsVictory())
			Win();
	}

	/// <summary>
	/// Tonight is won: the victory events run from now, timed by stateTimer, and the victory title
	/// and texts are shown: typed on the victory screen, else as subtitles.
	/// </summary>
	public void Win()
	{
		if (IsVictory())
			return;
		state = State.Victory;
		stateTimer = 0;
		ClearSubtitles();
		Night n = GetNight();
		if (victoryScreen != null)
		{
			victoryScreen.Show(n.victoryTitle, n.victoryTexts, () => victoryScreen.Hide());
			return;
		}
		ShowText(n.victoryTitle, null);
		for (int i = 0; i < n.victoryTexts.Count; i++)
			ShowText(n.victoryTexts[i], null);
	}

	/// <summary>
	/// A monster has the player: the night stops and the controls go.
	/// </summary>
	public void Pounce()
	{
		if (!IsPlaying())
			return;
		state = State.Caught;
		stateTimer = 0;
		EnableUI(false);
	}

	/// <summary>
	/// The monster's scare is shown for its duration; then the player may retry.
	/// </summary>
	public void JumpScare(JumpScareCam cam, Monster.Type type)
	{
		if (!IsPlaying() && state != State.Caught)
			return;
		state = State.JumpScare;
		stateTimer = 0;
		scareCam = cam;
		scareType = type;
		scareSnapshot = null;
		Debug.Log(type + " got the player on night " + night);
		if (cam != null)
		{
			cam.Show();
			TakeScareSnapshot(cam.duration * 0.5f);
		}
	}

	/// <summary>
	/// The player's face halfway through the scare, from the front camera, for the share dialog.
	/// </summary>
	void TakeScareSnapshot(float delay)
	{
		DeviceCamera deviceCamera = DeviceCamera.instance;
		deviceCamera.StartCamera(DeviceCamera_WebCamTexture.CameraPosition.FRONT, () => deviceCamera.TakeSnapshotAfterDelay(delay, snapshot =>
		{
			scareSnapshot = snapshot;
			deviceCamera.StopCamera();
		}), error => Debug.LogError(error));
	}

	/// <summary>
	/// After the scare: the night's restart text and voice, and the dialog to retry, share or leave,
	/// showing the snapshot of the scare when the camera took one.
	/// </summary>
	void Dead()
	{
		if (scareCam != null)
			scareCam.Hide();
		scareCam = null;
		state = State.Dead;
		stateTimer = 0;
		ClearSubtitles();
		ShowText(current.restartLoc, current.restartVO);
		EnableUI(true);
		DeviceCamera.instance.StopCamera();
		if (shareYourScareDialog.IsValid)
			dialog = PoolObject.Spawn(shareYourScareDialog, Vector3.zero, Quaternion.identity, uiRef != null ? uiRef.transform : null);
		Prolog.ShareYourScareDialog share = dialog.GetPoolObject<Prolog.ShareYourScareDialog>();
		if (share != null)
		{
			share.SetShareTarget(scareSnapshot != null ? Prolog.ShareYourScareDialog.ShareTarget.Photo : Prolog.ShareYourScareDialog.ShareTarget.Video);
			share.SetCustomSnapshotTexture(scareSnapshot, true, scareType);
			share.ShowMainPanel();
		}
	}

	void DespawnDialog()
	{
		if (dialog.isValid)
			dialog.Despawn();
		dialog = default(PoolRef);
	}

	public void AddLooseCollectible(Collectible c)
	{
		if (c != null && !looseCollectibles.Contains(c))
			looseCollectibles.Add(c);
	}

	/// <summary>
	/// Every collectible calls this once collected; those not dropped loose are not listed.
	/// </summary>
	public void RemoveLooseCollectible(Collectible c)
	{
		looseCollectibles.Remove(c);
	}

	/// <summary>
	/// A night event's subtitle: shown for time seconds (textTime when 0), and the action completes
	/// when it goes.
	/// </summary>
	public void SubtitleText(LocalizedStringEntry entry, float time, NightAction action)
	{
		ShowText(entry, null, time > 0 ? time : textTime, action);
	}

	/// <summary>
	/// A victory event's text, shown like SubtitleText.
	/// </summary>
	public void VictoryText(LocalizedStringEntry entry, float time, NightAction action)
	{
		ShowText(entry, null, time > 0 ? time : textTime, action);
	}

	void ShowText(ManagedEntryRef text, string vo)
	{
		ShowText(text.IsValid ? text.As<LocalizedStringEntry>() : null, vo, textTime, null);
	}

	/// <summary>
	/// Queues a text after those already waiting. A voice-over plays as its text comes up.
	/// </summary>
	void ShowText(LocalizedStringEntry text, string vo, float time, NightAction action)
	{
		if (text == null && string.IsNullOrEmpty(vo))
			return;
		if (action != null)
			action.complete = false;
		Subtitle s = new Subtitle();
		s.text = text;
		s.vo = vo;
		s.time = time;
		s.action = action;
		subtitles.Enqueue(s);
	}

	void UpdateSubtitle(float dt)
	{
		if (subtitle != null)
		{
			subtitleTimer -= dt;
			if (subtitleTimer > 0)
				return;
			UIChair.HideSubtitle();
			if (subtitle.action != null)
				subtitle.action.complete = true;
			subtitle = null;
		}
		if (subtitles.Count == 0)
			return;
		subtitle = subtitles.Dequeue();
		subtitleTimer = subtitle.time;
		HouseAudio.instance.PlayVO(subtitle.vo);
		if (subtitle.text != null)
			UIChair.ShowSubtitle(subtitle.text, typingDelay);
	}

	void ClearSubtitles()
	{
		if (subtitle != null)
			UIChair.HideSubtitle();
		subtitle = null;
		subtitles.Clear();
	}

	void UpdateLightning(float dt)
	{
		current.lightningTimer += dt;
		if (lightning.Count == 0 || current.lightningTimer < lightningInterval)
			return;
		current.lightningTimer = 0;
		StartCoroutine(Lightning());
	}

	/// <summary>
	/// Each segment's camera shows for its time, one after another.
	/// </summary>
	IEnumerator Lightning()
	{
		for (int i = 0; i < lightning.Count; i++)
		{
			LightningSegment s = lightning[i];
			if (s.cam != null)
				s.cam.enabled = true;
			yield return new WaitForSeconds(s.time);
			if (s.cam != null)
				s.cam.enabled = false;
		}
	}
}
