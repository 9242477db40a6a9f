/*
 * Displays one quest row: SetUp stores the go and complete callbacks, then fills the avatar from
 * the linked asset, plus the name, progress text, gem bonus and bar. Progress decides which button
 * shows: Go below the maximum, Claim and its border exactly at it. Start separately sets the
 * button labels from the shared text manager.
 */
using BoardQuest;
using TMPro;
using UnityEngine;

public class ItemQuest : MonoBehaviour
{
    public DataItemQuest dataItemQuest;
    [SerializeField] private SpriteRenderer avatar;
    [SerializeField] private TextMeshPro nameQuest;
    [SerializeField] private TextMeshPro textCountQuest, textGemsBonus;
    [SerializeField] private GameObject buttonGo,buttonClaim, boderClaim, progessBar;
    public InfoQuest.Action onCompleteQuest, onGo;
    [HideInInspector] public bool Hide;
    [SerializeField, Header("Set Name Button")]
    private TextMeshPro nameButtonGo;
    [SerializeField] private TextMeshPro nameButtonClaim;

    void Start()
    {
        SetName();
    }

    public void SetUp(int countQuestComplete, int maxCountQuest, string nameQuest,int bonusGems,InfoQuest.Action onCompleteQuest, InfoQuest.Action onGo)
    {
        this.onGo = onGo;
        this.onCompleteQuest = onCompleteQuest;
        Setup(dataItemQuest.avatar, nameQuest, bonusGems, countQuestComplete, maxCountQuest);
    }
    void Setup(Sprite avatar, string nameQuest,int bonusGems, int countQuest, int maxCountQuest)
    {
        this.avatar.sprite = avatar;
        this.nameQuest.text = nameQuest;
        textCountQuest.text = string.Empty + countQuest+"/"+maxCountQuest;
        textGemsBonus.text = string.Empty + bonusGems;

        // If countQuest exceeds maxCountQuest, neither button is shown.
        buttonGo.SetActive(countQuest < maxCountQuest);
        buttonClaim.SetActive(countQuest == maxCountQuest);
        boderClaim.SetActive(countQuest == maxCountQuest);
        // Bar width is the progress fraction, e.g. 3 of 5 gives 0.6; multiplying by 1f avoids
        // integer division, which would give 0.
        progessBar.transform.localScale = new Vector3((countQuest * 1f) / maxCountQuest, 1, 1);
    }
    void SetName()
    {
        nameButtonGo.text = LoadData.textManager.textBoardQuest.nameButtonGo;
        nameButtonClaim.text = LoadData.textManager.textBoardQuest.nameButtonClaim;
    }
}
