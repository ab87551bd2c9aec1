using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using DALVERO.Core;

public class BurnedBook : MonoBehaviour {
	public string vo;	// audio to play
	public List<int> nights;
	LookyLoo loo;

	[RequireType(typeof(LocalizedStringEntry))]
	[SerializeField]
	public ManagedEntryRef monsterDescription = default(ManagedEntryRef);
	public float timeForText = 5f;
	public float timeAfterTextForBookToDisappear = 5f;

	void Awake() {
		loo = GetComponent<LookyLoo>();
	}

	/// <summary>
	/// An empty nights list means the book appears on every night. A reading still under way from
	/// before is stopped, so it does not hide the book again.
	/// </summary>
	public void StartOver() {
		StopAllCoroutines();
		if (nights.Count == 0 || nights.Contains(Progression.instance.night))
			gameObject.SetActive(true);
		else
			gameObject.SetActive(false);
	}

	public void Trigger() {
		if (!string.IsNullOrEmpty(vo)) {
			HouseAudio.instance.PlayVO(vo);
		}
		StartCoroutine(DisplayTextAndDespawnBook());
	}

	IEnumerator DisplayTextAndDespawnBook(){
		// Stops the book being triggered again while its text is shown.
		loo.enabled = false;
		if (monsterDescription.IsValid) {
			UIChair.ShowSubtitle(monsterDescription.As<LocalizedStringEntry>(),0.05f);
			yield return new WaitForSeconds(timeForText);
			UIChair.HideSubtitle();
		}
		// Without a valid description only this wait runs before the book is hidden.
		yield return new WaitForSeconds (timeAfterTextForBookToDisappear);
		gameObject.SetActive(false);
	}
}
