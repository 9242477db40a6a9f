/*
 * Runs a hero-picking popup that has a pool of list items and a fixed row of slot items.
 * ShowListHero fills the pool from upgrade info, keeping only unlocked and bought heroes, then
 * loads the slots and hides list items that are already slotted. Tapping an open item moves its
 * hero between the list and the first free slot. The exit button saves the slot contents. The
 * array given to ShowListHero is cached so the list can be rebuilt whenever the upgrade board is
 * disabled.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopUpSelectHero : MonoBehaviour {

    [SerializeField]
    private BoardSelectHero boardSelectHero;

    [SerializeField]
    private GameObject heroItemSource;
    [SerializeField]
    private Transform parentItem;
    [SerializeField]
    private TextMeshPro textNameBoard;
    [SerializeField]
    private HeroItemSelect[] allHeroItemSelected;
    [SerializeField]
    private GameObject buttonExit;

    private List<HeroItemSelect> listItem = new List<HeroItemSelect>();
    private List<HeroItemSelect> listHeroSelectActive = new List<HeroItemSelect>();
    private InfoHeroUpgrade[] allInfoHeroUpgrade;

    // Use this for initialization
    void Start () {
        OnButton buttonControl = OnButton.CreateButtonControl();
        buttonControl.onUpOverStay += OnUpOverStay;
        buttonControl.onUpOver += OnUpOver;

        textNameBoard.text = LoadData.textManager.textBoardSelectHero.nameBoardPopUpHero;

        // When the upgrade board is disabled while this popup is active, the list is rebuilt so
        // lock and purchase state is read again. Before the first ShowListHero call the cache is
        // null, so nothing happens.
        boardSelectHero.boardUpgradeHero.GetComponent<BoardUpgradeHero>().onDisable += () =>
        {
            if(allInfoHeroUpgrade != null && gameObject.activeSelf)
                SetListHero(allInfoHeroUpgrade);
        };
	}

    private void OnUpOverStay(GameObject button)
    {
        HeroItemSelect heroItemSelect = button.GetComponent<HeroItemSelect>();
        if (heroItemSelect != null)
        {
            AudioManager.PlayStatic("Click");
            // Open items, whether in the list or in a slot, toggle selection. A closed item that
            // is not a slot opens the upgrade board, and tapping a closed slot does nothing.
            if (heroItemSelect.Open)
            {
                ChangeHeroSelected(heroItemSelect);
            }
            else if(!allHeroItemSelected.Contains(heroItemSelect))
            {
                boardSelectHero.boardUpgradeHero.GetComponent<BoardManager>().TurnOn();
                boardSelectHero.boardUpgradeHero.GetComponent<BoardUpgradeHero>().TurnOn();
            }
        }
    }

    private void OnUpOver(GameObject button)
    {
        if(button == buttonExit)
        {
            // Slot position i is written to DataGame for every slot, with None for empty ones. The
            // setup list keeps only filled slots, in slot order. For example, slots [A, empty, B]
            // store A, None, B and give the list [A, B].
            GameManager.gameSetup.listTypeHero.Clear();
            for(int i = 0, length = allHeroItemSelected.Length; i < length; i++)
            {
                if (allHeroItemSelected[i].Open)
                {
                    DataGame.SetTypeHeroActive(i, allHeroItemSelected[i].typeHero);
                    GameManager.gameSetup.listTypeHero.Add(allHeroItemSelected[i].typeHero);
                }
                else
                {
                    DataGame.SetTypeHeroActive(i, ArmyBase.TypeArmy.None);
                }
            }

            boardSelectHero.SetHero();
            gameObject.GetComponent<BoardManager>().TurnOff();
        }
    }

    private void ChangeHeroSelected(HeroItemSelect heroItemSelect)
    {
        bool heroNotInSlot = false;
        for (int i = 0, length = allHeroItemSelected.Length; i < length; i++)
        {
            if (allHeroItemSelected[i].Open && allHeroItemSelected[i].typeHero == heroItemSelect.typeHero)
            {
                // A list item was tapped while its type is already slotted, so it is shown in the
                // list again. If the slot itself was tapped, the open list item with the same type
                // is found and shown instead.
                if (allHeroItemSelected[i] != heroItemSelect)
                    SetStateHeroItem(heroItemSelect.gameObject, true);
                else
                {
                    for (int j = 0; j < listHeroSelectActive.Count; j++)
                    {
                        if (listHeroSelectActive[j].Open && listHeroSelectActive[j].typeHero == heroItemSelect.typeHero)
                        {
                            SetStateHeroItem(listHeroSelectActive[j].gameObject, true);
                            break;
                        }
                    }
                }

                // Clearing the slot deselects the hero.
                allHeroItemSelected[i].Open = false;
                allHeroItemSelected[i].typeHero = ArmyBase.TypeArmy.None;
                break;
            }

            // heroNotInSlot ends true only if the loop reaches the last slot without a break, meaning no
            // open slot already holds this hero's type, so the hero is added below.
            heroNotInSlot = (i == length - 1);
        }
        
        if (heroNotInSlot)
        {
            for (int i = 0, length = allHeroItemSelected.Length; i < length; i++)
            {
                if (!allHeroItemSelected[i].Open)
                {
                    // The tapped item is hidden from the list and its data is copied into the
                    // first empty slot. When no slot is empty, nothing is added.
                    if (allHeroItemSelected[i] != heroItemSelect)
                        SetStateHeroItem(heroItemSelect.gameObject, false);
                    else
                    {
                        for (int j = 0; j < listHeroSelectActive.Count; j++)
                        {
                            if (listHeroSelectActive[j].Open && listHeroSelectActive[j].typeHero == heroItemSelect.typeHero)
                            {
                                SetStateHeroItem(listHeroSelectActive[j].gameObject, false);
                            }
                        }
                    }

                    allHeroItemSelected[i].Setup(heroItemSelect);
                    break;
                }
            }
        }
    }
    
    private void SetListHero(InfoHeroUpgrade[] allInfoHeroUpgrade)
    {
        // Pool items are reused across calls. Each is first hidden and closed, then reactivated in
        // order as heroes are placed.
        listHeroSelectActive.Clear();
        this.allInfoHeroUpgrade = allInfoHeroUpgrade;
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
            listItem[i].Open = false;
        }

        int index = 0;
        HeroItemSelect heroItem = null;

        for (int i = 0, length = allInfoHeroUpgrade.Length; i < length; i++)
        {
            // index counts accepted heroes only, so an item taken for a hero that fails the check
            // below is reused for the next hero. New items are spaced 1.5 units apart in x by that
            // index.
            if (index < listItem.Count)
            {
                heroItem = listItem[index];
                listItem[index].gameObject.SetActive(true);
            }
            else
            {
                GameObject heroItemGo = Instantiate(heroItemSource);
                heroItemGo.SetActive(true);

                heroItemGo.name = "HeroItem";
                heroItemGo.transform.SetParent(parentItem);
                heroItemGo.transform.localPosition = new Vector3(index * 1.5f, 0);
                heroItemGo.transform.localScale = Vector3.one;

                heroItem = heroItemGo.GetComponent<HeroItemSelect>();
                listItem.Add(heroItem);
            }
            
            if (!allInfoHeroUpgrade[i].lockHero && DataHero.IsBought(allInfoHeroUpgrade[i].typeArmy))
            {
                heroItem.Open = true;

                heroItem.Setup(allInfoHeroUpgrade[i]);
                listHeroSelectActive.Add(heroItem);
                index++;
            }
        }

        // A newly instantiated item taken for a final rejected hero skipped the reset loop, so it
        // is closed here.
        if (index < listItem.Count)
            listItem[index].Open = false;
    }

    public void ShowListHero(InfoHeroUpgrade[] allInfoHeroUpgrade, InfoHeroSelect[] infoHeroSelectArray)
    {
        gameObject.SetActive(true);

        SetListHero(allInfoHeroUpgrade);

        for(int i = 0, length = allHeroItemSelected.Length; i < length; i++)
        {
            // infoHeroSelectArray is read by slot index, so it needs at least as many entries as
            // there are slots.
            allHeroItemSelected[i].Setup(infoHeroSelectArray[i]);
        }

        for(int i = 0; i < listHeroSelectActive.Count; i++)
        {
            for(int j = 0; j < infoHeroSelectArray.Length; j++)
            {
                // List items whose type is in an unlocked slot entry are hidden, so they do not
                // also show in the list.
                if(listHeroSelectActive[i].typeHero == infoHeroSelectArray[j].typeHero && listHeroSelectActive[i].Open && infoHeroSelectArray[j].unlock)
                {
                    SetStateHeroItem(listHeroSelectActive[i].gameObject, false);
                    break;
                }
            }
        }
    }

    private void SetStateHeroItem(GameObject heroItemSelect, bool unSelect)
    {
        // unSelect true makes the item visible again, and false hides it.
        heroItemSelect.GetComponent<HeroItemSelect>().Hide = !unSelect;
    }
}
