/*
 * Shows the logged-in player and a list of friend rows on a Facebook board, and handles its
 * log-out and exit buttons. Friend rows are clones of one template kept in a pool. SetInfoFriend
 * fills the next row and resizes the content, and ResetUser hides every row and rewinds the index
 * so later fills reuse them. Log-out asks for confirmation first, then logs out, closes the board
 * and reloads the current scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardUserFacebook : MonoBehaviour
{
    [SerializeField]
    private InfoUserDisplay infoPlayerDisplay;
    [SerializeField]
    private GameObject infoFriendDisplayGameObjectSource;
    [SerializeField]
    private BoardConfirm boardConfirm;
    [SerializeField]
    private Transform content;
    [SerializeField]
    private GameObject buttonLogOut;
    [SerializeField]
    private GameObject buttonExit;

    /// <summary>
    /// Next row slot to fill, which is also the number of rows shown since the last ResetUser.
    /// </summary>
    private int indexFriend = 0;
    private List<GameObject> listInfoFriendGameObject = new List<GameObject>();

    public void SetInfoPlayer(Sprite avatar, string namePlayer)
    {
        infoPlayerDisplay.Setup(avatar, namePlayer);
    }

    public void SetInfoFriend(Sprite avatar, string nameFriend)
    {
        GameObject infoFriendGameObject = null;
        // Reuse a pooled row while one is left; otherwise clone the template under the template's
        // own parent and add it to the pool.
        if (indexFriend < listInfoFriendGameObject.Count)
        {
            infoFriendGameObject = listInfoFriendGameObject[indexFriend];
        }
        else
        {
            infoFriendGameObject = Instantiate(infoFriendDisplayGameObjectSource);
            infoFriendGameObject.transform.SetParent(infoFriendDisplayGameObjectSource.transform.parent);
            listInfoFriendGameObject.Add(infoFriendGameObject);
        }
        infoFriendGameObject.SetActive(true);

        Vector3 positionStart = infoFriendDisplayGameObjectSource.transform.localPosition;
        // Rows stack downward 1.2 units apart, so row 3 sits at y -3.6.
        positionStart.y = indexFriend * -1.2f;
        infoFriendGameObject.transform.localPosition = positionStart;

        infoFriendGameObject.GetComponent<InfoUserDisplay>().Setup(avatar, nameFriend);

        // The content stretches with the row count but never below 2.8: row 0 gives 0.8, which
        // becomes 2.8, and row 4 gives 4.8.
        float scaleY = indexFriend + 1 - 0.2f;
        scaleY = Mathf.Max(scaleY, 2.8f);

        content.localScale = new Vector3(1, scaleY, 1);

        // The content also slides down as rows are added but never above -0.4: row 0 gives 0.8,
        // which becomes -0.4, and row 4 gives -1.6.
        float positionY = (indexFriend + 1) * -0.6f + 1.4f;
        positionY = Mathf.Min(positionY, -0.4f);

        content.localPosition = new Vector3(0, positionY, 0);


        indexFriend++;
    }

    public void ResetUser()
    {
        indexFriend = 0;

        for (int i = 0; i < listInfoFriendGameObject.Count; i++)
        {
            listInfoFriendGameObject[i].SetActive(false);
        }

        // Rows are only hidden, not destroyed, so the pool keeps growing only when more friends
        // are shown than ever before.
        infoPlayerDisplay.Setup(null, null);

    }

    void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += this.OnUpOver;
    }

    void OnUpOver(GameObject button)
    {
        if (button == buttonLogOut)
        {
            string textDisplay = LoadData.textManager.textNoticeLogoutFacebook;
            boardConfirm.Confirm(textDisplay, () =>
            {
                FacebookUnity.FacebookManager.instance.LogoutFacebook();

                GetComponent<BoardManager>().TurnOff();
                Loading.LoadScene(Loading.nameCurrentScene);
            });
        }
        if (button == buttonExit)
        {
            GetComponent<BoardManager>().TurnOff();
        }
    }
}
