using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's magic book, held low in view. It is raised to take the pages the player gazes at,
/// one after another, and to face the book's monster once every page is in; a captured monster
/// closes it. The book's model carries the Animator, on this object or a child.
/// </summary>
public class MagicBook : MonoBehaviour
{
	static MagicBook _instance;
	public static MagicBook instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (MagicBook) FindObjectOfType(typeof(MagicBook));
			}
			return _instance;
		}
	}

	[Tooltip("Animator bool: the book is held up")]
	public string liftInput = "Lift";
	[Tooltip("Animator trigger: the book slams shut on a captured monster")]
	public string closeInput = "Close";
	public string liftSound;
	public string closeSound;
	[Tooltip("Seconds from raising the book to taking a page")]
	public float liftTime = 0.5f;
	[Tooltip("Seconds the book stays up after the last page is in")]
	public float holdTime = 1f;

	internal bool lifted;

	Queue<Collectible> pages = new Queue<Collectible>();
	Collectible collecting;
	bool liftedForPages;
	float timer;

	Animator Anim
	{
		get { return GetComponentInChildren<Animator>(); }
	}

	/// <summary>
	/// A page asks to be taken. Pages are taken in the order they ask; each is told to Collect
	/// once the book is up, and the next waits until it has flown in.
	/// </summary>
	public void CollectMe(Collectible c)
	{
		if (c != null && c != collecting && !pages.Contains(c))
			pages.Enqueue(c);
	}

	void Update()
	{
		float dt = Progression.instance != null ? Progression.instance.GetDeltaTime() : Time.deltaTime;
		if (collecting != null)
		{
			if (collecting.isCollecting && collecting.gameObject.activeInHierarchy)
				return;
			collecting = null;
			timer = 0;
		}
		if (pages.Count == 0)
		{
			if (liftedForPages)
			{
				timer += dt;
				if (timer > holdTime)
				{
					liftedForPages = false;
					JustDrop();
				}
			}
			return;
		}
		if (!lifted)
		{
			Lift();
			liftedForPages = true;
			timer = 0;
		}
		timer += dt;
		if (timer < liftTime)
			return;
		Collectible c = pages.Dequeue();
		if (c == null || !c.isWaitingForBook)
			return;
		collecting = c;
		c.Collect();
	}

	/// <summary>
	/// Raises the book into view.
	/// </summary>
	public void Lift()
	{
		if (lifted)
			return;
		lifted = true;
		Animator anim = Anim;
		if (anim != null && !string.IsNullOrEmpty(liftInput))
			anim.SetBool(liftInput, true);
		if (!string.IsNullOrEmpty(liftSound))
			HouseAudio.instance.Play3dSound(liftSound, transform);
	}

	/// <summary>
	/// Lowers the book, without a sound.
	/// </summary>
	public void JustDrop()
	{
		lifted = false;
		Animator anim = Anim;
		if (anim != null && !string.IsNullOrEmpty(liftInput))
			anim.SetBool(liftInput, false);
	}

	/// <summary>
	/// The book has taken its monster: it slams shut and is lowered.
	/// </summary>
	public void Drop()
	{
		Animator anim = Anim;
		if (anim != null && !string.IsNullOrEmpty(closeInput))
			anim.SetTrigger(closeInput);
		if (!string.IsNullOrEmpty(closeSound))
			HouseAudio.instance.Play3dSound(closeSound, transform);
		liftedForPages = false;
		JustDrop();
	}

	/// <summary>
	/// For a new night: no page waiting and the book lowered.
	/// </summary>
	public void Restart()
	{
		pages.Clear();
		collecting = null;
		liftedForPages = false;
		timer = 0;
		JustDrop();
	}
}
