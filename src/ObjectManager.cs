/*
 * Scene-wide singleton that holds cameras and UI objects and hands out pooled effect objects. Each
 * effect kind has its own source object and list, which MyLib.PullingObject draws from.
 * CallShockWave staggers several shock waves at one position with coroutines. The instance is
 * assigned in Awake, so other scripts can read it from Start onward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
	public GameObject[] allEnemy;
	public Camera cameraScrollScreen;
	public Camera cameraView;
	public Camera cameraUI;
	public GameObject screen;
	public GameObject freezeScreen;
	public GameObject meteorScreen;
	public GameObject chooseTower;
	public GameObject chooseHellFire;
	public GameObject buildTowerLevel1;
	public GameObject boardHealthy;
	public GameObject uiPopup;
	public TextPop textPop;
	public Sprite spriteBonusMoney;
	public TextMesh debug;
	public UpgradeManager upgradeObject;

	[Header("EFEECT")]
	[SerializeField]
	GameObject effectCritSource;
	[SerializeField]
	GameObject effectStunSource;
	[SerializeField]
	GameObject effectBurnSource;
	List<GameObject> listEffectCit = new List<GameObject>();
	List<GameObject> listEffectStun = new List<GameObject>();
	List<GameObject> listEffectBurn = new List<GameObject>();

	[SerializeField]
	GameObject heroApearEffect;
	List<GameObject> listHeroApearEffect = new List<GameObject>();

	[SerializeField]
	GameObject effectUpgradeSource;
	List<GameObject> listEffectUpgrade = new List<GameObject>();

	[SerializeField]
	GameObject shockWaveObjSource;
	List<GameObject> listShockWave = new List<GameObject>();

	public LayerMask layerUI;

	public static ObjectManager instance = null;

	public GameObject CreateEffectCrit() {
		return MyLib.PullingObject(listEffectCit, effectCritSource, true);
	}

	public GameObject CreateEffectStun() {
		return MyLib.PullingObject(listEffectStun, effectStunSource, true);
	}

	public GameObject CreateEffectBurn() {
		return MyLib.PullingObject(listEffectBurn, effectBurnSource, true);
	}

	public GameObject CreateHeroApearEffect() {
		return MyLib.PullingObject(listHeroApearEffect, heroApearEffect, true);
	}

	// Tạo hiệu ứng nâng cấp
	public void CreateUpgradeEffect(Vector3 position) {
		// The effect is turned off by EffectManager after 2 seconds.
		GameObject effect = MyLib.PullingObject(listEffectUpgrade, effectUpgradeSource, true);
		effect.transform.position = position;
		effect.GetComponent<EffectManager>().Off(2f);
	}

	public void CallShockWave(Vector3 position, int countWave) {
		// The waves are started 0.2 seconds apart. For example, 3 waves spawn at 0, 0.2 and 0.4
		// seconds.
		for (int i = 0; i < countWave; i ++) {
			StartCoroutine(CallDelay(position, i * 0.2f));
		}
	}

	IEnumerator CallDelay(Vector3 position, float timeDelay) {
		yield return new WaitForSeconds(timeDelay);

		GameObject shockWaveObj = MyLib.PullingObject(listShockWave, shockWaveObjSource, true);
		shockWaveObj.transform.position = position;

	}

	void Awake() {
		instance = this;
	}
}
