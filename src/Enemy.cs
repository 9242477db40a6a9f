/*
 * A base melee enemy. After CharacterAction it runs a detection loop that picks the nearest
 * acceptable rival in range, pauses its road walk and plays a random attack animation. The Spine
 * event named eventAttack calls EnemyAttack to deal the damage, and the end of an attack animation
 * returns the enemy to idle. The rival field is kept while AcceptRival still passes; otherwise it
 * is cleared and the walk resumes.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : EnemyBase
{
	Coroutine checkAttack;
	bool onAttack;
	public bool canAttackAOE;
	public override void OnEnable()
	{
		// Clears the attack state before base.OnEnable so a re-enabled enemy starts with no
		// target.
		checkAttack = null;
		onAttack = false;
		rival = null;
		base.OnEnable();
	}
	public override void OnMove()
	{
		// Only plays the move animation while the road index is below endIndex, so an enemy past
		// its last point stays as it is.
		if (i < endIndex)
		{
			base.OnMove();
			skeletonAnimation.AnimationState.ClearTracks();
			skeletonAnimation.AnimationState.SetAnimation(0, stateMove, true);
		}
	}
	public override void OnIdle()
	{
		base.OnIdle();
		skeletonAnimation.AnimationState.SetAnimation(0, stateIdle, true);
	}
	public override void CharacterAction()
	{
		base.CharacterAction();
		StartCheckAttack();
	}

	public override void SkeletonAnimation_AnimationState_Event(TrackEntry trackEntry, Spine.Event e)
	{
		base.SkeletonAnimation_AnimationState_Event(trackEntry, e);
		// Damage follows the animation event, so it lands at the strike frame and not when the
		// attack starts.
		if (e.Data.name == eventAttack)
		{
			EnemyAttack();
		}
	}
	public virtual void EnemyAttack()
	{
		if (rival != null && active)
		{
			AudioManager.PlayStatic(soundAttack);
			rival.GetComponent<CharacterBase>().Hit(damage, gameObject);
		}
	}

	public void StartCheckAttack()
	{
		checkAttack = StartCoroutine(CheckAttack());
	}
	public void StopCheckAttack()
	{
		if (checkAttack != null)
			StopCoroutine(checkAttack);
		onAttack = false;
	}
	IEnumerator CheckAttack()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitUntil(() => CanMove && active);
			var cols = Physics2D.OverlapCircleAll(transform.position, distanceCheckAttack, layerRival);
			if (rival == null)
			{
				if (cols != null && cols.Length > 0)
				{
					// The nearest accepted collider within 100 units wins.
					float distance = 100;
					for (int i = 0; i < cols.Length; i++)
					{
						if (GetDistance(cols[i].gameObject, gameObject) < distance
							&& AcceptRival(cols[i].gameObject))
						{
							rival = cols[i].gameObject;
							distance = GetDistance(rival, gameObject);
						}
					}

				}
				else
				{
					// When nothing is nearby, the check sleeps 0.5 s.
					yield return new WaitForSeconds(0.5f);
				}
			}
			if (rival != null)
			{
				if (AcceptRival(rival))
				{
					AttackRival(rival);
					yield return new WaitUntil(() => !onAttack);
					// When an EnemyHeal component is present, the target is dropped after each
					// attack and the walk resumes, so a new target is chosen next cycle.
					if (GetComponent<EnemyHeal>() != null)
					{
						yield return new WaitForSeconds(0.5f);
						rival = null;
						if (active)
						{
							onAttackOnRoad = false;
							OnMove();
						}
						yield return new WaitForSeconds(timeAttack);
					}
					else
					{
						// timeAttack is the pause between attacks on the same target.
						yield return new WaitForSeconds(timeAttack);
					}
				}
				else
				{
					// A rejected target is cleared, and the walk resumes after 0.1 s.
					rival = null;
					yield return new WaitForSeconds(0.1f);
					if (active)
					{
						onAttackOnRoad = false;
						OnMove();
					}
				}
			}
		}
	}

	/// <summary>
	/// Precedence makes a multi attacker accept anything. A single attacker needs both sides
	/// active, the target within distanceCheckAttack, and the target free or already fighting this
	/// enemy.
	/// </summary>
	bool AcceptRival(GameObject rival)
	{
		return (rival.GetComponent<CharacterBase>() && rival.GetComponent<CharacterBase>().active && active && InRanger(gameObject, rival, distanceCheckAttack)
			&& (rival.GetComponent<CharacterBase>().rival == null || rival.GetComponent<CharacterBase>().rival == gameObject) &&
			typeAttack == TypeAttack.single) || typeAttack == TypeAttack.multi;
	}
	bool InRanger(GameObject current, GameObject target, float ranger)
	{
		// The range grows by the target's sizeBody and distance ignores z. The vertical gap must
		// be under 2.5·sizeBody unless canAttackAOE is set. For example, with range 1 and sizeBody
		// 0.4, the target must be within 1.4 units and less than 1.0 apart vertically.
		float rangerFromCurent = target.GetComponent<CharacterBase>().sizeBody;
		ranger += rangerFromCurent;
		Vector3 currentSeft = current.transform.position;
		Vector3 targetSeft = target.transform.position;
		currentSeft.z = 0;
		targetSeft.z = 0;
		return Vector3.Distance(currentSeft, targetSeft) < ranger && (Mathf.Abs(current.transform.position.y - target.transform.position.y) < rangerFromCurent * 2.5f || canAttackAOE);
	}
	float GetDistance(GameObject g1, GameObject g2)
	{
		return Vector3.Distance(g1.transform.position, g2.transform.position);
	}
	public virtual void AttackRival(GameObject rival)
	{
		this.rival = rival;
		onAttack = true;
		if (active)
		{
			// The road walk pauses even when out of ranger and no animation plays; it resumes only
			// when CheckAttack drops the rival.
			onAttackOnRoad = true;
			if (InRanger(gameObject, rival, ranger))
			{
				PlayAttack();
			}
		}
		onAttack = false;
	}

	protected virtual void PlayAttack()
	{

		float angle = 0;
		if (transform.position.x > rival.transform.position.x)
		{
			angle = 180;
		}
		Rotation(angle);
		// The integer upper bound is exclusive, so this gives 1, 2 or 3.
		int random = UnityEngine.Random.Range(1, 4);
		string currentState = random == 1 ? stateAttack1 : random == 2 ? stateAttack2 : stateAttack3;
		// Track 1 plays over the move or idle loop on track 0.
		skeletonAnimation.AnimationState.SetAnimation(1, currentState, false);
	}
	protected void ContinueMoveFolowRoad()
	{
		// Fades track 1 out over 0.2 s; onAttackOnRoad stays set.
		skeletonAnimation.AnimationState.AddEmptyAnimation(1, 0.2f, 0);
		onAttack = false;
		if (active)
		{
			OnIdle();
		}
	}
	public override void SkeletonAnimation_AnimationState_Complete(TrackEntry trackEntry)
	{
		if (trackEntry.Animation.Name == stateAttack1 || trackEntry.Animation.Name == stateAttack2 || trackEntry.Animation.Name == stateAttack3)
		{
			ContinueMoveFolowRoad();
		}
		if (trackEntry.Animation.Name == stateDie)
			Fade();
	}
	public override void OnDie()
	{
		base.OnDie();
		StopFreeze();
		// Clearing the tracks first stops any attack on track 1 from playing over the death
		// animation.
		skeletonAnimation.AnimationState.ClearTracks();
		skeletonAnimation.AnimationState.SetAnimation(0, stateDie, false);
		AudioManager.PlayStatic(soundDie);
	}
}
