/*
 * Moves a character in several ways, each run by a coroutine whose handle is stored so a new move
 * can stop the old one. It can walk a list of road points at a signed integer speed, chase a
 * Transform until within ranger, follow a moving Transform plus an offset, or walk to a point
 * along a grid path shortened by wall linecasts. StopMove ends the point and chase moves, and
 * StopMoveFollowRoad also ends the road walk. Facing is set by turning body 0 or 180 degrees about
 * Y, and subclasses hook OnMove and OnIdle to change animations.
 */
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterMove : CharacterBase
{
	[HideInInspector]
	public float speedMove = 1;
	public float speedMoveDefault = 1;
	[HideInInspector]
	public int speedMoveFollowRoad;
	[HideInInspector]
	public int speedMoveFollowRoadDefault;

	/// <summary>
	/// Stop distance for the Transform chase in MoveControl(Transform, ...); Enemy.AttackRival also
	/// uses it as the range for playing an attack.
	/// </summary>
	public float ranger;
	[HideInInspector]
	public List<Vector3> listPoint = new List<Vector3>();

	public GameObject body;
	public bool CanMove
	{
		get
		{
			// False while move-frozen or stunned, and also while the game is paused with a
			// timeScale of 0.
			return !isFreezeMove && !IsStun && Time.timeScale != 0;
		}
	}

	[HideInInspector]
	public bool canMove = true;
	[HideInInspector]
	public bool teleport;
	[HideInInspector]
	public bool onAttackOnRoad;

	[HideInInspector]
	protected float angleRotate;
	protected Action<CharacterMove> OnEndRoad;
	bool moveLoop;
	Coroutine moveFollowRoadControl;
	[HideInInspector]
	public int i;

	[HideInInspector]
	protected int startIndexMove;
	[HideInInspector]
	protected int endIndex;
	public virtual bool CanMoveOnRoad()
	{
		return CanMove;
	}
    public override void Start()
    {
        base.Start();
		speedMove = speedMoveDefault;
    }
    public override void OnEnable()
    {
        base.OnEnable();
		// Resets the road state so a re-enabled character starts from index 0 at the default road
		// speed and is not stuck in an attack pause.
		speedMoveFollowRoad = speedMoveFollowRoadDefault;
		i = 0;
		startIndexMove = 0;
		canMove = true;
		onAttackOnRoad = false;
	}
    public void Rotation(float angle)
	{
		angleRotate = angle;
		// A 180 degree turn about Y mirrors the body to face left, and 0 faces right; angleRotate
		// keeps the last angle.
		body.transform.rotation = Quaternion.Euler(0, angle, 0);
	}
	public void MoveFollowRoad(List<Vector3> listPoint, Action<CharacterMove> OnEndRoad, bool loop)
	{
		// moveLoop is not reset by the two-argument overload, so later calls keep the last loop
		// setting.
		moveLoop = loop;
		MoveFollowRoad(listPoint, OnEndRoad);
	}
	public void MoveFollowRoad(List<Vector3> listPoint, Action<CharacterMove> OnEndRoad)
	{
		// Stopping first ensures only one road coroutine runs; it also ends any point or chase
		// move.
		StopMoveFollowRoad();
		this.listPoint = listPoint;
		this.OnEndRoad = OnEndRoad;
		moveFollowRoadControl = StartCoroutine(MoveFollowRoadControl(listPoint, OnEndRoad));
		OnMove();
	}
	public void StopMoveFollowRoad()
	{
		if (moveFollowRoadControl != null)
			StopCoroutine(moveFollowRoadControl);
		StopMove();
	}
	public void SetIndexMove(int index)
	{
		i = index;
		// Teleports to the point, and throws when index is outside listPoint.
		transform.position = listPoint[i];
	}

	IEnumerator MoveFollowRoadControl(List<Vector3> listPoint, Action<CharacterMove> OnEndRoad)
	{
		// Enemy.OnMove compares i with endIndex, so move animations stop once the index has passed
		// the last point.
		this.endIndex = listPoint.Count;
		SetIndexMove(0);
		// startIndexMove can be preset, as ChildEnemySpawn.SpawnAt does, so the walk can start
		// mid-road; a negative value is clamped to 0.
		startIndexMove = Mathf.Max(0, startIndexMove);
		this.transform.position = listPoint[startIndexMove];
		i = startIndexMove;
		while (i < listPoint.Count)
		{
			if (i < 0)
			{
				// Back at the start of its road (a charmed enemy walks backwards), it waits there
				// until it walks forward again.
				i = 0;
				yield return new WaitUntil(() => speedMoveFollowRoad > 0);
			}
			// onAttackOnRoad pauses the walk while an attack runs, and teleport lets an inactive
			// character keep moving.
			yield return new WaitUntil(() => CanMoveOnRoad() && speedMoveFollowRoad != 0 && !onAttackOnRoad && (active || teleport));
			if (transform.position.x < listPoint[i].x)
			{
				Rotation(0);
			}
			else if (transform.position.x > listPoint[i].x)
			{
				Rotation(180);
			}
			skeletonAnimation.timeScale = 1.0f;
			// Direction snapshot: the inner loop ends as soon as speedMoveFollowRoad changes sign,
			// because the product is then negative; at 0 the character waits where it is.
			int identitySpeed = speedMoveFollowRoad;
			while (transform.position != listPoint[i] && speedMoveFollowRoad * identitySpeed >= 0)
			{
				float speed = speedMoveFollowRoad;
				if (IsSlow) speed *= ratioSlow;
				// The step is deltaTime * |speed| / 10 after the slow factor; for example, speed
				// 20 with ratioSlow 0.5 gives 1 unit per second, or 0.02 units in a 0.02 s frame.
				Vector3 mediate = Vector3.MoveTowards(transform.position, listPoint[i], Time.deltaTime * Mathf.Abs(speed * 1.0f / 10));
				if (transform.position.x < mediate.x)
				{
					Rotation(0);
				}
				else if (transform.position.x > mediate.x)
				{
					Rotation(180);
				}
				transform.position = mediate;
				// Once movement is allowed again, one more frame is yielded before the next step.
				yield return new WaitUntil(() => speedMoveFollowRoad != 0 && CanMoveOnRoad() && !onAttackOnRoad && (active || teleport));
				yield return null;
			}
			// When looping, i is set to 0 and then incremented, so forward walking goes from the
			// last point straight to index 1.
			if (i == listPoint.Count - 1 && moveLoop)
			{
				i = 0;
			}
			// After a backward walk past index 0, i becomes -1: the character waits at the start.
			i += speedMoveFollowRoad > 0 ? 1 : -1;
		}
		// The callback runs only when i reaches listPoint.Count, which never happens while looping
		// forward, and only if the character is still active.
		if (OnEndRoad != null && active)
			OnEndRoad(this);
	}

	/// <summary>
	/// Chases end until within ranger. After each step, condition is checked; if it is false,
	/// onCancel runs and the chase stops. callBack runs after arrival only when condition still
	/// holds and the character is active.
	/// </summary>
	public void Move(Transform end, float speed, Action callBack, Action onCancel, Func<bool> condition)
	{
		StopMove();
		OnMove();
		moveControl = StartCoroutine(MoveControl(end, speed, callBack, onCancel, condition));
	}
	Vector3 posMoveTo;
	public void Move(Transform endTras, Vector3 offset, float speed, params Action[] callBack)
	{
		StopMove();
		// Does not call OnMove here; ControlMoveUpdate calls it when the coroutine starts.
		moveControlUpdate = StartCoroutine(ControlMoveUpdate(endTras, offset, speed, callBack));
	}
	Coroutine moveControlUpdate;
	IEnumerator ControlMoveUpdate(Transform endTras, Vector3 offset, float speed, params Action[] callBack)
	{
		OnMove();
		posMoveTo = transform.position;
		while (transform.position != endTras.position + offset)
		{
			// Each time the target point changes, the grid path move is restarted toward the new
			// point with the same callbacks. The loop ends only when the position equals the
			// target exactly.
			if (posMoveTo != endTras.position + offset)
			{
				posMoveTo = endTras.position + offset;
				if (moveControl != null)
				{
					StopCoroutine(this.moveControl);
				}
				this.moveControl = StartCoroutine(MoveControl(posMoveTo, speed, callBack));
			}
			yield return null;
		}
	}
	public void Move(Vector3 end, float speed, params Action[] callBack)
	{
		StopMove();
		OnMove();
		moveControl = StartCoroutine(MoveControl(end, speed, callBack));
	}

	/// <summary>
	/// Calls OnIdle and stops the point and chase coroutines; the road coroutine keeps running.
	/// </summary>
	public void StopMove()
	{
		OnIdle();
		if (moveControl != null)
		{
			StopCoroutine(moveControl);
		}
		if (moveControlUpdate != null)
		{
			StopCoroutine(moveControlUpdate);
		}
	}
	Coroutine moveControl;
	public void MoveNormal(Vector3 end, float speed, params Action[] onComplete)
	{
		StopMove();
		OnMove();
		moveControl = StartCoroutine(MoveControlNormal(end, speed, onComplete));
	}
	/// <summary>
	/// Moves in a straight line with no slow factor, facing is set once at the start, and it waits
	/// in place while CanMove or active is false.
	/// </summary>
	IEnumerator MoveControlNormal(Vector3 end, float speed, params Action[] onComplete)
	{
		float angle = 0;
		if (transform.position.x > end.x)
		{
			angle = 180;
		}
		Rotation(angle);
		while (transform.position != end)
		{
			yield return new WaitUntil(() => CanMove && active);
			Vector3 mediate = Vector3.MoveTowards(transform.position, end, speed * Time.deltaTime);
			transform.position = mediate;
			yield return null;
		}
		if (active)
		{
			OnIdle();
			if (onComplete != null)
			{
				foreach (var action in onComplete)
				{
					action();
				}
			}
		}
	}
	IEnumerator MoveControl(Transform end, float speed, Action callBack, Action onCancel, Func<bool> condition)
	{
		while (Vector3.Distance(transform.position, end.position) > ranger && active)
		{
			yield return new WaitUntil(() => CanMoveOnRoad());
			Vector3 mediate = Vector3.MoveTowards(transform.position, end.position, speed * Time.deltaTime);
			if (transform.position.x < end.position.x)
			{
				Rotation(0);
			}
			else if (transform.position.x > end.position.x)
			{
				Rotation(180);
			}
			transform.position = mediate;
			if (!condition() && onCancel != null)
			{
				onCancel();
				yield break;
			}
			yield return null;
		}
		if (active)
			OnIdle();
		if (condition() && callBack != null && active)
		{
			callBack();
		}
	}

	[HideInInspector]
	public List<Vector3> listVector3 = new List<Vector3>();
	/// <summary>
	/// Greedy shortcut: from each kept point, a linecast is made to the farthest later point first,
	/// and the first one with no Wall collider on the line is kept next. For example, with points
	/// A, B, C, D and a clear line from A to D, the result is A, D. If even the next point is
	/// blocked, i simply advances by one. Needs at least one point.
	/// </summary>
	List<Vector3> GetMinRoad(List<Vector3> listRoot)
	{
		List<Vector3> listRoadMin = new List<Vector3>();
		for (int i = 0; i < listRoot.Count - 1; i++)
		{
			listRoadMin.Add(listRoot[i]);
			for (int j = listRoot.Count - 1; j > i; j--)
			{
				var raycastHit = Physics2D.LinecastAll(listRoot[i], listRoot[j]);
				bool hit = false;
				for (int x = 0; x < raycastHit.Length; x++)
				{
					if (raycastHit[x].collider != null && raycastHit[x].collider.GetComponent<Wall>() != null)
					{
						hit = true;
						break;
					}
				}
				if (!hit)
				{
					// The loop's i++ then makes j the next kept point.
					i = j - 1;
					break;
				}
			}
		}
		listRoadMin.Add(listRoot[listRoot.Count - 1]);
		return listRoadMin;
	}
	IEnumerator MoveControl(Vector3 end, float speed, params Action[] callBack)
	{
		canMove = true;
		// The grid path is prefixed with the current position so GetMinRoad can shortcut from
		// where the character stands.
		List<Vector3> listVector3 = GridController.GetLisPosMove(transform.position, end);
		end.z = end.y;
		if (listVector3 != null && listVector3.Count > 0)
		{
			listVector3.Insert(0, transform.position);
			listVector3 = GetMinRoad(listVector3);
			List<Vector3> listRoadMin = new List<Vector3>();
			for (int i = 0; i < listVector3.Count; i++)
			{
				Vector3 pos = listVector3[i];
				// Each waypoint gets z equal to its y, and the move targets these adjusted points.
				pos.z = pos.y;
				listRoadMin.Add(pos);
			}
			for (int i = 0; i < listRoadMin.Count; i++)
			{
				if (!active)
					yield break;
				Vector3 mediate = listRoadMin[i];
				if (transform.position.x < mediate.x)
				{
					Rotation(0);
				}
				else if (transform.position.x > mediate.x)
				{
					Rotation(180);
				}
				while (transform.position != mediate && active)
				{
					// Blocked frames skip the step but stay in the loop, so movement resumes from
					// the same waypoint.
					if (canMove && CanMoveOnRoad())
					{
						float speedRun = speed;
						if (IsSlow)
						{
							speedRun *= ratioSlow;
						}
						transform.position = Vector3.MoveTowards(transform.position, mediate, Time.deltaTime * speedRun);
					}
					yield return null;
				}
				yield return null;
			}
			if (active && CanMoveOnRoad())
			{
				OnIdle();
			}
		}
		else if (active && CanMoveOnRoad())
		{
			OnIdle();
		}
		// Callbacks run in order even when no path was found, each only while the character is
		// active.
		for (int i = 0; i < callBack.Length; i++)
		{
			if (callBack[i] != null && active)
			{
				callBack[i]();
			}
		}
		yield return null;
	}

	public virtual void OnMove()
	{
	}
	public virtual void OnIdle()
	{
	}
	private void OnDrawGizmos()
	{
		for (int i = 0; i < listVector3.Count - 1; i++)
		{
			Gizmos.DrawLine(listVector3[i], listVector3[i + 1]);
		}
	}

	/// <summary>
	/// Straight-line distance to the last road point, or 1000 when there is no road.
	/// </summary>
	public virtual float GetDistanceToDestination()
	{
		if (listPoint.Count > 0)
		{
			return Vector3.Distance(transform.position, listPoint[listPoint.Count - 1]);
		}
		return 1000;
	}

	public override void Stun(float timeStun)
	{
		base.Stun(timeStun);
	}
}
