/*
 * Runs each monster as a state machine that moves it along a graph of monster nodes, ticked once
 * per frame. Each instance registers in a static list in Awake, and static helpers search that
 * list to pick a monster to summon, route sounds and check for danger. Each Update first fills the
 * sense flags and distances in UpdateSenses, then sets the eyes, then picks a requested state with
 * the rule method for the monster's type. If the state changed it runs ExitState and EnterState;
 * otherwise it runs UpdateState. Flags that the state updates set, such as the arrival flags, are
 * read by the next frame's rules and then cleared, so the rules always act on the previous frame's
 * movement.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monster : MonoBehaviour
{
	/// <summary>
	/// States shared by every monster type; each rule method uses only a subset. None means no
	/// state is chosen yet and the type's rules pick a starting state. A state with no case in
	/// EnterState, UpdateState or ExitState does nothing in that phase and is driven only by the
	/// rules.
	/// </summary>
	public enum State
	{
		Puppet,
		Idle,
		Patrol,
		PatrolTurn,
		Alerted,
		ReAlert,
		GotoRoom,
		GotoTurn,
		HuntOpenDoor,
		WaitOutsideRoom,
		GoIntoRoom,
		Seek,
		Found,
		PouncePrep,
		JumpScare,
		Bark,
		Freeze,
		Retreat,
		Trapped,
		RetreatOpenDoor,
		TurnOffLight,
		HidePage,
		GotoLight,
		GotoFloor,
		WaitAtPortalHunting,
		PortalHopHunting,
		WaitAtPortalRetreating,
		WaitAtPortalPatrolling,
		PortalHopPatrol,
		Hide,
		HideFound,
		HideCreepHub,
		HideHideHub,
		HideRetreat,
		Lurk,
		WaitToBeSeen,
		Taunt,
		None
	}

	/// <summary>
	/// Sub-state read only while in State.Puppet; Walk drives GotoSeekNode toward the node of the
	/// current NightAction, and arrival drops back to Idle.
	/// </summary>
	public enum PuppetState
	{
		Idle,
		Walk
	}

	/// <summary>
	/// Chooses the rule method in EvaluateRules; numbered variants are grouped by IsRedGnome,
	/// IsBlueGnome, IsYellowGnome and IsRobot, and any type without its own case falls through to
	/// EvaluateRulesMonster.
	/// </summary>
	public enum Type
	{
		Zombie,
		Dog,
		Clown,
		Robot1,
		Werewolf,
		Slappy,
		GnomeYellow1,
		GnomeBlue1,
		GnomeRed1,
		GnomeRed2,
		GnomeRed3,
		GnomeBlue2,
		GnomeBlue3,
		Robot2,
		Robot3,
		GnomeYellow2,
		None
	}
		
	/// <summary>
	/// currentNode is the node the monster is walking toward and lastNode the one it left or stands
	/// on; together they form the current edge, and lastNode.room is used as "my room" in most room
	/// checks.
	/// </summary>
	internal MonsterNode currentNode;
	internal MonsterNode lastNode;
	/// <summary>
	/// Degrees per second used by FaceTargetDelta as the turn cap, and by the robot head spin in
	/// SeekUpdate.
	/// </summary>
	public float turnSpeed=90;
	public bool nonFlat;
	[Tooltip("Animation should deal with this")]
	public float walkSpeed;
	[Tooltip("Animation should deal with this")]
	public float runSpeed;
	/// <summary>
	/// Default seconds before iNodeTimer fires in Idle or Taunt when the node sets no idleTime;
	/// also the WaitOutsideRoom timeout and the dog's idle threshold.
	/// </summary>
	public float idleTime=3;
	/// <summary>
	/// Horizontal attack radius returned by GetPounceRange and passed to the detector each frame to
	/// set iPlayerInAttackRange.
	/// </summary>
	public float pounceRange=3;
	public float pounceAnimTime=.5f;
	public float attackTotalTime=2.5f;
	/// <summary>
	/// Seconds spent in Idle (zombie, Slappy, werewolf) or HuntOpenDoor before the blocking door is
	/// forced open.
	/// </summary>
	public float doorWaitTime=3;
	public string walkInput="Walking";
	public string runInput="Running";
	public string alertedInput="Alerted";
	public string attackInput="Attack";
	public JumpScareCam inYourFaceCamera;
	/// <summary>
	/// An empty turnInput makes PatrolTurnEnter flip the transform 180 degrees at once instead of
	/// triggering an animation; openDoorInput is checked the same way.
	/// </summary>
	public string turnInput=string.Empty;
	public string seekInput="Lookaround";
	public string freezeInput="Fall";
	public string openDoorInput=string.Empty;
	public string freezeRecoverInput="Reset";
	public int freezeVariations=4;
	public DALVERO.SharedCore.AssetManagerRef captureVFX;
	public Vector3 captureFxOffset=new Vector3(0,1,0);
	public string captureSFX;
	/// <summary>
	/// UpdateEyes checks only seekEyes for null, so foundEyes must be assigned whenever seekEyes
	/// is.
	/// </summary>
	public Transform seekEyes;
	public Transform foundEyes;
	/// <summary>
	/// Seconds in Seek before the rules move on; also divides the robot head spin, so one full seek
	/// turns the head by turnSpeed degrees.
	/// </summary>
	public float seekTime=2;
	public bool verbose = false;
	public Transform spinHead;
	public DALVERO.SharedCore.AssetManagerRef dropPrefab;
	public Monster.Type type;
	/// <summary>
	/// Both stateTimer in Retreat and timeNotSeen must pass this before a generic monster despawns
	/// from Retreat.
	/// </summary>
	public float maxPatrolTime;
	/// <summary>
	/// Monsters with summonable false are skipped by GetClosestSummonable and RespondToSound.
	/// </summary>
	public bool summonable = true;
	public bool danger = true;
	public float angleForCentralCone = 0.98f;
	/// <summary>
	/// Dot-product thresholds, not angles: 0.98 is about 11.5 degrees off the camera axis and 0.86
	/// about 30.7 degrees; the outer value is used for the portal-blocking test.
	/// </summary>
	public float angleForOuterCone = 0.86f;
	/// <summary>
	/// Seconds the monster must stay in Found or HideFound before it may pounce.
	/// </summary>
	public float timeNeededToFindPlayer = 1;
	internal Monster.PuppetState puppetState;
	internal Monster.PuppetState lastFramePuppetState;

	/// <summary>
	/// Reset to 0 in EnterState and advanced at the start of EvaluateRules, so on the first rules
	/// pass after a transition it already holds one frame's delta time.
	/// </summary>
	private float stateTimer = 0;
	/// <summary>
	/// One-shot flag cleared on every state entry; Bark uses it so the summon fires only once per
	/// bark.
	/// </summary>
	private bool stateBool = false;
	private int playerNumMovesLastFrame;
	private Animator anim;
	/// <summary>
	/// Rule inputs prefixed with i. Most are cleared by ResetFramewiseInputs at the end of every
	/// rules pass; iPlayerMoved lasts until the next state entry, and iPuppet, iHunt and iPage
	/// persist until their setters change them.
	/// </summary>
	private bool iArrivedAtTargetNode;
	private bool iArrivedAtAnyNode;
	private bool iSomethingHeard;
	private bool iPlayerSeen;
	private bool iPlayerInAttackRange;
	private bool iReset;
	private bool iPlayerMoved;
	private bool iNodeTimer;
	private bool iPuppet = false;
	private bool iTurnAround = false;
	private bool iCurrentNodeInDestinationRoom = false;
	private bool iNextNodeInDestinationRoom = false;
	private bool iDoorBlockingPath = false;
	private bool iHunt = false;
	private bool iRoomLit = false;
	private bool iPlayerInMyRoom = false;
	private bool iPlayerNearMyRoom = false;
	private bool iSummonedInMyRoom = false;
	private bool iNearLightSwitch = false;
	private bool iPage = false;
	private bool iPounce = false;
	private bool iTargetNotOnMyFloor = false;
	private bool iTargetUnreachable = false;
	private bool iOnPortalNode = false;
	private bool iPlayerBlockingPortal = false;
	private bool iCurrentNodeIsPortal = false;
	private bool iSawPlayerHide;
	private bool iMonsterPartlySeen;
	private bool iMonsterFullySeen;
	internal bool iTutorialForcePounce = false;

	//algorithm
	private PlayerNode gotoTargetNode;
	/// <summary>
	/// Flattened direction of the current edge; the arrival tests treat a negative dot of the
	/// remaining delta with this as having passed the node.
	/// </summary>
	private Vector3 dir;
	private MagicBook book;
	/// <summary>
	/// state is what the rules request this frame; lastFrameState is the state that was entered or
	/// updated last frame; lastState is the state before the most recent transition, which the
	/// clown pounce uses to tell whether it came from HideFound.
	/// </summary>
	internal State state=State.None;
	internal State lastFrameState=State.None;
	internal State lastState=State.None;
	internal PlayerDetector playerDetector;
	private PlayerNodeController playerNodes;
	private Transform head;
	private LookyLoo ll;
	private Vector3 targetDelta;
	/// <summary>
	/// Horizontal distance from the monster to the active camera; the node version below measures
	/// between the monster's current node and the player's node.
	/// </summary>
	private float flatDistanceToPlayer;
	private float flatDistanceToPlayerNode;
	/// <summary>
	/// Seconds since any sight ray from the camera last reached the monster, reset to 0 each frame
	/// it is partly seen.
	/// </summary>
	private float timeNotSeen;
	private float timeSincePlayerMoved;
	private float timeInRoomWithPlayer;
	/// <summary>
	/// seekNode is the destination monster node; portalNode is the exit on this floor toward
	/// seekNode's floor.
	/// </summary>
	private MonsterNode seekNode;
	private MonsterNode portalNode;
	private float hideTimer;
	private LightSwitch bestSwitch;
	/// <summary>
	/// Monster that answered this dog's bark; the dog retreats once that monster's node shares its
	/// room set.
	/// </summary>
	internal Monster summoned;
	/// <summary>
	/// Shared by all monsters: set in PounceEnter and cleared in AttackEnter, and most Found and
	/// PouncePrep transitions require it false, so a second monster does not start an attack while
	/// one is under way.
	/// </summary>
	public static bool someMonsterPouncing;
	/// <summary>
	/// Holds the volume of the last sound that no monster answered.
	/// </summary>
	public static float summonVolume;
	internal float timeOfLastDespawn=0;
	/// <summary>
	/// Filled only by AddMonster from Awake and emptied only by DestroyList; despawned monsters
	/// stay listed, so the helpers filter on activeSelf themselves.
	/// </summary>
	private static List<Monster> monsters = new List<Monster>();
	public static Monster[] MonsterArray
	{
		// ToArray returns a new array each call, so callers can iterate it while the list changes.
		get{ return monsters.ToArray();}
	}

	/// <summary>
	/// A duplicate is logged but still added, so it would be visited twice by every search below.
	/// </summary>
	public static void AddMonster(Monster m)
	{
		if(monsters.Contains(m))
			Debug.LogError(m+" added to list 2x. This is bad!");
		monsters.Add(m);
	}

	/// <summary>
	/// Returns the first registered monster of the type, active or not, or null when none matches.
	/// </summary>
	public static Monster GetMonster(Monster.Type type)
	{
		for(int i=0; i<monsters.Count; i++){
			if(monsters[i].type==type)
				return monsters[i];
		}
		return null;
	}

	/// <summary>
	/// Picks the active, summonable monster other than m whose current node is nearest to m's
	/// current node, read from each candidate node's nodeDistance table; m.currentNode must be set.
	/// Strict less-than keeps the earlier one on ties, and null comes back when nothing qualifies.
	/// </summary>
	public static Monster GetClosestSummonable(Monster m)
	{
		MonsterNode mn=m.currentNode;
		float dist = float.MaxValue;
		Monster closestMonster = null;
		for(int i=0; i<monsters.Count; i++){
			if(monsters[i].gameObject.activeSelf && 
				monsters[i].currentNode!=null &&
				monsters[i]!=m &&
				monsters[i].summonable)
			{
				float d = monsters[i].currentNode.nodeDistance[mn];
				if(d<dist) {
					dist=d;
					closestMonster=monsters[i];
				}
			}
		}
		return closestMonster;
	}

	/// <summary>
	/// True when an active, dangerous, non-puppet monster stands within 4 m horizontally of the
	/// camera; Slappy does not count while the player's room light is on.
	/// </summary>
	public static bool IsDangerMonsterActiveAndInPlayerRoom()
	{
		for(int i=0; i<monsters.Count; i++){
			if(!monsters[i].gameObject.activeSelf)
				continue;
			if(monsters[i].currentNode==null)
				continue;
			if(!monsters[i].danger)
				continue;
			if(monsters[i].iPuppet)
				continue;
			if(monsters[i].type==Monster.Type.Slappy && 
				PlayerNodeController.instance.currentNode.room.IsLightOn())
				continue;
			Vector3 delta = monsters[i].transform.position-
				CameraController.instance.activeCamera.position;
			delta.y=0;
			float distSqr = delta.sqrMagnitude;
			// 16 is the squared 4 m radius; a monster 3 m off on both x and z gives 9 + 9 = 18 and
			// is skipped.
			if(distSqr>16)
				continue;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the first active, summonable, non-puppet monster in registration order that can hear
	/// the sound responds, and it gets SomethingHeard; summonVolume is stored only when none did.
	/// </summary>
	public static Monster RespondToSound(Transform trsfm, float volume)
	{
		for(int i=0; i<monsters.Count; i++){
			if(!monsters[i].gameObject.activeSelf)
				continue;
			if(monsters[i].playerDetector.CanWeHear(trsfm.position,volume) &&
				monsters[i].summonable &&
				!monsters[i].iPuppet){
				monsters[i].SomethingHeard(trsfm);
				return monsters[i];
			}
		}
		summonVolume=volume;
		return null;
	}

	//gonna need this for clown finale + game restart
	public static void DestroyList()
	{
		monsters.Clear();
	}

	/// <summary>
	/// Caches the animator, singletons, detector and renderers; head falls back to the root
	/// transform, and the detector is dereferenced without a check, so it must be present.
	/// </summary>
	void Awake()
	{
		anim=GetComponent<Animator>();
		book=MagicBook.instance;
		playerNodes=PlayerNodeController.instance;
		ll=GetComponentInChildren<LookyLoo>();
		if(ll!=null)
			gate=ll.GetComponent<InventoryGate>();
		playerDetector=GetComponent<PlayerDetector>();
		head=playerDetector.head!=null ? playerDetector.head : transform;
		childCollider=GetComponentInChildren<BoxCollider>();
		smr=GetComponentsInChildren<SkinnedMeshRenderer>();
		// Reading .material gives each renderer its own material instance before the emission
		// keyword is enabled on it.
		for(int i=0; i<smr.Length; i++)
			smr[i].material.EnableKeyword("_EMISSION");
		AddMonster(this);
	}

	/// <summary>
	/// Despawns: clears the hunt, page and puppet switches, the target and the puppet event,
	/// re-enables a child mesh renderer and deactivates the object, so Update stops until Spawn.
	/// iReset makes the first rules pass after reactivation fall back to State.None.
	/// </summary>
	public void Restart()
	{
		gotoTargetNode=null;
		MeshRenderer mr=GetComponentInChildren<MeshRenderer>();
		if(mr!=null)
			mr.enabled=true;
		timeOfLastDespawn = Time.timeSinceLevelLoad;
		iPuppet=false;
		iHunt=false;
		iPage=false;
		iReset=true;
		summoned=null;
		currentEvent=null;
		gameObject.SetActive(false);
		if(verbose)
			Debug.Log("restarting "+name);
	}

	/// <summary>
	/// Runs the exit of the current state first so its animator bools and speed are undone, then
	/// places the monster 0.1 m below the node and resets state and switches. A null node is logged
	/// but the object still activates; the method returns true in every case.
	/// </summary>
	public bool Spawn(MonsterNode node, bool adjacent = false)
	{
		ExitState(state);
		if(node==null){
			Debug.LogError("can't spawn at null "+name);
		}
		lastNode=currentNode=node;
		if(node!=null)
		{
			transform.position = node.transform.position - 0.1f*Vector3.up;
			transform.rotation = node.transform.rotation;
		}
		gameObject.SetActive(true);
		lastFrameState = state = State.None; 
		timeOfLastDespawn = 0;
		iPuppet=false;
		iHunt=false;
		iPage=false;
		iReset=true;
		summoned=null;
		return true;

	}

	/// <summary>
	/// Moves onto a node without changing state directly; iReset forces State.None on the next
	/// rules pass, which runs the old state's exit.
	/// </summary>
	public void Teleport(MonsterNode node)
	{
		transform.position = node.transform.position - 0.1f*Vector3.up;
		transform.rotation = node.transform.rotation;
		currentNode=lastNode=node;
		iReset=true;
	}

	float animSpeedBeforePause = 1;
	bool pausedLastFrame = false;
	/// <summary>
	/// Does nothing until the player has a node. While paused the animator is slowed almost to a
	/// stop and its speed is saved only on the first paused frame, so repeated paused frames don't
	/// overwrite it with the tiny value.
	/// </summary>
	void Update ()
	{
		if(PlayerNodeController.instance.currentNode==null)
			return;

		if(Progression.instance.paused){
			if(anim!=null){
				if(!pausedLastFrame)
					animSpeedBeforePause = anim.speed;
				anim.speed = 0.00001f;
			}
			pausedLastFrame = true;
			return;
		}
		if(pausedLastFrame){
			if(anim!=null)
				anim.speed = animSpeedBeforePause;
			pausedLastFrame = false;
		}
		// Order matters: senses fill the flags, eyes read iPlayerSeen before the rules clear it,
		// and the rules clear the per-frame flags before the state code sets new ones for the next
		// frame.
		UpdateSenses ();
		UpdateEyes ();
		EvaluateRules ();
		// On a transition frame the new state's enter runs instead of its update; its update first
		// runs on the following frame.
		if (state != lastFrameState) {
			lastState = lastFrameState;
			ExitState (lastFrameState);
			EnterState (state);
		} else {
			UpdateState ();
		}
		lastFrameState = state;

		// Cleared here, after the rules and state code, rather than with the other per-frame
		// flags.
		iPlayerNearMyRoom = false;

		// The child LookyLoo is shown only while its InventoryGate requirement is met.
		if(ll!=null && gate!=null) {
			if(gate.RequirementMet())
				ll.gameObject.SetActive(true);
			else ll.gameObject.SetActive(false);
		}

		// A werewolf in any still state is pinned to its last node's position each frame.
		if(StillState(state) && type==Monster.Type.Werewolf)
			transform.position=lastNode.transform.position;

	}

	//render glare from eyes indicating line of sight
	void UpdateEyes()
	{
		if(seekEyes==null){

			return;
		}
		switch(state){
			case State.Alerted:
			case State.ReAlert:
			case State.GotoRoom:
			case State.GotoTurn:
			case State.HuntOpenDoor:
			case State.GoIntoRoom:
			case State.Seek:
				seekEyes.gameObject.SetActive(iPlayerSeen);
				foundEyes.gameObject.SetActive(false);
				break;
			case State.Found:
			case State.PouncePrep:
			case State.JumpScare:
			case State.Bark:
			case State.HideFound:
				seekEyes.gameObject.SetActive(false);
				foundEyes.gameObject.SetActive(true);
				break;
			default:
				if(IsRedGnome())
					seekEyes.gameObject.SetActive(true);
				else seekEyes.gameObject.SetActive(false);
				foundEyes.gameObject.SetActive(false);
				break;
		}

	}

	/// <summary>
	/// Priority order: reset, then a one-frame pounce request, then puppet control; leaving puppet
	/// control goes through None so the type rules choose a fresh state on the next frame. The
	/// per-frame inputs are cleared at the end whichever branch ran.
	/// </summary>
	void EvaluateRules()
	{
		//state min life time
		stateTimer += Progression.instance.GetDeltaTime();

		//special states
		if (iReset) {
			state = State.None;
		} else if (iPounce) {
			state = State.PouncePrep;
		} else if (iPuppet) {
			state = State.Puppet;
		} else if (state == State.Puppet)
			state = State.None;
		
		//general behavior per monster type
		else if(state!=State.Puppet){
			switch(type){
			case Monster.Type.GnomeYellow1:
			case Monster.Type.GnomeBlue1:
			case Monster.Type.GnomeBlue2:
			case Monster.Type.GnomeBlue3:
			case Monster.Type.GnomeYellow2:
				EvaluateRulesGnome();
				break;
			case Monster.Type.GnomeRed1:
			case Monster.Type.GnomeRed2:
			case Monster.Type.GnomeRed3:
				EvalulateRulesKillerGnome();
				break;
			case Monster.Type.Robot1:
			case Monster.Type.Robot2:
			case Monster.Type.Robot3:
				EvaluateRulesRobot();
				break;
			case Monster.Type.Dog:
				EvaluateRulesDog();
				break;
			case Monster.Type.Slappy:
				EvaluateRulesSlappy();
				break;
			case Monster.Type.Clown:
				EvaluateRulesClown();
				break;
			default:
				EvaluateRulesMonster();
				break;
			}
		}
		ResetFramewiseInputs();
	}

	/// <summary>
	/// Blue and yellow gnome rules; the first matching branch wins. From None a paging gnome
	/// retreats, a non-hunting blue gnome patrols, and a yellow gnome in a lit room with a monster
	/// light switch heads for it.
	/// </summary>
	void EvaluateRulesGnome()
	{
		//generic gnome behavior
		if (state == State.None) {
			//pages to collect?
			if(iPage){
				state = State.Retreat;
			//hide
			}else if(IsBlueGnome()&&!iHunt){
				state=State.Patrol;
			}else if(IsYellowGnome() && 
				lastNode.room.IsLightOn() &&
				lastNode.room.IsThereAMonsterLightSwitch()){
				state=State.GotoLight;
			}else
				state=State.Idle;
		}else if(state==State.Retreat && currentNode==lastNode){
			state=State.Trapped;
		}else if(state==State.Retreat && flatDistanceToPlayer>4 && iArrivedAtAnyNode){
			state=State.Taunt;
		}else if(state==State.Taunt && flatDistanceToPlayer<=3){
			if(iDoorBlockingPath)
				state=State.RetreatOpenDoor;
			else state=State.Retreat;
		}else if(state==State.Trapped && currentNode!=currentNode.GetNextRetreatNode(type)){
			if(iDoorBlockingPath)
				state=State.RetreatOpenDoor;
			else state=State.Retreat;
		}else if(state==State.Retreat && iDoorBlockingPath){
			state=State.RetreatOpenDoor;
		}else if(state==State.RetreatOpenDoor){
			if(!iDoorBlockingPath)
				state=State.Retreat;
		}else if(state==State.HuntOpenDoor && !iDoorBlockingPath && stateTimer>1.567 && !iPage){
			state=State.Patrol;
		}else if(state==State.Idle && iPage && stateTimer>1){
			state=State.Retreat;
		//yellow gnomes turn on lightswitches
		}else if(state==State.Idle && IsYellowGnome() && lastNode.room.IsLightOn(true) &&
			lastNode.room.IsThereAMonsterLightSwitch()){
			state=State.GotoLight;
		}else if(state==State.Idle && IsYellowGnome()){
			state=State.Patrol;
		//blue gnome hides
		}else if(state==State.Idle && IsBlueGnome()){
			state=State.Patrol;


		}else if(state==State.Patrol && iArrivedAtTargetNode){
			state=State.Idle;
		}else if(state==State.Patrol && iDoorBlockingPath){
			state=State.HuntOpenDoor;
		}else if(state==State.HidePage) {
			Restart ();
		}else if(state==State.GotoLight && iArrivedAtTargetNode) {
			state=State.TurnOffLight;
		}else if(state==State.TurnOffLight && stateTimer>1){
			state=State.Idle;
		}
			
	}

	/// <summary>
	/// Red gnome rules: Taunt is home. Seen in range, it goes to Found, then after
	/// timeNeededToFindPlayer to PouncePrep, after pounceAnimTime to JumpScare, and after
	/// attackTotalTime back to Taunt.
	/// </summary>
	void EvalulateRulesKillerGnome()
	{
		//generic gnome behavior
		if (state == State.None) {
			state=State.Taunt;
		}else if(state==State.JumpScare){
			//animation taking care of any doors in the place
			if(stateTimer>attackTotalTime){
				state=State.Taunt;
			}
		}else if(state==State.PouncePrep && stateTimer>pounceAnimTime){
			state=State.JumpScare;
		}else if(state==State.PouncePrep){
			state=State.PouncePrep;
		}else if(state==State.Found && stateTimer>timeNeededToFindPlayer && !someMonsterPouncing){
			state=State.PouncePrep;
		}else if(state==State.Found && (!iPlayerSeen || !iPlayerInAttackRange)){
			state=State.Patrol;
		}else if(iPlayerSeen && iPlayerInAttackRange && !someMonsterPouncing){
			state=State.Found;
		}else if(state==State.Patrol && iArrivedAtTargetNode){
			state=State.Taunt;
		}else if(state==State.Patrol && iDoorBlockingPath){
			state=State.HuntOpenDoor;
		}else if(state==State.HuntOpenDoor && !iDoorBlockingPath && stateTimer > 1.567){
			state=State.Patrol;
		}else if(state==State.Taunt){
			if(iNodeTimer || iPlayerMoved){
				if(!iDoorBlockingPath) {
					state=State.Patrol;
				}
			}
		}
	}

	/// <summary>
	/// Robots have no Found step: seen in range they go straight to PouncePrep, which becomes
	/// JumpScare on the next pass; every other case falls back to Seek.
	/// </summary>
	void EvaluateRulesRobot() {
		if(state==State.PouncePrep) {
			state=State.JumpScare;
		}else if(state==State.JumpScare){
			if(stateTimer>attackTotalTime)
				state=State.Idle;
		}else if(iPlayerSeen && iPlayerInAttackRange && !someMonsterPouncing){
			state=State.PouncePrep;
		}else
			state=State.Seek;
	}

	/// <summary>
	/// Rules for types without their own method. Seeing the player in range from a node gives
	/// Found, or an immediate pounce while running; seeing it out of range sends the monster to the
	/// player's room; losing it ends a Seek. Unhandled cases go to goto handling, sound alerts,
	/// retreat and then patrol, in that order.
	/// </summary>
	void EvaluateRulesMonster()
	{
		//generic monster behavior
		if (state == State.None && iHunt) {
			state=State.Alerted;
		}else if(state==State.None){
			 state=State.Idle;
		}else if(state==State.JumpScare){
			//animation taking care of any doors in the place
			if(stateTimer>attackTotalTime){
				state=State.Idle;
			}
		}else if(state==State.PouncePrep && stateTimer>pounceAnimTime){
			state=State.JumpScare;
		}else if(state==State.PouncePrep){
			state=State.PouncePrep;
		}else if(state==State.Seek && iPlayerSeen) {
			state=State.Found;
		}else if(state==State.Found && stateTimer>timeNeededToFindPlayer && !someMonsterPouncing && iPlayerInAttackRange){
			state=State.PouncePrep;
		}else if(state==State.Found && stateTimer>timeNeededToFindPlayer && !someMonsterPouncing && !iPlayerInAttackRange){
			state=State.GoIntoRoom;
		}else if(flatDistanceToPlayer<1 && !someMonsterPouncing && !PlayerNodeController.instance.currentNode.hidingPlace) {
			state=State.PouncePrep;
		}else {
			
			//found state
			if(state==State.Found && !iPlayerSeen &&
				(currentNode.transform.position-transform.position).sqrMagnitude<.1f){
				state=State.Seek;
				if(verbose)
					Debug.Log("seeking from found - failed to reencounter");
			}else if (state == State.Found && !iPlayerInAttackRange && iPlayerSeen && stateTimer>timeNeededToFindPlayer){
				state=State.GoIntoRoom;
			}else if(iPlayerSeen && iPlayerInAttackRange && !someMonsterPouncing &&
				(currentNode.transform.position-transform.position).sqrMagnitude<.1f) {
				//player spotted
				if(running)
					state=State.PouncePrep;
				else state=State.Found;
			}else if(iPlayerSeen && !iPlayerInAttackRange && !iPlayerInMyRoom){
				state=State.GotoRoom;
			}else if(iPlayerSeen && !iPlayerInAttackRange && iPlayerInMyRoom && state!=State.Found) {
				state=State.GoIntoRoom;
			}else if(state==State.Seek && stateTimer>seekTime){
				if(iHunt)
					state=State.Retreat;
				else state=State.Idle;
			//going to a room and doing stuff
			}else if(EvaluateGotoTarget()){

			//patrolling and being dumb
			}else if(iSomethingHeard)
				state=State.Alerted;

			//a retreat with a door blocking your path
			else if(state==State.Retreat && iDoorBlockingPath)
				state=State.RetreatOpenDoor;
			else if(state==State.RetreatOpenDoor) {
				if(!iDoorBlockingPath) {
					state=State.Retreat;	
				}
			//it's been awhile and you're far from the player so go home
			}else if(!iMonsterPartlySeen && !iPlayerInMyRoom && 
				stateTimer>maxPatrolTime && state==State.Retreat &&
				timeNotSeen>maxPatrolTime){
				Restart();
				if(verbose)
					Debug.Log("going home");

			//a tricky retreat situation involving portals
			}else if(state==State.Retreat){
				// On a floor with one room, a retreating monster on a portal node waits there and
				// despawns as soon as it is not seen.
				if(iCurrentNodeIsPortal && currentNode.floor.NumberOfRooms()==1) {
					state=State.WaitAtPortalRetreating;
				}
			}else if(state==State.WaitAtPortalRetreating){
				if(!iMonsterPartlySeen){
					Restart();
				}

			}else if(state==State.Idle ){
				// Idle ends when the node timer expires or the player moves, but not while a door
				// blocks the next edge; it turns first when the next node is behind it.
				if(iNodeTimer || iPlayerMoved ) {
					if(!iDoorBlockingPath) {
						if(iTurnAround)
							state=State.PatrolTurn;
						else state=State.Patrol;
					}
				}
			}else state=EvaluatePatrol();
		}
	}

	//slappy turns off lights and hides in the dark before
	//summoning himself inbetween page collecting
	void EvaluateRulesSlappy()
	{
		if(state==State.None){
			state=State.Alerted;
		}else if(state==State.JumpScare){
			//animation taking care of any doors in the place
			if(stateTimer>attackTotalTime){
				state=State.Idle;
			}
		}else if(state==State.PouncePrep && stateTimer>pounceAnimTime){
			state=State.JumpScare;
		}else if(state==State.PouncePrep){
			state=State.PouncePrep;
		}else if(state==State.Found && stateTimer>timeNeededToFindPlayer && !someMonsterPouncing){
			state=State.PouncePrep;
		//touching the player means they lost due to noclip
		}else if(flatDistanceToPlayer < 1 && 
			!someMonsterPouncing && 
			(!iRoomLit || !iMonsterPartlySeen) &&
			state!=State.Freeze && 
			state!=State.Retreat &&
			state!=State.Taunt){
			state=State.PouncePrep;
		//following
		}else if(state==State.Found && !iPlayerSeen){
			state=State.Seek;
		}else if(state==State.Found && !iPlayerInAttackRange){
			state=State.GotoRoom;
		}else if(iPlayerSeen && 
			iPlayerInAttackRange && 
			!iRoomLit && 
			!someMonsterPouncing &&
			state!=State.Freeze &&
			state!=State.Trapped && 
			state!=State.Retreat &&
			state!=State.Taunt){
			state=State.Found;
		}else if(iTutorialForcePounce){
			
			state=State.Found;
		}else if(iMonsterFullySeen && 
			iRoomLit && 
			state!=State.Alerted &&
			state!=State.TurnOffLight &&
			state!=State.Retreat &&
			state!=State.Trapped &&
			state!=State.Taunt){

			if(Progression.instance.IsAllPagesCollected()){
				state=State.Retreat;
			}else{
				state=State.Freeze;
			}
		}else if(state==State.Freeze){
			if(!iRoomLit && stateTimer>2f){
				if(!iTargetNotOnMyFloor)
					state=State.GotoRoom;
				else state=State.GotoFloor;
			}else if(!iMonsterPartlySeen && timeNotSeen>1f){
				if(!iTargetNotOnMyFloor)
					state=State.GotoRoom;
				else state=State.GotoFloor;
			}
		//retreating and stuff
		}else if(state==State.Retreat && 
			currentNode==lastNode &&
			(currentNode.transform.position-transform.position).sqrMagnitude<.1f){
			state=State.Trapped;
		}else if(state==State.Retreat && 
			flatDistanceToPlayer>5 &&
			(currentNode.transform.position-transform.position).sqrMagnitude<.1f){
			state=State.Taunt;
		}else if(state==State.Taunt && 
			flatDistanceToPlayer<=4 && 
			stateTimer>2f){
			state=State.Retreat;
		}else if(state==State.Trapped &&
			currentNode!=currentNode.GetNextRetreatNode(type)){
			state=State.Retreat;
		}else if(state==State.Retreat && iDoorBlockingPath){
			state=State.RetreatOpenDoor;
		}else if(state==State.RetreatOpenDoor){
			if(!iDoorBlockingPath)
				state=State.Retreat;
		}else if(state==State.Retreat || state == State.Trapped || state == State.Taunt){
			// After 1.4 s in the dark or unseen while standing on its node, Slappy hunts again:
			// GotoRoom on the same floor, GotoFloor otherwise.
			if((!iRoomLit || !iMonsterPartlySeen) && stateTimer>1.4f){
				Vector3 deltaPos = currentNode.transform.position-transform.position;
				if(deltaPos.sqrMagnitude<.1f){
					if(!iTargetNotOnMyFloor)
						state=State.GotoRoom;
					else state=State.GotoFloor;
				}
			}
		}else if(iPlayerSeen && !iPlayerInAttackRange && state!=State.Retreat && state!=State.Trapped){
			state=State.GotoRoom;
		}else if(state==State.Seek && stateTimer>seekTime){
			if(!iTargetNotOnMyFloor)
				state=State.GotoRoom;
			else state=State.GotoFloor;
		}else if(state==State.Idle && !iTargetNotOnMyFloor && stateTimer>2f){
			state=State.GoIntoRoom;
		}else
			EvaluateGotoTarget();

		// Applied after the chain, so arriving at any node during GoIntoRoom always settles to
		// Idle.
		if(state==State.GoIntoRoom && iArrivedAtAnyNode)
			state=State.Idle;
	}

	/// <summary>
	/// Dog rules: it barks instead of attacking. Seen in range it barks for at least 10 s, then
	/// follows the player if seen and moved, or retreats if unseen; Bark summons another monster by
	/// sound after 2 s.
	/// </summary>
	void EvaluateRulesDog()
	{
		if(state==State.None)
			state=State.Alerted;
		//get thrown somwhere
		else if(iSummonedInMyRoom && state!=State.Retreat){
			if(verbose)
				Debug.Log("dog retreating because summoned");
			state=State.Retreat;
		}else if(state==State.Bark && iPlayerMoved && stateTimer>10 && iPlayerSeen){
			state=State.GotoRoom;
		}else if(state==State.Bark && stateTimer>10 && !iPlayerSeen){
			state=State.Retreat;
		}else if(iPlayerSeen && iPlayerInAttackRange && state != State.Retreat){
			state=State.Bark;
		}else if(iPlayerSeen && !iPlayerInAttackRange && state != State.Bark && state!=State.Seek) {
			state=State.GotoRoom;
		}else if(state==State.Retreat && !iMonsterPartlySeen && !iPlayerInMyRoom && timeNotSeen>2){
			Restart();
			if(verbose)
				Debug.Log("restared");
		}else if(state==State.Seek && stateTimer>seekTime){
			state=State.Bark;
		}else if(iTargetNotOnMyFloor && state != State.Alerted && stateTimer>3){
			state = State.Retreat;
		}else if(state == State.GoIntoRoom && iArrivedAtTargetNode) {
			state=State.Seek;
		}else if(state == State.GotoRoom && iArrivedAtTargetNode) {
			state=State.Seek;
		}else if(state == State.GotoRoom && iCurrentNodeInDestinationRoom){
			state=State.GoIntoRoom;
		}else if(state == State.GotoRoom && iDoorBlockingPath) {
			state=State.Idle;
		}else if(state == State.GotoRoom && iArrivedAtAnyNode) {
			state=State.Idle;
		}else if(state==State.ReAlert) {
			if(iTurnAround)
				state=State.GotoTurn;
			else state=State.GotoRoom;
		}else if(state==State.GotoTurn && stateTimer>2.15f) {
			state=State.GotoRoom;
		}else if(state==State.GotoRoom && iSomethingHeard) {
			state=State.ReAlert;
		}else if(state==State.Alerted && stateTimer>1.3f) {
			if(iTurnAround)
				state=State.GotoTurn;
			else state=State.GotoRoom;
		}else if(state==State.Retreat && iDoorBlockingPath && !iPlayerInMyRoom && !iMonsterPartlySeen) {
			Restart();
		}else if(state==State.Retreat && iDoorBlockingPath) {
			state=State.Idle;
		}else if(state==State.Retreat) {
		}else if(	state==State.GoIntoRoom || 
				state==State.GotoRoom || 
				state==State.GotoTurn ||
				state==State.Seek
			) {
			//free pass behavior
		}else if(iSomethingHeard)
			state=State.Alerted;
		else if(state==State.Idle){
			if(timeSincePlayerMoved>idleTime && !iDoorBlockingPath){
				state=State.GotoRoom;
			}
		}else	state=EvaluatePatrol();
	}

	/// <summary>
	/// Clown rules: it starts hidden on a hiding node, or lurking elsewhere. Hidden, it waits for a
	/// still player in a hiding spot, shows itself in HideFound and pounces after
	/// timeNeededToFindPlayer. Lurking, it stalks until seen and seeing the player in range, then
	/// seeks, finds and pounces, or retreats when the player looks away.
	/// </summary>
	void EvaluateRulesClown()
	{
		if (state == State.None) {
			if(currentNode.IsHidingNode())
				state=State.Hide;
			else state=State.Lurk;
		}else if(state==State.JumpScare){
			//animation taking care of any doors in the place
			if(stateTimer>attackTotalTime){
				state=State.Idle;
			}
		}else if(state==State.PouncePrep && stateTimer>pounceAnimTime){
			state=State.JumpScare;
		}else if(state==State.PouncePrep){
			state=State.PouncePrep;
		}else if(state==State.Found && stateTimer>timeNeededToFindPlayer && !someMonsterPouncing && iPlayerInAttackRange){
			state=State.PouncePrep;
		
		}else if( (state==State.Hide || 
				state==State.HideCreepHub || 
				state==State.HideRetreat ||
				state==State.HideHideHub) &&
				iPlayerInAttackRange && flatDistanceToPlayerNode<1 && PlayerNodeController.instance.IsPlayerMoving() &&
				currentNode.hidingType!=MonsterNode.HidingType.Cabinet){
			Vector3 pos=CameraController.instance.blinkPos;
			pos.y=head.position.y;
			CameraController.instance.blinkPos=pos;
			Vector3 delta=head.position - CameraController.instance.blinkPos;
			CameraController.instance.blinkRot=Quaternion.LookRotation(delta);
		}else if( (state==State.Hide || 
				state==State.HideCreepHub || 
				state==State.HideRetreat ||
				state==State.HideHideHub) &&
				iPlayerInAttackRange && iPlayerSeen &&
				(PlayerNodeController.instance.currentNode.hidingPlace || currentNode.hidingType==MonsterNode.HidingType.Cabinet) &&
				!PlayerNodeController.instance.IsPlayerMoving()){
			state=State.HideFound;
		}else if(state==State.HideFound && stateTimer>timeNeededToFindPlayer && 
			!someMonsterPouncing && iPlayerSeen && iPlayerInAttackRange){
			state=State.PouncePrep;
		}else if(state==State.HideFound && PlayerNodeController.instance.IsPlayerMoving()){
			state=State.HideRetreat;
		}else if(state==State.HideFound && !iPlayerSeen && !iMonsterPartlySeen){
			state=State.HideRetreat;
		}else if(state==State.HideCreepHub && stateTimer>2){
			state=State.Lurk;
		}else if(state==State.HideCreepHub && 
			(iMonsterPartlySeen || currentNode.room.GetMonsterNonHidingPlacePlayerNotFacing(type)==null)) {
			stateTimer=0;
		}else if(state==State.HideCreepHub && !iPlayerInMyRoom){
			state=State.Hide;
		}else if(state==State.Hide && iPlayerInMyRoom && iMonsterPartlySeen && !iPlayerInAttackRange) {
			state=State.HideHideHub;
		}else if(state==State.HideHideHub && iMonsterPartlySeen) {
			stateTimer=0;
		}else if(state==State.HideHideHub && stateTimer>2 &&
			currentNode.room.GetMonsterHidingPlacePlayerNotFacing(type,currentNode)!=null) {
			state=State.Hide;

		//immediate pounce
		}else if(flatDistanceToPlayer<.5f && !Hiding(state)){
			state=State.PouncePrep;

		//stalking mechanics

		}else if(state==State.Lurk && iPlayerSeen && iMonsterPartlySeen && iPlayerInAttackRange) {
			state=State.Seek;
		}else if(state==State.Lurk && iMonsterPartlySeen && iPlayerSeen) {
			state=State.Retreat;
		}else if (state == State.Lurk && iPlayerSeen && !iMonsterPartlySeen && iPlayerInAttackRange) {
			state=State.WaitToBeSeen;
		}else if (state == State.WaitToBeSeen && iMonsterPartlySeen) {
			state=State.Seek;
		//player spotted outside of range
		}else if(state == State.WaitToBeSeen && (!iPlayerSeen || !iPlayerInAttackRange)) {
			state=State.Lurk;
		//player has recovered their visual senses
		}else if(state == State.Seek && iPlayerSeen) {
			state=State.Found;
		//player spaced out
		}else if((state==State.Found || state == State.Seek) && (!iPlayerSeen || !iPlayerInAttackRange)) {
			state=State.Retreat;
		//act quickly if you can still catch them
		}else if(state==State.Retreat && iPlayerSeen && iMonsterPartlySeen && 
				iPlayerInAttackRange && flatDistanceToPlayer<.5f && !someMonsterPouncing){
			state=State.PouncePrep;
		}else if(state==State.Retreat && iPlayerSeen && iMonsterPartlySeen && iPlayerInAttackRange &&
				(currentNode.transform.position-transform.position).sqrMagnitude<.1f){
			state=State.Seek;
		}else if((state == State.Retreat || state == State.Idle) && 
					!iPlayerInMyRoom && !iPlayerSeen && !iMonsterPartlySeen){
			Restart();
		}else if(state==State.Retreat && iDoorBlockingPath) {
			state=State.Idle;
		}else if(state==State.Retreat && iArrivedAtTargetNode){
			state=State.Lurk;
		}else if(state==State.HideRetreat && !iPlayerSeen && !iMonsterPartlySeen &&
			stateTimer>1.0f && !PlayerNodeController.instance.IsPlayerMoving())
			state=State.Hide;
	}

	/// <summary>
	/// Returns the next patrol state. On arrival it prefers Seek on a lit seek node, then a
	/// single-room floor's portal wait, else Idle; the portal states at the end also write state
	/// and return it.
	/// </summary>
	State EvaluatePatrol()
	{
		if(state==State.Patrol && iArrivedAtTargetNode){
			if(currentNode.seekNode && iRoomLit)
				return State.Seek;
			if(iCurrentNodeIsPortal && currentNode.floor.NumberOfRooms()==1)
				return State.WaitAtPortalPatrolling;
			return State.Idle;
		}
		if(state==State.Patrol && iTurnAround)
			return State.PatrolTurn;
		if(state==State.PatrolTurn && stateTimer>2.15f)
			return State.Patrol;
		if(state==State.WaitAtPortalPatrolling){
			// Waiting at a portal: the player blocking it resumes the patrol, not being seen lets
			// the monster hop, and 2 s of being watched also gives up.
			if(iPlayerBlockingPortal)
				state=State.Patrol;
			else if(!iMonsterPartlySeen)
				state=State.PortalHopPatrol;
			else if(stateTimer>2f)
				state=State.Patrol;
		}else if(state==State.PortalHopPatrol){
			state=State.Patrol;
		}
		return state;
	}

	/// <summary>
	/// Shared goto handling: moves between heading to the player's room, into it, to another floor
	/// through portals and opening doors, and turns around first when the next node is behind.
	/// Returns whether the result is a hunting state or Seek.
	/// </summary>
	bool EvaluateGotoTarget()
	{
		if(state==State.GoIntoRoom && iTargetNotOnMyFloor){
			state=State.GotoFloor;
		}else if(state==State.GoIntoRoom && iArrivedAtTargetNode){
			state=State.Seek;
		}else if(state==State.GotoRoom && iArrivedAtTargetNode){
			state=State.Seek;
		}else if(state==State.GotoRoom && iCurrentNodeInDestinationRoom){
			state=State.GoIntoRoom;
		}else if(state==State.GotoRoom && iDoorBlockingPath){
			state=State.HuntOpenDoor;
		}else if(state==State.GotoFloor && iDoorBlockingPath){
			state=State.HuntOpenDoor;
		}else if(state==State.HuntOpenDoor && !iDoorBlockingPath && stateTimer>6){
			if(!iTargetNotOnMyFloor)
				state=State.GotoRoom;
			else state=State.GotoFloor;
		}else if(state==State.WaitOutsideRoom && (iPlayerMoved && stateTimer>1 || stateTimer>idleTime)){
			state=State.GoIntoRoom;
		}else if(state==State.ReAlert){
			if(iTurnAround)
				state=State.GotoTurn;
			else if(!iTargetNotOnMyFloor)
				state=State.GotoRoom;
			else state=State.GotoFloor;
		}else if(state==State.GotoTurn && stateTimer>2.15f){
			if(!iTargetNotOnMyFloor)
				state=State.GotoRoom;
			else state=State.GotoFloor;
		}else if(state==State.GotoRoom && iSomethingHeard){
			state=State.ReAlert;
		}else if(state==State.GotoRoom && iTargetNotOnMyFloor){
			state=State.GotoFloor;
		}else if(state==State.TurnOffLight && stateTimer>1){
			if(iHunt){
				if(iTurnAround)
					state=State.GotoTurn;
				else state=State.GotoRoom;
			}else if(iTurnAround)
				state=State.PatrolTurn;
			else state=State.Patrol;
		}else if(state==State.Alerted && stateTimer>1.3f){
			if(iTurnAround)
				state=State.GotoTurn;
			else if(!iTargetNotOnMyFloor)
				state=State.GotoRoom;
			else state=State.GotoFloor;
		}else if(state==State.GotoFloor){
			if(!iTargetNotOnMyFloor && type!=Monster.Type.Slappy)
				Restart();
			else if(iOnPortalNode)
				state=State.WaitAtPortalHunting;
			else if(iTargetUnreachable)
				state=State.Idle;
		}else if(state==State.WaitAtPortalHunting){
			if(!iTargetNotOnMyFloor && type!=Monster.Type.Slappy)
				Restart();
			else if(!iPlayerBlockingPortal)
				state=State.PortalHopHunting;
		}else if(state==State.PortalHopHunting){
			state=State.Alerted;
		}
		return Hunting(state) || state==State.Seek;
	}

	/// <summary>
	/// Clears every per-frame input after the rules have read it. Arrival, portal and unreachable
	/// flags set by state updates after this point survive into the next frame's rules.
	/// </summary>
	void ResetFramewiseInputs()
	{
		iArrivedAtTargetNode = false;
		iArrivedAtAnyNode = false;
		iPlayerSeen = false;
		iPlayerInAttackRange = false;
		iReset=false;
		iSomethingHeard=false;
		iTurnAround=false;
		iNodeTimer=false;
		iCurrentNodeInDestinationRoom=false;
		iNextNodeInDestinationRoom=false;
		iDoorBlockingPath=false;
		iPlayerInMyRoom=false;
		iSummonedInMyRoom=false;
		iNearLightSwitch=false;
		iPounce=false;
		iTargetNotOnMyFloor=false;
		iTargetUnreachable=false;
		iOnPortalNode=false;
		iPlayerBlockingPortal=false;
		iCurrentNodeIsPortal=false;
		iMonsterFullySeen=false;
		iMonsterPartlySeen=false;
		iTutorialForcePounce=false;
	}

	/// <summary>
	/// iPlayerMoved builds up for the whole life of a state, so a move anywhere during Idle or Bark
	/// still counts.
	/// </summary>
	void ResetStatewiseInputs()
	{
		iPlayerMoved=false;
	}

	/// <summary>
	/// Resets the one-shot flag, move flag, animator speed and stateTimer before the state's own
	/// enter, so enter methods may set a different speed. Several states share an enter method.
	/// </summary>
	void EnterState(State s)
	{
		stateBool=false;
		ResetStatewiseInputs();
		if(anim!=null)
			anim.speed = 1f;
		if(verbose)
		{
			if(s==State.PouncePrep&& iPlayerSeen && PlayerNodeController.instance.currentNode.hidingPlace)
				Debug.Log(name+" sees player hiding at door "+PlayerNodeController.instance.currentNode.hidingPlace);
		}
		stateTimer = 0;
		switch (s)
		{
		case State.Idle:
			IdleEnter();
			break;
		case State.Patrol:
			PatrolEnter();
			break;
		case State.GotoTurn:
			PatrolTurnEnter();
			break;
		case State.PatrolTurn:
			PatrolTurnEnter();
			break;
		case State.PouncePrep:
			PounceEnter();
			break;
		case State.JumpScare:
			AttackEnter();
			break;
		case State.GotoRoom:
			GotoRoomEnter();
			break;
		case State.Seek:
			SeekEnter();
			break;
		case State.Found:
			FoundEnter();
			break;
		case State.Alerted:
			AlertedEnter();
			break;
		case State.ReAlert:
			ReAlertEnter();
			break;
		case State.Bark:
			BarkEnter();
			break;
		case State.Freeze:
			FreezeEnter();
			break;
		case State.GoIntoRoom:
			GoIntoRoomEnter();
			break;
		case State.HuntOpenDoor:
			OpenDoorEnter();
			break;
		case State.RetreatOpenDoor:
			RetreatOpenDoorEnter();
			break;
		case State.WaitOutsideRoom:
			WaitOutsideEnter();
			break;
		case State.Retreat:
			RetreatEnter();
			break;
		case State.Trapped:
			TrappedEnter();
			break;
		case State.TurnOffLight:
			TurnOffLightEnter();
			break;
		case State.HidePage:
			HidePage();
			break;
		case State.GotoLight:
			GotoLightEnter();
			break;
		case State.GotoFloor:
			GotoFloorEnter();
			break;
		case State.PortalHopHunting:
			PortalHopHuntingEnter();
			break;
		case State.PortalHopPatrol:
			PortalHopPatrollingEnter();
			break;
		case State.WaitAtPortalHunting:
			WaitAtPortalEnter();
			break;
		case State.WaitAtPortalPatrolling:
			WaitAtPortalEnter();
			break;
		case State.WaitAtPortalRetreating:
			WaitAtPortalEnter();
			break;
		case State.Hide:
			HideEnter();
			break;
		case State.HideFound:
			HideEnter();
			break;
		case State.HideCreepHub:
			HideEnter();
			break;
		case State.HideHideHub:
			HideEnter();
			break;
		case State.HideRetreat:
			HideEnter();
			break;
		case State.WaitToBeSeen:
			WaitToBeSeenEnter();
			break;
		case State.Lurk:
			LurkEnter();
			break;
		case State.Taunt:
			TauntEnter();
			break;
		case State.Puppet:
			PuppetEnter();
			break;
		}
	}

	/// <summary>
	/// Undoes per-state animator settings and, for the clown hide states, relocates the clown;
	/// states without a case need no cleanup.
	/// </summary>
	void ExitState(State s)
	{
		switch (s)
		{
		case State.Idle:
			IdleExit();
			break;
		case State.JumpScare:
			AttackExit();
			break;
		case State.Freeze:
			FreezeExit();
			break;
		case State.Found:
			FoundExit();
			break;
		case State.Bark:
			BarkExit();
			break;
		case State.GotoRoom:
			GotoExit();
			break;
		case State.GoIntoRoom:
			GotoExit();
			break;
		case State.Patrol:
			PatrolExit();
			break;
		case State.GotoLight:
			GotoLightExit();
			break;
		case State.Seek:
			SeekExit();
			break;
		case State.Trapped:
			TrappedExit();
			break;
		case State.Hide:
			HideExit();
			break;
		case State.HideFound:
			HideExit();
			break;
		case State.HideHideHub:
			HideHideExit();
			break;
		case State.HideCreepHub:
			HideCreepExit();
			break;
		case State.PouncePrep:
			PounceExit();
			break;
		case State.HideRetreat:
			HideRetreatExit();
			break;
		case State.Taunt:
			TauntExit();
			break;
		case State.Retreat:
			RetreatExit();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// States without a case, such as Alerted, Trapped or Lurk, have no per-frame action and just
	/// wait for the rules to move them on.
	/// </summary>
	void UpdateState()
	{
		//general state evaluations
		switch(state){
			case State.Idle:
				IdleUpdate();
				break;
			case State.Patrol:
				PatrolUpdate();
				break;
			case State.PouncePrep:
				PounceUpdate();
				break;
			case State.JumpScare:
				AttackUpdate();
				break;
			case State.GotoRoom:
				GotoUpdate();
				break;
			case State.Seek:
				SeekUpdate();
				break;
			case State.Puppet:
				PuppetUpdate();
				break;
			case State.GoIntoRoom:
				GoIntoRoomUpdate();
				break;
			case State.HuntOpenDoor:
				OpenDoorUpdate();
				break;
			case State.RetreatOpenDoor:
				RetreatOpenDoorUpdate();
				break;
			case State.Bark:
				BarkUpdate();
				break;
			case State.Retreat:
				RetreatUpdate();
				break;
			case State.Freeze:
				FreezeUpdate();
				break;
			case State.GotoLight:
				GotoLightUpdate();
				break;
			case State.GotoFloor:
				GotoFloorUpdate();
				break;
			case State.Hide:
				HideUpdate();
				break;
			case State.HideCreepHub:
				HideUpdate();
				break;
			case State.HideHideHub:
				HideUpdate();
				break;
			case State.HideRetreat:
				HideUpdate();
				break;
			case State.Found:
				FoundUpdate();
				break;
			case State.Taunt:
				TauntUpdate();
				break;
		}
	}
	/// <summary>
	/// Builds this frame's rule inputs from the node graph, player controller and camera. Puppets
	/// skip everything after the target delta. The last lines dereference both currentNode and the
	/// player's node, so both must be set.
	/// </summary>
	void UpdateSenses()
	{
		//Update noticed player item position
		if(gotoTargetNode){
			// Kept for Bark facing; movement states overwrite targetDelta with their own node
			// direction.
			targetDelta = gotoTargetNode.transform.position - transform.position;
			targetDelta.y=0;
		
		}

		if(iPuppet)
			return;
		iPlayerInAttackRange=playerDetector.IsInRange(GetPounceRange());



		//idle can optionally have a different timer length
		if(currentNode!=null) {
			// Only Idle and Taunt run the node timer; a node's own idleTime overrides the monster
			// default.
			if(state==State.Idle || state==State.Taunt){
				if(currentNode.idleTime>0)
					iNodeTimer = stateTimer>currentNode.idleTime;
				else iNodeTimer = stateTimer>idleTime;
			}
		}
		//turn around instead of go next room
		if(currentNode!=null) {
			Vector3 deltaPos=currentNode.transform.position-transform.position;
			// More than 135 degrees between facing and the next node counts as behind, and the
			// rules choose a turn state first.
			float ang = Vector3.Angle(deltaPos,transform.forward);
			if(ang>135)
				iTurnAround=true;
		}
		//Track player updates
		int nMoves=playerNodes.GetNumMoves();
		timeSincePlayerMoved = PlayerNodeController.timeSinceMoved;
		// A rise in the player's move count marks a move; iSawPlayerHide records whether the
		// player was seen stepping onto a hiding node.
		if(nMoves>playerNumMovesLastFrame){
			iPlayerMoved = true;
			iSawPlayerHide=iPlayerSeen && PlayerNodeController.instance.currentNode.hidingPlace; 
			timeSincePlayerMoved=0;
		}else timeSincePlayerMoved+=Progression.instance.GetDeltaTime();

		playerNumMovesLastFrame=nMoves;

		DoesThePlayerSeeMe();
		if(iMonsterPartlySeen)
			timeNotSeen=0;
		else timeNotSeen+=Progression.instance.GetDeltaTime();
		if(lastNode!=null && currentNode!=null){
			// Recomputed each frame for the edge between lastNode and currentNode.
			iDoorBlockingPath=lastNode.BlockedByDoor(currentNode);

			//is the monster going to a destination currently in my room
			if(seekNode!=null){
				// Whether the node just left, and the node ahead, lie in the destination's room
				// set; a target on another floor counts as unreachable only when that floor isn't
				// adjacent.
				iCurrentNodeInDestinationRoom = seekNode.room.IsRoomInSet(lastNode.room);
				iNextNodeInDestinationRoom = seekNode.room.IsRoomInSet(currentNode.room);
				iTargetNotOnMyFloor = currentNode.floor!=seekNode.floor;
				if(iTargetNotOnMyFloor) {
					iTargetUnreachable = !currentNode.floor.IsFloorAdjacent(seekNode.floor);
				}
			}
			//which room am I now in with the player?
			if(PlayerNodeController.instance.currentNode!=null)
				iPlayerInMyRoom=lastNode.room.IsRoomInSet(PlayerNodeController.instance.currentNode.room);
			else iPlayerInMyRoom = lastNode.room.IsRoomInSet(playerNodes.lastNode.room);
			
			if(iPlayerInMyRoom){
				timeInRoomWithPlayer += Progression.instance.GetDeltaTime();
			}else timeInRoomWithPlayer=0;
			
			if(PlayerNodeController.instance.currentNode!=null){
				// Marks the player as near when any node adjacent to the player's node is in the
				// monster's current-node room.
				for(int i=0; i<PlayerNodeController.instance.currentNode.adjacentNodes.Count; i++){
					LookyLoo loo = PlayerNodeController.instance.currentNode.adjacentNodes[i];
					if(loo==null)
						continue;
					PlayerNode pn = loo.GetComponent<PlayerNode>();
					if(pn!=null && pn.room==currentNode.room){
						iPlayerNearMyRoom=true;
						break;
					}
				}
			}

			//is any summonable item inside this room?
			//uses the direct condition because it's updated before events are evaluated
			if(summoned!=null){				
				iSummonedInMyRoom=currentNode.room.IsRoomInSet(summoned.currentNode.room);
			}

			// While waiting to hunt through a portal, the far teleport node counts as blocked when
			// it is inside the camera's outer cone with a clear line, or when the camera is within
			// 3 m of it (9 squared).
			if(state==State.WaitAtPortalHunting){
				MonsterNode pn = currentNode.floor.GetTeleportNode(currentNode);
				//checks the viewcone for both the main and annex node 
				iPlayerBlockingPortal=InPlayerViewCone(CameraController.instance,angleForOuterCone,pn.transform.position,Vector3.zero);
				//backup lame solution gap fill
				Vector3 delta = CameraController.instance.activeCamera.position - pn.transform.position;
				iPlayerBlockingPortal |= (delta.sqrMagnitude<9);
			}
		}

		if(currentNode!=null) {
			//things only evaluable from the node
			iRoomLit = lastNode.IsRoomLit();
			iNearLightSwitch=currentNode.GetAdjacentLightSwitch()!=null;
		}
		//distance to player
		Vector3 flatDelta = CameraController.instance.activeCamera.position - transform.position;		
		flatDelta.y=0;
		flatDistanceToPlayer=(flatDelta.magnitude);
		flatDelta = currentNode.transform.position - PlayerNodeController.instance.currentNode.transform.position;
		flatDelta.y=0;
		flatDistanceToPlayerNode=(flatDelta.magnitude);

	}

	/// <summary>
	/// Puppets and blue or yellow gnomes ignore sightings. Red gnomes only mark the player seen;
	/// others also retarget to the player's node, or its teleport node, and plan a route when they
	/// have a node.
	/// </summary>
	public void PlayerSeen(Transform pt)
	{
		if(iPuppet)
			return;
		if(IsBlueGnome() || IsYellowGnome())
			return;
		iPlayerSeen=true;
		if(!IsRedGnome()) {
			gotoTargetNode = PlayerNodeController.instance.currentNode;
			if(gotoTargetNode.teleportNode)
				gotoTargetNode= gotoTargetNode.teleportNode;
			if(currentNode!=null) {
				seekNode=currentNode.GetClosestNode(gotoTargetNode,type);
			}
		}
	}

	/// <summary>
	/// Gnomes and puppets ignore sounds. The target becomes the player's node, but iSomethingHeard
	/// is set only when a destination node was found; if it lies on another floor, the portal
	/// toward the player's floor is stored.
	/// </summary>
	public void SomethingHeard(Transform pt)
	{
		if(iPuppet)
			return;
		
		if(IsGnome()) {
			return;
		}

		//summon target is player's latest
		gotoTargetNode = PlayerNodeController.instance.currentNode;
		if(gotoTargetNode.teleportNode)
			gotoTargetNode = gotoTargetNode.teleportNode;

		//the defautl route through the map, ignoring cones of vision etc.
		if(currentNode!=null) {
			seekNode=currentNode.GetClosestNode(gotoTargetNode,type);
		}

		//destination should always be valid to realistically rech there...
		if(seekNode==null) {
			return;
		}
		
		//intent
		iSomethingHeard=true;

		if(seekNode.floor!=currentNode.floor) {
			portalNode=currentNode.floor.GetPortalNode(PlayerNodeController.instance.currentNode.floor);
		}
	}


	//probe with check points to check if player can see us in theory
	public static bool InPlayerViewCone(CameraController cc,float cosAngle, Vector3 viewPos, Vector3 secondaryPos,bool noCollision=false)
	{
		Vector3 ppos = cc.activeCamera.position;
		Vector3 f = cc.activeCamera.forward;

		Vector3 b = viewPos-ppos;
		float dp = Vector3.Dot(b.normalized,f);
		if(dp<cosAngle)
			return false;
		if(b.magnitude>11.0f)//dist to player point. not perfect yet
			return false;

		if(noCollision)
			return true;

		b = ppos-viewPos;//player to item back
		RaycastHit hit;
		LayerMask lm = -1;
		lm &= ~(1<<LayerMask.NameToLayer("Monster"));
		lm &= ~(1<<LayerMask.NameToLayer("LookyLoo"));
		
		if(!Physics.Raycast(viewPos, b.normalized, out hit, b.magnitude, lm))
			return true;
		else if (secondaryPos==Vector3.zero)
			return false;
		//other raycast
		b= secondaryPos-ppos;
		if(!Physics.Raycast(secondaryPos,b.normalized,out hit, b.magnitude, lm))
			return true;
		return false;
	}

	//internal reference
	internal InventoryGate gate;
	internal Collider childCollider;
	internal SkinnedMeshRenderer[] smr;
	private bool running;
	/// <summary>
	/// Sets iMonsterPartlySeen when any sight ray is clear and iMonsterFullySeen when three or four
	/// are. Outside a dot of 0.7 (about 45.6 degrees off the camera axis) it returns early and both
	/// stay false from the last reset.
	/// </summary>
	public void DoesThePlayerSeeMe()
	{
		Vector3 ppos = CameraController.instance.activeCamera.position;
		Vector3 f = CameraController.instance.activeCamera.forward;
		Vector3 d = transform.position-ppos;
		float dp = Vector3.Dot(d.normalized,f);
		if(dp<.7f)
			return;
		RaycastHit hit;
		LayerMask lm = -1;
		lm &= ~(1<<LayerMask.NameToLayer("Monster"));
		lm &= ~(1<<LayerMask.NameToLayer("LookyLoo"));

		// A clown in a cabinet is tested with one ray to its head only, and can never count as
		// fully seen.
		if(type==Monster.Type.Clown && currentNode.hidingType==MonsterNode.HidingType.Cabinet){
			//clown shoots through cabinet doors
			d=head.position-ppos;
			if(!Physics.Raycast(ppos, d.normalized, out hit, d.magnitude,lm))
				iMonsterPartlySeen=true;
			return;
		}
		//scan a few points spread across the monster's width at head and feet
		Vector3 mask = Vector3.one; mask.y=0;
		Vector3 side = Vector3.Cross(d.normalized, Vector3.up);
		// Samples the head and feet offset sideways by span across the line of sight; gnomes and
		// Slappy are narrower, at 0.1 m. If 2 of 4 rays are clear the monster is partly seen, if 3
		// it is fully seen.
		float span = .25f;
		if(IsGnome() || type == Monster.Type.Slappy)
			span=0.1f;
		Vector3[] pos=new Vector3[4];
		pos[0]=(head.position-side*span);
		pos[1]=(head.position+side*span);
		pos[2]=transform.position+side*span;
		pos[3]=transform.position-side*span;
		int nSeeTotal=0;
		for(int i=0; i<4; i++){
			Vector3 v = pos[i]-ppos;
			if(!Physics.Raycast(ppos, v.normalized, out hit, v.magnitude,lm)){

				iMonsterPartlySeen=true;
				nSeeTotal++;
			}
		}
		iMonsterFullySeen=(nSeeTotal>2);
	}

	public void Puppet(bool b)
	{
		iPuppet=b;
	}

	public void Hunt(bool b) 
	{
		iHunt=b;
	}

	public void Page(bool b)
	{
		iPage=b;
	}

	/// <summary>
	/// A one-frame request: the next rules pass moves to PouncePrep, then the flag is cleared.
	/// </summary>
	public void Pounce()
	{
		iPounce=true;
	}

	//state helper funcs
	public bool Seeking(State s){
		return s==State.Found || s==State.Seek;
	}
	public bool SeeThroughHidingState(State s){
		return s==State.Found || s==State.Seek || s==State.Hide || s==State.HideCreepHub 
			|| s==State.HideRetreat|| s==State.HideFound||s==State.PouncePrep ||
			s==State.HideHideHub;
	}
	public bool Patrolling(State s){
		return s==State.Idle || s==State.Patrol;
	}
	/// <summary>
	/// Used by EvaluateGotoTarget's return value to stop the rest of the generic rules.
	/// </summary>
	public bool Hunting(State s){
		switch(s){
		case State.ReAlert:
		case State.GotoRoom:
		case State.GotoTurn:
		case State.HuntOpenDoor:
		case State.WaitOutsideRoom:
		case State.GoIntoRoom:
		case State.GotoFloor:
		case State.WaitAtPortalHunting:
		case State.PortalHopHunting:
		case State.WaitToBeSeen:
			return true;
		}
		return false;
	}
	public bool Hiding(State s){
		switch(s){
		case State.Hide:
		case State.HideFound:
		case State.HideCreepHub:
		case State.HideHideHub:
		case State.HideRetreat:
			return true;
		}
		return false;
	}
	public bool Retreating(State s){
		switch(s){
		case State.Retreat:
		case State.RetreatOpenDoor:
		case State.WaitAtPortalRetreating:
			return true;
		}
		return false;
	}

	//states from which non-patrol monsters shouldn't enter patrol state
	//handles lurk for clowns and alerted for dogs
	public bool StillState(State s){
		switch(s){
		case State.HuntOpenDoor:
		case State.WaitOutsideRoom:
		case State.Seek:
		case State.Freeze:
		case State.Trapped:
		case State.RetreatOpenDoor:
		case State.TurnOffLight:
		case State.WaitAtPortalHunting:
		case State.WaitAtPortalRetreating:
		case State.WaitAtPortalPatrolling:
		case State.Hide:
		case State.Idle:
		case State.Alerted:
		case State.Lurk:
		case State.WaitToBeSeen:
			return true;
		}
		return false;
	}

	/// <summary>
	/// A zombie in the room with this name has a 1.5 m range instead of pounceRange.
	/// </summary>
	public float GetPounceRange()
	{
		if(type==Type.Zombie && string.Equals(currentNode.room.name,"BasementA"))
			return 1.5f;
		return pounceRange;
	}

	public bool IsGnome()
	{
		return IsBlueGnome()||IsYellowGnome()||IsRedGnome();
	}
	public bool IsYellowGnome()
	{
		return type==Type.GnomeYellow1 || type == Type.GnomeYellow2;
	}
	public bool IsRedGnome()
	{
		return type==Type.GnomeRed1 || type==Type.GnomeRed2 || type ==Type.GnomeRed3;
	}
	public bool IsBlueGnome()
	{
		return type==Type.GnomeBlue1 || type == Type.GnomeBlue2 || type == Type.GnomeBlue3;
	}

	public bool IsRobot()
	{
		return type == Type.Robot1 || type == Type.Robot2 || type == Type.Robot3;
	}

	/// <summary>
	/// Moves on to the next patrol node when idling starts, so the turn-around test and the later
	/// Patrol leg both aim at the new node.
	/// </summary>
	void IdleEnter()
	{
		//if gnome, goto next node
		if(currentNode!=null)
			FindNextPatrolNode();
	}

	/// <summary>
	/// Red gnomes pick the next attack node; a blue gnome collapses its edge so current and last
	/// node match. Then it stands and plays the look-around animation.
	/// </summary>
	void TauntEnter()
	{
		if(currentNode!=null && IsRedGnome())
			FindNextPatrolNode();
		if(IsBlueGnome()){
			currentNode=lastNode;
		}
		anim.SetBool(walkInput, false);
		AnimRun(false);
		anim.SetBool(seekInput,true);
		
	}

	/// <summary>
	/// running is recorded even without an animator or run parameter, because the generic rules
	/// read it when choosing pounce over Found.
	/// </summary>
	public void AnimRun(bool b)
	{
		running=b;
		if(anim==null)
			return;
		if(string.IsNullOrEmpty(runInput))
			return;
		anim.SetBool(runInput,b);
	}

	void TauntUpdate()
	{
		FacePlayerUpdate();
	}

	void TauntExit()
	{
		anim.SetBool(seekInput,false);
	}

	/// <summary>
	/// Zombie, Slappy and werewolf open a closed blocking door once they have idled longer than
	/// doorWaitTime.
	/// </summary>
	void IdleUpdate()
	{
		if(anim!=null)
			anim.SetBool(walkInput, false);
		AnimRun(false);
		//some monsters open a blocking door after waiting
		if(type==Monster.Type.Zombie || type==Monster.Type.Slappy || type==Monster.Type.Werewolf){
			if(lastNode!=null && currentNode!=null) {
				Door d = lastNode.GetBlockingDoor(currentNode);
				if(d!=null && stateTimer>doorWaitTime && !d.open)
					d.Set(true, true);
			}
		}
	}

	void IdleExit()
	{

	}

	void PatrolEnter()
	{
		dir = GetCurrentPoint()-GetLastPoint();
	}

	/// <summary>
	/// Walks at walkSpeed toward the current node. Arrival is within 0.1 m or having passed it
	/// along dir; a node 2 m ahead that is overshot gives a negative dot. On arrival the portal
	/// flag is refreshed for EvaluatePatrol.
	/// </summary>
	void PatrolUpdate()
	{
		if(anim!=null)
			anim.SetBool(walkInput, true);
		targetDelta = GetCurrentPoint() - transform.position;
		targetDelta.y=0;
		//I have arrived!
		if(Vector3.Dot(targetDelta,dir)<0 || targetDelta.magnitude<.1f){
			iArrivedAtTargetNode=true;
			if(currentNode==null){
				Debug.LogError("patrol update with no current node "+name);
			}
			if(currentNode.floor==null){
				Debug.LogError(currentNode+" has no floor assigned ");
				
			}
			iCurrentNodeIsPortal = currentNode.floor.IsPortalNode(currentNode);
		}else{
			// At walkSpeed 1.5 and a 0.02 s frame the step is 0.03 m.
			Vector3 delta = targetDelta.normalized*walkSpeed*Progression.instance.GetDeltaTime();
			transform.position+=delta;
			FaceTargetDelta();
		}
	}

	void PatrolExit()
	{
		if(anim!=null)
			anim.speed=1;
	}

	void PatrolTurnEnter()
	{
		if(anim!=null && !string.IsNullOrEmpty(turnInput))
			anim.SetTrigger(turnInput);
		else transform.Rotate(Vector3.up,180);
	}
	Vector3 GetCurrentPoint()
	{
		if(currentNode==null)
			return Vector3.zero;
		return currentNode.transform.position;
	}
	Vector3 GetLastPoint()
	{
		if(lastNode==null)
			return Vector3.zero;
		return lastNode.transform.position;
	}
	Quaternion GetCurrentPatrolRotation()	
	{
		return currentNode.transform.rotation;
	}

	/// <summary>
	/// Picks the next node with the selector for the case: retreat, yellow gnome light route, red
	/// gnome attack node or normal patrol. If the selector returns null, both nodes and dir stay as
	/// they were.
	/// </summary>
	void FindNextPatrolNode(bool retreat = false)
	{
		MonsterNode newNode=null;
		if(retreat){
			newNode = currentNode.GetNextRetreatNode(type);
		}else if(IsYellowGnome()){
			newNode = currentNode.GetNextLightPatrolNode(lastNode,type);
		}else if(IsRedGnome()){
			newNode = currentNode.GetNextAttackNode(type);
		}else {
			newNode = currentNode.GetNextPatrolNode(lastNode,type);
		}

		if(newNode!=null) {
			lastNode=currentNode;
			currentNode=newNode;
			dir = GetCurrentPoint()-lastNode.transform.position;
			dir.y=0;
			dir.Normalize();
		}
	}

	//state maintenance helpers


	void SeekEnter()
	{

	}

	/// <summary>
	/// Stands still and plays the seek animation, at half speed for Slappy; robots spin their head
	/// by turnSpeed divided by seekTime per second, so 90 and 2 give 45 degrees per second.
	/// </summary>
	void SeekUpdate()
	{
		if(anim!=null)
			anim.SetBool(walkInput, false);
		AnimRun(false);
		if(anim!=null && !string.IsNullOrEmpty(seekInput)){
			anim.SetBool(seekInput, true);
			if(type==Monster.Type.Slappy)
				anim.speed=0.5f;
		}
		//robots screw their head off and scan for players
		if(IsRobot() && spinHead!=null){
			spinHead.Rotate(Vector3.up,turnSpeed*Progression.instance.GetDeltaTime()/seekTime);
		}
	}

	void SeekExit()
	{
		if(type==Monster.Type.Slappy)
			anim.speed=1;
		if(anim!=null && !string.IsNullOrEmpty(seekInput))
			anim.SetBool(seekInput, false);
	}

	//spook him with wide eyes in view and stop moving!
	void FoundEnter()
	{
		if(type==Monster.Type.Clown || IsRedGnome()){
			anim.SetBool(attackInput,true);
		}else if(anim!=null)
			anim.speed=0.00001f;
	}

	void FoundUpdate()
	{
		if(type==Monster.Type.Clown || IsRedGnome()){
			FacePlayerUpdate();
		}
	}

	void FoundExit()
	{
		if(anim!=null) {
			anim.speed=1;
			if(type==Monster.Type.Clown || type==Monster.Type.Zombie || IsRedGnome()){
				anim.SetBool(attackInput,false);
			}
		}
	}

	/// <summary>
	/// If no destination is set yet, one is planned toward the player's current node so the
	/// following goto states have a seekNode.
	/// </summary>
	void AlertedEnter()
	{
		if(anim!=null)
			anim.SetBool(walkInput, false);
		AnimRun(false);
		if(anim!=null && !string.IsNullOrEmpty(alertedInput)) {
			anim.SetTrigger(alertedInput);
		
		}
		//immediate search for a place to do something
		if(seekNode==null)
			seekNode=currentNode.GetClosestNode(PlayerNodeController.instance.currentNode, type);
	}

	void ReAlertEnter(){}

	void GotoRoomEnter()
	{
		GotoEnter();
	}
	//find a fastest path to a roomnode closest to the target
	void GotoEnter(bool alreadyHaveSeekNode = false){
		if(!alreadyHaveSeekNode)
		{
			if(gotoTargetNode==null) {
				gotoTargetNode = PlayerNodeController.instance.currentNode;
				if(gotoTargetNode.teleportNode)
					gotoTargetNode=gotoTargetNode.teleportNode;
			}
			//target is the last player seen position - based on LOS
			if(currentNode==null)
				Debug.LogError("entering gotoenter without currentNode");
			if(lastNode==null){
				Debug.LogError(name + " not on a legal path. 0 or 1 nodes?");
				return;
			}
			
			//goto solely if we're on the same floor..
			if(gotoTargetNode.floor==currentNode.floor)
				seekNode=currentNode.GetClosestNode(gotoTargetNode,type);
			if(verbose)
				Debug.Log(name + " summoned toward "+seekNode);
		}
		MonsterNode tgt = seekNode;
		if(seekNode==null){
			iTargetUnreachable=true;
			return;	
		}
		//is the target node on different floor?
		if(currentNode.floor!=seekNode.floor) {
			portalNode=currentNode.floor.GetPortalNode(seekNode.floor);
			if(verbose)
				Debug.Log (currentNode +" summoning toward portal "+portalNode); 
			tgt = portalNode;
			if(portalNode==null){
				iTargetUnreachable=true;
				return; 
			}
		}
		Vector3 delta = GetLastPoint()-transform.position;
		delta.y=0;
		//if we have momentum, just go forward
		if(delta.magnitude>.1f) {		
			MonsterNode n = MonsterNode.ClosestNodeToNode(currentNode,lastNode,tgt);
			if(n==lastNode){
				lastNode=currentNode;
				currentNode=n;
			}
			if(verbose)
				Debug.Log("continuing forward");
		}else{
			currentNode=lastNode.ClosestConnectionToNode(tgt,type);
			if(currentNode==null){
				Debug.LogError("no node connected to last node?!? "+lastNode);
			}
			if(verbose)
				Debug.Log("switching direction");
		}
		dir=(GetCurrentPoint()-GetLastPoint());
		dir.y=0;
		dir.Normalize();
	}	

	void GotoUpdate()
	{
		GotoSeekNode();
	}

	void GotoExit()
	{
		if(anim!=null)
			anim.speed=1;
	}

	//take refinements per frame
	void GotoSeekNode(){
		targetDelta = GetCurrentPoint() - transform.position;
		targetDelta.y=0;
		if(anim!=null && type == Monster.Type.Werewolf && state!=State.GoIntoRoom){
			if(stateTimer>.5f && targetDelta.magnitude<2){

			}else AnimRun(true);
		}else if(type==Monster.Type.Slappy && Progression.instance.bookComplete){
			AnimRun(true);
		}else if(anim!=null)
			anim.SetBool(walkInput, true);
		if(Vector3.Dot(targetDelta,dir)<0 || targetDelta.magnitude<.1f){
			//I have arrived!
			if(currentNode==seekNode) {
				iArrivedAtTargetNode=true;
				lastNode = currentNode;
				if(verbose)
					Debug.Log(name +" arrived at " +currentNode);
				return;
			}
			//we got to the portalnode containg me i guess, and the timeisup
			if(currentNode==portalNode) {
				iOnPortalNode=true;
				return;
			}

			//I need to reiterate
			iArrivedAtAnyNode=true;
			lastNode=currentNode;
			if(currentNode.floor==seekNode.floor)
				currentNode=currentNode.ClosestConnectionToNode(seekNode,type);
			else {
				if(!portalNode)
					portalNode=currentNode.floor.GetPortalNode(seekNode.floor);
				if(!portalNode) {
					if(verbose)
						Debug.Log("no portal connecting two nodes"+name);
					iTargetUnreachable=true;
					return;
				}
				currentNode=currentNode.ClosestConnectionToNode(portalNode,type);
			}
			//navigation momentum
			dir = GetCurrentPoint()-lastNode.transform.position;
			dir.y=0;
			dir.Normalize();
			targetDelta = GetCurrentPoint() - transform.position;
			if(verbose)
				Debug.Log(name +" at new node "+currentNode + " and seek node "+seekNode + " me "+Time.timeSinceLevelLoad);
			
		}else{
			Vector3 delta = targetDelta.normalized*runSpeed*Progression.instance.GetDeltaTime();
			transform.position+=delta;
			FaceTargetDelta();
		}

		//gotonode was accessed for player node destination
		if(PlayerNodeController.instance.currentNode==null && gotoTargetNode==PlayerNodeController.instance.currentNode)
		{
			iTargetUnreachable=true;
			return;
		}
		//am I still going to the right destination
		if(seekNode.floor!=PlayerNodeController.instance.currentNode.floor && gotoTargetNode!=null){
			if(gotoTargetNode==PlayerNodeController.instance.currentNode || gotoTargetNode==PlayerNodeController.instance.currentNode.teleportNode) {
				seekNode=currentNode.GetClosestNode(gotoTargetNode,type);
				if(seekNode==null){
					iTargetUnreachable=true;
					if(verbose)
						Debug.Log("unable to find a seek node");
					return;
				}
				portalNode=currentNode.floor.GetPortalNode(seekNode.floor);
				MonsterNode mn=currentNode.ClosestConnectionToNode(portalNode,type);
				if(mn==lastNode) {
					lastNode=currentNode;
					currentNode=mn;
				}
				dir = GetCurrentPoint() - GetLastPoint();
				dir.y=0;
				dir.Normalize();
				if(verbose)
					Debug.Log("going outside for a re-approach "+seekNode+ " me "+Time.timeSinceLevelLoad);
			}
		}

	}

	/// <summary>
	/// The dir set here is recomputed by GotoEnter, which re-plans toward the target.
	/// </summary>
	void GoIntoRoomEnter()
	{
		if(seekNode==null)
			Debug.LogError(name + " shouldn't get to goInto without going through goto state");
		if(lastNode==null)
			Debug.LogError(name +" bad pth found on gointo");
		dir=(GetCurrentPoint()-lastNode.transform.position);
		dir.y=0;
		dir.Normalize();
		GotoEnter();
	}
	void GoIntoRoomUpdate()
	{
		GotoSeekNode();
	}

	void OpenDoorEnter()
	{
		if(anim!=null){
			anim.SetBool(walkInput, false);
			AnimRun(false);
			if(!string.IsNullOrEmpty(openDoorInput))
				anim.SetTrigger(openDoorInput);
		}
	}

	/// <summary>
	/// Gnomes just wait. Other monsters open the blocking door after doorWaitTime and keep facing
	/// the next node.
	/// </summary>
	void OpenDoorUpdate()
	{
		if(IsGnome())
			return;
		if(stateTimer>doorWaitTime){
			Door d = lastNode.GetBlockingDoor(currentNode);
			if(d && !d.open)
				d.Set(true, true);
		}
		targetDelta=GetCurrentPoint()-transform.position;
		targetDelta.y=0;
		FaceTargetDelta();
			
	}

	void WaitOutsideEnter()
	{
		if(anim!=null)
			anim.SetBool(walkInput, false);
		AnimRun(false);
	}

	void GotoFloorEnter()
	{
		GotoEnter();
	}
	void GotoFloorUpdate()
	{
		GotoSeekNode();
	}

	void WaitAtPortalEnter()
	{
		if(anim!=null)
			anim.SetBool(walkInput, false);
		AnimRun(false);
	}
	void WaitAtPortalUpdate()
	{
	}

	/// <summary>
	/// Jumps to the node this floor pairs with the current one and aims at the node there closest
	/// to seekNode; the rules then move to Alerted to re-plan.
	/// </summary>
	void PortalHopHuntingEnter()
	{
		MonsterNode tp =currentNode.floor.GetTeleportNode(currentNode);
		transform.position=tp.transform.position;
		lastNode=tp;
		currentNode=tp.ClosestConnectionToNode(seekNode,type);
	}

	/// <summary>
	/// Same jump for patrols, choosing a patrol node with no previous node.
	/// </summary>
	void PortalHopPatrollingEnter()
	{

		MonsterNode tp =currentNode.floor.GetTeleportNode(currentNode);
		transform.position=tp.transform.position;
		lastNode=tp;
		currentNode=tp.GetNextPatrolNode(null,type);
	}

	void FreezeEnter()
	{
		if(anim!=null)
			anim.speed=0.00001f;
	}

	void FreezeUpdate()
	{
	}

	void FreezeExit()
	{
		if(anim!=null)
			anim.speed=1;
	}

	//cabinet crouch scared. 
	void HideEnter()
	{
		if(!string.IsNullOrEmpty(currentNode.animInput))
			anim.SetBool(currentNode.animInput,true);
		else{
			switch(currentNode.hidingType){
				case MonsterNode.HidingType.Cabinet:
					anim.SetBool("HideCabinet",true);
					break;
				case MonsterNode.HidingType.Crouch:
					anim.SetBool("HideCrouch",true);
					break;
				case MonsterNode.HidingType.BedRight:
					anim.SetBool("HideBed",true);
					break;
				case MonsterNode.HidingType.BedLeft:
					anim.SetBool("HideBedFacingLeft",true);
					break;
			}
		}

		//clown
		if(state==State.HideFound){
			head.GetComponent<Light>().enabled=true;
		}
	}

	/// <summary>
	/// Mirrors HideEnter. ExitState runs before lastFrameState is updated, so lastFrameState still
	/// names the hide state being left and the head light goes out only when leaving HideFound.
	/// </summary>
	void HideExit()
	{
		//clown scream
		anim.SetBool("ArmOut",false);
		if(!string.IsNullOrEmpty(currentNode.animInput))
			anim.SetBool(currentNode.animInput,false);
		else{
			switch(currentNode.hidingType){
			case MonsterNode.HidingType.Cabinet:
				anim.SetBool("HideCabinet",false);
				break;
			case MonsterNode.HidingType.Crouch:
				anim.SetBool("HideCrouch",false);
				break;
			case MonsterNode.HidingType.BedRight:
				anim.SetBool("HideBed",false);
				break;
			case MonsterNode.HidingType.BedLeft:
				anim.SetBool("HideBedFacingLeft",false);
				break;
			}
		}
		if(lastFrameState==State.HideFound) {
			head.GetComponent<Light>().enabled=false;
		}
	}

	public float clownHideCompleteTime=3;
	public float clownHideGiveAwayTime=1;
	/// <summary>
	/// hideTimer cycles through every hide state without resetting on entry. With 3 and 1 the arm
	/// is out while the timer is between 3 and 4 s, and the cycle restarts past 4. A clown within 1
	/// m of the player and its node turns to face the camera, except in bed poses.
	/// </summary>
	void HideUpdate()
	{
		hideTimer+=Progression.instance.GetDeltaTime();
		if(hideTimer>clownHideCompleteTime+clownHideGiveAwayTime)
			hideTimer=0;
		if(hideTimer>clownHideCompleteTime)
			anim.SetBool("ArmOut",true);
		else anim.SetBool("ArmOut",false);
		//try clown turning to player
		if(type==Monster.Type.Clown && flatDistanceToPlayer<1 && flatDistanceToPlayerNode<1 && 
			currentNode.hidingType!=MonsterNode.HidingType.BedLeft &&
			currentNode.hidingType!=MonsterNode.HidingType.BedRight){
			Vector3 delta=transform.position-CameraController.instance.activeCamera.position;
			delta.y=0;
			transform.rotation=Quaternion.LookRotation(-delta);
		}
	}

	//waiting on the other side of smaller door until the player moves
	void LurkEnter()
	{
		anim.SetBool(walkInput,false);
		if(PlayerNodeController.instance.currentNode!=null && 
			PlayerNodeController.instance.currentNode.room==currentNode.room){
			targetDelta = PlayerNodeController.instance.currentNode.transform.position-transform.position;
			targetDelta.y=0;
		}else{
			MonsterNode mn = currentNode.GetAdjacentInOtherRoom();
			if(mn!=null){
				targetDelta = mn.transform.position-currentNode.transform.position;
				targetDelta.y=0;				
			}
		}
		if(targetDelta != Vector3.zero){
			transform.rotation = Quaternion.LookRotation(targetDelta);
		}
	}

	void WaitToBeSeenEnter(){
		Vector3 delta = PlayerNodeController.instance.currentNode.transform.position-transform.position;
		delta.y=0;
		transform.rotation = Quaternion.LookRotation(delta);
	}

	/// <summary>
	/// When the creep ends in a state other than HideFound or Hide, the clown moves to an open spot
	/// the player isn't facing, or despawns when there is none; at exit time state already holds
	/// the new state.
	/// </summary>
	void HideCreepExit()
	{
		HideExit();
		if(state!=State.HideFound && state!=State.Hide){
			MonsterNode mn = currentNode.room.GetMonsterNonHidingPlacePlayerNotFacing(type);
			if(mn==null){
				Restart();
			}else {
				currentNode=lastNode=mn;
				transform.position=mn.transform.position-Vector3.up*.1f;
			}
		}
	}

	//clown exiting hidecreephub and pingpongs
	void HideHideExit()
	{
		HideExit();
		if(state==State.Hide){
			MonsterNode pn = currentNode.room.GetMonsterHidingPlacePlayerNotFacing(type,currentNode);
			if(pn!=null){
				currentNode=lastNode=pn;
				transform.position=pn.transform.position-Vector3.up*.1f;
				transform.rotation=pn.transform.rotation;
			}
		}
	}

	/// <summary>
	/// Here too state holds the state being entered.
	/// </summary>
	void HideRetreatExit()
	{
		HideExit();
		if(state==State.Hide) {
			// The clown is placed on a hiding place in its room; with none available it despawns,
			// keeping its node for Hide's Enter and Exit.
			MonsterNode hp=currentNode.room.GetMonsterHidingPlace(type,currentNode);
			if(hp==null) {
				Restart();
				return;
			}
			currentNode=lastNode=hp;
			transform.position=currentNode.transform.position;
			transform.rotation=currentNode.transform.rotation;
		}
	}

	/// <summary>
	/// Stops and catches the player, plays the attack, sets the shared pounce flag and notifies
	/// Progression. A clown coming from HideFound keeps its hiding pose instead of raising the
	/// attack bool.
	/// </summary>
	public void PounceEnter()
	{
		Player p = playerDetector.player;
		if(p!=null)
			p.StopAndBeCaught(transform);
		if(type!=Type.Clown){
			if(anim!=null && !string.IsNullOrEmpty(attackInput)){
				anim.SetTrigger(attackInput);
				anim.SetBool(walkInput, false);
				AnimRun(false);
			}
		}else{
			if(lastState!=State.HideFound){
				anim.SetBool(attackInput,true);
			}else{
				if(!string.IsNullOrEmpty(currentNode.animInput))
					anim.SetBool(currentNode.animInput,true);
				else{
					switch(currentNode.hidingType){
						case MonsterNode.HidingType.Cabinet:
							anim.SetBool("HideCabinet",true);
							break;
						case MonsterNode.HidingType.Crouch:
							anim.SetBool("HideCrouch",true);
							break;
						case MonsterNode.HidingType.BedRight:
							anim.SetBool("HideBed",true);
							break;
						case MonsterNode.HidingType.BedLeft:
							anim.SetBool("HideBedFacingLeft",true);
							break;
					}
				}
			}
		}
		someMonsterPouncing=true;
		Progression.instance.Pounce();
		
	}
	/// <summary>
	/// A clown pouncing from a hiding spot doesn't turn; others keep facing the camera.
	/// </summary>
	void PounceUpdate()
	{
		if(type==Monster.Type.Clown && lastState==State.HideFound)
			return;
		FacePlayerUpdate();
	}
	void PounceExit()
	{
		if(!string.IsNullOrEmpty(attackInput))	
			anim.SetBool(attackInput,false);
	}



	/// <summary>
	/// Starts the jump scare, clears the shared pounce flag and despawns at once.
	/// </summary>
	public void AttackEnter()
	{
		Progression.instance.JumpScare(inYourFaceCamera, type);
		someMonsterPouncing=false;
		Restart();
	}

	void AttackUpdate()
	{
	}

	void AttackExit()
	{
	}

	void BarkEnter()
	{
		if(anim!=null)
			anim.SetBool(walkInput, false);
		AnimRun(false);
	}

	/// <summary>
	/// Turns toward targetDelta at a lerp rate of twice delta time, stopping within 5 degrees;
	/// after 2 s it makes one full-volume sound and keeps the monster that answered.
	/// </summary>
	void BarkUpdate()
	{
		Quaternion seekRot = Quaternion.LookRotation(targetDelta);
		if(Quaternion.Angle(transform.rotation, seekRot)>5f)
			transform.rotation=Quaternion.Lerp(transform.rotation, seekRot,Progression.instance.GetDeltaTime()*2);
		if(stateTimer>2f && !stateBool){
			stateBool=true;
			summoned = RespondToSound(transform,1);
		}
	}

	void BarkExit()
	{}
		

	/// <summary>
	/// Zombies play the retreat at double speed. The clown plans a route through GotoEnter toward
	/// the node chosen for the player's node; other monsters take the next node, with the retreat
	/// selector for Slappy and for blue gnomes carrying a page.
	/// </summary>
	void RetreatEnter()
	{
		if(type==Type.Zombie)
			anim.speed=2;
		if(type == Type.Clown) {
			seekNode=MonsterNodeController.instance.GetClosestNodeToPlayerNode(PlayerNodeController.instance.currentNode,currentNode,Monster.Type.Clown);
			GotoEnter();
		}else FindNextPatrolNode(type==Monster.Type.Slappy ||
			IsBlueGnome() && iPage);
	}

	/// <summary>
	/// Werewolf, Slappy and dog run, others walk; the clown follows its planned route instead. At
	/// each node any other non-gnome, non-dog monster closes the door behind it unless the door is
	/// blocked for its type, then takes the next retreat or patrol node.
	/// </summary>
	void RetreatUpdate()
	{
		if(anim!=null)
		{
			if(type==Type.Werewolf || type == Type.Slappy || type == Type.Dog)
				AnimRun(true);
			else anim.SetBool(walkInput, true);
		}
		if(type==Monster.Type.Clown) {
			GotoUpdate();
			return;
		}
		targetDelta = GetCurrentPoint() - transform.position;
		targetDelta.y=0;
		//I have arrived!
		if(Vector3.Dot(targetDelta,dir)<0 || targetDelta.magnitude<.1f){
			iArrivedAtAnyNode=true;
			//close the door behind you
			if(!IsGnome() && type!=Type.Clown && type !=Type.Dog){
			Door d=currentNode.GetDoorBetweenThisAnd(lastNode);
			if(d!=null && !d.Blocked(type))
				d.Set(false);
			}
			FindNextPatrolNode(type==Monster.Type.Slappy ||
				IsBlueGnome() && iPage);
			iCurrentNodeIsPortal = currentNode.floor.IsPortalNode(currentNode);
			if(verbose)
				Debug.Log(name + " following next patrol node");
		}else{
			Vector3 delta = targetDelta.normalized*walkSpeed*Progression.instance.GetDeltaTime();
			transform.position+=delta;
			FaceTargetDelta();
		}

	}

	void RetreatExit()
	{
		if(type==Type.Zombie)
			anim.speed=1;
		anim.SetBool(walkInput, false);
		AnimRun(false);
	}

	/// <summary>
	/// Gnomes hold a freeze bool while others fire a trigger, so TrappedExit releases each the
	/// matching way; the monster turns to face back toward the node it came from.
	/// </summary>
	void TrappedEnter()
	{
		AnimRun(false);
		anim.SetBool(walkInput, false);
		if(IsGnome())
			anim.SetBool(freezeInput,true);
		else
			anim.SetTrigger(freezeInput);
		transform.rotation=Quaternion.LookRotation(lastNode.transform.position-currentNode.transform.position);
	}

	void TrappedExit(){
		if(IsGnome())
			anim.SetBool(freezeInput,false);
		else
			anim.SetTrigger(freezeRecoverInput);
	}

	void RetreatOpenDoorEnter()
	{
		OpenDoorEnter();
	}

	/// <summary>
	/// Gnomes wait; others open the blocking door after 0.25 s, which needs a blocking door to
	/// exist.
	/// </summary>
	void RetreatOpenDoorUpdate()
	{
		if(IsGnome())
			return;
		if(stateTimer>.25f){
			Door d = lastNode.GetBlockingDoor(currentNode);
			if(!d.open)
				d.Set(true, true);
		}
	}

	void PuppetEnter()
	{
		if(currentEvent!=null)
			seekNode=currentEvent.obj.GetComponent<MonsterNode>();
	}

	void PuppetUpdate()
	{
		switch(puppetState) {
			case PuppetState.Idle:
				break;
			case PuppetState.Walk:
				PuppetWalkUpdate();
				break;
		}
	}

	private NightAction currentEvent;
	/// <summary>
	/// Called from outside to walk the monster to the event object's MonsterNode; the event string,
	/// when set, replaces the walk bool.
	/// </summary>
	public void PuppetWalk(NightAction evt)
	{
		currentEvent=evt;

		seekNode=evt.obj.GetComponent<MonsterNode>();
		lastNode = currentNode;
		currentNode = currentNode.ClosestConnectionToNode(seekNode,type);
		puppetState = PuppetState.Walk;
		if(anim!=null){
			if(string.IsNullOrEmpty(evt.s))
				anim.SetBool(walkInput,true);
			else anim.SetBool(evt.s,true);

		}
		dir = GetCurrentPoint()-lastNode.transform.position;
		dir.y=0;
		dir.Normalize();

	}

	/// <summary>
	/// Arrival is read in the same frame from GotoSeekNode; it idles the puppet and marks the event
	/// complete.
	/// </summary>
	void PuppetWalkUpdate()
	{
		GotoSeekNode();
		if(iArrivedAtTargetNode) {
			puppetState = PuppetState.Idle;
			lastNode=currentNode;
			if(anim!=null)
				anim.SetBool(walkInput,false);
			AnimRun(false);
			if(currentEvent!=null){
				currentEvent.complete=true;
				currentEvent=null;
			}
		}
	}

	/// <summary>
	/// Snaps when the turn exceeds 135 degrees, otherwise turns about turnSpeed times delta time;
	/// at 90 degrees per second and 0.02 s that is 1.8 degrees, so a 45 degree gap uses a lerp
	/// fraction of 0.04.
	/// </summary>
	void FaceTargetDelta()
	{
		if(targetDelta.sqrMagnitude<.001f)
			return;
		Quaternion seekRot = Quaternion.LookRotation(targetDelta);
		float ang=Quaternion.Angle(transform.rotation, seekRot);
		if(ang>135){
			transform.rotation=seekRot;
			return;
		}
		float turn=turnSpeed*Progression.instance.GetDeltaTime();
		if(ang<turn || ang==0) {
			transform.rotation=seekRot;
		}
		else transform.rotation=Quaternion.Lerp(transform.rotation, seekRot,turn/ang);

	}

	void FacePlayerUpdate()
	{
		targetDelta=CameraController.instance.activeCamera.position-transform.position;
		targetDelta.y=0;
		FaceTargetDelta();
	}

	void HidePage()
	{
		//should enable the collectible in the room theyre about to hide in
		CollectionManager.EnableUncollectedCollectibleInRoom(currentNode.room);
	}

	/// <summary>
	/// Targets the nearest monster light switch node in the current room and passes true so
	/// GotoEnter keeps that seekNode.
	/// </summary>
	void GotoLightEnter()
	{
		seekNode=lastNode.room.GetNearestLightswitchToNode(type,lastNode);
		anim.SetBool(walkInput,true);
		GotoEnter(true);
		
	}
	void GotoLightUpdate()
	{
		GotoSeekNode();
	}
	void GotoLightExit()
	{
	}


	/// <summary>
	/// Plays capture effects, reports the capture, despawns, drops the book and releases a held
	/// player.
	/// </summary>
	public void GetCaptured()
	{
		if(!string.IsNullOrEmpty(captureSFX))
			HouseAudio.instance.Play3dSound(captureSFX, CameraController.instance.activeCamera);
		if(captureVFX.IsValid){
			GameObject o  = DALVERO.Core.PoolObject.Spawn(captureVFX, transform.position+captureFxOffset, transform.rotation).gameObject;
			o.layer=gameObject.layer;
		}
		Progression.instance.CaptureMonster(this);
		Restart();
		book.Drop();
		if(playerDetector.player!=null)
			playerDetector.player.Release();
	}

	/// <summary>
	/// A blue gnome with a drop asset spawns a collectible that is registered as a player node and
	/// a loose collectible; the 0.8 volume noise may then draw another monster.
	/// </summary>
	public void Die()
	{
		if(!string.IsNullOrEmpty(captureSFX))
			HouseAudio.instance.Play3dSound(captureSFX, CameraController.instance.activeCamera);
		if(captureVFX.IsValid){
			GameObject o  = DALVERO.Core.PoolObject.Spawn(captureVFX, transform.position+captureFxOffset, transform.rotation).gameObject;
			o.layer=gameObject.layer;
		}
		if(IsBlueGnome() && dropPrefab.IsValid){
			DALVERO.Core.PoolRef r = DALVERO.Core.PoolObject.Spawn(dropPrefab,
				transform.position+Vector3.up*.1f, transform.rotation);
			GameObject o = r.gameObject;
			PlayerNodeController.instance.AddDisconnectedLoo(o.GetComponent<LookyLoo>());
			PlayerNodeController.instance.AddToActiveNodes(o.GetComponent<LookyLoo>());
			o.transform.parent=CollectionManager.instance.transform;
			Collectible c= o.GetComponent<Collectible>();
			c.Reset();
			Progression.instance.AddLooseCollectible(o.GetComponent<Collectible>());
		}
		RespondToSound(transform,.8f);
		Progression.instance.CaptureMonster(this);
		Restart();
	}

	void RaiseBook()
	{
		book.Lift();
		anim.SetBool(walkInput,false);
		AnimRun(false);
	}

	void DropBook(){
		book.JustDrop();
	}

	float lastTimeSoundPlayed;
	public void Play3dSound(string soundName){
		lastTimeSoundPlayed = Time.timeSinceLevelLoad;
		HouseAudio.instance.Play3dSound(soundName,transform);
	}

	/// <summary>
	/// Returns n1 unless it is inside the camera's 0.7 dot cone with a clear ray from the camera,
	/// in which case n2 is used; a null n2 always gives n1.
	/// </summary>
	public MonsterNode ChooseSpawn(MonsterNode n1, MonsterNode n2) {
		if(n2==null)
			return n1;
		//player can't see the spawn so no issue here
		Vector3 ppos = CameraController.instance.activeCamera.position;
		Vector3 f = CameraController.instance.activeCamera.forward;
		Vector3 d = n1.transform.position-ppos;
		float dp = Vector3.Dot(d.normalized,f);
		if(dp<.7f)
			return n1;
		d=n1.transform.position-ppos;
		RaycastHit hit;
		LayerMask lm = -1;
		lm &= ~(1<<LayerMask.NameToLayer("Monster"));
		lm &= ~(1<<LayerMask.NameToLayer("LookyLoo"));
		if(Physics.Raycast(ppos, d.normalized, out hit, d.magnitude,lm)){
			return n1;
		}
		return n2;
	}

	/// <summary>
	/// Needs an animator to do anything. With an open-door trigger the animation is played; without
	/// one the adjacent switch is turned off directly.
	/// </summary>
	void TurnOffLightEnter()
	{
		if(anim!=null){
			anim.SetBool(walkInput, false);
			AnimRun(false);
			if(!string.IsNullOrEmpty(openDoorInput))
				anim.SetTrigger(openDoorInput);
			else {
				LightSwitch light = currentNode.GetAdjacentLightSwitch();
				if(light==null){
					Debug.LogError("need to have a light");
				}
				light.TurnOff();
			}
		}
	}

	/// <summary>
	/// Sets the animator speed to 0 or back to 1; the speed before the pause is not kept.
	/// </summary>
	public void TutorialPause(bool b)
	{
		if(b)
			anim.speed=0;
		else anim.speed=1;
	}
}
