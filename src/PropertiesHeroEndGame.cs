/*
 * Animates one hero card on the end-game board: its name, avatar, level and an experience bar that
 * counts up by the experience just earned. ShowInfomation saves the new total to DataHero at once.
 * The coroutine then waits for its delay, pops the card in with a pooled shadow, and replays the
 * gain starting from the old total. Levels follow a geometric curve from DataBalance, where
 * reaching level L takes expStart/r·((1+r)^L−1) experience in all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropertiesHeroEndGame : MonoBehaviour
{
    [SerializeField]
    private GameObject expBar;
    [SerializeField]
    private GameObject effect;
    [SerializeField]
    private TextMesh textCountExp;
    [SerializeField]
    private TextMesh textCountLevel;
    [SerializeField]
    private TextMesh textName;
    [SerializeField]
    private SpriteRenderer avatar;
    [SerializeField]
    private GameObject shadowSource;

    private GameObject shadow;
    private List<GameObject> listShadow = new List<GameObject>();

    public void ShowInfomation(
        ArmyBase.TypeArmy typeArmy, string nameHero, Sprite avatar, int expAdd, float xOffset, float timeDelay)
    {
        gameObject.SetActive(true);
        textName.text = nameHero;
        Vector3 localPosition = transform.localPosition;
        localPosition.x = xOffset;
        // The card sits at z -1000 until the pop-in; SetLevelDisplay moves it back by 1000
        // afterwards.
        localPosition.z = -1000;
        transform.localPosition = localPosition;

        gameObject.SetActive(true);

        this.avatar.sprite = avatar;

        int exp = DataHero.GetExpAcc(typeArmy);
        // The stored total is updated before any animation, so the display below works from the
        // old value passed in.
        DataHero.SetExpAcc(typeArmy, exp + expAdd);
        StartCoroutine(SetLevelDisplay(typeArmy, expAdd, exp, timeDelay));
    }


    private IEnumerator SetLevelDisplay(ArmyBase.TypeArmy typeArmy, int expAdd, int exp, float timeDelay)
    {
        yield return new WaitForSecondsRealtime(timeDelay);
        shadow = MyLib.PullingObject(listShadow, shadowSource, true);
        shadow.transform.SetParent(transform.parent);
        shadow.transform.localPosition = transform.localPosition + new Vector3(0, 0, 1000);
        AudioManager.PlayStatic("PopHero");
        yield return new WaitForSecondsRealtime(0.675f);
        transform.position += new Vector3(0, 0, 1000);
        shadow.SetActive(false);

        DataBalance.InfoExpHero infoExpHero = DataBalance.GetInfoExpHero(typeArmy);
        int expLevel1 = infoExpHero.expStart;
        float ratioUpLevel = infoExpHero.ratioUpLevel;

        int allExp = exp;
        // Inverts the curve: with expStart 100 and r 0.5, 175 exp gives log base 1.5 of 1.875 ≈
        // 1.55. That is level 1, minExp 101 and maxExp 251, so the text reads "74/150" and the bar
        // is scaled to the 0.55 fraction.
        float levelFloat = Mathf.Log(allExp * ratioUpLevel / expLevel1 + 1, 1 + ratioUpLevel);
        int level = (int)levelFloat;
        textCountLevel.text = string.Empty + level;

        int maxExp = Mathf.RoundToInt(expLevel1 / ratioUpLevel * (Mathf.Pow(1 + ratioUpLevel, level + 1) - 1) + 1);
        int minExp = Mathf.RoundToInt(expLevel1 / ratioUpLevel * (Mathf.Pow(1 + ratioUpLevel, level) - 1) + 1);
        textCountExp.text = string.Empty + (allExp - minExp) + "/" + (maxExp - minExp);

        expBar.transform.localScale = new Vector3(levelFloat - level, 1, 1);

        yield return new WaitForSecondsRealtime(0.5f);
        effect.SetActive(true);
        AudioManager.PlayStatic("GetExp");

        yield return new WaitForSecondsRealtime(1);

        // Counts up in steps of 10 every 0.03 s, so expAdd 35 shows +0, +10, +20 and +30, and the
        // exact total is set below.
        for (int i = 0; i < expAdd; i += 10)
        {
            allExp = exp + i;
            levelFloat = Mathf.Log(allExp * ratioUpLevel / expLevel1 + 1, 1 + ratioUpLevel);
            level = (int)levelFloat;
            textCountLevel.text = string.Empty + level;

            maxExp = Mathf.RoundToInt(expLevel1 / ratioUpLevel * (Mathf.Pow(1 + ratioUpLevel, level + 1) - 1) + 1);
            minExp = Mathf.RoundToInt(expLevel1 / ratioUpLevel * (Mathf.Pow(1 + ratioUpLevel, level) - 1) + 1);
            textCountExp.text = string.Empty + (allExp - minExp) + "/" + (maxExp - minExp);

            expBar.transform.localScale = new Vector3(levelFloat - level, 1, 1);
            AudioManager.PlayStatic("Count");
            yield return new WaitForSecondsRealtime(0.03f);
        }

        allExp = exp + expAdd;
        levelFloat = Mathf.Log(allExp * ratioUpLevel / expLevel1 + 1, 1 + ratioUpLevel);
        level = (int)levelFloat;
        textCountLevel.text = string.Empty + level;

        maxExp = Mathf.RoundToInt(expLevel1 / ratioUpLevel * (Mathf.Pow(1 + ratioUpLevel, level + 1) - 1) + 1);
        minExp = Mathf.RoundToInt(expLevel1 / ratioUpLevel * (Mathf.Pow(1 + ratioUpLevel, level) - 1) + 1);
        textCountExp.text = string.Empty + (allExp - minExp) + "/" + (maxExp - minExp);

        expBar.transform.localScale = new Vector3(levelFloat - level, 1, 1);
    }
}
