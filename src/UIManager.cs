/*
 * Handles the in-game HUD buttons: settings, pause, game speed and return to the menu. Start
 * subscribes to the shared OnButton release event, and OnUpOver routes each released button. Both
 * game speed and pause work through Time.timeScale, and pause sets it to 0. The static instance is
 * set in Awake.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {

	// Use this for initialization
    public static UIManager instance = null;
	void Awake () {
        // Each Awake overwrites the static instance, so the last UIManager to wake is the one
        // other code reaches.
        instance = this;
	}
	void Start () {
        SetupButton();
        SetSpeedGame(1f);
	}
    //ButtonTotal
    [System.Serializable]
    class ButtonTotal
    {
        public GameObject buttonPause;
        public GameObject buttonSettings;
        public GameObject buttonChangeSpeedGame;
        public GameObject buttonContinueHome;
    }
    [SerializeField]
    ButtonTotal buttonTotal;
    public GameObject boardSettings;
    public BoardConfirm boardConfirm;
    //State button
    [System.Serializable]
    class StateButtonSpeed
    {
        public Sprite defaultState;
        public Sprite x2State;
    }
    [SerializeField]
    StateButtonSpeed stateButtonSpeed;
    //
    [SerializeField]
    GameObject hand;
    [SerializeField]
    GameObject boardFeedback;
    //
    void SetupButton()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
    }
    void OnUpOver(GameObject button)
    {
        // While the hand object is active, the settings, pause and speed buttons are ignored, but
        // the home button still works.
        if (button == buttonTotal.buttonSettings && !hand.activeSelf)
        {
            boardSettings.GetComponent<BoardManager>().TurnOn();
        }
        if (button == buttonTotal.buttonPause && !hand.activeSelf)
        {
            PauseAndResume();
        }
        if (button == buttonTotal.buttonChangeSpeedGame && !hand.activeSelf)
        {
            // The toggle acts only at 1x or 2x. While paused the speed is 0, so pressing the speed
            // button does nothing.
            if (speed == 1f)
            {
                SetSpeedGame(2f);
            }
            else if (speed == 2f)
            {
                SetSpeedGame(1f);
            }
        }
        //
        if (button == buttonTotal.buttonContinueHome)
        {
            // Resets timeScale before loading the menu so that a paused or 2x speed does not carry
            // over into it.
            Time.timeScale = 1f;
            Loading.LoadScene("Menu");
        }
    }
    public void TurnOnBoardFeedback()
    {
        boardFeedback.GetComponent<BoardManager>().TurnOn();
    }
    //ACTION BUTTON
    //Pause
    private bool pauseGame;
    public bool PauseGame {
        get { return pauseGame; }
        set
        {
            pauseGame = value;
            // Tints the pause button grey while paused and white otherwise.
            buttonTotal.buttonPause.GetComponent<SpriteRenderer>().color = (value) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
        }
    }

    void PauseAndResume()
    {
        // Reads the current state before it is flipped below. Resuming always returns to 1x, so a
        // previous 2x setting is lost.
        if (!PauseGame)
        {
            SetSpeedGame(0f);
        }
        else
        {
            SetSpeedGame(1f);
        }
        PauseGame = !PauseGame;
    }
    //Speed
    private float speed;
    void SetSpeedGame(float speed)
    {
        this.speed = speed;
        // Also records the speed in the field that the speed toggle compares against.
        Time.timeScale = speed;
        //Change Sprite
        buttonTotal.buttonChangeSpeedGame.GetComponent<SpriteRenderer>().sprite = (speed == 2f) ? stateButtonSpeed.x2State : stateButtonSpeed.defaultState;
    }
}
