/*
 * Wires debug buttons in Start: one toggles the options panel, one fires a night action that
 * spawns a single werewolf hunter near the player, and one clears monsters, leaves the level and
 * loads the "main" scene. The watch, play and share buttons get no listeners here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json;

/// <summary>
/// A place to put debug functions that will be attached as Listeners to the On onClick events for buttons
/// </summary>
public class ProgressionDebug : MonoBehaviour 
{
	[SerializeField] private GameObject panel_options;
	[SerializeField] private Button btn_showHideOptions;
	[SerializeField] private Button btn_spawnScaryWolf;
	[SerializeField] private Button btn_quit;
	[SerializeField] private Button btn_watch;
	[SerializeField] private Button btn_play;
	[SerializeField] private Button btn_share;

	private void Start()
	{
		btn_showHideOptions.onClick.AddListener(delegate
			{
				panel_options.SetActive(!panel_options.activeSelf);					
			});
		btn_spawnScaryWolf.onClick.AddListener(delegate
			{
				NightAction action = new NightAction();
				action.monster = Monster.Type.Werewolf;
				action.num = 1f;
				action.type = NightAction.Type.MONSTER_SPAWN_AI_HUNTER_NEAR;
				Progression.instance.GetNight().Fire(action);
			});
		btn_quit.onClick.AddListener(delegate
			{
				// The monster list is destroyed and the level left before the scene change.
				Monster.DestroyList();
				Progression.instance.LeaveLevel();
				Application.LoadLevel("main");
			});
	}
}
