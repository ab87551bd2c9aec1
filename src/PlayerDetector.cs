using UnityEngine;

/// <summary>
/// Decides each frame whether this monster sees the player. Range and cone tests use the horizontal
/// plane only, so height differences never put the player out of range.
/// </summary>
public class PlayerDetector : MonoBehaviour {
	internal Player player;
	Monster me;
	public float hearFlatRange = 10.0f;
	public float visionFlatRange = 5.0f;
	public float visionAngle = 60.0f;
	public float smellFlatRange = 0.0f;
	public Transform head;
	Monster monster;
	LayerMask sightMask = -1;
	RaycastHit[] hits;
	
	void Start()
	{
		player = FindObjectOfType<Player>();
		me = GetComponent<Monster>();
		if(head == null) head = transform;
		monster = GetComponent<Monster>();
		// Sight rays skip the Monster and LookyLoo layers, so other monsters and interactive props
		// never block vision.
		sightMask &= ~(1 << LayerMask.NameToLayer("Monster"));
		sightMask &= ~(1 << LayerMask.NameToLayer("LookyLoo"));
	}
	void Update() {
		if (Progression.instance.paused) {
			return;
		}
		// Use flat distance
		var v = player.transform.position;
		var fromMe = v - transform.position;
		fromMe.y = 0;
		float flatDist = fromMe.magnitude;
		if (Application.isEditor && Input.GetKey(KeyCode.Space)) {	// For editor hiding!
			return;
		}
		if(player==null){
			Debug.LogError("player==null");
			return;	
		}
		if(me==null){
			Debug.LogError("monster==null");
			return;
		}
		if (player.IsHiding() && !me.SeeThroughHidingState(me.state) && me.state != Monster.State.Bark) {
			return;	// We can never see him wheen he is hiding...
		}

		if (flatDist > visionFlatRange) {
			return;		// Not even close!
		}
		var forward = head.forward;
		forward.y = 0;
		// Use difference in flat space
		var f = Vector3.Dot(forward.normalized, fromMe.normalized);
		// Compares cosines instead of angles. With visionAngle 60 the dot product must be at least
		// 0.5, so the player is within 60 degrees of the head's flat forward.
		if (f < Mathf.Cos(visionAngle * Mathf.Deg2Rad)) {
			return;		// Not in our vision cone.
		}
		// Anything below cos 9 degrees (about 0.988) is more than 9 degrees off centre.
		if (player.IsHiding() && f < Mathf.Cos(9f * Mathf.Deg2Rad) && monster.currentNode.hidingType == MonsterNode.HidingType.Hide && !PlayerNodeController.instance.IsPlayerMoving()) {
			// the player is to one side in the doorway, he is peeking
			return;
		}
		// Line of sight - ignoring monsters
		// Target center of camera position, not player's feet
		fromMe = player.headPos - head.position;
		// Robots keep the ray level when the player's head is above theirs.
		if (monster.IsRobot() && fromMe.y > 0) {
			fromMe.y = 0;
		}
		hits = Physics.RaycastAll(head.position, fromMe.normalized, fromMe.magnitude, sightMask);
		// Do not allow vision through another player box
		if(hits.Length > 0)
		{
			// Starts with every hit and subtracts player node hits. Any remainder is a real
			// blocker.
			int i = hits.Length;
			for (int n=0; n < hits.Length; n++) {
				if(hits[n].collider.transform.parent && hits[n].collider.transform.parent.GetComponent<PlayerNode>())
				{
					i--;// this was a hit on a player node, exlude it
				}
			}
			if (i > 0) {// we hit some non player collider, we have no line of sign 
				return;
			}
		}
		PlayerSeen();
	}
	
	void PlayerSeen()
	{
		// Hack to sync player position with what we see.
		if (PlayerNodeController.instance.currentNode)
			monster.PlayerSeen(PlayerNodeController.instance.currentNode.transform);
	}
	// Other checks
	public bool CanWeHear(Vector3 pos, float volume) {
		var dt = pos - transform.position;
		dt.y = 0;
		float flatDist = dt.magnitude;
		// Example: hearFlatRange 10 and volume 0.6 give 6 units. Two occluders at 0.5 each then
		// shrink that to 1.5.
		if (flatDist < hearFlatRange * volume) {
			float l = 1.0f;
			LayerMask mask = (1 << LayerMask.NameToLayer("SoundOcclusion")) | 1 << LayerMask.NameToLayer("Door");
			RaycastHit[] hits = Physics.RaycastAll(transform.position, dt.normalized, flatDist, mask);
			foreach (var hit in hits) {
				var occluder = hit.collider.gameObject.GetComponent<VolumeOccluder>();
				if (occluder != null) {
					l *= occluder.occlusionPercentage;
				}
			}
			return flatDist < hearFlatRange * volume * l;
		}
		return false;
	}
	/// <summary>
	/// Compares squared lengths. While the player's node is a hiding place, the range is at least 3
	/// units.
	/// </summary>
	public bool IsInRange(float range) {
		var dt = player.transform.position - transform.position;
		dt.y = 0;
		if(PlayerNodeController.instance.currentNode.hidingPlace){
			range = Mathf.Max(3f,range);
		}
		return dt.sqrMagnitude < range*range;
	}
}
