/*
 * Start picks at most one tutorial chain from the current map, the star total, hero ownership and
 * PlayerPrefs flags. Each step then highlights a serialized button through
 * HintTutorial.instance.HintButton and passes the next step as its callback, so the steps run one
 * after another. Some steps first wait a frame or a short delay, then search the scene for items
 * the boards create. A scroll view is locked while a hint points into it and unlocked by a later
 * step. TutorialSelectHero and TutorialPlayGame are public entry points reached through the static
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialMenu : MonoBehaviour
{
	/// <summary>
	/// Awake assigns this, so the most recently woken TutorialMenu is the one other scripts reach.
	/// </summary>
	public static TutorialMenu instance = null;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The branches are tested in order and only the first match runs. For example, map 7 with the
	/// skill tutorial done, the knight bought, 5 stars and TutorialOpenShop at 0 skips the tower
	/// branch (5 &lt; 8) and opens the shop tutorial. Map 1 always takes the map branch.
	/// </summary>
	private void Start()
	{
		if (DataGame.GetMapCurrent() == 1)
		{
			this.TutorialSelectMap();
		}
		else if (PlayerPrefs.GetInt("TutorialUpgradeSkillHero") == 0)
		{
			this.TutorialUpgradeSkillHero();
		}
		else if (!DataHero.IsBought(ArmyBase.TypeArmy.heroKnight) && DataGame.GetMapCurrent() > 5)
		{
			this.OpenBoardHero();
		}
		else if (DataGame.GetAllStar() >= 8 && PlayerPrefs.GetInt("TutorialUpgradeTower") == 0)
		{
			this.TutorialUpgradeTower();
		}
		else if (DataGame.GetMapCurrent() > 6 && PlayerPrefs.GetInt("TutorialOpenShop") == 0)
		{
			this.TutorialOpenShop();
		}
	}

	/// <summary>
	/// No flag is set here, so this chain runs again on every Start while the knight is unbought,
	/// the map is above 5 and the earlier branches fail.
	/// </summary>
	private void OpenBoardHero()
	{
		HintTutorial.instance.HintButton(this.buttonBoardUpgradeHero, delegate
		{
			base.StartCoroutine(this.ChooseHero());
		});
	}

	private IEnumerator ChooseHero()
	{
		// Hero scrolling stays locked until BuyHero turns it back on.
		this.scrollViewHero.EnableScrollView = false;
		// The delay lets the board's hero items exist before FindObjectsOfType runs; if no item
		// has index 1, heroKnight stays null and is passed on as null.
		yield return new WaitForSeconds(0.2f);
		GameObject heroKnight = null;
		BoardUpgradeHero.HeroItem[] heroItems = UnityEngine.Object.FindObjectsOfType<BoardUpgradeHero.HeroItem>();
		for (int i = 0; i < heroItems.Length; i++)
		{
			if (heroItems[i].index == 1)
			{
				heroKnight = heroItems[i].gameObject;
				break;
			}
		}
		HintTutorial.instance.HintButton(heroKnight, new Action(this.BuyHero));
		yield break;
	}

	private void BuyHero()
	{
		// The 1500-gem bonus is paid only once, and the board's Gem value is synced so it shows
		// the new total.
		if (PlayerPrefs.GetInt("TutorialBuyHero") == 0)
		{
			PlayerPrefs.SetInt("TutorialBuyHero", 1);
			DataGame.Gems += 1500;
			this.boardUpgradeHero.Gem = DataGame.Gems;
		}
		this.scrollViewHero.EnableScrollView = true;
		HintTutorial.instance.HintButton(this.buttonBuyHero, null);
	}

	private void TutorialSelectMap()
	{
		this.scrollViewMap.EnableScrollView = false;
		HintTutorial.instance.HintButton(this.buttonSelectMap1, delegate
		{
			this.scrollViewMap.EnableScrollView = true;
		}, MyLib.ChangePosition(this.buttonSelectMap1.transform.position, this.cameraView, this.cameraUI));
	}

	public bool TutorialSelectHero()
	{
		// Hero slot 1 must hold a type ordered below archer, the hint must be unseen, and more
		// than one of the first five TypeArmy values must be bought. With only one bought it
		// returns false and leaves the flag unset, so a later call can still trigger it.
		if (DataGame.GetTypeHeroActive(1) < ArmyBase.TypeArmy.archer && PlayerPrefs.GetInt("HintSelectHero") == 0)
		{
			int countHeroBought = 0;
			for (int i = 0; i < 5; i++)
			{
				if (DataHero.IsBought((ArmyBase.TypeArmy)i))
				{
					countHeroBought++;
				}
			}
			if (countHeroBought > 1)
			{
				PlayerPrefs.SetInt("HintSelectHero", 1);
				this.SelectHero1();
				return true;
			}
		}
		return false;
	}

	private void SelectHero1()
	{
		HintTutorial.instance.HintButton(this.buttonOpenBoardHero, new Action(this.SelectHero2));
	}

	private void SelectHero2()
	{
		base.StartCoroutine(this.SelectHero2Delay());
	}

	private IEnumerator SelectHero2Delay()
	{
		// Waiting for the end of the frame lets the popup's items appear; the first item that is
		// visible and open is chosen, and if there is none the chain stops here.
		yield return new WaitForEndOfFrame();
		HeroItemSelect[] heroItemSelects = UnityEngine.Object.FindObjectsOfType<HeroItemSelect>();
		GameObject buttonHeroItemSelect = null;
		for (int i = 0; i < heroItemSelects.Length; i++)
		{
			if (!heroItemSelects[i].Hide && heroItemSelects[i].Open)
			{
				buttonHeroItemSelect = heroItemSelects[i].gameObject;
				break;
			}
		}
		if (buttonHeroItemSelect != null)
		{
			this.scrollHeroSelect.EnableScrollView = false;
			HintTutorial.instance.HintButton(buttonHeroItemSelect, new Action(this.ExitPopupHero));
		}
		yield break;
	}

	private void ExitPopupHero()
	{
		this.scrollHeroSelect.EnableScrollView = true;
		HintTutorial.instance.HintButton(this.buttonExitPopupHero, new Action(this.SelectItem));
	}

	private void SelectItem()
	{
		HintTutorial.instance.HintButton(this.buttonSelectItem, null);
	}

	public void TutorialPlayGame()
	{
		if (PlayerPrefs.GetInt("TutorialPlayGame") == 0)
		{
			HintTutorial.instance.HintButton(this.buttonPlayGame, null);
			// The flag is written after the hint, so this hint appears only on the first call.
			PlayerPrefs.SetInt("TutorialPlayGame", 1);
		}
	}

	private void TutorialUpgradeTower()
	{
		// The flag is set before the chain starts, so leaving it midway does not replay it.
		PlayerPrefs.SetInt("TutorialUpgradeTower", 1);
		HintTutorial.instance.HintButton(this.buttonOpenTowerUpgrade, new Action(this.OnOpenBoardUpgradeTower));
	}

	private void OnOpenBoardUpgradeTower()
	{
		base.StartCoroutine(this.OnOpenBoardUpgradeTowerDelay());
	}

	private IEnumerator OnOpenBoardUpgradeTowerDelay()
	{
		yield return new WaitForEndOfFrame();
		HintTutorial.instance.HintButton(this.buttonTowerProperty, new Action(this.OnClickButtonTowerProperty));
		yield break;
	}

	private void OnClickButtonTowerProperty()
	{
		HintTutorial.instance.HintButton(this.buttonTowerUpgrade, new Action(this.TurnOffBoardUpgradeTower));
	}

	private void TurnOffBoardUpgradeTower()
	{
		HintTutorial.instance.HintButton(this.buttonDone, null);
	}

	private void TutorialOpenShop()
	{
		PlayerPrefs.SetInt("TutorialOpenShop", 1);
		HintTutorial.instance.HintButton(this.buttonShop, null);
	}

	private void TutorialUpgradeSkillHero()
	{
		PlayerPrefs.SetInt("TutorialUpgradeSkillHero", 1);
		HintTutorial.instance.HintButton(this.buttonBoardUpgradeHero, new Action(this.ChooseSkill));
	}

	private void ChooseSkill()
	{
		// The hint aims at the collider's offset centre rather than at the transform pivot;
		// buttonSkill needs a Collider2D, or GetComponent returns null and the call throws.
		HintTutorial.instance.HintButton(this.buttonSkill, new Action(this.UpgradeSkillHero), this.buttonSkill.transform.position + (Vector3)this.buttonSkill.GetComponent<Collider2D>().offset);
	}

	private void UpgradeSkillHero()
	{
		HintTutorial.instance.HintButton(this.buttonUpgradeSkillHero, null);
	}

	[SerializeField]
	private GameObject buttonBoardUpgradeHero;

	[SerializeField]
	private GameObject buttonBuyHero;

	[SerializeField]
	private GameObject buttonSelectMap1;

	[SerializeField]
	private GameObject buttonOpenBoardHero;

	[SerializeField]
	private ValnoTec.ScrollView scrollViewHero;

	[SerializeField]
	private ValnoTec.ScrollView scrollViewMap;

	[SerializeField]
	private BoardUpgradeHero boardUpgradeHero;

	[SerializeField]
	private Camera cameraView;

	[SerializeField]
	private Camera cameraUI;

	[SerializeField]
	private ValnoTec.ScrollView scrollHeroSelect;

	[SerializeField]
	private GameObject buttonExitPopupHero;

	[SerializeField]
	private GameObject buttonSelectItem;

	[SerializeField]
	private GameObject buttonPlayGame;

	[SerializeField]
	private GameObject buttonOpenTowerUpgrade;

	[SerializeField]
	private GameObject buttonTowerProperty;

	[SerializeField]
	private GameObject buttonTowerUpgrade;

	[SerializeField]
	private GameObject buttonDone;

	[SerializeField]
	private GameObject buttonShop;

	[SerializeField]
	private GameObject buttonSkill;

	[SerializeField]
	private GameObject buttonUpgradeSkillHero;
}
