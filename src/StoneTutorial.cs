/*
 * Each parameterless method plays, through AudioManager, the static sound whose name matches the
 * method's own name.
 */
using UnityEngine;

public class StoneTutorial : MonoBehaviour
{
	private void StoneUp1()
	{
		AudioManager.PlayStatic("StoneUp1");
	}

	private void StoneUp2()
	{
		AudioManager.PlayStatic("StoneUp2");
	}

	private void StoneUp3()
	{
		AudioManager.PlayStatic("StoneUp3");
	}

	private void StoneFly()
	{
		AudioManager.PlayStatic("StoneFly");
	}
}
