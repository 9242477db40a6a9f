/*
 * Draws the drag guide: Connect puts this object at the start point and stretches the line to the
 * end; SetColor tints the line and circle together.
 */
using UnityEngine;

public class HeroDirection : MonoBehaviour
{
	[SerializeField]GameObject line;
	[SerializeField]SpriteRenderer lineSpr;
	[SerializeField]SpriteRenderer circleSpr;
	public void Connect(Vector3 startPosition, Vector3 endPosition)
	{
		transform.position = startPosition;
		MyLib.ConnectGameObject(line, startPosition, endPosition, 0, false, true);
	}
	public void SetColor(Color color)
	{
		lineSpr.color = color;
		circleSpr.color = color;
	}
}
