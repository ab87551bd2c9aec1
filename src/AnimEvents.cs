/*
 * Turns animation events on a monster into sounds and door or light actions. Footstep, movement
 * and idle sounds go through the Monster component cached in Awake, while attack and hit sounds go
 * straight to HouseAudio at this transform.
 */
using UnityEngine;

public class AnimEvents : MonoBehaviour
{
	public string footstep, moveSound, attackSound, hitSound, idleSound;

	Monster monster;

	void Awake()
	{
		monster = GetComponent<Monster>();
	}
	
	public void Footstep(AnimationEvent e)
	{
		monster.Play3dSound(footstep);
	}

	public void Movement(AnimationEvent e)
	{
		monster.Play3dSound(moveSound);
	}

	public void Attack(AnimationEvent e)
	{
		HouseAudio.instance.Play3dSound (attackSound, transform);
	}

	public void HitSound(AnimationEvent e)
	{
		HouseAudio.instance.Play3dSound(hitSound, transform);
	}

	public void Idle(AnimationEvent e)
	{
		monster.Play3dSound(idleSound);
	}

	public void LookBackLeftShoulder(AnimationEvent e)
	{
	}

	public void LookBackLShoulder(AnimationEvent e)
	{
	}

	public void OpenDoor(AnimationEvent e)
	{
		Monster monster = GetComponent<Monster>();
		// Looks up a door between the monster's last and current node; only a closed one is
		// opened.
		Door d = monster.lastNode.GetBlockingDoor(monster.currentNode);
		if (d != null && d.open == false)
		{
			d.Set(true, true);
		}
		// A light switch next to the node the monster now stands on is turned off.
		LightSwitch ls = monster.currentNode.GetAdjacentLightSwitch();
		if (ls != null)
		{
			ls.TurnOff();
		}
	}
}
