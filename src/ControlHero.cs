/*
 * Lets the player select one hero at a time and drag from it to order a move, and arms at most one
 * hero skill button. Start subscribes the handlers below to pointer events from an OnButton
 * control. OnDown and the button handlers set HeroControl or SkillHero. While the button is held,
 * Update draws a line from the pointer to the selected hero, colored by whether GridController
 * finds a path. OnTouchUp reuses that path list to send the hero, searching nearby wall-free
 * points when the list is empty. Assigning HeroControl moves the border, toggles range display and
 * screen scrolling, and clears the info board on deselect.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlHero : MonoBehaviour
{
	/// <summary>
	/// Moved to the selected hero's manager and shown only while a hero is selected.
	/// </summary>
	public GameObject boder;
	GameObject heroControl;
	[SerializeField]BoardInfoHeroInGame boardInfoHeroInGame;
	[SerializeField]HeroSkillButton[] allSkillHero;
	HeroSkillButton skillHero;
	[SerializeField]GameObject heroDirection;
	[SerializeField]GameObject arrowMoveSource;
	/// <summary>
	/// Pointer position of the last path request, so Update asks GridController again only after
	/// the pointer moves.
	/// </summary>
	Vector3 posMouseSave = new Vector3();
	/// <summary>
	/// Where the press that selected the current hero landed; OnTouchUp treats a release within 0.3
	/// of it as a tap, not a move order.
	/// </summary>
	Vector3 positionDown = new Vector3();
	/// <summary>
	/// Path found by Update while dragging; OnTouchUp reads it without recomputing and overwrites
	/// it during its fallback search.
	/// </summary>
	List<Vector3> listVector3 = new List<Vector3>();
	/// <summary>
	/// Pointer world position with z copied from y, refreshed each frame; OnTouchUp may replace it
	/// with a fallback destination.
	/// </summary>
	Vector3 heroPositionMove = new Vector3();
	/// <summary>
	/// Pool of arrow markers reused through MyLib.PullingObject.
	/// </summary>
	List<GameObject> listArrowMove = new List<GameObject>();
    /// <summary>
    /// Set in Awake; HeroPurpleDemon uses it to clear the armed skill.
    /// </summary>
    public static ControlHero Instance = null;
    public GameObject HeroControl
    {
        get
        {
            return heroControl;
        }
        // A non-null value needs a Hero with a heroManager. In both branches the previous hero's
        // range is hidden before heroControl is replaced.
        set
        {
            if(value != null)
            {
                boder.transform.position = value.GetComponent<Hero>().heroManager.transform.position;
                boder.SetActive(true);
                value.GetComponent<Hero>().SetActiveRanger(true);
                value.GetComponent<Hero>().VoiceAction();
                // Scrolling stays off while a hero is selected; OnTouchUp turns it back on.
                GameManager.instance.CanScrollScreen = false;
            }
            else
            {
                boder.SetActive(false);
                boardInfoHeroInGame.TurnOffBoard();
            }
            if(heroControl)
            {
                heroControl.GetComponent<Hero>().SetActiveRanger(false);
            }
            heroControl = value;
        }
    }
    /// <summary>
    /// Rounds damage and max HP for display, and marks the hero selectable only if it is active and
    /// has hp above zero.
    /// </summary>
    void ShowInfoHero(GameObject heroSelect)
    {
        Hero hero = heroSelect.GetComponent<Hero>();
        InfoHeroUpgrade infoHeroUpgrade = hero.heroManager.infoHeroUpgrade;
        bool canSelect = heroSelect.GetComponent<CharacterBase>().active && heroSelect.GetComponent<CharacterBase>().hp > 0;
        // Attacks per second, truncated to 2 decimals: 1.4 s between attacks shows 0.71.
        boardInfoHeroInGame.ShowInfo(infoHeroUpgrade.avatar, infoHeroUpgrade.nameHero, Mathf.RoundToInt(hero.damage), Mathf.RoundToInt(hero.MaxHp), hero.speedMove, (int)(100 / hero.timeAttack)/100f, canSelect);
    }
    public HeroSkillButton SkillHero
    {
        get
        {
            return skillHero;
        }
        // Keeps the button only if it has a hero whose heroManager.ActiveSkill is true; null or
        // anything else clears it. Then each button in allSkillHero is told whether it is the kept
        // one.
        set
        {
            if(value && value.hero && value.hero.heroManager.ActiveSkill)
            {
                skillHero = value;
            }
            else
            {
                skillHero = null;
            }
            for (int i = 0; i < allSkillHero.Length; i++)
            {
			    allSkillHero[i].ActiveSkill(allSkillHero[i] == skillHero);
            }
        }
    }
    void Awake()
    {
        Instance = this;
    }
	void Start()
	{
		// Routes pointer events from a control created by OnButton to this class's handlers.
		OnButton button = OnButton.CreateButtonControl();
        button.onMouseDown += OnDown;
		button.onUpOver += OnUpOver;
		button.onDown += OnDownButton;
		button.onExit += OnExit;
		button.onMouseUp += OnTouchUp;
	}
	void Update()
	{
		Vector3 posMousePoint = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
		Hero heroOnPosition = MyLib.GetTypeOnPosition<Hero>(posMousePoint);
		Vector3 mouse = posMousePoint;
		// z mirrors y, the same depth convention used for move and skill targets elsewhere.
		mouse.z = mouse.y;
		heroPositionMove = mouse;
		if(HeroControl != null && Input.GetMouseButton(0))
		{
			// The line shows only while a selected, active hero is dragged and the pointer is
			// either over no hero or more than 0.3 from the selected one, so pressing on the hero
			// itself draws nothing.
			if(HeroControl.GetComponent<CharacterBase>().active && (heroOnPosition == null || Vector3.Distance(heroControl.transform.position, heroPositionMove) > 0.3f))
			{
				if(!HasUI())
				{	
					Vector3 pos = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
					heroDirection.SetActive(true);
					// Both ends are drawn at the fixed depth 4.5.
					pos.z = 4.5f;
					Vector3 direction = HeroControl.transform.position;
					direction.z = 4.5f;
					heroDirection.GetComponent<HeroDirection>().Connect(pos, direction);
					// A path is requested only when the pointer moved; a still pointer keeps the
					// previous list and color.
					if(posMouseSave != posMousePoint)
					{
						listVector3 = GridController.GetLisPosMove(HeroControl.transform.position, mouse);
						if(listVector3 == null || listVector3.Count == 0)
						{
							heroDirection.GetComponent<HeroDirection>().SetColor(Color.red);
						}
						else
						{
							heroDirection.GetComponent<HeroDirection>().SetColor(Color.green);
						}
						posMouseSave = posMousePoint;
					}
				}
				else
				{
					heroDirection.SetActive(false);
				}
			}
			else
			{
				heroDirection.SetActive(false);
			}
		}
		else
		{
			heroDirection.SetActive(false);
		}
	}
	/// <summary>
	/// On the play field (not paused, no "BG" collider at the UI point, no popup under either
	/// camera, no skill armed), tapping an active hero selects it and saves the press point;
	/// tapping the selected hero deselects it.
	/// </summary>
	void OnDown()
	{
		Vector3 posUIPoint = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
		Vector3 posMousePoint = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
		if(!UIManager.instance.PauseGame && !MyLib.HasCollider("BG", posUIPoint))
		{
            Hero hero = MyLib.GetTypeOnPosition<Hero>(posMousePoint);
			if(MyLib.GetTypeOnPosition<PopupItemInterface>(posUIPoint) == null && MyLib.GetTypeOnPosition<PopupItemInterface>(posMousePoint) == null && hero != null && hero.active && SkillHero == null)
			{
				if(hero.gameObject != HeroControl)
				{
					positionDown = posMousePoint;
					HeroControl = hero.gameObject;
				}
				else
				{
					HeroControl = null;
				}
			}
		}
	}
    /// <summary>
    /// Over UI, pressing anything but a skill button disarms the skill and anything but a hero
    /// manager deselects the hero. Pressing a skill button cancels its hero's skill and deselects.
    /// </summary>
    void OnDownButton(GameObject button)
    {
        if(!button.GetComponent<HeroSkillButton>() && HasUI())
        {
            GameManager.instance.scrollScreen = false;
            SkillHero = null;
        }
        if(!button.GetComponent<HeroManager>() && HasUI())
        {
            GameManager.instance.scrollScreen = false;
            HeroControl = null;
        }
        if(button.GetComponent<HeroSkillButton>())
        {
            GameManager.instance.scrollScreen = false;
            if(button.GetComponent<HeroSkillButton>().hero)
            {
                button.GetComponent<HeroSkillButton>().hero.CancelSkill();
            }
            HeroControl = null;
        }
    }
    /// <summary>
    /// Casts a 2D ray from the UI camera through the pointer against layerUI.
    /// </summary>
    bool HasUI()
    {
        Ray ray = ObjectManager.instance.cameraUI.ScreenPointToRay(Input.mousePosition);
        // Any hit on the UI layer means the pointer is over UI.
        RaycastHit2D[] hitObject = Physics2D.RaycastAll(ray.origin, ray.direction, Mathf.Infinity, ObjectManager.instance.layerUI);
        return hitObject != null && hitObject.Length > 0;
    }
    /// <summary>
    /// A skill button deselects the hero and toggles that skill. A hero manager disarms skills and,
    /// if its hero is active, toggles that hero's selection.
    /// </summary>
    void OnExit(GameObject button)
    {
        if(button.GetComponent<HeroSkillButton>() != null)
        {
            HeroControl = null;
            HeroSkillButton skillHeroButton = button.GetComponent<HeroSkillButton>();
            // With button A armed, passing A disarms it; passing B whose hero is active tries to
            // arm B, still subject to the setter's ActiveSkill check.
            SkillHero = SkillHero == skillHeroButton || (skillHeroButton.hero && !skillHeroButton.hero.active) ? null : skillHeroButton;
        }
        if(button.GetComponent<HeroManager>())
        {
            HeroManager heroManager = button.GetComponent<HeroManager>();
            SkillHero = null;
            if(heroManager.hero.GetComponent<CharacterBase>().active)
            {
                if(heroManager.hero != HeroControl)
                {
                    HeroControl = heroManager.hero;
                }
                else
                {
                    HeroControl = null;
                }
            }
        }
    }
    void OnUpOver(GameObject button)
    {
        if(button.GetComponent<HeroSkillButton>() != null)
        {
            HeroControl = null;
            HeroSkillButton skillHeroButton = button.GetComponent<HeroSkillButton>();
            SkillHero = SkillHero == skillHeroButton || (skillHeroButton.hero && !skillHeroButton.hero.active) ? null : skillHeroButton;
        }
        if(button.GetComponent<HeroManager>())
        {
            HeroManager heroManager = button.GetComponent<HeroManager>();
            SkillHero = null;
            if(heroManager.hero.GetComponent<CharacterBase>().active)
            {
                if(heroManager.hero != HeroControl)
                {
                    HeroControl = heroManager.hero;
                    ShowInfoHero(heroManager.hero);
                }
                else
                {
                    HeroControl = null;
                }
            }
            if(heroManager.hero != HeroControl)
            {
                ShowInfoHero(heroManager.hero);
            }
        }
    }
    /// <summary>
    /// When a hero is selected, a release more than 0.3 from the press and off UI sends a movable
    /// hero. Then the hero is deselected, and scrolling is re-enabled whenever a hero was selected.
    /// </summary>
    void OnTouchUp()
    {
        if(!UIManager.instance.PauseGame)
        {
            if(HeroControl != null)
            {
                Hero hero = HeroControl.GetComponent<Hero>();
                // Matching z makes the distance depend only on x and y: a press at (1,1) and a
                // release at (1.2,1.2) are about 0.28 apart, so no move.
                positionDown.z = heroPositionMove.z;
                if(Vector3.Distance(positionDown, heroPositionMove) > 0.3f && !HasUI())
                {   
                    if(hero.active && hero.CanMove)
                    {
                        hero.StopCheckAttack();
                        hero.StopMove();
                        hero.StopMovetoFlag();
                        // Zero here means the first ring tried has radius 0.1.
                        float radius = 0;
                        Vector3 center = heroPositionMove;
                        // With no path, search rings of growing radius (0.1 steps, 1 degree
                        // around) for a wall-free point inside x ±6, y ±5, then ask for a path
                        // again; the search ends past the box's diagonal (16), and with no path the
                        // hero stays.
                        while((listVector3 == null || listVector3.Count == 0) && radius < 16)
                        {
                            Wall wall = null;
                            do
                            {
                                radius += 0.1f;
                                Vector3 HerovectorStart = HeroControl.transform.position;
                                HerovectorStart.z = center.z;
                                // goc is the angle in degrees of the hero as seen from the target,
                                // mirrored into 180–360 when the hero is below, so each ring is
                                // scanned starting on the hero's side.
                                float goc = Vector3.Angle((HerovectorStart - center), Vector3.right);
                                if(HerovectorStart.y < center.y)
                                {
                                    goc = 360 - goc;
                                }
                                // One-degree steps over a full turn; the first in-bounds point
                                // with no Wall breaks out with wall null.
                                for(float i = goc; i < goc + 360; i++)
                                {
                                    float radian = i * Mathf.PI / 180;
                                    heroPositionMove = center + new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0) * radius;
                                    if(heroPositionMove.x > -6 && heroPositionMove.x < 6 && heroPositionMove.y > -5 && heroPositionMove.y < 5)
                                    {
                                        wall = MyLib.GetTypeOnPosition<Wall>(heroPositionMove);
                                        if(wall == null)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            while(wall != null && radius < 16);
                            // radius is not reset, so if this path is also empty the next pass
                            // starts at the next larger ring.
                            listVector3 = GridController.GetLisPosMove(HeroControl.transform.position, heroPositionMove);
                        }
                        if(listVector3 != null && listVector3.Count > 0)
                        {
                            // OnIdle and CheckAttack are handed to Move as callbacks.
                            hero.positionFlag = heroPositionMove;
                            hero.Move(heroPositionMove, hero.speedMove, new System.Action[] { hero.OnIdle, hero.CheckAttack});
                            Vector3 posArrow = heroPositionMove;
                            posArrow.z = 5;
                            GameObject arrowMove = MyLib.PullingObject(listArrowMove, arrowMoveSource, true);
                            arrowMove.transform.position = posArrow;
                            arrowMove.GetComponent<EffectManager>().Off(1);
                        }
                    }
                    HeroControl.GetComponent<Hero>().SetActiveRanger(false);
                    HeroControl = null;
                    if (!hero.active)
                    {
                        HeroControl = null;
                    }
                }
                GameManager.instance.CanScrollScreen = true;
            }
        }
        else
        {
            // While paused, only the guide line is hidden; the selection is kept.
            heroDirection.SetActive(false);
        }
    }
}
